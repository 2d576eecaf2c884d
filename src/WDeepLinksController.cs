/*
 * Parses an incoming deep-link payload into public static flags and values that other code reads.
 * DeserializeDeepLink accepts a JSON object or a raw URL; for JSON it follows the first of several
 * known keys and passes a nested dictionary or a URL string on. Both parsers require deeplinkid
 * and deeplinktype, store the payload in dataJSON or dataURL, and call SetFlags for any type other
 * than reward. SetFlags' helpers read that stored payload and SetFlags then clears it, so storing
 * must come first.
 */
using System.Collections.Generic;
using System.Linq;


public class WDeepLinksController
{
    /// <summary>
    /// Nothing in this class sets any of these flags back to false.
    /// </summary>
    public static bool RewardPopupShow = false;
    public static int RewardAmount = 0;
    public static bool LinkPartShopShow = false;
    public static bool LinkPartLeaderboardShow = false; 
    public static bool LinkPartSuperSaleShow = false;
    public static bool LinkPartSpecialOfferShow = false;
    public static int LinkPartInfoPopupShow = 0;
    public static bool FacebookConnectFlag = false;

    /// <summary>
    /// Type of the last parsed link; both parsers write it even when they bail out afterwards.
    /// </summary>
    private static string deepLinksType = string.Empty;

    private const string linkPartAppkConstStr = "linkpartappk";

    private const string deepLinkIDConstStr = "deeplinkid";
    private const string deepLinkTypeConstStr = "deeplinktype";
    private const string deepLinkReachHowManyConstStr = "deeplinkreachhowmany";
    private const string rewardConstStr = "reward";
    private const string linkPartAppkStr = "linkpartappk";
    private const string linkPartTypeConstStr = "linkparttype";
    private const string simpleOpenAppkConstStr = "simpleopenappk";
    private const string connectFBConstStr = "fbconnect";

    private const string rewardTypeConstStr = "rewardtype";
    private const string rewardAmountConstStr = "rewardamount";
    public static string RewardType = string.Empty;

    public static string FBID = string.Empty;

    public static string LinkPart = string.Empty;
    private const string shopConstStr = "shop";
    private const string leaderboardConstStr = "leaderboard";
    private const string supersaleConstStr = "supersale";
    private const string specialofferConstStr = "specialoffer";

    /// <summary>
    /// Hold the latest parsed payload so the SetFlags helpers can read fields such as rewardtype;
    /// SetFlags sets both to null afterwards.
    /// </summary>
    public static Dictionary<string, object> dataJSON;
    public static Dictionary<string, string> dataURL;


    public static void DeserializeDeepLink(string deepLinkString)
    {
        try
        {
            WDebug.Log("DeepLink received: " + deepLinkString);

            // The cast throws when the JSON top level is not an object; the catch below logs it
            // and nothing is set.
            Dictionary<string, object> JSONdata = (Dictionary<string, object>)Cylevex.MiniJSON.Json.Deserialize(deepLinkString);

            if (JSONdata != null)
            {
                string valueText;
                object value;
                // Only the first key found in this order is used, so an object with both url and
                // data is read from url alone.
                if (JSONdata.TryGetValue(deepLinkIDConstStr, out value))
                {
                    valueText = value.ToString();
                    DeserializeDeepLinkParametersFromJSON(JSONdata);
                }
                else
                    if (JSONdata.TryGetValue("url", out value))
                    {
                        valueText = value.ToString();
                        if (valueText.Contains("?"))
                        {
                            DeserializeDeepLinkParametersFromURL(valueText);
                        }
                    }
                    else
                        if (JSONdata.TryGetValue("target_url", out value))
                        {
                            valueText = value.ToString();
                            if (valueText.Contains("?"))
                            {
                                DeserializeDeepLinkParametersFromURL(valueText);
                            }
                        }
                        else
                            if (JSONdata.TryGetValue("userdata", out value))
                            {
                                valueText = value.ToString();
                                // The userdata value must itself be a JSON object; any other type
                                // fails the cast and ends in the catch.
                                DeserializeDeepLinkParametersFromJSON((Dictionary<string, object>)value);
                            }
                            else
                                if (JSONdata.TryGetValue("data", out value))
                                {
                                    valueText = value.ToString();
                                    DeserializeDeepLinkParametersFromJSON((Dictionary<string, object>)value);
                                }
                                else
                                    if (JSONdata.TryGetValue("l", out value))
                                    {
                                        valueText = value.ToString();
                                        WDebug.Log("DeepLink7:" + valueText);
                                        // Unlike url and target_url there is no '?' check here;
                                        // the URL parser returns early when there is none.
                                        DeserializeDeepLinkParametersFromURL(valueText);
                                    }
            }
            else
            {
                if (deepLinkString.StartsWith("http") && deepLinkString.Contains("?"))
                {
                    DeserializeDeepLinkParametersFromURL(deepLinkString);
                }
            }
        }
        catch (System.Exception e)
        {
            WDebug.Log("DeepLinks deserialization failed: [" + deepLinkString + "] because of: " + e.Message);
        }
    }

    private static void DeserializeDeepLinkParametersFromJSON(Dictionary<string, object> dataJSONloc)
    {
        object idValue, typeValue;
        // Without both id and type the payload is dropped and no state changes.
        if (!dataJSONloc.TryGetValue(deepLinkIDConstStr, out idValue) || !dataJSONloc.TryGetValue(deepLinkTypeConstStr, out typeValue)) { return; }

        object reachValue;

        // A key present with a JSON null value makes ToString throw here, which the caller's catch
        // logs.
        string deepLinkId = idValue.ToString();
        deepLinksType = typeValue.ToString();

        if (deepLinkId == null || deepLinkId == string.Empty || deepLinksType == null || deepLinksType == string.Empty) { return; }

        // Stored before dispatch because SetFlags' helpers read the reward or link-part fields
        // from it.
        dataJSON = dataJSONloc;

        if (deepLinksType == rewardConstStr)
        {
            // For reward links only deeplinkreachhowmany is checked; no flags are set here and
            // dataJSON stays filled.
            if (!dataJSONloc.TryGetValue(deepLinkReachHowManyConstStr, out reachValue)) { return; }

            string deepLinkReachHowMany = reachValue.ToString();
            if (deepLinkReachHowMany == null || deepLinkReachHowMany == string.Empty) { return; }
        }
        else
        {
            SetFlags(deepLinksType, true);
        }
    }

    private static void DeserializeDeepLinkParametersFromURL(string urlString)
    {
        int index = urlString.IndexOf("?");
        // Returns when there is no '?' or it is the last character, since the query would be
        // empty.
        if (index == -1 || index + 1 >= urlString.Length) { return; }

        string dataPart = urlString.Substring(index + 1, urlString.Length - index - 1);
        WDebug.Log("DeepLink dataPart: " + dataPart);

        // Example: "?deeplinkid=7&deeplinktype=linkpartappk&linkparttype=shop" gives three pairs.
        // Pieces are split on '&', '/' and '\', pieces without exactly one '=' are dropped, a
        // repeated key keeps its first value, and values are not URL-decoded.
        dataURL = dataPart.Split(new char[] { '&', '/', '\\' })
            .Select(part => part.Split(new char[] { '=' }))
            .Where(part => part.Length == 2)
            .GroupBy(sp => sp[0])
            .ToDictionary(g => g.Key, g => g.First()[1]);

        string deepLinkId;
        // The out argument writes the static deepLinksType directly, setting it to null when
        // deeplinktype is missing. Empty values such as "deeplinkid=" pass here, unlike in the
        // JSON parser.
        if (!dataURL.TryGetValue(deepLinkIDConstStr, out deepLinkId) || !dataURL.TryGetValue(deepLinkTypeConstStr, out deepLinksType)) { return; }

        if (deepLinksType == rewardConstStr)
        {
            string deepLinkReachHowMany;
            if (!dataURL.TryGetValue(deepLinkReachHowManyConstStr, out deepLinkReachHowMany)) { return; }
        }
        else
        {
            // With the example above, SetFlags reaches SetFlagsForLinkPartAppk, which sets
            // LinkPartShopShow.
            SetFlags(deepLinksType);
        }
    }

    /// <summary>
    /// The parameter hides the static deepLinksType, so the switch reads the argument.
    /// simpleopenappk and unknown types set nothing, but the payload fields are still cleared.
    /// </summary>
    public static void SetFlags(string deepLinksType, bool jsonFlag = false)
    {
        switch (deepLinksType)
        {
            case rewardConstStr:
                SetFlagsForReward(jsonFlag);
                break;

            case linkPartAppkStr:
                SetFlagsForLinkPartAppk(jsonFlag);
                break;

            case simpleOpenAppkConstStr:
                break;

            case connectFBConstStr:
                FacebookConnectFlag = true;
                break;

            default:
                break;
        }

        dataJSON = null;
        dataURL = null;
    }

    private static void SetFlagsForReward(bool jsonFlag)
    {
        string rewType = string.Empty;
        string rewAmount = string.Empty;

        // jsonFlag picks which stored payload holds rewardtype and rewardamount.
        if (jsonFlag)
        {
            object typeValue, amountValue;
            Dictionary<string, object> JSONdata = dataJSON;

            if (!JSONdata.TryGetValue(rewardTypeConstStr, out typeValue) || !JSONdata.TryGetValue(rewardAmountConstStr, out amountValue)) { return; }
            
            rewType = typeValue.ToString();
            rewAmount = amountValue.ToString();
        }
        else
        {
            Dictionary<string, string> URLdata = dataURL;

            if (!URLdata.TryGetValue(rewardTypeConstStr, out rewType) || !URLdata.TryGetValue(rewardAmountConstStr, out rewAmount)) { return; }
        }

        if (rewType == null || rewType == string.Empty || rewAmount == null || rewAmount == string.Empty) { return; }

        // The type must match an entry of WStoreProduct.StoreGifts.rewardTypes exactly, case
        // included.
        if (!IsInRewardTypes(rewType)) { return; }

        RewardPopupShow = true;
        RewardType = rewType;
        // Example: rewardamount "50" gives 50. A non-numeric or out-of-range amount throws after
        // RewardPopupShow and RewardType are already set, leaving RewardAmount unchanged.
        RewardAmount = System.Convert.ToInt32(rewAmount);
    }

    private static void SetFlagsForLinkPartAppk(bool jsonFlag)
    {
        if (jsonFlag)
        {
            object linkPartValue;
            Dictionary<string, object> JSONdata = dataJSON;

            if (!JSONdata.TryGetValue(linkPartTypeConstStr, out linkPartValue)) { return; }

            LinkPart = linkPartValue.ToString();

            if (LinkPart == null || LinkPart == string.Empty) { return; }
        }
        else
        {
            Dictionary<string, string> URLdata = dataURL;

            // The out argument writes LinkPart directly; on a miss it becomes null.
            if (!URLdata.TryGetValue(linkPartTypeConstStr, out LinkPart)) { return; }
        }

        if (LinkPart == null) { return; }

        // Only these four values raise a flag; any other link part is stored in LinkPart but shows
        // nothing.
        if (LinkPart == shopConstStr)
        {
            LinkPartShopShow = true;
        }
        else if (LinkPart == leaderboardConstStr)
        {
            LinkPartLeaderboardShow = true;
        }
        else if (LinkPart == supersaleConstStr)
        {
            LinkPartSuperSaleShow = true;
        }
        else if (LinkPart == specialofferConstStr)
        {
            LinkPartSpecialOfferShow = true;
        }
    }

    private static bool IsInRewardTypes(string type)
    {
        // Linear search; an empty rewardTypes array rejects every type.
        for (int i = 0; i < WStoreProduct.StoreGifts.rewardTypes.Length; i++)
        {
            if (WStoreProduct.StoreGifts.rewardTypes[i] == type)
            {
                return true;
            }
        }

        return false;
    }
}
