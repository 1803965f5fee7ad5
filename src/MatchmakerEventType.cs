/// <summary>
/// What the matchmaker reports to PhotonMatchmakerBehaviour.OnMatchmakerEvent.
/// </summary>
public enum MatchmakerEventType
{
    CONNECTED,
    CONNECTION_LOST,
    DISCONNECTED,
    SWITCH_ROOM_STARTED,
    ROOM_JOINED,
    FAIL_TO_JOIN_ROOM,
    FAIL_TO_CREATE_ROOM,
    PLAYER_CONNECTED,
    PLAYER_DISCONNECTED
}
