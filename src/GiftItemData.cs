/*
 * Holds a SaleItemType in strId alongside an integer in nNumber.
 */
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;


public class GiftItemData
{
    public SaleItemType strId;
    public int nNumber;
}
