// Which turn signal a BlinkerEnabler zone switches on.
public enum BlinkerDirection { LEFT, RIGHT }
