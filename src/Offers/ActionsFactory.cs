/*
 * Builds the popup action object that matches each action name of an offer, using state the caller
 * sets beforehand: the reward for a confirm popup, the chosen ad provider, a coins context for
 * rewarded video, and a product list handed out in order, one product per BuyCoins action. Actions
 * take these values when they are created, so the matching setter has to run before GetAction.
 */
using System.Collections.Generic;

namespace Offers
{
    public class ActionsFactory
    {
        private IList<ProductInfo> currentProducts;
        private int currentProductIndex;

        private IAdProvider adProvider;

        private long coinsContext;

        private long reward;

        /// <summary>
        /// Returns null for an unknown name. It also returns null for BuyCoins when the product
        /// list is unset or used up, so callers must handle null.
        /// </summary>
        public OfferPopupAction GetAction(ActionData data, UIElement[] elements)
        {
            switch (data.name)
            {
                case "Close":
                    return new CloseAction(data, elements);
                case "Confirm":
                    return new ConfirmAction(data, elements, reward);
                case "BuyCoins":
                    var product = GetNextProduct();
                    if (product != null)
                    {
                        return new BuyCoinsAction(data, elements, product);
                    }
                    break;
                case "Ad":
                    return new UnityAdAction(data, elements);
                case "Interstitial":
                    return new InterstitialAdAction(adProvider);
                case "RewardedVideo":
                    return new RewardedVideoAdAction(data, elements, adProvider, coinsContext);
                case "OfferWall":
                    return new OfferWallAdAction(adProvider);
            }

            return null;
        }

        public void SetReward(long rewardValue)
        {
            reward = rewardValue;
        }

        public void SetAdProvider(IAdProvider provider)
        {
            adProvider = provider;
        }

        public void SetProducts(IList<ProductInfo> products)
        {
            currentProducts = products;
            // Resetting the cursor makes the first BuyCoins action of the next offer start again
            // at product 0.
            currentProductIndex = 0;
        }

        private ProductInfo GetNextProduct()
        {
            // With three products, the first three calls return items 0, 1 and 2, and the fourth
            // returns null.
            if (currentProducts != null && currentProducts.Count > currentProductIndex)
            {
                var result = currentProducts[currentProductIndex];
                ++currentProductIndex;
                return result;
            }

            return null;
        }

        public void SetCoinsContext(long coinsContextValue)
        {
            coinsContext = coinsContextValue;
        }
    }
}
