/*
 * A close action that also puts the reward, formatted with group separators, on a label.
 */
namespace Offers
{
    public class ConfirmAction : CloseAction
    {
        public ConfirmAction(ActionData data, UIElement[] elements, long reward)
            : base(data, elements)
        {
            InitializeLabel("LabelId", reward.ToString("#,0"));
        }
    }
}
