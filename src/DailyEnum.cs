/// <summary>
/// The daily quest types; DailyHolder draws them by value, so they run 0..4.
/// </summary>
public enum DailyEnum {
    ChangeLane,
    Distance,
    DistanceSum,
    ChangeLaneSum,
    GameCountSum,
}
