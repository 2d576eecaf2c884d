/// <summary>
/// Groups string constants. StoreGifts names gift types, and its gold matches the key
/// GetGoldAmountByPackageID reads. rewardTypes lists ten reward keys, mixing these constants with
/// literals, and as a static array it can change at runtime. StoreProductType names product ids,
/// and the first five match those StartInit registers and WStoreController's dictionaries use.
/// </summary>
public class WStoreProduct
{
	public struct StoreGifts
	{
		//Product gifts types
		public const string gold = "gold";
		public const string life = "life";
		public const string booster1 = "booster1";
		public const string booster2 = "booster2";
		public const string specialball1 = "specialball1";
		public const string specialball2 = "specialball2";

		public const string refill = "refill";
		public const string infinitylives = "infinitylives";
		public static string[] rewardTypes = { gold, booster1, booster2, "booster3", "booster4", "booster5", "superball1", "superball2", "refillpack", infinitylives };
	}
	public struct StoreProductType
	{
		public const string STORE_PACKAGE_1 = "goldpackage_1";
		public const string STORE_PACKAGE_2 = "goldpackage_2";
		public const string STORE_PACKAGE_3 = "goldpackage_3";
		public const string STORE_PACKAGE_4 = "goldpackage_4";
		public const string STORE_PACKAGE_5 = "goldpackage_5";
		public const string GoldPack50 = "goldpack50";
		public const string GoldPack100 = "goldpack100";
		public const string SpecialPack1 = "specialpack1";
		public const string LoyaltyPack1 = "loyaltypack1";
	}
}
