/*
 * Models a subsidiary account under a general account, carrying its settings and the transactions
 * posted to it. GetBalance folds those transactions into one signed figure whose direction depends
 * on the account's nature. It sums only what is already in the Transactions list, so the
 * transactions must be loaded before calling it.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

public class SubsidiaryAccount : BaseAppEntity
{
    [MaxLength(200)]
    public string Title { get; set; } = string.Empty;
    /// <summary>
    /// Nullable; a null type falls into the creditor branch of GetBalance.
    /// </summary>
    public AccountType? AccountType { get; set; }
    /// <summary>
    /// شماره تفصیلی ، چهار رقمی
    /// </summary>
    public int SubNumber { get; set; }
    /// <summary>
    /// شماره گروه حسابداری
    /// </summary>
    public int GeneralAccountId { get; set; }
    public int? AppId { get; set; }
    /// <summary>
    /// Created with default settings, so Properties is non-null on a fresh instance.
    /// </summary>
    public SubsidiaryProperties Properties { get; set; } = new SubsidiaryProperties();
    public GeneralAccount GeneralAccount { get; set; } = null!;
    public List<SubsidiaryAccountLedger> SubsidiaryAccountLedgers { get; set; } = null!;
    /// <summary>
    /// Defaults to empty, so GetBalance on a new account returns 0 instead of throwing.
    /// </summary>
    public List<AccountTransaction> Transactions { get; set; } = [];
    public List<AccountingObjectSubsidiaryAccount> AccountingObjectSubsidiaryAccounts { get; set; } = [];

    /// <summary>
    /// Example: debits of 500 and 200 and a credit of 300 give 700 - 300 = 400 for a Debtor
    /// account, and -400 for any other.
    /// </summary>
    public long GetBalance()
    {
        var accountTransactions = Transactions.ToList();

        // Transactions of any type other than Debtor or Creditor are counted in neither sum.
        var debitorSum = accountTransactions
            .Where(t => t.TransactionType == AccountTransactionType.Debtor)
            .Sum(t => t.Amount);

        var creditorSum = accountTransactions
           .Where(t => t.TransactionType == AccountTransactionType.Creditor)
           .Sum(t => t.Amount);

        // Only Debtor accounts subtract credits from debits; Creditor accounts and a null
        // AccountType take the reverse.
        if (AccountType == API.Common.AccountType.Debtor)
        {
            return debitorSum - creditorSum;
        }
        else
        {
            return creditorSum - debitorSum;
        }
    }
}
/// <summary>
/// ویررگی های حساب تفضیلی
/// </summary>
public class SubsidiaryProperties
{
    /// <summary>
    /// کنترل ماهیت دوره
    /// </summary>
    public bool ControlNatureOfThePeriod { get; set; }
    /// <summary>
    /// ارز
    /// </summary>
    public bool Currency { get; set; }
    /// <summary>
    /// تبدیل پذیر
    /// </summary>
    public bool Convertible { get; set; }
    /// <summary>
    /// موقعیت دارد
    /// </summary>
    public bool HasAccountingObject { get; set; }
    /// <summary>
    /// پیگیری
    /// </summary>
    public bool FollowUp { get; set; }
}
