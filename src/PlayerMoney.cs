using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text;

/// <summary>
/// Keeps the balance in prefs as Base64 of the int's bytes.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PlayerMoney : MonoBehaviour
{
    private string PREFS_TAG {
        // The key is the hash of "player_money", so it depends on the runtime's string hash.
        get { return "player_money".GetHashCode().ToString(); }
    }

    [Serializable]
    public class StringEvent : UnityEvent<string> { }
    [Serializable]
    public class IntEvent : UnityEvent<int> { }

    public bool withSound=false;
    [Space(10)]
    public bool debug;
    public StringEvent onMoneyUpdate;
    public IntEvent onMoneyChanged;

    private string mDefaultMoney;
    private string mMoney;

    /// <summary>
    /// Money as an int value.
    /// </summary>
    public int Money
    {
        get
        {
            mMoney = PlayerPrefs.GetString(PREFS_TAG, mDefaultMoney);
            return BitConverter.ToInt32(Convert.FromBase64String(mMoney), 0);
        }
        internal set
        {
            mMoney = Convert.ToBase64String(BitConverter.GetBytes(value));
            PlayerPrefs.SetString(PREFS_TAG, mMoney);
        }
    }

    void OnEnable()
    {
        // Must be set before LoadMoney so a missing key decodes to 0.
        mDefaultMoney = Convert.ToBase64String(BitConverter.GetBytes(0));
        source = GetComponent<AudioSource>();
        if (withSound && !source)
        {
            this.source = this.gameObject.AddComponent<AudioSource>();
            this.source.playOnAwake = false;
        }
        LoadMoney();
    }

    /// <summary>
    /// Loads the money.
    /// </summary>
    private void LoadMoney()
    {
        mMoney = PlayerPrefs.GetString(PREFS_TAG, mDefaultMoney);
        // Rewrites a stored value in the current encoding.
        if (PlayerPrefs.HasKey(PREFS_TAG))
        {
            Money = Money;
        }
        // Debug mode shows "INF" and lets every purchase pass.
        onMoneyUpdate.Invoke(debug ? "INF" : Money.ToString());
    }

    /// <summary>
    /// Checks whether the balance covers the amount of money.
    /// </summary>
    /// <returns><c>true</c> if the balance is enough to subtract the argument value; otherwise, <c>false</c>.</returns>
    /// <param name='value'>Value.</param>
    public bool TryToGetMoney(int value)
    {
        return debug || Money >= value;
    }

    /// <summary>
    /// Subtract the amount of money from balance.
    /// </summary>
    public bool GetMoney(int value)
    {
        bool success = TryToGetMoney(value);
        if (success)
        {
            // Goes through AddMoney, so spending also plays the sound and fires events.
            AddMoney(-value);
        }
        return success;
    }
    
    public void GetAll()
    {
        if(debug)
            return;

        // Resets the balance to zero without sound.
        AddMoney(-Money, false);
    }
    
    /// <summary>
    /// Adds money to balance.
    /// </summary>
    /// <param name="value">Value to add.</param>
    public void AddMoney(int value)
    {
        AddMoney(value, true);
    }

    /// <summary>
    /// Adds money to balance.
    /// </summary>
    /// <param name="money">Value to add.</param>
    /// <param name="sound">True to play sound, otherwise false.</param>
    public void AddMoney(int money, bool sound)
    {
        // Zero changes fire no events.
        if (money == 0)
        {
            return;
        }
        // Int addition wraps silently on overflow.
        Money += money;
        onMoneyUpdate.Invoke(debug ? "INF" : Money.ToString());
        onMoneyChanged.Invoke(money);
        if (withSound && sound)
        {
            source.Play();
        }
    }

    private AudioSource source;
}
