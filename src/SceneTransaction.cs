using System.Collections.Generic;

namespace OG.Instruments.Game
{
    /// <summary>
    /// Values one scene hands to the next. A plain object, not a scene object, so it outlives
    /// scene loads; where nothing was handed the reader's default is returned.
    /// </summary>
    public class SceneTransaction
    {
        static SceneTransaction instance;
        public static SceneTransaction Instance { get { return instance ?? (instance = new SceneTransaction()); } }

        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }
    }
}
