/// <summary>
/// What a store item is paid with: the game's two currencies, or real money through the billing service.
/// </summary>
public enum PurchaseValuteType
{
    Eggs,
    Fish,
    Money
}
