/*
 * Holds brush categories loaded from the Resources asset Content/Paint and keeps unlock flags in
 * PlayerPrefs. A category or a single brush is unlocked by setting a flag to 1. The flag's key is
 * the hash code of a formatted name, and the availability checks read those flags back.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PaintSettings : ScriptableObject
{
    public List<BrushCategory> categories = new List<BrushCategory>();

    [System.Serializable]
    public class BrushCategory
    {
        public string name;
        public string id;

        public string productId;
        public Sprite icon;

        [Space(10)] 
        public int lockedFrom = -1;

        public Texture2D[] brushes = new Texture2D[0];

        public bool IsAvailable()
        {
            return PlayerPrefs.GetInt(string.Format("brush_{0}", id).GetHashCode().ToString(), 0) == 1;
        }

        public void MakeAvailable()
        {
            PlayerPrefs.SetInt(string.Format("brush_{0}", id).GetHashCode().ToString(), 1);
        }

        public bool IsBrushAvailable(int index)
        {
            // The ternary binds last: true if the category flag, the brush flag or lockedFrom -1
            // says so, else index < lockedFrom; with lockedFrom 3, brushes 0 to 2 are free and 3
            // onward need a flag.
            return IsAvailable() || PlayerPrefs.GetInt(string.Format("brush_{0}_{1}", id, index).GetHashCode().ToString(), 0) == 1 || lockedFrom == -1 ? true : index < lockedFrom;
        }

        public void UnlockBrush(int index)
        {
            PlayerPrefs.SetInt(string.Format("brush_{0}_{1}", id, index).GetHashCode().ToString(), 1);
        }
    }

    /// <summary>
    /// The singleton.
    /// </summary>
    private static PaintSettings instance;
    public static PaintSettings Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.Load(SETTINGS_FILE) as PaintSettings;

            return instance;
        }
    }

    private const string FOLDER_NAME = "Content";
    private const string FILE_NAME = "Paint";

    private const string FOLDER_PATH = "Assets/Resources/" + FOLDER_NAME;
    private const string SETTINGS_FILE = FOLDER_NAME + "/" + FILE_NAME;
    private const string SETTINGS_PATH = FOLDER_PATH + "/" + FILE_NAME + ".asset";
}
