using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Offers
{
	/// <summary>
	/// One action of an offer popup: its context maps keys ("ButtonId", "LabelId", ...) to the ids of
	/// the view's UIElements. Keys missing from the context, and ids missing from the view, are
	/// skipped. A "TitleText" in the context goes to the "TitleLabelId" element.
	/// </summary>
	public abstract class OfferPopupAction
	{
		private readonly ActionData data;
		private readonly UIElement[] elements;
		private readonly List<UIButton> buttons = new List<UIButton>();

		protected OfferPopupAction(ActionData data, UIElement[] elements)
		{
			this.data = data;
			this.elements = elements;
			var title = GetContextValue("TitleText");
			if (title != null)
			{
				InitializeLabel("TitleLabelId", title);
			}
		}

		public event EventHandler<OfferActionEventArgs> Processed;

		public virtual void Show()
		{
		}

		/// <summary>
		/// Unbinds the buttons, so a late tap on the closing view does nothing.
		/// </summary>
		public virtual void Dispose()
		{
			foreach (var button in buttons)
			{
				button.onClick.Clear();
			}

			buttons.Clear();
		}

		public virtual void TimeOut()
		{
		}

		public GameObject GetGameObjectById(string elementId)
		{
			var element = GetUIElementById(elementId);
			return element != null ? element.gameObject : null;
		}

		public UIElement GetUIElementById(string elementId)
		{
			if (elements != null)
			{
				foreach (var element in elements)
				{
					if (element.id == elementId)
					{
						return element;
					}
				}
			}

			return null;
		}

		protected void OnProcessed(OfferActionEventArgs e)
		{
			var handler = Processed;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected UIButton InitializeButton(string contextKey, EventDelegate.Callback onClick)
		{
			var obj = GetGameObjectFromContext(contextKey);
			if (obj == null)
			{
				return null;
			}

			var button = obj.GetComponent<UIButton>();
			if (button != null)
			{
				EventDelegate.Set(button.onClick, onClick);
				buttons.Add(button);
			}

			return button;
		}

		protected void InitializeLabel(string contextKey, string text)
		{
			var obj = GetGameObjectFromContext(contextKey);
			if (obj != null)
			{
				var labels = obj.GetComponentsInChildren<UILabel>(true);
				if (labels.Length > 0)
				{
					labels[0].text = text;
				}
			}
		}

		protected GameObject GetGameObjectFromContext(string contextKey)
		{
			var elementId = GetContextValue(contextKey);
			return elementId != null ? GetGameObjectById(elementId) : null;
		}

		/// <summary>
		/// The context value as text, null when the key is missing.
		/// </summary>
		protected string GetContextValue(string contextKey)
		{
			object value;
			if (data == null || data.context == null || !data.context.TryGetValue(contextKey, out value) || value == null)
			{
				return null;
			}

			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		protected void AddCoins(long coins)
		{
			GameLogicAdapter.AddCoins(coins);
		}
	}
}
