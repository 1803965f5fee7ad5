/// <summary>
/// A door handle that glows while enabled (HighlightHandleController switches it).
/// </summary>
public class HighlightHandle : EmissiveIndicator
{
}
