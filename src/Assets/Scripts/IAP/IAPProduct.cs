/*
 * Holds store product data for display, plus ownership for non-consumables.
 */
namespace Assets.Scripts.IAP
{
	public class IAPProduct
	{
		public IAPItem ItemType;
		public string LocalizedName;
		public string LocalizedPrice;

		public bool Owned;
	}
}
