/// <summary>
/// How a driving level is played: solo, or online free ride.
/// </summary>
public enum GameType { SINGLE_PLAYER, MULTIPLAYER_FREE_RIDE }
