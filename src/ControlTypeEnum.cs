/// <summary>
/// The steering input, in the order of the control-type choice (GameController3.SetControlType).
/// </summary>
public enum ControlTypeEnum { Accelerometr, Arrows, SteeringWheel }
