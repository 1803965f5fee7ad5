using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars of the game, loaded from Resources/Content/Content.
/// </summary>
[System.Serializable]
public class ContentSettings : ScriptableObject
{
    public List<CarState> cars = new List<CarState>();

    public CarState FindCarById(string id)
    {
        return cars.Find(it => it.id == id);
    }

    public CarState FindCarByProductId(string productId)
    {
        return cars.Find(it => it.productId == productId);
    }

    [System.Serializable]
    public class CarState
    {
        private const string AVAILABLE_TAG_FORMAT = "car_available_{0}";

        public string id;
        /// <summary>
        /// Available from the start (a free car) until something stores otherwise.
        /// </summary>
        public bool available;
        public LockType lockType;
        public int cost;
        public float purchaseCost;
        public string productId;

        [Space]
        public bool unlockByTimeIgnoreLockType;
        public float unlockHours;

        [Space]
        public int enginePower;
        public GameObject gameModel;
        public GameObject garageModel;
        /// <summary>
        /// Name of the multiplayer model in Resources, as PhotonNetwork.Instantiate needs.
        /// </summary>
        public string multiplayerModel;

        /// <summary>
        /// Kept in prefs; a car that unlocks by time is available once unlockHours have passed since
        /// the first launch, whatever its lock type.
        /// </summary>
        public bool Available
        {
            get
            {
                return PlayerPrefs.GetInt(string.Format(AVAILABLE_TAG_FORMAT, id), available ? 1 : 0) == 1 ||
                    (unlockByTimeIgnoreLockType && System.DateTime.UtcNow.Ticks >= PlayerInfo.FirstLaunchDate + (long)(System.TimeSpan.TicksPerHour * unlockHours));
            }
            set { PlayerPrefs.SetInt(string.Format(AVAILABLE_TAG_FORMAT, id), value ? 1 : 0); }
        }

        public GameObject InstantiateGameModel(Vector3 position, Quaternion rotation)
        {
            return Object.Instantiate(gameModel, position, rotation);
        }

        public GameObject InstantiateMultiplayerModel(Vector3 position, Quaternion rotation)
        {
            return PhotonNetwork.Instantiate(multiplayerModel, position, rotation, 0);
        }

        /// <summary>
        /// The copy's CarStateHolder points at this state, so the garage changes the shared one.
        /// </summary>
        public GameObject InstantiateGarageModel(Vector3 position, Quaternion rotation, Transform parent)
        {
            var car = Object.Instantiate(garageModel, position, rotation, parent);
            car.GetComponent<CarStateHolder>().state = this;
            return car;
        }
    }

    /// <summary>
    /// The singleton.
    /// </summary>
    private static ContentSettings instance;
    public static ContentSettings Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.Load(SETTINGS_FILE) as ContentSettings;

            return instance;
        }
    }

    private const string FOLDER_NAME = "Content";
    private const string FILE_NAME = "Content";

    private const string SETTINGS_FILE = FOLDER_NAME + "/" + FILE_NAME;
}
