/*
 * Records a processed purchase by item, store receipt and transaction id.
 */
namespace Assets.Scripts.IAP
{
	public class IAPPurchasedItem
	{
		public IAPItem Item;
		public string Receipt;
		public string TransactionID;
	}
}
