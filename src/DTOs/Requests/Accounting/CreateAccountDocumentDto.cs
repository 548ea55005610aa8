/*
 * Defines the request body for a new accounting document and its lines, plus FluentValidation
 * rules for those lines. The document needs at least one line, no line may have a zero amount, and
 * the creditor total must equal the debtor total.
 */
using FluentValidation;
using SyreRel.API.Common;

namespace SyreRel.API.DTOs.Requests.Accounting;

public class CreateAccountDocumentDto
{
    /// <summary>
    /// Null means the app's current financial year.
    /// </summary>
    public int? FinancialYearId { get; set; }
    /// <summary>
    /// When the request omits RegisterDate, it defaults to the server's local time at binding.
    /// </summary>
    public DateTime RegisterDate { get; set; } = DateTime.Now;
    public string Description { get; set; } = string.Empty;
    public DocumentType Type { get; set; }
    public AccountDocumentStatus Status { get; set; }
    public string? CreatorId { get; set; }
    public int? CustomType { get; set; }
    public List<TransactionDto> Transactions { get; set; } = [];

    public class TransactionDto
    {
        public int? AccountingObjectId { get; set; }
        public long Amount { get; set; }
        public string Description { get; set; } = string.Empty;
        public int SubsidiaryAccountId { get; set; }
        public AccountTransactionType TransactionType { get; set; }
    }
}

/// <summary>
/// The same rules as UpdateAccountDocument.RequestValidator.
/// </summary>
public class CreateAccountDocumentDtoValidator : AbstractValidator<CreateAccountDocumentDto>
{
    public CreateAccountDocumentDtoValidator()
    {
        // FluentValidation keeps running later rules after NotEmpty fails, so each Must guards
        // against a null list itself rather than throwing.
        RuleFor(x => x.Transactions)
            .NotEmpty().WithMessage("لیست تراکنش ها نمی تواند خالی باشد")
            .Must((_, t) => t == null || t.All(n => n.Amount != 0)).WithMessage("مبلغ صفر برای تراکنش ها مجاز نمی باشد")
            .Must((_, t) =>
            {
                if (t == null)
                    return true;
                var creditor = t.Where(x => x.TransactionType == AccountTransactionType.Creditor).Sum(x => x.Amount);
                var debtor = t.Where(x => x.TransactionType == AccountTransactionType.Debtor).Sum(x => x.Amount);
                // Lines of creditor 500, debtor 300 and debtor 200 give 500 - 500 = 0 and pass,
                // while creditor 500 and debtor 400 give 100 and fail.
                return creditor - debtor == 0;
            })
            .WithMessage("مجموع مبلغ بدهکار و بستانکار معتبر نیست");
    }
}
