/*
 * Fired for each processed purchase, before the product is saved.
 */
namespace Assets.Scripts.IAP
{
	public class IAPPurchasedItemSignal
	{
		public readonly IAPPurchasedItem Item;

		public IAPPurchasedItemSignal(IAPPurchasedItem item)
		{
			Item = item;
		}
	}
}
