/// <summary>
/// Sends an offer analytics event; if that throws, reports the exception message as an event and
/// logs it.
/// </summary>
public class GA_Handler {
	public static void RecordExp(string cat, string act, string ev, int val){
		try {
			Analytic.SendOfferEvent(cat, act, ev, val);
		} catch (System.Exception ex) {
			Analytic.SendEvent(string.Format("RecordExp{0}",ex.Message));
			Logger.LogErrorFormat("FAILURE: RecordExp error: {0}", Logger.Categories.GA_HANDLER, ex.Message);
		}
	}
}
