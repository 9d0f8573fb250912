/*
 * Signal carrying a product that IAPManager added after a purchase or restore.
 */
namespace Assets.Scripts.IAP
{
	public class IAPProductLoadedSignal
	{
		public IAPProduct Product { get; }

		public IAPProductLoadedSignal(IAPProduct product)
		{
			Product = product;
		}
	}
}
