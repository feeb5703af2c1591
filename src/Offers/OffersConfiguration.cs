/*
 * Holds five configuration strings as plain settable properties; the constructor sets nothing, so
 * each starts null.
 */
namespace Offers {
	public class OffersConfiguration {

		public OffersConfiguration() {
			
		}

		public string LocaleConfig {
			get;
			set;
		}
		
		public string OffersConfig {
			get;
			set;
		}
		
		public string PriceFlows {
			get;
			set;
		}
		
		public string ScenariosConfig {
			get;
			set;
		}
		
		public string TiersConfig {
			get;
			set;
		}
	}
}
