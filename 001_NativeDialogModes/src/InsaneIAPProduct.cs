using System.Xml.Serialization;

/// <summary>
/// A record for one store product, with its identity, purchase state and display price.
/// </summary>
public class InsaneIAPProduct {
	public string productId;				// Used to identify this product.
	public bool consumable;					// Used to identify the product as a consumable.
	public bool purchased;					// Used to identify if a product has been purchased.
	
	public int price;						// Used to display the price.
	public string priceCurrencyCode;		// Used to display the price, format: USD
}
