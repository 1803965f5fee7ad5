/*
 * Holds the Photon property keys and helpers for matchmaking. It builds the custom properties and
 * room options that tag a room with its race type and map, supplies the lobby used for joining and
 * creating rooms, and wraps the current room and local player in holder objects.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonMatchmaker
{
    internal const string PLAYER_CAR_PROPERTY = "player_car";
	internal const string PLAYER_CAR_COLOR_PROPERTY = "car_color";
    internal const string PLAYER_NICKNAME_PROPERTY = "nickname";
    internal const string PLAYER_CARNUMBER_PROPERTY = "car_number";
    internal const string PLAYER_TUNING_STATE_PROPERTY = "tuning_state";

	internal const string ROOM_TYPE_PROPERTY = "room_type";
    internal const string ROOM_MAP_PROPERTY = "room_map";
    internal const string MAP_PROPERTY_UNDEFINED = "map_undefined";

    /// <summary>
    /// Photon treats a max player count of 0 as no limit, and as matching rooms of any size when
    /// joining at random.
    /// </summary>
    internal const int MAX_PLAYERS_NO_LIMIT = 0;

	/// <summary>
	/// Free-ride rooms hold 20 players and use this map name.
	/// </summary>
	public static byte FREE_RIDE_PLAYERS_COUNT = 20;
    public static string FREE_RIDE_MAP = "0000.Free_Ride";
    public static Hashtable GenerateRoomProperties (RoomType roomType, string map)
    {
		Hashtable result = new Hashtable();
		result.Add(ROOM_TYPE_PROPERTY, roomType);
		result.Add(ROOM_MAP_PROPERTY, map);
		return result;
    }
    
    public static RoomOptions GenerateRoomOptions (RoomType type, string map, byte maxPlayers)
    {
		RoomOptions result = new RoomOptions();
		result.customRoomProperties = GenerateRoomProperties(type, map);
		// Only the type and map are visible in the lobby, which is what lets JoinRandomRoom filter
		// on them.
		result.customRoomPropertiesForLobby = new [] { ROOM_TYPE_PROPERTY, ROOM_MAP_PROPERTY };
		result.maxPlayers = maxPlayers;
		
		return result;
    }
	
    public static TypedLobby Lobby
    {
    	// A new TypedLobby of the AsyncRandomLobby type is built on each read.
    	get { return new TypedLobby () { Type = LobbyType.AsyncRandomLobby }; }
    }

    public static PhotonRoomHolder Room
    {
    	// Returns null when not in a room.
    	get { return PhotonNetwork.inRoom ? PhotonRoomHolder.With (PhotonNetwork.room) : null; }
    }
    
    public static PhotonPlayerHolder Player
    {
    	// Returns null when there is no local Photon player.
    	get { return PhotonNetwork.player != null ? PhotonPlayerHolder.With (PhotonNetwork.player) : null; }
    }
}
