// Plain stand-in for the video ad package (global class AdColony), written from the scripts' calls.
// No ad service exists: nothing is available until a test calls AdColony.SetAvailable, and only in configured zones.
using System;

public static class AdColony {
	// Rewarded (V4VC) result: success, currency name, amount.
	public static Action<bool, string, int> OnV4VCResult;

	static string[] zones = new string[0];
	static bool videoLoaded, v4vcLoaded;
	static string currencyName;
	static int currencyAmount;

	// Zone of the last ad actually shown (video or V4VC).
	public static string LastShownZone;

	// Test side: makes one plain video and/or one rewarded video (paying amount of currency) available
	// in every configured zone. Each show consumes its ad.
	public static void SetAvailable (bool video, bool v4vc, string currency = "coins", int amount = 1) {
		videoLoaded = video;
		v4vcLoaded = v4vc;
		currencyName = currency;
		currencyAmount = amount;
	}

	public static void Configure (string appVersion, string appId, params string[] zoneIds) {
		zones = zoneIds ?? new string[0];
	}

	static bool Configured (string zone) { return Array.IndexOf (zones, zone) >= 0; }

	public static bool IsVideoAvailable (string zoneId) { return videoLoaded && Configured (zoneId); }
	public static bool IsV4VCAvailable (string zoneId) { return v4vcLoaded && Configured (zoneId); }

	public static void ShowVideoAd (string zoneId) {
		if (!IsVideoAvailable (zoneId)) return;
		videoLoaded = false;
		LastShownZone = zoneId;
	}

	public static void OfferV4VC (bool popup, string zoneId) {
		if (!IsV4VCAvailable (zoneId)) return;
		v4vcLoaded = false;
		LastShownZone = zoneId;
		OnV4VCResult?.Invoke (true, currencyName, currencyAmount);
	}
}
