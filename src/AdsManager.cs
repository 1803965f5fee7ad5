/*
 * Persistent singleton that picks per-store ad network IDs at startup and shows interstitial and
 * rewarded video ads through Unity Ads, AdColony and Chartboost, falling back to another network
 * when one has nothing ready. Interstitials are gated by a countdown in Update and by the
 * PlayerPrefs flag AdsEnabled. The network tried first rotates after each shown ad and after
 * repeated Chartboost load failures. Rewarded requests rotate their preferred network on every
 * call. Reward results from the network callbacks go to RewardUser or OnRewardFailed, except a
 * skipped Unity Ads video, which only drops the one-shot callback kept from ShowAdsReward.
 */
using UnityEngine;
using Advertisements = UnityEngine.Advertisements;
using UnityEngine.UI;
using ChartboostSDK;

public class AdsManager : MonoBehaviour {

	[System.Serializable]
	public enum Market { GooglePlay, Amazon, AppStore }

	/// <summary>
	/// Chooses which set of store IDs Start copies into the working fields and which URLs MarketUrl
	/// and DeveloperProfileUrl return; Amazon also turns off every Unity Ads path through
	/// MarketUsingUnityAds.
	/// </summary>
	public Market market;

	[Header("Links")]
	public string googlePlayUrl = "https://play.google.com/store/apps/developer?id=Calbetor%20Games";
	public string amazonUrl = string.Empty;
	public string appstoreUrl = string.Empty;

	[Space]
	public string profileGooglePlayUrl = string.Empty;
	public string profileAmazonUrl = string.Empty;
	public string profileAppStoreUrl = string.Empty;

	[Space]
	public string adcolonyAppId_GP;
	public string adcolonyZone_GP;
	public string adcolonyZoneV4VC_GP;

	public string adcolonyAppId_Amazon;
	public string adcolonyZone_Amazon;
	public string adcolonyZoneV4VC_Amazon;

	public string adcolonyAppId_AppStore;
	public string adcolonyZone_AppStore;
	public string adcolonyZoneV4VC_AppStore;

	[Space(5)]
	public string unityadsGameId_GP;
	public string unityadsZoneV4VC_GP;

	public string unityadsGameId_AppStore;
	public string unityadsZoneV4VC_AppStore;

	[Space(5)]
	public bool adsInMainMenu = false;
	public bool adsInGarage = false;
	public bool adsInLoading = false;
	public bool adsAtPause = false;
	public bool adsAtMissionEnd = false;
	public bool adsInGame = false;
	/// <summary>
	/// Seconds of cooldown applied after an interstitial is shown; the first cooldown after Start
	/// is fixed at 12 seconds instead.
	/// </summary>
	public float delayBetweenAds;
	/// <summary>
	/// When set, Start loads levelName right after configuring the networks, and DontDestroyOnLoad
	/// keeps this object alive into that scene.
	/// </summary>
	public bool autoLoadNextScene = false;
	public string levelName;
	public static AdsManager Instance { get; private set; }

	public static bool AdsEnabled {
		// Stored as an int under the string form of the key's hash code; a missing entry reads as
		// 1, so ads stay on until something sets this to false.
		get { return PlayerPrefs.GetInt ("ads_enabled".GetHashCode ().ToString (), 1) == 1; }
		set { PlayerPrefs.SetInt ("ads_enabled".GetHashCode ().ToString (), value ? 1 : 0); }
	}

	public string MarketUrl {
		get
		{
			switch (market) {
			case Market.Amazon: return amazonUrl;
			case Market.AppStore: return appstoreUrl;
			case Market.GooglePlay: return googlePlayUrl;
			default: return string.Empty;
			}
		}
	}


	public string DeveloperProfileUrl {
		get
		{
			switch (market) {
			case Market.Amazon: return profileAmazonUrl;
			case Market.AppStore: return profileAppStoreUrl;
			case Market.GooglePlay: return profileGooglePlayUrl;
			default: return string.Empty;
			}
		}
	}

	/// <summary>
	/// Declaration order matters: rotation code adds 1 and wraps past Chartboost back to UnityAds,
	/// giving the cycle UnityAds, AdColony, Chartboost.
	/// </summary>
	public enum Ads { UnityAds, AdColony, Chartboost }

	/// <summary>
	/// Interstitial network tried first; starts at UnityAds as the default value and advances
	/// through ResetAdsTimer or after three MainMenu load failures.
	/// </summary>
	Ads curAdsId;
	/// <summary>
	/// Rewarded network tried first; it advances once per ShowAdsReward call, whatever the result.
	/// </summary>
	Ads curAdsV4VCId;

	string adcolonyAppId;
	string adcolonyZone;
	string adcolonyZoneV4VC;

	string unityadsGameId;
	string unityadsZoneV4VC;


	/// <summary>
	/// Cooldown gate: Update counts timeToShowAdsDelay down while this is false and sets it once
	/// the value drops below zero; ShowAds does nothing until then.
	/// </summary>
	bool itsTimeToShowAds;
	float timeToShowAdsDelay;
	/// <summary>
	/// Consecutive Chartboost interstitial load failures at CBLocation.MainMenu; cleared on
	/// reaching 3 and by ResetAdsTimer.
	/// </summary>
	int fail;

	// Use this for initialization
	void Awake () {
		// Keeps one instance across scene loads: a later copy destroys its own GameObject, leaving
		// Instance pointing at the first.
		if (Instance) {
			DestroyImmediate (gameObject);
		} else {
			DontDestroyOnLoad (gameObject);
			Instance = this;
		}
	}

	void OnEnable()
	{
		// Listen to all impression-related events

		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
	}

	void OnDisable()
	{
		// Remove event handlers
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;	
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
	}


	public static event RewardDelegate onRewardWatched;
	public static event RewardDelegate onRewardWatchFailed;

	/// <summary>
	/// The callback last passed to ShowAdsReward(RewardDelegate), kept so ClearTempDelegate can
	/// unsubscribe exactly that delegate from the static event.
	/// </summary>
	RewardDelegate tempSuccessDelegate;

	// Use this for initialization
	void Start () {
		// AdColony reports rewarded results through this single static callback, which is assigned
		// rather than added.
		AdColony.OnV4VCResult = OnV4VCResult;

		switch (market) {
		case Market.GooglePlay:
			adcolonyAppId = adcolonyAppId_GP;
			adcolonyZone = adcolonyZone_GP;
			adcolonyZoneV4VC = adcolonyZoneV4VC_GP;
			unityadsGameId = unityadsGameId_GP;
			unityadsZoneV4VC = unityadsZoneV4VC_GP;
			break;
		case Market.Amazon:
			adcolonyAppId = adcolonyAppId_Amazon;
			adcolonyZone = adcolonyZone_Amazon;
			adcolonyZoneV4VC = adcolonyZoneV4VC_Amazon;
			break;
		case Market.AppStore:
			adcolonyAppId = adcolonyAppId_AppStore;
			adcolonyZone = adcolonyZone_AppStore;
			adcolonyZoneV4VC = adcolonyZoneV4VC_AppStore;
			unityadsGameId = unityadsGameId_AppStore;
			unityadsZoneV4VC = unityadsZoneV4VC_AppStore;
			break;
		}

		if ((MarketUsingUnityAds()) && (unityadsGameId!=null && !unityadsGameId.Equals (string.Empty))) {
			Advertisements.Advertisement.Initialize (unityadsGameId);
		}
		if (adcolonyAppId != null && !adcolonyAppId.Equals (string.Empty)) {
			AdColony.Configure (Application.bundleIdentifier, adcolonyAppId, adcolonyZone, adcolonyZoneV4VC);
		}

		// First interstitial allowed 12 seconds after Start; later cooldowns use delayBetweenAds.
		timeToShowAdsDelay = 12;

		if (autoLoadNextScene) {
			Application.LoadLevel (levelName);
		}

		Chartboost.cacheMoreApps (CBLocation.Default);
	}

	// Update is called once per frame
	void Update () {
		if (!itsTimeToShowAds) {
			timeToShowAdsDelay -= Time.deltaTime;
			if (timeToShowAdsDelay < 0) {
				itsTimeToShowAds = true;
			}
		}
	}

	public void ShowAds(Location loc)
	{
		Debug.Log ("AdsManager : Show ad - " + loc.ToString());
		// Both the cooldown and the player setting must allow ads. MainMenu and Garage go through
		// the rotating three-network chooser; every other location uses a Chartboost interstitial
		// at CBLocation.Default.
		if (itsTimeToShowAds && AdsEnabled) {
			switch (loc) {
			case Location.MainMenu:
				if (adsInMainMenu) {
					ShowThreeAdsType ();
				}
				break;
			case Location.Garage:
				if (adsInGarage) {
					ShowThreeAdsType ();
				}
				break;
			case Location.Loading:
				if (adsInLoading) {
					Chartboost.showInterstitial (CBLocation.Default);
				}
				break;
			case Location.Pause:
				if (adsAtPause) {
					Chartboost.showInterstitial (CBLocation.Default);
				}
				break;
			case Location.MissionEnd:
				if (adsAtMissionEnd) {
					Chartboost.showInterstitial (CBLocation.Default);
				}
				break;
			case Location.InGame:
				if (adsInGame) {
					Chartboost.showInterstitial (CBLocation.Default);
				}
				break;
			}
		}
	}

	void ShowThreeAdsType()
	{
		if (!AdsEnabled) {
			return;
		}
		// Tries the first-choice network, then the other video network, then a Chartboost
		// interstitial at CBLocation.MainMenu. Video paths reset the timer here, while the
		// Chartboost path resets it in didDisplayInterstitial. Example: curAdsId is AdColony, no
		// AdColony video is available and Unity Ads is ready, so Unity Ads is shown and curAdsId
		// advances to Chartboost.
		switch (curAdsId) {
		case Ads.AdColony: 
			if (AdColony.IsVideoAvailable (adcolonyZone)) {
				AdColony.ShowVideoAd (adcolonyZone);
				ResetAdsTimer ();
			} else if (MarketUsingUnityAds() && Advertisements.Advertisement.IsReady ()) {
				Advertisements.Advertisement.Show ();
				ResetAdsTimer ();
			} else {
				Chartboost.showInterstitial (CBLocation.MainMenu);
			}
			break;
		case Ads.UnityAds:
			if (MarketUsingUnityAds() && Advertisements.Advertisement.IsReady ()) {
				Advertisements.Advertisement.Show ();
				ResetAdsTimer ();
			} else if (AdColony.IsVideoAvailable(adcolonyZone)) {
				AdColony.ShowVideoAd (adcolonyZone);
				ResetAdsTimer ();
			} else {
				Chartboost.showInterstitial (CBLocation.MainMenu);
			}
			break;
		case Ads.Chartboost:
			Chartboost.showInterstitial (CBLocation.MainMenu);
			break;
		}
	}

	public void ShowMoreGames()
	{
		Application.OpenURL (DeveloperProfileUrl);
	}

	public void OpenMarketPage()
	{
		Application.OpenURL (MarketUrl);
	}

	public enum Location { MainMenu, Garage, Loading, Pause, MissionEnd, InGame }

	/// <summary>
	/// The callback is added to the shared event and remembered so it is removed again after one
	/// reward, failure or skip; a callback still pending from an earlier call is removed first.
	/// </summary>
	public bool ShowAdsReward(RewardDelegate success)
	{
		ClearTempDelegate ();
		onRewardWatched += success;

		tempSuccessDelegate = success;

		return ShowAdsReward ();
	}


	public bool ShowAdsReward()
	{
		bool answer = false;

		// Same three-way fallback as for interstitials, but for rewarded video; answer becomes
		// true when some network was asked to show. When a non-Chartboost network is used or
		// nothing is available, a Chartboost rewarded video is cached so that fallback is ready
		// next time.
		switch (curAdsV4VCId) {
		case Ads.AdColony:
			if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC)) {
				answer = true;
				AdColony.OfferV4VC (true, adcolonyZoneV4VC);
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}
			} else if (MarketUsingUnityAds() && Advertisements.Advertisement.IsReady(unityadsZoneV4VC)) {
				answer = true;
				var options = new Advertisements.ShowOptions() { resultCallback = HandleShowResult };
				Advertisements.Advertisement.Show (unityadsZoneV4VC, options);
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}
			} else if (Chartboost.hasRewardedVideo (CBLocation.Default)) {
				answer = true;
				Chartboost.showRewardedVideo (CBLocation.Default);
			} else {
				
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}

				answer = false;
			}
			break;
		case Ads.UnityAds:
			if (MarketUsingUnityAds() && Advertisements.Advertisement.IsReady(unityadsZoneV4VC)) {
				answer = true;
				var options = new Advertisements.ShowOptions() { resultCallback = HandleShowResult };
				Advertisements.Advertisement.Show (unityadsZoneV4VC, options);
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}
			} else if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC)) {
				answer = true;
				AdColony.OfferV4VC (true, adcolonyZoneV4VC);
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}
			} else if (Chartboost.hasRewardedVideo (CBLocation.Default)) {
				answer = true;
				Chartboost.showRewardedVideo (CBLocation.Default);
			} else {
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}

				answer = false;
			}
			break;
		case Ads.Chartboost:
			if (Chartboost.hasRewardedVideo (CBLocation.Default)) {
				answer = true;
				Chartboost.showRewardedVideo (CBLocation.Default);
			} else if (MarketUsingUnityAds() && Advertisements.Advertisement.IsReady(unityadsZoneV4VC)) {
				answer = true;
				var options = new Advertisements.ShowOptions() { resultCallback = HandleShowResult };
				Advertisements.Advertisement.Show (unityadsZoneV4VC, options);
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}
			} else if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC)) {
				answer = true;
				AdColony.OfferV4VC (true, adcolonyZoneV4VC);
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}
			} else {
				if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}

				answer = false;
			}
			break;
		}

		// Rotation happens on every call, success or not: UnityAds, then AdColony, then
		// Chartboost, then UnityAds again.
		curAdsV4VCId = curAdsV4VCId + 1;

		if (curAdsV4VCId > Ads.Chartboost) {
			curAdsV4VCId = Ads.UnityAds;
		}

		// A false return raises onRewardWatchFailed at once and drops the one-shot callback; a
		// true return leaves both to the network's result callback.
		if (!answer) {
			OnRewardFailed ();
		}

		return answer;
	}

	void RewardUser()
	{
		// Invokes every subscriber, including the one-shot callback, then removes that callback so
		// a later reward does not call it again.
		if (onRewardWatched != null)
			onRewardWatched ();

		ClearTempDelegate ();
	}

	void OnRewardFailed()
	{
		if (onRewardWatchFailed != null)
			onRewardWatchFailed ();

		ClearTempDelegate ();
	}

	void ClearTempDelegate()
	{
		// Removes only the delegate from the last ShowAdsReward call; other subscribers to
		// onRewardWatched stay.
		if (tempSuccessDelegate != null) {
			onRewardWatched -= tempSuccessDelegate;
			tempSuccessDelegate = null;
		}
	}

	void OnV4VCResult(bool success, string name, int amount)
	{
		if (success) {
			RewardUser ();
		} else {
			OnRewardFailed ();
		}
	}

	void didCloseInterstitial(CBLocation location) {
		// Tells the scene's LevelLoader, if there is one, to stop waiting once an interstitial
		// closes or is clicked.
		WaitAds (false);
	}
	
	void didDisplayInterstitial(CBLocation location) {
		WaitAds (true);
		// MainMenu interstitials come from ShowThreeAdsType, so they also rotate curAdsId;
		// interstitials at other locations only restart the cooldown.
		if (location == CBLocation.MainMenu) {
			ResetAdsTimer ();
		} else {
			itsTimeToShowAds = false;
			timeToShowAdsDelay = delayBetweenAds;
			
		}
	}

	void didClickInterstitial(CBLocation location) {
		WaitAds (false);
	}

	void didCompleteRewardedVideo(CBLocation location, int reward) {
		RewardUser ();
	}

	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		// Raises onRewardWatchFailed directly for any location, without clearing the one-shot
		// callback. Only MainMenu failures count: the third in a row moves curAdsId to the next
		// network and zeroes the count.
		if (onRewardWatchFailed != null) {
			onRewardWatchFailed ();
		}
		if (location == CBLocation.MainMenu) {
			fail++;
			if (fail == 3) {
				fail = 0;
				curAdsId = curAdsId + 1;
				if (curAdsId > Ads.Chartboost) {
					curAdsId = Ads.UnityAds;
				}
			}
		}
	}
	
	void WaitAds(bool wait) {
		// Searches the loaded scenes for a LevelLoader on each call; when none is found, nothing
		// happens.
		LevelLoader loader = null;
		try {
			loader = FindObjectOfType(typeof(LevelLoader)) as LevelLoader;
		} catch {}
		if (loader != null) {
			loader.WaitAds(wait);
		}
	}

	void ResetAdsTimer()
	{
		curAdsId = curAdsId + 1;
		if (curAdsId > Ads.Chartboost) {
			curAdsId = Ads.UnityAds;
		}
		itsTimeToShowAds = false;
		timeToShowAdsDelay = delayBetweenAds;
		fail = 0;
	}

	bool MarketUsingUnityAds()
	{
		// True for Google Play and App Store; Amazon has no Unity Ads IDs.
		if (market == Market.GooglePlay || market == Market.AppStore)
			return true;
		else
			return false;
	}

	private void HandleShowResult (Advertisements.ShowResult result)
	{
		// Rewarded Unity Ads result: Finished grants the reward, Skipped only drops the one-shot
		// callback without raising onRewardWatchFailed, and Failed takes the failure path.
		switch (result)
		{
		case Advertisements.ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			RewardUser ();
			break;
			
		case Advertisements.ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			ClearTempDelegate ();
			break;
			
		case Advertisements.ShowResult.Failed:
			OnRewardFailed ();
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
}
