namespace Offers
{
	/// <summary>
	/// Values of OfferItem.CategoryType, as OfferCategoriesMap gives them.
	/// </summary>
	public static class OfferCategory
	{
		public const int MONETIZATION = 0;

		public const int VIDEO_CONTENT = 1;
	}
}
