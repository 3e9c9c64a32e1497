using System;

/// <summary>
/// Store product details. Being a struct, a default instance has null strings and an amount of
/// zero, not minus one, so zero cannot be taken as a loaded price.
/// </summary>
public struct IAPProduct
{

	/**
     * ID assigned in Apple iTunesConnect and Google Play Developer Console & Server.
     */
    public string m_id;

    /**
     * Formatted price for the product in the local currency. iOS only.
     * Android user should use CurrencyCode and CurrencyAmount for customized formatting.
     */
    public string m_formattedPrice;

    /**
     * Full descriptive name for the product as provided by Apple.
     */
    public string m_name;

    /**
     * Description of the product as provided by Apple.
     */
    public string m_description;

    /**
     * ISO 4217 currency code for price. For example, if price is specified in British pounds sterling, priceCurrencyCode is "GBP".
     * If price is specified in U.S. dollars, priceCurrencyCode is "USD".
     */
    public string m_currencyCode;

    /**
     * Numeric amount of price, or -1 if not available. For Example, if price is specified in British pounds sterling, priceAmount is 1.99.
     */
    public double m_currencyAmount;
}
