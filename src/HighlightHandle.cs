// A door handle that glows while enabled (HighlightHandleController switches it).
public class HighlightHandle : EmissiveIndicator {
}
