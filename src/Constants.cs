public static class Constants
{
    /// <summary>
    /// Time.timeScale while the game is paused.
    /// </summary>
    public const float FREEZE_TIME = 0f;

    // Prefs keys.
    public const string SCENE_TO_LOAD_PREF = "scene_to_load";
    public const string VERSION_CODE_PREF = "version_code";

    // Scene names, as registered in the build.
    public const string LOADING_SCENE = "Loading";
    public const string MENU_SCENE = "Menu";
    public const string GARAGE_SCENE = "Garage";
    public const string SELECT_LEVEL_SCENE = "SelectLevel";
    public const string LEVEL_SCENE = "Level";
    public const string FREE_RIDE_SCENE = "FreeRide";
}
