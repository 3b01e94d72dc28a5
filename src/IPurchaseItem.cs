/// <summary>
/// A UI row that buys a store item.
/// </summary>
public interface IPurchaseItem
{
    void PurchaseItem(PurchaseValuteType valute);

    void RestoreItem();
}
