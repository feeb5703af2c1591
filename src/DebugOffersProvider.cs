/*
 * Builds hard-coded offer definitions for testing. Each public method fills an OfferUIData with a
 * prefab (name, asset bundle URL, version 1), an ordered array of ActionData, and optionally a
 * timer and a nested confirmation popup; each ActionData's context dictionary maps keys to UI
 * element names. Most methods then serialize the object to single-line JSON with
 * JSONDataSerializer and return that string, while GetFacebookConnectOffer returns the object
 * itself. Shared pieces come from two private helpers, GetConfirmPopup and GetBuyCoinsActionData,
 * and all the themed extra-coins methods funnel into GetExtraOffer with only the prefab differing.
 * Every call builds fresh objects, so no state is shared between calls.
 */
using Offers;
using Newtonsoft.Json;

public class DebugOffersProvider
{
    /// <summary>
    /// Plain ad offer with two actions: Close bound to CloseButton, and Ad bound to OkButton plus
    /// an AdTexture texture id. No timerData or confirmPopup is set, so both fields stay null.
    /// </summary>
    public static string GetAdOffer()
    {
        OfferUIData offerData = new OfferUIData {
            prefabData = new PrefabData {
                prefabName = "Ad",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-ad.data",
                aseetBundleVersion = 1
            },
            actionsData = new[]
			{
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				},
				new ActionData
				{
					name = "Ad",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "OkButton" },
						{ "TextureId", "AdTexture" }
					}
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        // Passes Newtonsoft's Formatting.None, the no-indentation setting; the string.Format with
        // "{0}" only turns the serializer result into a string.
        return string.Format("{0}", serializer.Serialize(offerData, Newtonsoft.Json.Formatting.None));
    }

    /// <summary>
    /// Uses the same VideoAd prefab as the three rewarded-video builders below, but has only a
    /// Close action, and its confirmation popup keeps the default purchase title.
    /// </summary>
    public static string GetAdVideoOffer()
    {
        OfferUIData offerData = new OfferUIData {
            prefabData = new PrefabData {
                prefabName = "VideoAd",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-videoad.data",
                aseetBundleVersion = 1
            },
            confirmPopup = GetConfirmPopup(),
            actionsData = new[]
			{
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Newtonsoft.Json.Formatting.None));
    }

    public static string GetBuyCoinsOffer()
    {
        // Slot 6 is built first so that one extra key, LavelLabelId -> LevelLabel, can be added to
        // its context before it goes into the array. It is still placed last, giving action order
        // Close, 1..5, 6. Dictionary.Add would throw on a duplicate key, but GetBuyCoinsActionData
        // never sets that key, so the Add succeeds.
        ActionData buyCoinsAction = GetBuyCoinsActionData("6");
        buyCoinsAction.context.Add("LavelLabelId", "LevelLabel");
        OfferUIData offerData = new OfferUIData {
            showAnimationName = "Buy Coins Intro",
            hideAnimationName = "Buy Coins Hide",
            prefabData = new PrefabData {
                prefabName = "BuyCoins",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-buycoins.data",
                aseetBundleVersion = 1
            },
            confirmPopup = GetConfirmPopup(),
            actionsData = new[]
			{
				new ActionData
				{
                    name = "Close",
                    context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				},
				GetBuyCoinsActionData("1"),
				GetBuyCoinsActionData("2"),
				GetBuyCoinsActionData("3"),
				GetBuyCoinsActionData("4"),
				GetBuyCoinsActionData("5"),
				buyCoinsAction,
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Newtonsoft.Json.Formatting.None));
    }

    public static string GetDoubleYourPurchaseOffer()
    {
        // The only change from the TimerData defaults is supportTray = false; the label ids stay
        // Timer, OrdinaryBlock and the rest.
        TimerData timerData = new TimerData {
            supportTray = false
        };

        // A single BuyCoins action carries both was and is labels for the real and virtual
        // products and is bound to a button named Button.
        OfferUIData offerData = new OfferUIData {
            prefabData = new PrefabData {
                prefabName = "DoubleYourPurchase",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-doubleyourpurchase.data",
                aseetBundleVersion = 1
            },
            timerData = timerData,
            confirmPopup = GetConfirmPopup(),
            actionsData = new[]
			{
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				},
				new ActionData
				{
					name = "BuyCoins",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "RealProductWasLabelId", "RealProductWasLabel" },
						{ "VirtualProductWasLabelId", "VirtualProductWasLabel" },
						{ "RealProductIsLabelId", "RealProductIsLabel" },
						{ "VirtualProductIsLabelId", "VirtualProductIsLabel" },
						{ "ButtonId", "Button" }
					}
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Newtonsoft.Json.Formatting.None));
    }

    /// <summary>
    /// Wrapper that passes its own prefab into the shared GetExtraOffer template, the same way as
    /// the themed GetExtraOffer methods below.
    /// </summary>
    public static string GetEvenMoreCoins()
    {
        return GetExtraOffer(new PrefabData {
            prefabName = "ExtraCoinsScheherazade",
            aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-extracoinsscheherazade.data",
            aseetBundleVersion = 1
        });
    }

    /// <summary>
    /// Template for the themed extra-coins offers. The caller's PrefabData is used unchanged, while
    /// the actions, the confirmation popup and a default TimerData (supportTray true, timeLabelId
    /// Timer, fullFormat false) are identical for every theme. The BuyCoins context also carries a
    /// fixed title text next to the label ids. A null argument just leaves prefabData null, since
    /// nothing here checks it.
    /// </summary>
    public static string GetExtraOffer(PrefabData prefabDataInformation)
    {
        OfferUIData offerData = new OfferUIData {
            prefabData = prefabDataInformation,
			confirmPopup = GetConfirmPopup(),
            timerData = new TimerData(),
            actionsData = new[]
			{
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				},
				new ActionData
				{
					name = "BuyCoins",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "VirtualGainMorePercentsLabelId", "VirtualGainMorePercentsLabel" },
						{ "RealProductIsLabelId", "RealProductIsLabel" },
						{ "VirtualProductIsLabelId", "VirtualProductIsLabel" },
						{ "ButtonId", "Button" },
						{ "DisabledButtonId", "DisabledButton" },
						{ "TitleLabelId", "TitleLabel" },
						{ "TitleText", "Want Even More Coins?" },
					}
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Newtonsoft.Json.Formatting.None));
    }

    /// <summary>
    /// Each themed variant differs only in prefabName and bundle file, and all of them use bundle
    /// version 1.
    /// </summary>
    public static string GetExtraOfferAsgard()
    {
        return GetExtraOffer(new PrefabData {
            prefabName = "ExtraCoinsAsgard",
            aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-extracoinsasgard.data",
            aseetBundleVersion = 1
        });
    }

    public static string GetExtraOfferLakshmi()
    {
        return GetExtraOffer(new PrefabData {
            prefabName = "ExtraCoinsLakshmi",
            aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-extracoinslakshmi.data",
            aseetBundleVersion = 1
        });
    }

    public static string GetExtraOfferMaya()
    {
        return GetExtraOffer(new PrefabData {
            prefabName = "ExtraCoinsMaya",
            aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-extracoinsmaya.data",
            aseetBundleVersion = 1
        });
    }

    public static string GetExtraOfferPrince()
    {
        return GetExtraOffer(new PrefabData {
            prefabName = "ExtraCoinsPrince",
            aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-extracoinsprince.data",
            aseetBundleVersion = 1
        });
    }

    public static string GetExtraOfferRome()
    {
        return GetExtraOffer(new PrefabData {
            prefabName = "ExtraCoinsRome",
            aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-extracoinsrome.data",
            aseetBundleVersion = 1
        });
    }

    public static string GetExtraOfferWizard()
    {
        return GetExtraOffer(new PrefabData {
            prefabName = "ExtraCoinsWizard",
            aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-extracoinswizard.data",
            aseetBundleVersion = 1
        });
    }

    public static string GetExtraOfferZeus()
    {
        return GetExtraOffer(new PrefabData {
            prefabName = "ExtraCoinsZeus",
            aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-extracoinszeus.data",
            aseetBundleVersion = 1
        });
    }

    /// <summary>
    /// Returns the OfferUIData object rather than JSON, so callers serialize it themselves if they
    /// need a string. Close is bound to LaterButton here instead of CloseButton, and the second
    /// action carries a PrizeLabel label id.
    /// </summary>
    public static OfferUIData GetFacebookConnectOffer()
    {
        return new OfferUIData {
            prefabData = new PrefabData {
                prefabName = "Connect",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-facebook-connect.data",
                aseetBundleVersion = 1
            },
            confirmPopup = GetConfirmPopup(),
            actionsData = new[]
			{
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "LaterButton" }
					}
				},
				new ActionData
				{
					name = "FacebookConnect",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "ConnectButton" },
						{ "LabelId", "PrizeLabel" }
					}
				}
			}
        };
    }

    /// <summary>
    /// Has no prefab, popup or timer: there is only one action named Interstitial, and no context
    /// dictionary is assigned to it.
    /// </summary>
    public static string GetAdInterstitial()
    {
        OfferUIData offerData = new OfferUIData {
            actionsData = new[]
			{
				new ActionData
				{
					name = "Interstitial"
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Formatting.None));
    }

    /// <summary>
    /// The three rewarded-video builders share the VideoAd prefab and a popup titled SUCCESSFUL!
    /// instead of the default. They list RewardedVideo before Close, the reverse of the other
    /// offers. They differ only in LabelText and in whether the context holds Multiplier or Reward,
    /// and all these values are strings, the numbers included.
    /// </summary>
    public static string GetAdVideoReturn()
    {
        OfferUIData offerData = new OfferUIData {
            prefabData = new PrefabData {
                prefabName = "VideoAd",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-videoad.data",
                aseetBundleVersion = 1
            },
            confirmPopup = GetConfirmPopup("SUCCESSFUL!"),
            actionsData = new[]
			{
				new ActionData
				{
					// LabelText keeps a literal {0} placeholder; nothing in this method fills it,
					// so it is serialized unformatted.
					name = "RewardedVideo",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "Button" },
						{ "TitleLabelId", "TitleLabel" },
						{ "TitleText", "Watch Video to" },
						{ "LabelId", "Title2Label" },
						{ "LabelText", "Return {0} coins" },
						{ "Multiplier", "1" }
					}
				},
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Formatting.None));
    }

    /// <summary>
    /// Same layout as GetAdVideoReturn; only LabelText changes, and this text has no placeholder.
    /// </summary>
    public static string GetAdVideoWithMultiplier()
    {
        OfferUIData offerData = new OfferUIData {
            prefabData = new PrefabData {
                prefabName = "VideoAd",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-videoad.data",
                aseetBundleVersion = 1
            },
            confirmPopup = GetConfirmPopup("SUCCESSFUL!"),
            actionsData = new[]
			{
				new ActionData
				{
                    name = "RewardedVideo",
                    context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "Button" },
						{ "TitleLabelId", "TitleLabel" },
						{ "TitleText", "Watch Video to" },
						{ "LabelId", "Title2Label" },
						{ "LabelText", "Double Your Winnings" },
						{ "Multiplier", "1" }
					}
				},
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Formatting.None));
    }

    /// <summary>
    /// Swaps the Multiplier key for Reward = "2", so this context never holds both keys.
    /// </summary>
    public static string GetAdVideoWithReward()
    {
        OfferUIData offerData = new OfferUIData {
            prefabData = new PrefabData {
                prefabName = "VideoAd",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-videoad.data",
                aseetBundleVersion = 1
            },
            confirmPopup = GetConfirmPopup("SUCCESSFUL!"),
            actionsData = new[]
			{
				new ActionData
				{
                    name = "RewardedVideo",
                    context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "Button" },
						{ "TitleLabelId", "TitleLabel" },
						{ "TitleText", "Watch Video to" },
						{ "LabelId", "Title2Label" },
						{ "LabelText", "Get {0} coins" },
						{ "Reward", "2" }
					}
				},
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Formatting.None));
    }

    /// <summary>
    /// The timer points at TimerLabel and sets fullFormat true, while the other timer ids keep
    /// their TimerData defaults. The BuyCoins context has a disabled-button id but, unlike
    /// DoubleYourPurchase, no real-product was label.
    /// </summary>
    public static string GetFirstDayOffer()
    {
        OfferUIData offerData = new OfferUIData {
            prefabData = new PrefabData {
                prefabName = "FirstDayOffer",
                aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-firstdayoffer.data",
                aseetBundleVersion = 1
            },
            timerData = new TimerData {
                timeLabelId = "TimerLabel",
                fullFormat = true,
            },
            confirmPopup = GetConfirmPopup(),
            actionsData = new[]
			{
				new ActionData
				{
					name = "Close",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "CloseButton" }
					}
				},
				new ActionData
				{
					name = "BuyCoins",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "RealProductIsLabelId", "RealProductIsLabel" },
						{ "VirtualProductWasLabelId", "VirtualProductWasLabel" },
						{ "VirtualProductIsLabelId", "VirtualProductIsLabel" },
						{ "ButtonId", "Button" },
						{ "DisabledButtonId", "DisabledButton" }
					}
				}
			}
        };

        JSONDataSerializer serializer = new JSONDataSerializer();
        return string.Format("{0}", serializer.Serialize(offerData, Formatting.None));
    }

    /// <summary>
    /// Builds one buy-coins slot by appending index to every label name. For example, index "3"
    /// gives RealProductIsLabel3 and VirtualGainMorePercentsLabel3, and sets ButtonId to
    /// Coins3Button. The key names themselves are not suffixed. A new dictionary is made on each
    /// call, so a caller can add keys to one slot without touching the others.
    /// </summary>
    private static ActionData GetBuyCoinsActionData(string index)
    {
        return new ActionData() {
				name = "BuyCoins",
				context = new System.Collections.Generic.Dictionary<string, object>
				{
					{ "RealProductIsLabelId", "RealProductIsLabel" + index },
					{ "VirtualProductWasLabelId", "VirtualProductWasLabel" + index },
					{ "VirtualProductIsLabelId", "VirtualProductIsLabel" + index },
					{ "VirtualGainMorePercentsLabelId", "VirtualGainMorePercentsLabel" + index },
					{ "ButtonId", "Coins" + index + "Button" }
				}
			};
    }

	/// <summary>
	/// Builds the nested popup attached through confirmPopup. The title defaults to PURCHASE
	/// SUCCESSFUL! and goes into the context under TitleText, while TitleLabelId names the label
	/// that shows it. A new instance is returned per call, so offers never share a popup object,
	/// and the popup itself has no confirmPopup or timer.
	/// </summary>
	private static OfferUIData GetConfirmPopup(string title = "PURCHASE SUCCESSFUL!")
	{
		return new OfferUIData {
			prefabData = new PrefabData {
				prefabName = "Confirmation",
				aseetBundleUrl = "http://cdn.offers.example/a_offers_1_0/offer-confirmation.data",
				aseetBundleVersion = 1
			},
			actionsData = new[]
			{
				new ActionData
				{
					name = "Confirm",
					context = new System.Collections.Generic.Dictionary<string, object>
					{
						{ "ButtonId", "OkButton" },
						{ "LabelId", "PrizeLabel" },
						{ "TitleText",  title},
						{ "TitleLabelId", "TitleLabel" },
					}
				}
			}
		};
	}
}
