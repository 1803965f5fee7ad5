// The callback of AdsManager's reward events.
public delegate void RewardDelegate ();
