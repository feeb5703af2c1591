/// <summary>
/// Where a purchase was started.
/// </summary>
public enum PurchaseSource
{
    SlotPurchase,
    Dozer,
    Fruit
}
