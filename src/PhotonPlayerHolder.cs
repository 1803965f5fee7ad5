/*
 * Wraps a Photon player so car, colour, nickname, number and tuning state can be read from and
 * written to its custom properties. Getters read the live properties, while setters only change
 * private fields; Save sends those fields in one SetCustomProperties call. With seeds the fields
 * from the current properties, so Save after one setter republishes the others unchanged. The
 * tuning string travels as numbered parts of at most 255 characters.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhotonPlayerHolder
{
    public PhotonPlayer Player { get; internal set; }

    private int car;
    private int carColorIndex;
    private string carId = string.Empty;
    private string nickname = "Blaster!";
    private string carNumber = "PLAYER";
    private string tuningState = string.Empty;

    public static PhotonPlayerHolder With(PhotonPlayer player)
    {
        PhotonPlayerHolder holder = new PhotonPlayerHolder();
        holder.Player = player;
        // Reading the getters here copies the current property values, or their defaults, into the
        // fields Save will send.
        holder.carId = holder.Car;
        holder.carColorIndex = holder.CarColor;
        holder.nickname = holder.Nickname;
        holder.carNumber = holder.CarNumber;
        holder.tuningState = holder.TuningState;
        return holder;
    }

    public string Car
    {
        // Reads the property, not carId, so a value just given to the setter is not returned here.
        get { return Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_CAR_PROPERTY) ? (string)Player.customProperties[PhotonMatchmaker.PLAYER_CAR_PROPERTY] : string.Empty; }
        set { carId = value; }
    }

    public int CarColor
    {
        // Gives -1 when no colour property exists.
        get { return Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_CAR_COLOR_PROPERTY) ? (int)Player.customProperties[PhotonMatchmaker.PLAYER_CAR_COLOR_PROPERTY] : -1; }
        set { carColorIndex = value; }
    }

    public string Nickname
    {
        // Falls back to "Blaster!", the same default the nickname field starts with.
        get { return Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_NICKNAME_PROPERTY) ? (string)Player.customProperties[PhotonMatchmaker.PLAYER_NICKNAME_PROPERTY] : "Blaster!"; }
        set { nickname = value; }
    }

    public string CarNumber
    {
        get { return Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_CARNUMBER_PROPERTY) ? (string)Player.customProperties[PhotonMatchmaker.PLAYER_CARNUMBER_PROPERTY] : "PLAYER"; }
        set { carNumber = value; }
    }

    public string TuningState
    {
        get { return GetTuningState(); }
        set { tuningState = value; }
    }

    /// <summary>
    /// Sends the car id, colour, nickname, number and tuning parts.
    /// </summary>
    public PhotonPlayerHolder Save()
    {
        Player.SetCustomProperties(GenerateProperties());
        return this;
    }

    private ExitGames.Client.Photon.Hashtable GenerateProperties()
    {
        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
        props.Add(PhotonMatchmaker.PLAYER_CAR_PROPERTY, carId);
        props.Add(PhotonMatchmaker.PLAYER_CAR_COLOR_PROPERTY, carColorIndex);
        props.Add(PhotonMatchmaker.PLAYER_NICKNAME_PROPERTY, nickname);
        props.Add(PhotonMatchmaker.PLAYER_CARNUMBER_PROPERTY, carNumber);

        Dictionary<string, string> state = SaveTuningState();
        foreach (string key in state.Keys)
        {
            // Each part goes in as its own top-level property next to the fixed ones.
            props.Add(key, state[key]);
        }

        return props;
    }

    private Dictionary<string, string> SaveTuningState()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();

        int partSize = 255;
        // Ceiling division: a 600-character state gives 2 full parts plus 1 for the 90-character
        // rest, so 3 parts at offsets 0, 255 and 510.
        int partsCount = tuningState.Length / partSize + (tuningState.Length % partSize > 0 ? 1 : 0);

        string part = string.Empty;
        for (int i = 0; i < partsCount; i++)
        {
            // The last part takes only what remains, 90 characters in that example.
            part = tuningState.Substring(partSize * i, Mathf.Min(partSize, tuningState.Substring(partSize * i).Length));
            data.Add(string.Format("{0}_part{1}", PhotonMatchmaker.PLAYER_TUNING_STATE_PROPERTY, i), part);
        }
        // A null value removes the part after the last, so a longer earlier state ends here.
        data.Add(string.Format("{0}_part{1}", PhotonMatchmaker.PLAYER_TUNING_STATE_PROPERTY, partsCount), null);

        return data;
    }

    /// <summary>
    /// Reassembles chunks in order, stopping at the first missing index, so a gap drops every later
    /// part.
    /// </summary>
    private string GetTuningState()
    {
        string state = string.Empty;
        for (int i = 0; Player.customProperties.ContainsKey(string.Format("{0}_part{1}", PhotonMatchmaker.PLAYER_TUNING_STATE_PROPERTY, i)); i++)
        {
            state += (string)Player.customProperties[string.Format("{0}_part{1}", PhotonMatchmaker.PLAYER_TUNING_STATE_PROPERTY, i)];
        }
        return state;
    }
}
