// Plain stand-in for Photon PUN (the classic PUN 1 API as the scripts use it): an in-process server,
// written from the scripts' calls. No network: rooms and players live in this process. A client
// request is answered on the next frame by a hidden runner object, and callbacks reach every
// MonoBehaviour in the scene that has a method of that name (public or not, with no arguments or
// with the ones PUN passes). Members marked "Host side" stand in for other clients and the server,
// for the host (the example or a test); the scripts never call them.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon {
	// A missing key reads as null.
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}
	}

	public enum MatchmakingMode { RandomMatching }
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	// Empty callbacks for the scripts to override; PhotonNetwork calls them by name.
	public class PunBehaviour : MonoBehaviour {
		public virtual void OnConnectedToMaster() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
	}
}

public enum DisconnectCause { DisconnectByServerTimeout }

public enum LobbyType : byte { AsyncRandomLobby = 3 }

// A null or empty name is the default lobby, whatever the type.
public class TypedLobby {
	public string Name;
	public LobbyType Type;
}

public class RoomOptions {
	public byte maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class PhotonPlayer {
	public int ID { get; internal set; }
	public string name;
	public readonly bool isLocal;
	public Hashtable customProperties { get; private set; }
	internal Room room;

	internal PhotonPlayer(bool isLocal, int id, string name) {
		this.isLocal = isLocal;
		ID = id;
		this.name = name;
		customProperties = new Hashtable();
	}

	public void SetCustomProperties(Hashtable propertiesToSet) {
		PhotonNetwork.Merge(customProperties, propertiesToSet);
	}
}

public class Room {
	public string name { get; private set; }
	public byte maxPlayers { get; private set; }  // 0 is no limit
	public bool open = true, visible = true;
	public Hashtable customProperties { get; private set; }
	public int playerCount { get { return players.Count; } }
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal readonly List<object> listedKeys;  // the properties that random joins can match on
	internal readonly string lobby;
	internal int lastActorID;

	internal Room(string name, Hashtable properties, byte maxPlayers, IEnumerable<object> listedKeys, string lobby) {
		this.name = name;
		this.maxPlayers = maxPlayers;
		this.listedKeys = new List<object>(listedKeys ?? new object[0]);
		this.lobby = lobby;
		customProperties = new Hashtable();
		SetCustomProperties(properties);
	}

	public void SetCustomProperties(Hashtable propertiesToSet) {
		PhotonNetwork.Merge(customProperties, propertiesToSet);
	}

	public override string ToString() {
		return string.Format("Room: '{0}' {1}/{2} players", name, playerCount, maxPlayers);
	}
}

public class PhotonMessageInfo {
	public readonly PhotonPlayer sender;

	public PhotonMessageInfo(PhotonPlayer sender) {
		this.sender = sender;
	}
}

// Values are read back in the order they were written.
public class PhotonStream {
	readonly List<object> data;
	int readIndex;
	public bool isWriting { get; private set; }

	public PhotonStream(bool write, object[] incomingData) {
		isWriting = write;
		data = new List<object>(incomingData ?? new object[0]);
	}

	public void SendNext(object value) { data.Add(value); }
	public object ReceiveNext() { return data[readIndex++]; }
	public object[] ToArray() { return data.ToArray(); }
}

public class PhotonView : Photon.MonoBehaviour {
	public PhotonPlayer owner;  // null for a scene object

	// A scene object belongs to the room's master client (the longest present), as in PUN.
	public bool isMine {
		get { return owner != null ? owner.isLocal : PhotonNetwork.inRoom && PhotonNetwork.room.players[0].isLocal; }
	}

	// Host side: the server passes a view's state to its copy on another client. Every behaviour on
	// `from`'s object that has OnPhotonSerializeView writes, then those on `to`'s object read.
	public static void Transfer(PhotonView from, PhotonView to) {
		PhotonStream written = new PhotonStream(true, null);
		from.Serialize(written, from.owner);
		to.Serialize(new PhotonStream(false, written.ToArray()), from.owner);
	}

	void Serialize(PhotonStream stream, PhotonPlayer sender) {
		PhotonMessageInfo info = new PhotonMessageInfo(sender);
		foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
			PhotonNetwork.Call(behaviour, "OnPhotonSerializeView", stream, info);
	}
}

public static class PhotonNetwork {
	public static bool connected { get; private set; }
	public static Room room { get; private set; }
	public static bool inRoom { get { return room != null; } }
	public static readonly PhotonPlayer player = new PhotonPlayer(true, -1, "");

	static readonly List<Room> rooms = new List<Room>();
	static readonly List<GameObject> instantiated = new List<GameObject>();
	static List<Action> pending = new List<Action>();
	static PhotonRunner runner;
	static readonly System.Random random = new System.Random();

	public static bool ConnectUsingSettings(string gameVersion) {
		if (connected) { Debug.LogError("ConnectUsingSettings: already connected"); return false; }
		Later(() => { if (connected) return; connected = true; Send("OnConnectedToMaster"); });
		return true;
	}

	public static void Disconnect() {
		Later(() => Drop(null));
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null) {
		if (!connected || inRoom) { Debug.LogError("JoinRandomRoom: not connected, or already in a room"); return false; }
		Later(() => {
			if (!connected || inRoom) return;
			List<Room> matches = rooms.FindAll(r => r.open && r.visible && r.lobby == LobbyName(typedLobby)
				&& (r.maxPlayers == 0 || r.playerCount < r.maxPlayers)
				&& (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers)
				&& Lists(r, expectedCustomRoomProperties));
			if (matches.Count == 0) Send("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } });
			else Join(matches[matchingType == MatchmakingMode.RandomMatching ? random.Next(matches.Count) : 0], false);
		});
		return true;
	}

	// A null name lets the server make one up.
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
		if (!connected || inRoom) { Debug.LogError("CreateRoom: not connected, or already in a room"); return false; }
		Later(() => {
			if (!connected || inRoom) return;
			string name = roomName ?? Guid.NewGuid().ToString();
			if (rooms.Exists(r => r.name == name)) {
				Send("OnPhotonCreateRoomFailed", new object[] { new object[] { (short)32766, "A game with the specified id already exist." } });
				return;
			}
			RoomOptions options = roomOptions ?? new RoomOptions();
			Room created = new Room(name, options.customRoomProperties, options.maxPlayers, options.customRoomPropertiesForLobby, LobbyName(typedLobby));
			rooms.Add(created);
			Join(created, true);
		});
		return true;
	}

	// Leaving goes back to the master server: OnLeftRoom, then OnConnectedToMaster a frame later.
	public static bool LeaveRoom() {
		if (!inRoom) { Debug.LogError("LeaveRoom: not in a room"); return false; }
		Later(() => {
			if (!inRoom) return;
			LeaveCurrentRoom();
			Send("OnLeftRoom");
			Later(() => { if (connected && !inRoom) Send("OnConnectedToMaster"); });
		});
		return true;
	}

	// Makes the prefab at Resources/<prefabName>, owned by this client, and calls OnPhotonInstantiate
	// on the behaviours of its root object.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) {
		if (!inRoom) { Debug.LogError("Instantiate: not in a room"); return null; }
		return Spawn(player, prefabName, position, rotation);
	}

	// Host side: a room made by another client, open, visible and in the default lobby, with every
	// given property listed for random joins. It stays until players have joined it and all left.
	public static Room AddRoom(string name, Hashtable properties, byte maxPlayers) {
		Room added = new Room(name, properties, maxPlayers, properties != null ? properties.Keys : null, "");
		rooms.Add(added);
		return added;
	}

	// Host side: another client joins `toRoom` (the current room when null). This client hears
	// OnPhotonPlayerConnected on the next frame when it is in that room.
	public static PhotonPlayer AddRemotePlayer(Room toRoom, string name, Hashtable properties = null) {
		Room joined = toRoom ?? room;
		PhotonPlayer other = new PhotonPlayer(false, ++joined.lastActorID, name) { room = joined };
		other.SetCustomProperties(properties);
		joined.players.Add(other);
		if (joined == room) Later(() => Send("OnPhotonPlayerConnected", other));
		return other;
	}

	// Host side: another client in the current room instantiates a prefab; this client gets a copy
	// whose PhotonViews are not its own, and OnPhotonInstantiate with that client as the sender.
	public static GameObject InstantiateRemote(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation) {
		if (!inRoom || owner.room != room) { Debug.LogError("InstantiateRemote: the owner is not in this client's room"); return null; }
		return Spawn(owner, prefabName, position, rotation);
	}

	// Host side: the connection drops. On the next frame this client leaves its room and hears
	// OnConnectionFail(cause), then OnDisconnectedFromPhoton.
	public static void LoseConnection(DisconnectCause cause) {
		Later(() => Drop(new object[] { cause }));
	}

	// Host side: a fresh server and client (between tests): no rooms, no pending answers, not
	// connected, and a local player with no name or properties.
	public static void Reset() {
		rooms.Clear();
		instantiated.Clear();
		pending.Clear();
		room = null;
		connected = false;
		player.room = null;
		player.ID = -1;
		player.name = "";
		player.customProperties.Clear();
	}

	static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation) {
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null) { Debug.LogError("Instantiate: no prefab in Resources named " + prefabName); return null; }
		GameObject made = UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView view in made.GetComponentsInChildren<PhotonView>(true)) {
			view.owner = owner;
		}
		instantiated.Add(made);
		PhotonMessageInfo info = new PhotonMessageInfo(owner);
		foreach (UnityEngine.MonoBehaviour behaviour in made.GetComponents<UnityEngine.MonoBehaviour>())
			Call(behaviour, "OnPhotonInstantiate", info);
		return made;
	}

	static void Join(Room joined, bool created) {
		room = joined;
		player.room = joined;
		player.ID = ++joined.lastActorID;
		joined.players.Add(player);
		if (created) Send("OnCreatedRoom");
		Send("OnJoinedRoom");
	}

	// Objects made through PhotonNetwork go with the room, as PUN cleans up on leaving.
	static void LeaveCurrentRoom() {
		foreach (GameObject made in instantiated)
			if (made != null) UnityEngine.Object.Destroy(made);
		instantiated.Clear();
		room.players.Remove(player);
		if (room.players.Count == 0) rooms.Remove(room);
		player.room = null;
		player.ID = -1;
		room = null;
	}

	static void Drop(object[] failure) {
		if (!connected) return;
		if (inRoom) { LeaveCurrentRoom(); Send("OnLeftRoom"); }
		connected = false;
		if (failure != null) Send("OnConnectionFail", failure);
		Send("OnDisconnectedFromPhoton");
	}

	static string LobbyName(TypedLobby lobby) {
		return lobby == null || lobby.Name == null ? "" : lobby.Name;
	}

	// True when the room lists every expected key with an equal value.
	static bool Lists(Room candidate, Hashtable expected) {
		if (expected != null)
			foreach (KeyValuePair<object, object> pair in expected)
				if (!candidate.listedKeys.Contains(pair.Key) || !object.Equals(candidate.customProperties[pair.Key], pair.Value)) return false;
		return true;
	}

	// A null value removes its key, as in PUN.
	internal static void Merge(Hashtable target, Hashtable changes) {
		if (changes == null) return;
		foreach (KeyValuePair<object, object> pair in changes)
			if (pair.Value == null) target.Remove(pair.Key);
			else target[pair.Key] = pair.Value;
	}

	static void Later(Action answer) {
		if (runner == null) {
			GameObject host = new GameObject("PhotonRunner");
			UnityEngine.Object.DontDestroyOnLoad(host);
			runner = host.AddComponent<PhotonRunner>();
		}
		pending.Add(answer);
	}

	internal static void RunPending() {
		List<Action> now = pending;
		pending = new List<Action>();
		foreach (Action answer in now) answer();
	}

	static void Send(string method, params object[] args) {
		foreach (UnityEngine.MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
			if (behaviour != null) Call(behaviour, method, args);
	}

	// Calls the most derived method of that name (public or not) that takes no arguments or as many as
	// given; an exception is logged, as the engine does.
	internal static void Call(object target, string method, params object[] args) {
		for (Type type = target.GetType(); type != null; type = type.BaseType)
			foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				int count = candidate.GetParameters().Length;
				if (candidate.Name != method || candidate.IsGenericMethodDefinition || (count != 0 && count != args.Length)) continue;
				try { candidate.Invoke(target, count == 0 ? null : args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				return;
			}
	}
}

// Hidden runner: answers the requests of the last frame.
class PhotonRunner : UnityEngine.MonoBehaviour {
	void Update() { PhotonNetwork.RunPending(); }
}
