/*
 * Creates, soft-deletes and reads accounting documents for the caller's app, whose id is read from
 * appManager on each call. Creation runs in order: the FluentValidation validator, then
 * ValidateTransactionsAsync against the app's subsidiary accounts, accounting objects and
 * financial years, then a date-range check. Only after all three pass does it map the request,
 * assign a custom id for the year and save. Creation failures come back as a ValidationResult,
 * while the delete and lookup methods throw BadRequestException when nothing matches. Deleting by
 * sale factor removes the document first and then clears the factor's link.
 */
using FluentValidation;
using FluentValidation.Results;
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.DTOs.Requests.Accounting;
using SyreRel.API.DTOs.Responses;
using SyreRel.API.DTOs.Responses.Accounting;
using SyreRel.API.Entities;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Exceptions;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Services;

public class AccountDocumentService(IValidator<CreateAccountDocumentDto> validator,
    IAppManager appManager, IRepository<AccountDocument> repo, IRepository<SubsidiaryAccount> subRepo, IRepository<AccountingObject> accRepo,
    IRepository<AccountingFinancialYear> fYearRepo, IRepository<SaleFactor> saleFactorRepo, IRepository<AccountDocument> AccountDocuments,
    IRepository<AccountingPerson> AccountingPersons, IFinancialYearService fYearService, ICustomIdService cIdService)
    : IAccountDocumentService
{
    /// <summary>
    /// On success it returns the new document's id and custom code with a null ValidationResult; on
    /// failure it returns two nulls and the failures, so callers must check which form they got.
    /// </summary>
    public async Task<(int? accountDocumentId, int? accountDocumentCode, ValidationResult validationResult)>
        CreateAccountDocumentAsync(CreateAccountDocumentDto request)
    {
        var validationResult = await validator.ValidateAsync(request);
        // Structural validation stops here, so the database checks below never run on a malformed
        // request.
        if (!validationResult.IsValid) return (default, default, validationResult);

        var appId = appManager.GetAppId();

        var validation = await ValidateTransactionsAsync(request);
        if (!validation.Success)
        {
            // The transaction error is wrapped in one failure with an empty property name, so it
            // is not tied to any field.
            return (default, default, new ValidationResult([new ValidationFailure(string.Empty, validation.ErrorMessage)]));
        }

        if (request.FinancialYearId.HasValue)
        {
            var finYear = await fYearRepo.QueryAsNoTracking
                .Where(x => x.Id == request.FinancialYearId)
                .OrderBy(x => x.Id)
                .Select(x => new { x.StartDate, x.EndDate })
                .FirstOrDefaultAsync();

            // Only the date parts are compared and both ends are inclusive, so a document
            // registered at any time on the year's last day passes.
            if (request.RegisterDate.Date < finYear.StartDate.Date || request.RegisterDate.Date > finYear.EndDate.Date)
            {
                return (default, default, new ValidationResult([new ValidationFailure(string.Empty, "تاریخ سند باید در بازه سال مالی جاری باشد")]));
            }
        }

        var document = request.Adapt<AccountDocument>();

        // When no year is given, the app's current year is used, and the custom id is requested
        // for that same year, so numbering runs per app and year.
        var financialYearId = request.FinancialYearId ?? await fYearService.GetCurrentFinancialYear(appId);
        document.CustomId = await cIdService.GetNewAccountDocumentId(appId, financialYearId);
        document.FinancialYearId = financialYearId;
        document.AppId = appId;

        await repo.AddAsync(document, true);

        return (document.Id, document.CustomId, null);

    }


    /// <summary>
    /// Checks the transactions against the app's reference data and returns the first failure with
    /// its message, or (true, empty) when every check passes.
    /// </summary>
    private async Task<(bool Success, string ErrorMessage)> ValidateTransactionsAsync(CreateAccountDocumentDto request)
    {
        var appId = appManager.GetAppId();

        // Subsidiary accounts with a null AppId count as valid for every app, while accounting
        // objects must belong to this app.
        var accounts = await subRepo.QueryAsNoTracking
            .Where(x => x.AppId == null || x.AppId == appId)
            .Select(x => x.Id)
            .ToListAsync();

        var accountingObjects = await accRepo.QueryAsNoTracking
            .Where(x => x.AppId == appId)
            .Select(x => x.Id)
            .ToListAsync();

        // Validate accounts
        foreach (var account in request.Transactions)
        {
            // Each transaction must name a loaded account; with no transactions the loop passes.
            if (accounts.All(x => x != account.SubsidiaryAccountId))
                return (false, $"کد معین تراکنش ها صحیح نمی باشد ");
        }

        // Validate accounting objects
        foreach (var account in request.Transactions.Where(x => x.AccountingObjectId.HasValue))
        {
            // Only transactions that set an accounting object are checked here; a null one is
            // allowed.
            if (accountingObjects.All(x => x != account.AccountingObjectId))
                return (false, $"کد حسابداری  تراکنش ها صحیح نمی باشد");
        }

        // AllAsync is true when none of this app's years has the requested id, so an unknown id or
        // another app's year fails; with no year given the check is skipped.
        if (request.FinancialYearId.HasValue && await fYearRepo.QueryAsNoTracking
                .Where(x => x.AppId == appId)
                .AllAsync(x => x.Id != request.FinancialYearId))
        {
            return (false, $"کد سال مالی صحیح نمی باشد");
        }

        return (true, string.Empty);
    }

    public async Task DeleteAccountDocumentByFactorIdAsync(int factorId)
    {
        // Only factors flagged Pharmacy match, and the factor is loaded through Query rather than
        // QueryAsNoTracking because it is changed and saved below.
        var res = await saleFactorRepo.Query
            .FirstOrDefaultAsync(x => x.Pharmacy == true && x.Id == factorId);

        if (res == null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if (res.AccountDocumentId == null) throw new BadRequestException("برای این مورد سندی ثبت نشده است");

        // Deletes the document in the caller's app first; another app's document reads as not found.
        await DeleteAccountDocumentAsync(res.AccountDocumentId.Value);
        // If the document delete throws, this line is not reached and the factor keeps its link.
        res.AccountDocumentId = null;
        await saleFactorRepo.SaveChangesAsync();
    }

    /// <summary>
    /// Marks the document with IsDelete instead of removing the row; an unknown id or another app's
    /// document throws BadRequestException.
    /// </summary>
    public async Task DeleteAccountDocumentAsync(int AccountDocumentId)
    {
        var appId = appManager.GetAppId();

        var res = await AccountDocuments.Query
           .FirstOrDefaultAsync(x => x.Id == AccountDocumentId && x.AppId == appId);

        if (res == null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        res.IsDelete = true;
        await AccountDocuments.SaveChangesAsync();
    }

    public async Task<GetAccountingPersonByIdResponse?> GetAccountingPersonByIdAsync(GetAccountingPersonByIdRequest request)
    {
        var appId = appManager.GetAppId();

        // Addresses, phone numbers and accounting objects are loaded with the person so the mapped
        // response can carry them.
        var item = await AccountingPersons.QueryAsNoTracking
            .Include(x => x.Addresses)
            .Include(x => x.PhoneNumbers)
            .Include(x => x.AccountingObjects)
            .FirstOrDefaultAsync(x => x.Id == request.Id && x.AppId == appId);

        if (item == null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        return item.Adapt<GetAccountingPersonByIdResponse?>();
    }

    public async Task<AccountingDocumentResponse?> GetAccountingDocumentByIdAsync(int id)
    {
        var appId = appManager.GetAppId();
        // Loads transactions with their subsidiary account and accounting object, checks with
        // their Check, and installment parts, with the split query sending separate SQL for these
        // collections; the filtered include orders transactions by TransactionType descending.
        var item = await repo.QueryAsNoTrackingSplitQuery
            .Include(x => x.Transactions)
            .Include(x => x.Checks).ThenInclude(x => x.Check)
            .Include(x => x.InstallmentsParts)
            .Include(x => x.Transactions)
            .ThenInclude(x => x.SubsidiaryAccount)
            .Include(x => x.Transactions.OrderByDescending(t => t.TransactionType))
            .ThenInclude(x => x.AccountingObject)
            .FirstOrDefaultAsync(x => x.Id == id && x.AppId == appId);

        if (item == null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        // A missing id, or one from another app, throws here instead of yielding null.
        return item.Adapt<AccountingDocumentResponse?>();
    }

}
