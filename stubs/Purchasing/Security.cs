// Stands in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): CrossPlatformValidator accepts
// only the receipts this stand-in store issued, and gives back their Google Play receipt; any other receipt throws.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing.Security
{
	public enum GooglePurchaseState
	{
		Purchased
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }
		public GooglePurchaseState purchaseState { get; private set; }
		public string purchaseToken { get; private set; }

		internal GooglePlayReceipt(string productID, DateTime purchaseDate, string transactionID, GooglePurchaseState purchaseState, string purchaseToken)
		{
			this.productID = productID;
			this.purchaseDate = purchaseDate;
			this.transactionID = transactionID;
			this.purchaseState = purchaseState;
			this.purchaseToken = purchaseToken;
		}
	}

	// No Apple store here: never issued.
	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }
		public string originalTransactionIdentifier { get; private set; }
		public DateTime subscriptionExpirationDate { get; private set; }
		public DateTime cancellationDate { get; private set; }
		public int quantity { get; private set; }

		AppleInAppPurchaseReceipt()
		{
		}
	}

	public class IAPSecurityException : Exception
	{
		internal IAPSecurityException(string message) : base(message)
		{
		}
	}

	public class CrossPlatformValidator
	{
		static readonly Dictionary<string, GooglePlayReceipt> issued = new Dictionary<string, GooglePlayReceipt>();
		static int lastTransaction;

		/// <summary>
		/// All three arguments are ignored; Unity's validator uses the Google key, the Apple root
		/// certificate and the bundle id to check receipts.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			GooglePlayReceipt receipt;
			if (unityIAPReceipt == null || !issued.TryGetValue(unityIAPReceipt, out receipt))
				throw new IAPSecurityException("Receipt not issued by this store");
			return new IPurchaseReceipt[] { receipt };
		}

		internal static string Issue(string productID)
		{
			lastTransaction++;
			GooglePlayReceipt receipt = new GooglePlayReceipt(productID, DateTime.UtcNow, "standin." + lastTransaction, GooglePurchaseState.Purchased, Guid.NewGuid().ToString("N"));
			string text = JsonConvert.SerializeObject(new Dictionary<string, object> {
				{ "Store", "StandInStore" }, { "TransactionID", receipt.transactionID }, { "ProductID", productID },
				{ "PurchaseDate", receipt.purchaseDate }, { "PurchaseToken", receipt.purchaseToken }
			});
			issued[text] = receipt;
			return text;
		}
	}
}
