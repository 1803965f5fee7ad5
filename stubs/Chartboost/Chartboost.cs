// Plain stand-in for the interstitial and rewarded-video ad package (namespace ChartboostSDK), written from the scripts' calls.
// No ad service exists: nothing is loaded until a test calls Chartboost.SetAvailable.
using System;
using System.Collections.Generic;

namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation ("Default");
		public static readonly CBLocation MainMenu = new CBLocation ("MainMenu");
		readonly string name;
		CBLocation (string name) { this.name = name; }
		public override string ToString () { return name; }
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost {
		public static event Action<CBLocation> didCloseInterstitial, didDisplayInterstitial, didClickInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		static bool interstitialLoaded, rewardedVideoLoaded, watchedToEnd;
		static int rewardAmount;

		// Cache requests in call order ("moreApps Default", "rewardedVideo Default"); caching loads nothing.
		public static readonly List<string> CacheRequests = new List<string> ();
		// Location of the last ad actually shown (interstitial or rewarded video), null if none.
		public static CBLocation LastShown;

		// Test side: makes one interstitial and/or one rewarded video (paying reward) loaded; a video
		// not watched to its end is closed with no completion. Each show consumes its loaded ad.
		public static void SetAvailable (bool interstitial, bool rewardedVideo, int reward = 1, bool watchToEnd = true) {
			interstitialLoaded = interstitial;
			rewardedVideoLoaded = rewardedVideo;
			rewardAmount = reward;
			watchedToEnd = watchToEnd;
		}

		public static void cacheMoreApps (CBLocation location) { CacheRequests.Add ("moreApps " + location); }
		public static void cacheRewardedVideo (CBLocation location) { CacheRequests.Add ("rewardedVideo " + location); }
		public static bool hasRewardedVideo (CBLocation location) { return rewardedVideoLoaded; }

		public static void showInterstitial (CBLocation location) {
			if (!interstitialLoaded) {
				didFailToLoadInterstitial?.Invoke (location, CBImpressionError.NoAdFound);
				return;
			}
			interstitialLoaded = false;
			LastShown = location;
			didDisplayInterstitial?.Invoke (location);
			didCloseInterstitial?.Invoke (location);
		}

		public static void showRewardedVideo (CBLocation location) {
			if (!rewardedVideoLoaded) return;
			rewardedVideoLoaded = false;
			LastShown = location;
			if (watchedToEnd) didCompleteRewardedVideo?.Invoke (location, rewardAmount);
		}
	}
}
