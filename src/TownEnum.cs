/// <summary>
/// The named town indices; towns 0..4 are used by plain index.
/// </summary>
public enum TownEnum {
    BEACH_FRONT = 5,
    SKY_ISLANDS,
    IDLE_GAME,
    OTHERWORLD,
    NEW_YEAR,
}
