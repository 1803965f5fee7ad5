/*
 * Drives Photon matchmaking and turns its callbacks into OnMatchmakerEvent calls for subclasses. A
 * join request is kept in the temp fields. If already in a room, the room is left and the request
 * is replayed in OnConnectedToMaster. A failed random join falls back to creating a room with the
 * same type, map and size. The temp state is reset after a room is joined, after a random join
 * fails, or when OnConnectedToMaster finds no pending request.
 */
using UnityEngine;

public class PhotonMatchmakerBehaviour : Photon.PunBehaviour
{
	/// <summary>
	/// The pending request. RoomType.UNDEFINED means that nothing is pending.
	/// </summary>
	RoomType tempRoomType;
	string tempRoomMap;
	byte tempMaxPlayers;

	/// <summary>
	/// Hook for subclasses, empty by default. Some events carry an argument: CONNECTION_LOST passes
	/// the DisconnectCause, and the player events pass the PhotonPlayer.
	/// </summary>
	protected virtual void OnMatchmakerEvent<T> (MatchmakerEventType e, T arg)
	{
	}

	protected void OnMatchmakerEvent (MatchmakerEventType e)
	{
		OnMatchmakerEvent<object> (e, null);
	}

	protected void Connect(string version = "1.0")
	{
		PhotonNetwork.ConnectUsingSettings (version);
	}

	protected void Disconnect()
	{
		PhotonNetwork.Disconnect ();
	}

	/// <summary>
	/// Passes FREE_RIDE_PLAYERS_COUNT explicitly, which gives free ride a cap of 20 instead of no
	/// limit.
	/// </summary>
	protected virtual void JoinFreeRide(string mapId = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED)
	{
		JoinRace (RoomType.FREE_RIDE, mapId, PhotonMatchmaker.FREE_RIDE_PLAYERS_COUNT);
	}
	
	protected virtual void JoinRace(RoomType type, string mapId = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED, byte maxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT)
	{
		Debug.Log ("Joining race " + type + " map " + mapId);
		tempRoomType = type;
		tempRoomMap = mapId;
		tempMaxPlayers = maxPlayers;

		// Leaving the room returns the client to the master server. OnConnectedToMaster then
		// replays the saved request, so the request is stored before the room is left.
		if (PhotonNetwork.inRoom) 
		{
			OnMatchmakerEvent (MatchmakerEventType.SWITCH_ROOM_STARTED);
			PhotonNetwork.LeaveRoom ();
		}
		else
		{
			// Looks for a random room whose lobby properties match this type and map. A failure
			// goes to OnPhotonRandomJoinFailed.
			PhotonNetwork.JoinRandomRoom (PhotonMatchmaker.GenerateRoomProperties (type, mapId) , maxPlayers, ExitGames.Client.Photon.MatchmakingMode.RandomMatching, PhotonMatchmaker.Lobby, null);
		}
	}
	
	protected virtual void CreateRace(RoomType type, string mapId = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED, byte maxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT)
	{
		Debug.Log ("Creating race " + type + " map " + mapId);
		tempRoomType = type;
		tempRoomMap = mapId;
		tempMaxPlayers = maxPlayers;

		// A null room name lets Photon generate one.
		PhotonNetwork.CreateRoom (null, PhotonMatchmaker.GenerateRoomOptions (type, mapId, maxPlayers), PhotonMatchmaker.Lobby);
	}

	public override void OnJoinedRoom()
	{
		Debug.Log ("Room joined");
		tempRoomType = RoomType.UNDEFINED;
		tempRoomMap = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED;
		tempMaxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT;
		OnMatchmakerEvent (MatchmakerEventType.ROOM_JOINED);
	}

	public override void OnLeftRoom()
	{
		Debug.Log ("Left room");
	}

	/// <summary>
	/// Also runs after the initial Connect. With nothing pending, it raises FAIL_TO_JOIN_ROOM right
	/// after CONNECTED.
	/// </summary>
	public override void OnConnectedToMaster()
	{
		Debug.Log ("Connected to master");
		OnMatchmakerEvent (MatchmakerEventType.CONNECTED);

		if (tempRoomType != RoomType.UNDEFINED)
		{
			JoinRace(tempRoomType, tempRoomMap, tempMaxPlayers);
		}
		else
		{
			Debug.Log ("Failed to join room. Empty temp state! Exit matchmaker.");
			tempRoomType = RoomType.UNDEFINED;
			tempRoomMap = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED;
			tempMaxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT;
			OnMatchmakerEvent (MatchmakerEventType.FAIL_TO_JOIN_ROOM);
		}
	}

	public override void OnConnectionFail(DisconnectCause cause)
	{
		base.OnConnectionFail(cause);
		OnMatchmakerEvent (MatchmakerEventType.CONNECTION_LOST, cause);
		Debug.Log ("Connection fail " + cause);
	}

	public override void OnDisconnectedFromPhoton()
	{
		base.OnDisconnectedFromPhoton();
		Debug.Log ("Disconnected");
		OnMatchmakerEvent (MatchmakerEventType.DISCONNECTED);
	}

	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		// When no matching room exists, the code creates one with the same settings, so the player
		// hosts it.
		if (tempRoomType != RoomType.UNDEFINED)
		{
			Debug.Log ("Failed to join room. " + tempRoomType + " map " + tempRoomMap);
			CreateRace(tempRoomType, tempRoomMap, tempMaxPlayers);
		}
		else
		{
			Debug.Log ("Failed to join room. Empty temp state! Exit matchmaker.");
			OnMatchmakerEvent (MatchmakerEventType.FAIL_TO_JOIN_ROOM);
		}

		// The request is cleared afterwards, so a later return to master does not replay it.
		tempRoomType = RoomType.UNDEFINED;
		tempRoomMap = PhotonMatchmaker.MAP_PROPERTY_UNDEFINED;
		tempMaxPlayers = PhotonMatchmaker.MAX_PLAYERS_NO_LIMIT;
	}

	/// <summary>
	/// There is no retry, and the subclass decides what to do next.
	/// </summary>
	public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		Debug.Log ("Failed to create room. Exit matchmaker.");
		OnMatchmakerEvent (MatchmakerEventType.FAIL_TO_CREATE_ROOM);
	}
	
	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		Debug.Log ("Player connected " + newPlayer.name);
		OnMatchmakerEvent (MatchmakerEventType.PLAYER_CONNECTED, newPlayer);
	}
	
	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		Debug.Log ("Player disconnected " + otherPlayer.name);
		OnMatchmakerEvent (MatchmakerEventType.PLAYER_DISCONNECTED, otherPlayer);
	}
}
