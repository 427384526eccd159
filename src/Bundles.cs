/// <summary>
/// Holds one string constant, which is copied into each caller at compile time.
/// </summary>
public static class Bundles
{
  public const string GAME_CORE = "gamecore";
}
