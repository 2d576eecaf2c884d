// Stands in for the generated obfuscated store keys of Unity IAP (GooglePlayTangle, AppleTangle): they hold no key.
namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
