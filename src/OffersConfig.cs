/*
 * Serializable container of offer definitions keyed by string, starting as an empty dictionary.
 */
using System.Collections.Generic;
using System;
// ================ Classes ================


[Serializable()]
public class OffersConfig {
	public OffersConfig() {
		items = new Dictionary<string, OfferData>();
	}
	public Dictionary<string,OfferData> items;
}
