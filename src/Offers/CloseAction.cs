/*
 * Wires a popup button to end the offer with no product, no user action and no conversion.
 */
namespace Offers
{
    public class CloseAction : OfferPopupAction
    {
        public CloseAction(ActionData data, UIElement[] elements)
            : base(data, elements)
        {
            InitializeButton("ButtonId", Close);
        }

        private void Close()
        {
            OnProcessed(new OfferActionEventArgs(null, 0, 0));
        }
    }
}
