// Stand-in for the ad service: there is no interstitial or banner to show, and a rewarded video is always
// ready; once "watched" it runs the reward callback.
using System;

public class GlobalAdManager : PersistentLocalSingleton<GlobalAdManager> {
	public bool hasInterstitial() { return false; }
	public void showInterstitial(int delay, string placement, Action onClosed) { showInterstitial(placement, onClosed); }
	public void showInterstitial(string placement, Action onClosed) { if (onClosed != null) onClosed(); }
	public void hideBanner() { }
	public bool hasVideo(string placement) { return true; }
	public void showVideoAds(Action onRewarded, string placement) { onRewarded(); }
}
