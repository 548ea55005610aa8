/*
 * Holds fixed sets of integer group codes and one account id for report code, exposed as HashSets
 * for fast membership checks.
 */
namespace SyreRel.API.Features.Report;

public static class AccountGroupConstants
{
    public static readonly HashSet<int> DebitGroups = [11, 12];
    public static readonly HashSet<int> CreditGroups = [21, 22, 31];
}

public static class ProfitLossConstants
{
    public const int IncomeGroupCode = 41;
    public static readonly HashSet<int> ExpenseGroupCodes = [51, 61, 62];
}

public static class ProfitAndLossAccountGroupConstants
{
    public const int AccumulatedDepreciationGeneralAccountId = 3113;
    /// <summary>
    /// Contains the same codes as ExpenseGroupCodes, and CreditGroups below holds the same code as
    /// IncomeGroupCode.
    /// </summary>
    public static readonly HashSet<int> DebitGroups = [51, 61, 62];
    public static readonly HashSet<int> CreditGroups = [41];
}
