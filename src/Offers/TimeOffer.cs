using System;

namespace Offers
{
	/// <summary>
	/// An offer shown for Data.time seconds from its first show. It is saved as JSON, and its start
	/// is a point in real time, so the countdown goes on across restarts.
	/// </summary>
	public class TimeOffer
	{
		public TimeOffer()
		{
		}

		public TimeOffer(OfferItem offer)
		{
			Offer = offer;
		}

		public OfferItem Offer { get; set; }

		/// <summary>
		/// Unix seconds of the first show; 0 before it.
		/// </summary>
		public long StartTime { get; set; }

		public string Id
		{
			get { return Offer.Id; }
		}

		public bool Started
		{
			get { return StartTime > 0; }
		}

		public TimerData TimerData
		{
			get
			{
				var uiData = Offer.UIData;
				return uiData != null && uiData.timerData != null ? uiData.timerData : new TimerData();
			}
		}

		public bool IsSupportTray
		{
			get { return TimerData.supportTray; }
		}

		public int TimeLeft
		{
			get
			{
				var elapsed = Started ? Now - StartTime : 0;
				return (int)Math.Max(0, Offer.Data.time - elapsed);
			}
		}

		public void StartTimer()
		{
			StartTime = Now;
		}

		public string TimeLeftString()
		{
			return TimeLeftString(FormatUtility.TimeFormat.MS);
		}

		public string TimeLeftString(FormatUtility.TimeFormat format)
		{
			return FormatUtility.FormatTime(TimeLeft, format);
		}

		private static long Now
		{
			get { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }
		}
	}
}
