using System.Collections.Generic;

/// <summary>
/// One analytics backend; WAnalyticsController sends every event to each supported backend.
/// </summary>
public interface WIAnalytics {
	bool IsCurrentPlatformSupported();
	void EvAppLoaded(Dictionary<string, object> dictionary);
	void EvFirstGoldSpend(Dictionary<string, object> dictionary);
	void EvGoldSpend(Dictionary<string, object> dictionary);
	void EvFirstInAppPurchase(Dictionary<string, object> dictionary);
	void EvInAppPurchase(Dictionary<string, object> dictionary);
	void EvLevelStart(Dictionary<string, object> dictionary);
	void EvLevelPlayed(Dictionary<string, object> dictionary);
	void EvBoosterUse(Dictionary<string, object> dictionary);
	void EvAdWatched(Dictionary<string, object> dictionary);
	void EvRefill(Dictionary<string, object> dictionary);
	void EvRewind(Dictionary<string, object> dictionary);
	void EvGardenUpgrade(Dictionary<string, object> dictionary);
	void EvQuestComplete(Dictionary<string, object> dictionary);
	void EvNotEnoughPoints(Dictionary<string, object> dictionary);
}
