using System;
using System.Globalization;

namespace Offers
{
	/// <summary>
	/// Watch-a-video button: when the video closes, the reward is added. The reward is the
	/// context's "Reward", or the coins context times its "Multiplier"; "LabelText" shows it in
	/// place of {0}.
	/// </summary>
	public class RewardedVideoAdAction : AdAction
	{
		private readonly long reward;

		public RewardedVideoAdAction(ActionData data, UIElement[] elements, IAdProvider provider, long coinsContext)
			: base(data, elements, provider)
		{
			var fixedReward = GetContextValue("Reward");
			var multiplier = GetContextValue("Multiplier");
			if (fixedReward != null)
			{
				reward = Convert.ToInt64(fixedReward, CultureInfo.InvariantCulture);
			}
			else if (multiplier != null)
			{
				reward = (long)(coinsContext * Convert.ToDouble(multiplier, CultureInfo.InvariantCulture));
			}

			var text = GetContextValue("LabelText");
			if (text != null)
			{
				InitializeLabel("LabelId", string.Format(text, reward.ToString("#,0")));
			}

			InitializeButton("ButtonId", Watch);
		}

		public override void Dispose()
		{
			base.Dispose();
			if (provider != null)
			{
				provider.CloseAd -= Provider_CloseAd;
			}
		}

		private void Watch()
		{
			if (provider != null)
			{
				provider.CloseAd += Provider_CloseAd;
				provider.ShowRewardedVideo();
			}
		}

		private void Provider_CloseAd(object sender, AdClosedEventArgs e)
		{
			provider.CloseAd -= Provider_CloseAd;
			AddCoins(reward);
			OnProcessed(new OfferActionEventArgs(null, 1, 1, reward));
		}
	}
}
