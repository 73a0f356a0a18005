/// <summary>
/// State of the league as the league panels show it.
/// </summary>
public enum LeagueStatus
{
    Disabled,
    Loading,
    Ready,
    Error
}
