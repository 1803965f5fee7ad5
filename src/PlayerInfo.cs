/*
 * Static access to player data stored in PlayerPrefs and ExtendedPrefs under fixed keys, with
 * reward flags and times keyed per car id and colour number. Update compares a stored data version
 * with the caller's and clears the current car when they differ.
 */
using UnityEngine;

public class PlayerInfo
{
    private const string INFO_VERSION_TAG = "info_version";
    private const string FIRST_LAUNCH_DATE_TAG = "first_launch";

    private const string CURRENT_CAR_ID_TAG = "current_car";
    private const string CURRENT_CAR_INDEX_TAG = "current_car_index";

    private const string REWARD_TAG_FORMAT = "reward_recieved_{0}_{1}";
    private const string TIMED_REWARD_TAG_FORMAT = "timed_reward_recieved_{0}_{1}";

    private const string ALL_INCLUSIVE_TAG = "all_inclusive";
    private const string NICKNAME_TAG = "nickname";

    public const int LEVEL_REACHED_NONE = 0;
    public enum ControlType { ARROWS, VISUAL_WEEL, ACCELEROMETER };

    public static void Clear ()
    {
        CurrentCar = string.Empty;
    }

	public static void Update(int version)
	{
		// A missing version reads as 1: Update(1) on first launch clears nothing, while stored 1
		// and Update(2) clears the car and stores 2.
		if (Version != version) 
		{
			Clear ();
		}

		Version = version;
	}

    public static int Version
    {
        get { return PlayerPrefs.GetInt(INFO_VERSION_TAG, 1); }
        internal set { PlayerPrefs.SetInt(INFO_VERSION_TAG, value); }
    }

    public static string CurrentCar
    {
        // Null when never set, but an empty string after Clear.
        get { return PlayerPrefs.GetString(CURRENT_CAR_ID_TAG, null); }
        set { PlayerPrefs.SetString(CURRENT_CAR_ID_TAG, value); }
    }

    public static long FirstLaunchDate
    {
        get { return ExtendedPrefs.GetLong(FIRST_LAUNCH_DATE_TAG, 0L); }
        set { ExtendedPrefs.SetLong(FIRST_LAUNCH_DATE_TAG, value); }
    }

    public static bool IsRewardRecieved(string carId, int colorNumber)
    {
        // Car "c1" with colour 2 uses key reward_recieved_c1_2.
        return ExtendedPrefs.GetBool(string.Format(REWARD_TAG_FORMAT, carId, colorNumber), false);
    }

    public static void SetRewardRecieved(string carId, int colorNumber, bool value = true)
    {
        ExtendedPrefs.SetBool(string.Format(REWARD_TAG_FORMAT, carId, colorNumber), value);
    }

    public static long GetLastTimedRewardTime(string carId, int colorNumber)
    {
        // Returns 0 when no reward time was stored for this car and colour.
        return ExtendedPrefs.GetLong(string.Format(TIMED_REWARD_TAG_FORMAT, carId, colorNumber), 0L);
    }

    public static void SetLastRewardTime(string carId, int colorNumber, long value)
    {
        ExtendedPrefs.SetLong(string.Format(TIMED_REWARD_TAG_FORMAT, carId, colorNumber), value);
    }

    public static string Nickname
    {
        get { return PlayerPrefs.GetString(NICKNAME_TAG, string.Empty); }
        set { PlayerPrefs.SetString(NICKNAME_TAG, value); }
    }

    /// <summary>
    /// Not stored, so it starts false on every launch.
    /// </summary>
    public static bool IsAdmin { get; set; }
}
