/*
 * Fetches offer configuration objects from an injected tag provider under fixed keys. The group
 * name is resolved lazily from the bundle identifier on first use and cached, with an empty string
 * meaning no group, so a missing group is not looked up again.
 */
using System;

public class OffersConfigurationProvider {

	private readonly ITagConfigProvider tagConfigProvider;

	private string group;
	
	public OffersConfigurationProvider(ITagConfigProvider tagConfigProvider) {
		this.tagConfigProvider = tagConfigProvider;
	}

	private string Group {
		get {
			if (group == null) {
				var bundleId = "app_gr_" + Configuration.Instance.bundleIdentifier; 
				if (!this.tagConfigProvider.
					TryGetObjectByTag<string>(bundleId, out group)) {
					group = string.Empty;
				}
			}
			
			return group;
		}
	}

	/// <summary>
	/// The location key gets the group as a suffix when present: location main with group b gives
	/// lc_main_b, without a group lc_main; a missing entry returns null.
	/// </summary>
	public RawLocationConfig GetOdLc (string location) {
		RawLocationConfig result;
		var groupName = Group;
		var key = string.IsNullOrEmpty(groupName) ?
			string.Format("lc_{0}", location) : 
			string.Format("lc_{0}_{1}", location, groupName);
		if (tagConfigProvider.
			TryGetObjectByTag<RawLocationConfig>(key, out result)) {
			return result;
		} else {
			return null;
		}
	}

	public OfferData GetOfferData (string offerId) {
		return tagConfigProvider.GetObjectByTag<OfferData>(string.Concat("itm",
			"_", offerId));
	}

	public string[] GetOffersPool () {
		return tagConfigProvider.GetObjectByTag<String[]>("od_oplconfig");
	}
	
	public PriceFlowsConfig GetPriceFlows () {
		return tagConfigProvider.GetObjectByTag<PriceFlowsConfig>("od_pfconfig");
	}
	
	public LocaleConfig GetPriceLocalizations () {
		return tagConfigProvider.GetObjectByTag<LocaleConfig>("od_plconfig");
	}
	
	public TiersConfig GetTiersConfig () {
		return tagConfigProvider.GetObjectByTag<TiersConfig>("od_tconfig");
	}
}
