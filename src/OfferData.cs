/*
 * Serializable description of one offer as read from configuration. The constructor starts
 * products and conditions as empty arrays, locale and country as null, and the four step overrides
 * at zero.
 */
using System;
using Offers;

[Serializable()]
public class OfferData {
	public OfferData() {
		products = new PredefinedProduct[0];
		conditions = new ConditionItem[0];
		locale = null;
		country = null;
		prev_step_override = 0;
		curr_step_override = 0;
		prev_step_virtual_override = 0;
		curr_step_virtual_override = 0;
	}
	public int time;
	public string category;
	public string locale;
	public string country;
	public float prev_step_override;
	public float prev_step_virtual_override;
	public float curr_step_override;
	public float curr_step_virtual_override;
	public PredefinedProduct[] products;
	public ConditionItem[] conditions;
	public AdData ad_data;
	public OfferUIData ui_data;
}
