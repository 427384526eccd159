/// <summary>
/// Holds thirteen scene names as constants that are copied into callers when compiled. Several
/// stored names differ from their constant names, such as BUILD_MENU holding UseManager and
/// CONTENT_MANAGER holding FirstScene.
/// </summary>
public static class Scenes
{
  public const string BANNER_SCENE = "Banner";
  public const string BUILD_MENU = "UseManager";
  public const string MAIN_MENU = "MenuScene";
  public const string LOADING_SCENE = "SceneLoader";
  public const string GAME_SCENE = "GameScene";
  public const string GLOBAL_MAP = "GlobalMap";
  public const string WEATHER = "Weather";
  public const string CUTSCENE = "NewGameCutscene";
  public const string HELPER_INTERFACE = "HelperInterface";
  public const string CONTENT_MANAGER = "FirstScene";
  public const string ERROR_DIALOG = "ErrorScene";
  public const string RATE_US = "RateUsWindow";
  public const string DAILY_BONUS = "DailyBonus";
}
