/*
 * Allows another ad only once the configured interval has passed since the last one, measured on
 * Unity's Time.time clock.
 */
using UnityEngine;

namespace Offers
{
	public class AdTimer
	{
		private float lastAdTime;
		private float minIntervalBetweenAdMinutes;

		public AdTimer(float minIntervalBetweenInterstitialMinutes)
		{
			minIntervalBetweenAdMinutes = minIntervalBetweenInterstitialMinutes;
			// Starting at minus the interval lets the first check pass: with interval m at
			// Time.time 0, 0 - (-m) >= m.
			lastAdTime = -minIntervalBetweenInterstitialMinutes;
		}

		public bool CanShowAd()
		{
			return Time.time - lastAdTime >= minIntervalBetweenAdMinutes;
		}

		public void ShowAd()
		{
			lastAdTime = Time.time;
		}
	}
}
