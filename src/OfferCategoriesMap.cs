/*
 * Maps the three offer category names to fixed integer codes 0, 1 and 2.
 */
using System.Collections.Generic;

public class OfferCategoriesMap
{

	public Dictionary<string, int> map = new Dictionary<string, int>();

	public OfferCategoriesMap ()
	{
		map.Add("monetization", 0);
		map.Add("ad", 1);
		map.Add("social", 2);
	}
}
