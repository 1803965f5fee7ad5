/*
 * Wraps a Photon room the same way: getters read the room's type and map properties with defaults,
 * setters change private fields, and Save publishes those fields through
 * PhotonMatchmaker.GenerateRoomProperties. With copies the current values into the fields first.
 */
using ExitGames.Client.Photon;

public class PhotonRoomHolder
{
    public Room PhotonRoom { get; internal set; }

    private RoomType type;
    private string map;

    public static PhotonRoomHolder With(Room room)
    {
        PhotonRoomHolder holder = new PhotonRoomHolder();
        holder.PhotonRoom = room;
        holder.type = holder.Type;
        holder.map = holder.Map;
        return holder;
    }

    public RoomType Type
    {
        // A missing type property becomes RoomType value 0.
        get { return (RoomType)(PhotonRoom.customProperties.ContainsKey(PhotonMatchmaker.ROOM_TYPE_PROPERTY) ? (int)PhotonRoom.customProperties[PhotonMatchmaker.ROOM_TYPE_PROPERTY] : 0); }
        set { type = value; }
    }

    public string Map
    {
        get { return PhotonRoom.customProperties.ContainsKey(PhotonMatchmaker.ROOM_MAP_PROPERTY) ? (string)PhotonRoom.customProperties[PhotonMatchmaker.ROOM_MAP_PROPERTY] : PhotonMatchmaker.MAP_PROPERTY_UNDEFINED; }
        set { map = value; }
    }

    public PhotonRoomHolder Save()
    {
        PhotonRoom.SetCustomProperties(PhotonMatchmaker.GenerateRoomProperties(type, map));
        return this;
    }

    public bool Full
    {
        // False for a null room; true only when the player count equals maxPlayers.
        get { return PhotonRoom!=null && PhotonRoom.maxPlayers == PhotonRoom.playerCount; }
    }

    public override string ToString()
    {
        return string.Format("PhotonRoom={0}, Type={1}, Map={2}", PhotonRoom, Type, Map);
    }
}
