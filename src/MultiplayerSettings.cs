using UnityEngine;

/// <summary>
/// Multiplayer settings.
/// </summary>
[System.Serializable]
public class MultiplayerSettings : ScriptableObject
{
    /// <summary>
    /// The singleton.
    /// </summary>
    static MultiplayerSettings instance;
    /// <summary>
    /// Lazily loads the asset from Resources/Content/Multiplayer; stays null if that asset is
    /// missing.
    /// </summary>
    public static MultiplayerSettings Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.Load(SETTINGS_FILE) as MultiplayerSettings;

            return instance;
        }
    }

    private const string FOLDER_NAME = "Content";
    private const string FILE_NAME = "Multiplayer";

    private const string FOLDER_PATH = "Assets/Resources/" + FOLDER_NAME;
    private const string SETTINGS_FILE = FOLDER_NAME + "/" + FILE_NAME;
    /// <summary>
    /// Editor-side asset path matching SETTINGS_FILE under Assets/Resources.
    /// </summary>
    private const string SETTINGS_PATH = FOLDER_PATH + "/" + FILE_NAME + ".asset";

    /// <summary>
    /// The version.
    /// </summary>
    public string version = "1.0";

    /// <summary>
    /// The max players in one room.
    /// </summary>
    public byte maxPlayersInRoom = 5;
}
