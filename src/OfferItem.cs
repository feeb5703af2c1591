/*
 * Wraps an OfferData record with runtime identity fields and a product list. UIData, ConfirmPopup
 * and HasConfirmPopup give null or false when Data or its UI data is missing, whereas AdData reads
 * Data directly and throws a NullReferenceException while Data is null.
 */
using System.Collections.Generic;
using Offers;

public class OfferItem {
	
	public OfferItem() {
		Products = new List<ProductInfo>();
	}
	
	public AdData AdData {
		get { return Data.ad_data; }
	}
	
	public string Category {
		get;
		set;
	}
	
	public int CategoryType {
		get;
		set;
	}
	
	public OfferUIData ConfirmPopup {
		get { 
			if (HasConfirmPopup)
				return UIData.confirmPopup;
			return null; 
		}
	}
	
	public OfferData Data {
		get;
		set;
	}
	
	public bool HasConfirmPopup {
		get { return UIData != null && UIData.confirmPopup != null; }
	}

	public string Id {
		get;
		set;
	}
	
	public List<ProductInfo> Products {
		get;
		set;
	}
	
	public string Sequence {
		get;
		set;
	}
	
	public OfferUIData UIData {
		get { 
			if (Data != null)
				return Data.ui_data; 
			return null;
		}
	}
}
