/*
 * Drives one coin-purchase button in an offer popup. It fills labels with prices and coin amounts
 * for a product, starts the store purchase on click, and reports the result through OnProcessed.
 * Coin amounts are the product's virtual counts multiplied by the game's prize multiplier, which
 * is read once in the constructor. Payment events are subscribed only when a purchase starts, and
 * Dispose removes them.
 */
using UnityEngine;

namespace Offers
{
    public class BuyCoinsAction : OfferPopupAction
    {
        private readonly PaymentManager paymentManager;
        private readonly long prize;

        private readonly ProductInfo product;
        private readonly string skuKey;
        private readonly UIButton button;

        private readonly long bet;

        public BuyCoinsAction(ActionData data, UIElement[] elements, ProductInfo product)
            : base(data, elements)
        {
            // Read once so the labels and the granted prize use the same multiplier. For example,
            // 5,000 virtual coins with a multiplier of 3 are shown and granted as 15,000.
            bet = GameLogicAdapter.PrizeMultiplayer;
            this.product = product;
            paymentManager = BaseGenericSingleton<PaymentManager>.Instance;
            skuKey = paymentManager.GetNativeSku(product.real_product_is);
            prize = product.virtual_product_is * bet;

            button = InitializeButton("ButtonId", Buy);
            IntializeLabels(product);
            InitializeLabel("LavelLabelId", GameLogicAdapter.CurrentLevel.ToString());
        }

        public override void Dispose()
        {
            base.Dispose();
            paymentManager.PurchaseSucceeded -= PaymentManager_PurchaseSucceeded;
            paymentManager.PurchaseError -= PaymentManager_PurchaseError;
        }

        private void PaymentManager_PurchaseError(object sender, PurchaseErrorArgs e)
        {
            // The payment manager raises events for every purchase, so only events for this
            // action's store SKU are handled.
            if (skuKey == e.ProductId)
            {
                // An error reports user action 1 with conversion 0; the success handler below
                // reports 1 and 1.
                OnProcessed(new OfferActionEventArgs(product, 1, 0));
            }
        }

        private void PaymentManager_PurchaseSucceeded(object sender, PurchaseArgs purchaseArgs)
        {
            if (skuKey == purchaseArgs.ProductId)
            {
                AddCoins(prize);

                OnProcessed(new OfferActionEventArgs(product, 1, 1));
            }
        }

        public override void TimeOut()
        {
            base.TimeOut();
            // If the popup has a disabled-button object, that object takes the place of the live
            // button; otherwise the live button is only disabled.
            var obj = GetGameObjectFromContext("DisabledButtonId");
            if (obj != null)
            {
                obj.SetActive(true);
                button.gameObject.SetActive(false);
            }
            else
            {
                button.isEnabled = false;
            }
        }

        private void Buy()
        {
            // If payments are not initialized, the click does nothing and no event is ever raised.
            if (paymentManager.IsInitialized)
            {
                paymentManager.PurchaseError += PaymentManager_PurchaseError;
                paymentManager.PurchaseSucceeded += PaymentManager_PurchaseSucceeded;
                paymentManager.Purchase(skuKey, PurchaseSource.SlotPurchase);
            }
        }

        private void IntializeLabels(ProductInfo productInfo)
        {
            var text = paymentManager.GetProductPriceById(paymentManager.GetNativeSku(productInfo.real_product_is));
            InitializeLabel("RealProductIsLabelId", text);

            text = paymentManager.GetProductPriceById(paymentManager.GetNativeSku(productInfo.real_product_was));
            InitializeLabel("RealProductWasLabelId", text);

            // "#,0" uses group separators and no decimals under the current culture; for example,
            // 15000 shows as 15,000 in English.
            text = (productInfo.virtual_product_is * bet).ToString("#,0");
            InitializeLabel("VirtualProductIsLabelId", text);

            text = (productInfo.virtual_product_was * bet).ToString("#,0");
            InitializeLabel("VirtualProductWasLabelId", text);

            text = string.Format("{0}%", productInfo.virtual_gain_percents);
            InitializeLabel("VirtualGainPercentsLabelId", text);

            text = string.Format("+{0}%", productInfo.virtual_gain_more_percents);
            InitializeLabel("VirtualGainMorePercentsLabelId", text);
        }
    }
}
