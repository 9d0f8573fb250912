/*
 * Request signal naming the item to buy; IAPManager starts that purchase.
 */
namespace Assets.Scripts.IAP
{
	public class IAPPurchaseItemSignal
	{
		public readonly IAPItem Item;

		public IAPPurchaseItemSignal(IAPItem item)
		{
			Item = item;
		}
	}
}
