/*
 * Base for ad-driven popup actions; it keeps the ad provider it is given so subclasses can call
 * it.
 */
namespace Offers
{
    public abstract class AdAction : OfferPopupAction
    {
        protected readonly IAdProvider provider;

        protected AdAction(ActionData data, UIElement[] elements, IAdProvider provider)
            : base(data, elements)
        {
            this.provider = provider;
        }
    }
}
