/*
 * Collects account code sets as static read-only arrays plus single integer constants; most arrays
 * hold two-digit group codes, while a few hold four-digit codes such as 1211 and 3113.
 */
namespace SyreRel.API.Common;

public class AccountingConstants
{
    public static readonly int[] CurrentAssets = new[] { 11, 12 };
    public static readonly int[] Equity = new[] { 31 };
    public static readonly int[] CurrentLiabilities = new[] { 21, 22 };
    public static readonly int[] AccumulatedDepreciationGa = new[] { 1211 };
    public static readonly int[] AssetsGa = new[] { 1210, 1212 };
    public static readonly int[] ConditionalGroupIds = new[] { 62 };
    public static readonly int[] ConditionalGeneralIds = new[] { 3113 };
    
    /// <summary>
    /// Unlike CostGroupId below, which is 61 alone, this set also includes 62.
    /// </summary>
    public static readonly int[] CostGroupIdForProfitAndLoss = new[] { 61, 62 };
    public static readonly int[] ForouzanGroupId = new[] { 92 };
    
    public const int MaxReservedSubsidiaryNumberTypeId = 1000;

    public const int SaleGroupId = 41;
    public const int CostGroupId = 61;
}
