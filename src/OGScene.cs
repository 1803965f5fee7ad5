/// <summary>
/// The game's scenes that are loaded by kind; SceneLoader maps each to its scene name.
/// </summary>
public enum OGScene { MENU, GARAGE, SELECT_LEVEL, LEVEL, FREE_RIDE }
