/// <summary>
/// Which turn signal a BlinkerEnabler zone switches on.
/// </summary>
public enum BlinkerDirection { LEFT, RIGHT }
