/// <summary>
/// The player's control scheme (the player's input itself is not part of these scripts).
/// </summary>
public class PlayerControls {
    public static bool alternativeControls;
}
