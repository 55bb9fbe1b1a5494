/// <summary>
/// The player's settings; Level is the level being played, set by whatever starts the level.
/// </summary>
public class Preferences
{
    public static readonly Preferences Instance = new Preferences();

    public int Level;
}
