using System;
using System.Collections.Generic;

namespace Offers
{
	/// <summary>
	/// Builds offer queues and prices from the tag config.
	/// A location's tag ("lc_location" or "lc_location_group") holds scenarios, each a list of steps
	/// [category, sequence]; offersCategories[category][sequence] lists offer ids in rows, tried in
	/// order (without a sequence, every sequence of the category is tried). A step queues the first
	/// offer whose data ("itm_id") exists and whose locale and database conditions allow it. The
	/// first scenario that queues an offer is the location's scenario.
	/// A product id is a tier name ("tier_5"). Its tier moves by the locale's shift (od_plconfig),
	/// by the offer's step overrides, and by the price flow of the offer's sequence (od_pfconfig):
	/// up after the last monetization offer converted, down after it did not, if it appeared within
	/// the flow's expiration seconds. A tier's coins come from od_tconfig.
	/// </summary>
	public class OffersProvider
	{
		private readonly OffersConfigurationProvider config;
		private readonly Database database;
		private readonly string locale;
		private readonly OfferCategoriesMap categories = new OfferCategoriesMap();

		public OffersProvider(OffersConfigurationProvider config, Database database, string locale)
		{
			this.config = config;
			this.database = database;
			this.locale = locale;
		}

		public ScenarioLocationConfig GetLocationScenario(ScenarioLocation location)
		{
			var result = new ScenarioLocationConfig { ReportingCategory = location.ToString() };
			var raw = config.GetOdLc(location.ToString());
			if (raw != null && raw.scenarios != null)
			{
				foreach (var scenario in raw.scenarios)
				{
					foreach (var step in scenario.Value)
					{
						var offer = SelectOffer(raw, step);
						if (offer != null)
						{
							result.OffersQueue.Enqueue(offer);
						}
					}

					if (result.OffersQueue.Count > 0)
					{
						result.ScenarioName = scenario.Key;
						break;
					}
				}
			}

			result.ReadyToUse = true;
			return result;
		}

		/// <summary>
		/// Offers of the pool (od_oplconfig) whose ad data names the provider.
		/// </summary>
		public IEnumerable<OfferData> GetAdOffers(string providerKey)
		{
			var result = new List<OfferData>();
			foreach (var data in GetPoolOffers())
			{
				if (data.ad_data != null && data.ad_data.adProviders != null && Array.IndexOf(data.ad_data.adProviders, providerKey) >= 0)
				{
					result.Add(data);
				}
			}

			return result;
		}

		/// <summary>
		/// The views of every offer in the pool, confirm popups included.
		/// </summary>
		public ICollection<PrefabData> GetAssetBundlesConfig()
		{
			var result = new List<PrefabData>();
			foreach (var data in GetPoolOffers())
			{
				for (var ui = data.ui_data; ui != null; ui = ui.confirmPopup)
				{
					if (ui.prefabData != null)
					{
						result.Add(ui.prefabData);
					}
				}
			}

			return result;
		}

		public void OnOfferDisplay(OfferItem offer, ScenarioLocation location, ProductInfo product, long gameBalance, int userAction, int converted)
		{
			database.RecordOfferShow(offer, location, product, gameBalance, userAction, converted);
			GA_Handler.RecordExp(offer.Category, offer.Id, location.ToString(), converted);
		}

		public void SetOfferTiers(OfferItem offer)
		{
			var data = offer.Data;
			var tiers = config.GetTiersConfig();
			var coins = tiers != null && tiers.items != null ? tiers.items : new Dictionary<string, int>();
			var shift = GetLocaleShift() + GetFlowShift(offer.Sequence);
			offer.Products.Clear();
			foreach (var product in data.products)
			{
				var isTier = ShiftTier(product.id, shift + (int)data.curr_step_override);
				var wasTier = ShiftTier(product.id, shift + (int)data.prev_step_override);
				var isCoins = GetCoins(coins, isTier, data.curr_step_virtual_override) + product.virt_bonus;
				var wasCoins = GetCoins(coins, wasTier, data.prev_step_virtual_override);
				offer.Products.Add(new ProductInfo
				{
					real_product_is = isTier,
					real_product_was = wasTier,
					virtual_product_is = isCoins,
					virtual_product_was = wasCoins,
					virtual_gain_percents = wasCoins > 0 ? (isCoins - wasCoins) * 100 / wasCoins : 0,
					virtual_gain_more_percents = isCoins > 0 ? product.virt_bonus * 100 / isCoins : 0
				});
			}
		}

		private OfferItem SelectOffer(RawLocationConfig raw, string[] step)
		{
			Dictionary<string, string[][]> sequences;
			if (step.Length == 0 || raw.offersCategories == null || !raw.offersCategories.TryGetValue(step[0], out sequences))
			{
				return null;
			}

			foreach (var sequence in sequences)
			{
				if (step.Length > 1 && sequence.Key != step[1])
				{
					continue;
				}

				foreach (var row in sequence.Value)
				{
					foreach (var id in row)
					{
						var offer = CreateOffer(id, sequence.Key);
						if (offer != null && IsAllowed(offer.Data))
						{
							return offer;
						}
					}
				}
			}

			return null;
		}

		private OfferItem CreateOffer(string id, string sequence)
		{
			var data = config.GetOfferData(id);
			if (data == null)
			{
				return null;
			}

			int type;
			if (data.category == null || !categories.map.TryGetValue(data.category, out type))
			{
				type = -1;
			}

			return new OfferItem { Id = id, Data = data, Category = data.category, CategoryType = type, Sequence = sequence };
		}

		private bool IsAllowed(OfferData data)
		{
			if (!string.IsNullOrEmpty(data.locale) && !string.Equals(data.locale, locale, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			return data.conditions.Length == 0 || database.IsQueriesListAllowed(new List<ConditionItem>(data.conditions));
		}

		private IEnumerable<OfferData> GetPoolOffers()
		{
			var result = new List<OfferData>();
			var pool = config.GetOffersPool();
			if (pool != null)
			{
				foreach (var id in pool)
				{
					var data = config.GetOfferData(id);
					if (data != null)
					{
						result.Add(data);
					}
				}
			}

			return result;
		}

		private int GetLocaleShift()
		{
			var localizations = config.GetPriceLocalizations();
			int shift;
			if (locale != null && localizations != null && localizations.localizations != null && localizations.localizations.TryGetValue(locale, out shift))
			{
				return shift;
			}

			return 0;
		}

		private int GetFlowShift(string sequence)
		{
			var flows = config.GetPriceFlows();
			PriceFlow flow;
			if (sequence == null || flows == null || flows.flows == null || !flows.flows.TryGetValue(sequence, out flow))
			{
				return 0;
			}

			var history = database.GetOffersHistory(1, OfferCategory.MONETIZATION);
			if (history == null)
			{
				return 0;
			}

			var shift = 0;
			if (history.Step())
			{
				var age = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - history.GetInteger("appeared_at");
				if (flow.expiration <= 0 || age <= flow.expiration)
				{
					shift = history.GetInteger("converted") == 1 ? flow.upStep : -flow.downStep;
				}
			}

			history.Release();
			return shift;
		}

		private static string ShiftTier(string tier, int shift)
		{
			var number = OffersUtils.GetTierNum(tier);
			if (shift == 0 || number < 0)
			{
				return tier;
			}

			return tier.Substring(0, tier.LastIndexOf('_') + 1) + Math.Max(1, number + shift);
		}

		private static int GetCoins(Dictionary<string, int> coins, string tier, float virtualOverride)
		{
			int value;
			coins.TryGetValue(tier, out value);
			return (int)(value * (1 + virtualOverride));
		}
	}
}
