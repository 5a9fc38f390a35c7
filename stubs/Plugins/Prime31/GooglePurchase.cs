// Stand-in of Prime31 GooglePurchase (Google in-app billing): a purchase record; the billing stand-in never makes one.
public class GooglePurchase
{
    public string packageName { get; set; }
    public string orderId { get; set; }
    public string productId { get; set; }
    public string originalJson { get; set; }

    public override string ToString()
    {
        return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, originalJson: {3}", packageName, orderId, productId, originalJson);
    }
}
