/*
 * Defines the event argument types that ad providers pass when an ad or offer wall closes.
 */
using System;

namespace Offers
{
	public class AdClosedEventArgs : EventArgs
	{
	    public bool WasClick { get; set; }
	}

	public class OfferWallClosedEventArgs : EventArgs
	{
	    public int RewardCoins { get; set; }
	}

	public partial interface IAdProvider
	{
	}
}
