using UnityEngine;
using UnityEngine.Purchasing;

namespace NS_Systems.IAP
{
    /// <summary>
    /// Sells the store's money products through the billing service. It starts the service in Start, so the
    /// windows of its scene have subscribed to OnInit by the time the products are ready.
    /// </summary>
    public class UnityIAPSystem : MonoBehaviour, IStoreListener
    {
        public static UnityIAPSystem Instance;

        public delegate void InitHandler();
        public static event InitHandler OnInit;

        public delegate void PurchaseCompletedHandler(PurchaseEventArgs result);
        public static event PurchaseCompletedHandler OnPurchaseCompletedEvent;

        private IStoreController _storeController;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (StoreManager.StoreItem item in Singleton<StoreManager>.Instance.GetProducts(PurchaseValuteType.Money))
            {
                builder.AddProduct(item.Id, ProductType.Consumable);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Null until the billing service is ready.
        /// </summary>
        public Product[] GetProducts()
        {
            return _storeController == null ? null : _storeController.products.all;
        }

        public void PurchaseProduct(string id)
        {
            if (_storeController == null)
            {
                Debug.LogWarning("IAP not initialized, purchase of " + id + " skipped");
                return;
            }

            _storeController.InitiatePurchase(id);
        }

        #region IStoreListener

        public void OnInitialized(IStoreController controller)
        {
            _storeController = controller;

            if (OnInit != null)
                OnInit();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (OnPurchaseCompletedEvent != null)
                OnPurchaseCompletedEvent(args);

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.LogWarning("Purchase failed: " + product.definition.id + " (" + failureReason + ")");
        }

        #endregion
    }
}
