/// <summary>
/// The callback of AdsManager's reward events.
/// </summary>
public delegate void RewardDelegate();
