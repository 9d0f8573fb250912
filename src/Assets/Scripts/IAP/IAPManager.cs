/*
 * Connects Unity IAP to the game's signals. The constructor registers four store products and
 * starts initialization; OnInitialized then stores the controller, creates the product library and
 * replays each product with a receipt through AddPurchasedProduct. An IAPPurchaseItemSignal leads
 * to PurchaseProductID, after which the store calls ProcessPurchase. ProcessPurchase fires
 * IAPPurchasedItemSignal for the thank-you dialog and booster points, then records the product,
 * saving it to player data and firing IAPProductLoadedSignal. Store state sits in static fields
 * shared by every instance, and failures appear as notification dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Signals.Skills;
using Assets.Scripts.UI.Notification;
using UnityEngine;
using UnityEngine.Purchasing;
using Zenject;

namespace Assets.Scripts.IAP
{
	public class IAPManager : IStoreListener 
	{
		private static SignalBus _signalBus;
		private static PlayerDataManager _playerDataManager;
		private static NotificationDialog.Factory _notificationFactory;

		private static IStoreController _storeController;
		private static IExtensionProvider _storeExtensionProvider;

		private static List<IAPProduct> _productLibrary;

		private const string ProductIdPremium = "com.obvevan.hurricaneoutbreak.premium";
		private const string ProductIdGlobalWarming = "com.obvevan.hurricaneoutbreak.globalwarming";
		private const string ProductIdBooster1 = "com.obvevan.hurricaneoutbreak.booster1";
		private const string ProductIdBooster2 = "com.obvevan.hurricaneoutbreak.booster2";

		/// <summary>
		/// True only after OnInitialized has stored both the controller and the extension provider.
		/// </summary>
		private static bool IsInitialized => _storeController != null && _storeExtensionProvider != null;

		/// <summary>
		/// Lists the items that a receipt marks as owned; consumable boosters are never reported as
		/// owned.
		/// </summary>
		private readonly List<IAPItem> _nonConsumableItems = new List<IAPItem>{IAPItem.Premium, IAPItem.GlobalWarming};

		public IAPManager(SignalBus signalBus, PlayerDataManager playerDataManager, NotificationDialog.Factory notificationFactory)
		{
			_signalBus = signalBus;
			_playerDataManager = playerDataManager;
			_notificationFactory = notificationFactory;

			InitializePurchasing();

			_signalBus.Subscribe<IAPPurchaseItemSignal>((signal) =>
			{
				PurchaseProductID(signal.Item);
			});

			_signalBus.Subscribe<IAPPurchasedItemSignal>((signal) =>
			{
				// Runs for each IAPPurchasedItemSignal that ProcessPurchase fires. Boosters also
				// fire SkillPointIncreaseSignal, 200 points for Booster1 and 500 for Booster2.
				switch (signal.Item.Item)
				{
					case IAPItem.Premium: _notificationFactory.Create("Purchase Successful", "Congratulations, you now own Premium edition of Hurricane Outbreak.  Ads are disabled and the fast foward feature is enabled.  Thanks for supporting the game.  Enjoy it!");
						break;
					case IAPItem.GlobalWarming:
						_notificationFactory.Create("Purchase Successful", "Thank you for purchasing the Global Warming scenario.  5 quests and 5 new hurricane categories are available in this scenario.  After you beat all 5 quests, try to post the high score in the global warming leader board!");
						break;
					case IAPItem.Booster1:
						_notificationFactory.Create("Purchase Successful", "Thank you for purchasing a points booster pack.  200 points have been awarded to you." +
																	"You can spend the points to upgrade the hurricane.");
						_signalBus.Fire(new SkillPointIncreaseSignal(200));
						break;
					case IAPItem.Booster2:
						_notificationFactory.Create("Purchase Successful", "Thank you for purchasing a points booster pack.  500 points have been awarded to you." +
																"You can spend the points to upgrade the hurricane.");
						_signalBus.Fire(new SkillPointIncreaseSignal(500));
						break;
				}
			});
		}

		private void InitializePurchasing()
		{
			// If OnInitialized has already set up the store, the products are replayed from their
			// receipts instead of initializing again.
			if (IsInitialized)
			{
				DoPurchaseHistory();
				return;
			}

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// Each product is registered under one id, which also serves as its Google Play store
			// id. Premium and GlobalWarming are bought once; boosters can be bought any number of
			// times.
			builder.AddProduct(ProductIdPremium, ProductType.NonConsumable, new IDs { { ProductIdPremium, "GooglePlay" } });
			builder.AddProduct(ProductIdGlobalWarming, ProductType.NonConsumable, new IDs { { ProductIdGlobalWarming, "GooglePlay" } });
			builder.AddProduct(ProductIdBooster1, ProductType.Consumable, new IDs { { ProductIdBooster1, "GooglePlay" } });
			builder.AddProduct(ProductIdBooster2, ProductType.Consumable, new IDs { { ProductIdBooster2, "GooglePlay" } });

			// Initialization finishes asynchronously, through OnInitialized or OnInitializeFailed
			// on this listener.
			UnityPurchasing.Initialize(this, builder);
		}

		private void DoPurchaseHistory()
		{
			if (!IsInitialized)
			{
				_notificationFactory.Create("Error", "DoPurchaseHistory FAIL. Unity IAP is not initialized");
			}

			// Re-adds and saves every product that holds a receipt, which restores owned items at
			// startup.
			foreach (var product in _storeController.products.all)
			{
				if (product.hasReceipt)
				{
					AddPurchasedProduct(product);
				}
			}
		}

		private void AddPurchasedProduct(Product product)
		{
			// An unknown id throws IAPException here, which the calling OnInitialized or
			// ProcessPurchase catches.
			var itemType = ProductIDToItemType(product.definition.id);
			var purchasedItem = new IAPPurchasedItem
			{
				Item = itemType,
				Receipt = "",
				TransactionID = product.transactionID
			};

			var newProduct = AddProduct(product);

			// Follows the product type registered at initialization, so Premium and GlobalWarming
			// are saved as non-consumable and boosters as consumable.
			if (product.definition.type == ProductType.NonConsumable)
			{
				_playerDataManager.SaveNonConsumableItem(purchasedItem);
			}
			else
			{
				_playerDataManager.SaveConsumableItem(purchasedItem);
			}

			_signalBus.Fire(new IAPProductLoadedSignal(newProduct));
		}

		private IAPProduct AddProduct(Product product)
		{
			var itemType = ProductIDToItemType(product.definition.id);

			// Owned is true only for a non-consumable with a receipt. The library keeps the first
			// entry per item type; a later one is still returned and signalled but not stored.
			var newProduct = new IAPProduct
			{
				ItemType = itemType,
				LocalizedName = product.metadata.localizedTitle,
				LocalizedPrice = product.metadata.localizedPriceString,
				Owned = _nonConsumableItems.Contains(itemType) && product.hasReceipt
			};

			if (!_productLibrary.Exists(x => x.ItemType == newProduct.ItemType))
			{
				_productLibrary.Add(newProduct);
			}

			return newProduct;
		}

		public bool HasProduct(IAPItem item)
		{
			// Returns false before OnInitialized creates the library, just as GetProduct returns
			// null then.
			var product = _productLibrary?.FirstOrDefault(x => x.ItemType == item);
			if (product == null)
			{
				return false;
			}

			return product.Owned;
		}

		public IAPProduct GetProduct(IAPItem item)
		{
			return _productLibrary?.FirstOrDefault(x => x.ItemType == item);
		}

		private void PurchaseProductID(IAPItem item)
		{
			try
			{
				// Every refusal below throws IAPException, and the catch turns it into an error
				// dialog, so no exception escapes the purchase signal handler.
				var productId = ItemTypeToProductID(item);

				if (IsInitialized)
				{
					var product = _storeController.products.WithID(productId);

					if (product == null)
					{
						throw new IAPException($"Product {item} is not found");
					}

					// A non-consumable with a receipt is already owned and is refused; consumables
					// can be bought again.
					if (product.hasReceipt && product.definition.type != ProductType.Consumable)
					{
						throw new IAPException($"Unable to purchase product {item}.  User already has the item");
					}

					if (product.availableToPurchase)
					{
						_storeController.InitiatePurchase(product);
					}
					else
					{
						throw new IAPException($"Product {item} is not available for purchase");
					}
				}
				else
				{
					throw new IAPException($"Cannot buy product {item}.  Unity IAP not initialized" );
				}
			}
			catch (IAPException e)
			{
				_notificationFactory.Create("Error", "PurchaseProductID FAIL. " + e.Message);
			}
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			try
			{
				_storeController = controller;
				_storeExtensionProvider = extensions;

				// Each successful initialization creates a new empty library before the receipts
				// are replayed into it.
				_productLibrary = new List<IAPProduct>();

				DoPurchaseHistory();
			}
			catch (IAPException e)
			{
				_notificationFactory.Create("Error", "IAPManager OnInitialized FAIL. " + e.Message);
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			_notificationFactory.Create("Error", $"OnInitializeFailed FAIL. {error}. Try restarting the game.  If persists, email support@studio.example.");
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			try {
				var purchasedItem = new IAPPurchasedItem
				{
					Item = ProductIDToItemType(args.purchasedProduct.definition.id),
					Receipt = args.purchasedProduct.receipt,
					TransactionID = args.purchasedProduct.transactionID
				};

				// The purchased signal goes out before the product is recorded, so its handler
				// shows the dialog and awards booster points first.
				_signalBus.Fire(new IAPPurchasedItemSignal(purchasedItem));

				AddPurchasedProduct(args.purchasedProduct);
				return PurchaseProcessingResult.Complete;
			}
			catch (IAPException e)
			{
				_notificationFactory.Create("Error", "ProcessPurchase FAIL. " + e.Message);
				// Pending leaves the transaction unfinished with Unity IAP, while Complete above
				// finishes it.
				return PurchaseProcessingResult.Pending;
			}
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// A purchase the user cancelled ends without a dialog. Any other reason is shown
			// together with the store-specific id.
			if (failureReason == PurchaseFailureReason.UserCancelled)
			{
				return;
			}

			_notificationFactory.Create("Error", $"OnPurchaseFailed FAIL. Product: '{product.definition.storeSpecificId}', PurchaseFailureReason: {failureReason}");
		}

		/// <summary>
		/// Inverse of ItemTypeToProductID; any id outside the four registered products throws
		/// IAPException.
		/// </summary>
		private IAPItem ProductIDToItemType(string productId)
		{
			switch (productId)
			{
				case ProductIdPremium : return IAPItem.Premium;
				case ProductIdGlobalWarming: return IAPItem.GlobalWarming;
				case ProductIdBooster1 : return IAPItem.Booster1;
				case ProductIdBooster2: return IAPItem.Booster2;
				default: throw new IAPException("Invalid product id " + productId);
			}
		}

		private string ItemTypeToProductID(IAPItem item)
		{
			switch (item)
			{
				case IAPItem.Premium: return ProductIdPremium;
				case IAPItem.GlobalWarming: return ProductIdGlobalWarming;
				case IAPItem.Booster1: return ProductIdBooster1;
				case IAPItem.Booster2: return ProductIdBooster2;
				default: throw new IAPException($"Invalid product {item}");
			}
		}
	}
}
