/// <summary>
/// The game's events, raised through EventManager.
/// </summary>
public enum Events {
    ChangeTownAlertStatus,
    EnableControls,
    MissionTrigger,
    NextMission,
    PlayerCarCreate,
    PlayerDeath,
    PlayerMove,
    RegisterToken,
    SoftReborn,
    SoftRestart,
    StartGame,
}
