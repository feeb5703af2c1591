namespace Offers
{
	/// <summary>
	/// Has no view elements: it opens the offer wall as soon as actions are shown and adds the coins
	/// the wall reports when it closes.
	/// </summary>
	public class OfferWallAdAction : AdAction
	{
		public OfferWallAdAction(IAdProvider provider)
			: base(null, null, provider)
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			provider.CloseOfferWall -= Provider_CloseOfferWall;
		}

		public override void Show()
		{
			provider.CloseOfferWall += Provider_CloseOfferWall;
			provider.ShowOfferWall();
		}

		private void Provider_CloseOfferWall(object sender, OfferWallClosedEventArgs e)
		{
			AddCoins(e.RewardCoins);
			var converted = FormatUtility.ToInt(e.RewardCoins > 0);
			OnProcessed(new OfferActionEventArgs(null, 1, converted, e.RewardCoins));
		}
	}
}
