// Stand-in of Prime31 GoogleSkuInfo (Google in-app billing): a product listing whose members are set by the caller.
public class GoogleSkuInfo
{
    public string title { get; set; }
    public string price { get; set; }
    public string type { get; set; }
    public string description { get; set; }
    public string productId { get; set; }
    public string priceCurrencyCode { get; set; }
    public long priceAmountMicros { get; set; }
    public string bonus { get; set; }

    public override string ToString()
    {
        return string.Format("<GoogleSkuInfo> title: {0}, price: {1}, type: {2}, description: {3}, productId: {4}, priceCurrencyCode: {5}", title, price, type, description, productId, priceCurrencyCode);
    }
}
