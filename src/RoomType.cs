/// <summary>
/// The kind of online room; kept in the room's properties (a missing one reads as UNDEFINED).
/// </summary>
public enum RoomType { UNDEFINED = 0, FREE_RIDE }
