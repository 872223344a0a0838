/// <summary>
/// Declares two identifiers, InternalCrossPromotionID and MarketplaceSKU, as values.
/// </summary>
public enum ValidAppIDs
{
    InternalCrossPromotionID,
    MarketplaceSKU,
}
