namespace SyreRel.API.Common;

/// <summary>
/// Defines the group codes for the chart of accounts.
/// These codes are used to categorize accounts into different financial statements.
/// </summary>
public static class AccountingGroupCodes
{
    /// <summary>
    /// Group codes that represent accounts belonging to the Profit and Loss statement (Surat-e hossod-o-zian).
    /// Codes 41 (Revenue), 51 (COGS), 61 (Operating Expenses), and 62 (Other Non-Operating Income/Expenses) fall into this category.
    /// </summary>
    public static readonly int[] ProfitAndLossGroupCodes = [41, 51, 61, 62];
    /// <summary>
    /// Two-digit group codes: the first digit picks the statement section, e.g. 11 and 12 are
    /// assets, 21 and 22 liabilities.
    /// </summary>
    public const int CurrentAssets = 11;
    public const int NonCurrentAssets = 12;
    public const int CurrentLiabilities = 21;
    public const int NonCurrentLiabilities = 22;
    public const int Equity = 31;
    public const int Revenue = 41;
    public const int CostOfGoodsSold = 51;
    public const int OperatingExpenses = 61;
    public const int OtherIncomeExpenses = 62;
    /// <summary>
    /// Not part of ProfitAndLossGroupCodes.
    /// </summary>
    public const int MemorandumAccounts = 91;
}
