/// <summary>
/// One ad network: started once, then asked whether an ad is ready before showing it.
/// </summary>
public interface WIAds {
	void InitAdNetwork();
	bool IsAdReady();
	void ShowAd();
}
