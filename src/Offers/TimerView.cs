/*
 * Shows a time offer's countdown on a tray icon. Show stores the offer and draws the time at once.
 * After that, Update redraws the time each frame in the full or short format that the offer's
 * timer data picks. At zero, Update hides the view and raises TimerFinished. A tap on the button
 * raises ButtonClick.
 */
using System;
using UnityEngine;

namespace Offers
{
	/// <summary>
	/// Tray icon of a time offer: counts its time down and reopens the offer when tapped.
	/// </summary>
	public class TimerView : MonoBehaviour
	{
		[SerializeField]
		protected UIButton button;

		[SerializeField]
		protected UILabel timeLabel;

		private TimeOffer offer;

		public event Action ButtonClick;

		public event Action TimerFinished;

		public bool IsShown { get; private set; }

		public void Show(TimeOffer offer)
		{
			this.offer = offer;
			IsShown = true;
			gameObject.SetActive(true);
			Update();
		}

		public void Hide()
		{
			IsShown = false;
			gameObject.SetActive(false);
		}

		protected void Start()
		{
			EventDelegate.Set(button.onClick, OnClick);
		}

		protected void Update()
		{
			if (!IsShown)
			{
				return;
			}

			timeLabel.text = offer.TimeLeftString(offer.TimerData.fullFormat ? FormatUtility.TimeFormat.HMS : FormatUtility.TimeFormat.MS);
			// Hide runs before the event, so a handler that calls Show again leaves the view
			// shown.
			if (offer.TimeLeft == 0)
			{
				Hide();
				var handler = TimerFinished;
				if (handler != null)
				{
					handler();
				}
			}
		}

		private void OnClick()
		{
			var handler = ButtonClick;
			if (handler != null)
			{
				handler();
			}
		}
	}
}
