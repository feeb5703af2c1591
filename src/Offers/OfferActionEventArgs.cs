using System;

namespace Offers
{
	/// <summary>
	/// What the user did with an offer: (0, 0) closed, (1, 0) tried but failed, (1, 1) converted.
	/// </summary>
	public class OfferActionEventArgs : EventArgs
	{
		private readonly long prize;

		public OfferActionEventArgs(ProductInfo product, int userAction, int converted)
			: this(product, userAction, converted, -1)
		{
		}

		/// <summary>
		/// prize: coins the action granted, shown by the confirm popup.
		/// </summary>
		public OfferActionEventArgs(ProductInfo product, int userAction, int converted, long prize)
		{
			Product = product;
			UserAction = userAction;
			Converted = converted;
			this.prize = prize;
		}

		public ProductInfo Product { get; private set; }

		public int UserAction { get; private set; }

		public int Converted { get; private set; }

		public bool Succesfull
		{
			get { return UserAction == 1 && Converted == 1; }
		}

		/// <summary>
		/// The granted coins; for a bought product its coins times the prize multiplier.
		/// </summary>
		public long GetPrize()
		{
			if (prize >= 0)
			{
				return prize;
			}

			return Product != null ? Product.virtual_product_is * GameLogicAdapter.PrizeMultiplayer : 0;
		}
	}
}
