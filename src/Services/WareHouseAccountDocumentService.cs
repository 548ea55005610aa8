/*
 * Builds automatic, temporary accounting documents for warehouse releases and inter-warehouse
 * transfers, then passes them to IAccountDocumentService to be created. Each builder first totals
 * the value of the materials through CalcMaterialCostForWareHouseReleaseAsync. That method uses a
 * price supplied on the item, or else the average sub-unit purchase price from purchase factor
 * details of the same office and clinic. The builder then posts one debtor and one creditor
 * transaction for that same total, so each document it builds is balanced. The cost lookup writes
 * any derived unit price back into the request items.
 */
using FluentValidation.Results;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using SyreRel.Api.DTOs.Requests.WareHouseRelease;
using SyreRel.Api.DTOs.Requests.WareHouseTransfer;
using SyreRel.API.Common;
using SyreRel.API.Data;
using SyreRel.API.DTOs.Requests.Accounting;
using SyreRel.API.Entities.AccountingObjects.Basics;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Exceptions;
using SyreRel.API.Extensions;
using SyreRel.API.Helpers;
using SyreRel.API.Interfaces;
using static SyreRel.API.DTOs.Requests.Accounting.CreateAccountDocumentDto;

namespace SyreRel.API.Services;

public class WareHouseAccountDocumentService : Api.Interfaces.IWareHouseAccountDocumentService
{
    /// <summary>
    /// Read directly only for purchase price lookups; documents are written through
    /// _accountDocumentService.
    /// </summary>
    private readonly ApplicationDbContext _context;
    private readonly IAccountDocumentService _accountDocumentService;

    public WareHouseAccountDocumentService(ApplicationDbContext context, IHttpContextAccessor contextAccessor, IAccountDocumentService accountDocumentService)
    {
        _context = context;
        _accountDocumentService = accountDocumentService;
    }

    public async Task<int> AddWareHouseReleaseAccountDocumentAsync(AddWareHouseReleaseDto request, int wareHouseReleaseId)
    {
        // CreatorId comes from the request, and the description carries no release number, which
        // appears only in the transaction lines.
        var accountDocument = new CreateAccountDocumentDto
        {
            Type = DocumentType.Automatic,
            CreatorId = request.CreatorId,
            CustomType = 6,
            RegisterDate = DateTime.Now,
            Status = AccountDocumentStatus.Temporary,
            Description = "سند خروج از انبار "
        };

        // Throws BadRequestException if a material has no supplied price and no purchase history,
        // so no document is created in that case.
        long totalCost = await CalcMaterialCostForWareHouseReleaseAsync(request.Materials, request.OfficeId, request.ClinicId);
        
        var transactions = new List<TransactionDto>
        {
            new TransactionDto
            {
                // Both lines carry totalCost, which keeps the document balanced; an empty material
                // list still produces two zero-amount lines.
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseReleaseDebtor),
                Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                Amount = totalCost,
                TransactionType = AccountTransactionType.Debtor
            },
            new TransactionDto
            {
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseReleaseCreditor),
                Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                Amount = totalCost,
                TransactionType = AccountTransactionType.Creditor
            }
        };

        // Sorting by TransactionType descending makes the final line order follow the enum's
        // numeric values rather than the order written above.
        accountDocument.Transactions = transactions.OrderByDescending(x => x.TransactionType).ToList();

        var (documentId, _, _) = await _accountDocumentService.CreateAccountDocumentAsync(accountDocument);

        // A null id from the creating service reaches callers as 0.
        return documentId ?? 0;
    }
    
    public async Task<int> AddWareHouseReleaseAccountDocumentForWarehouseReleaseAsync(AddWareHouseReleaseDto request, int wareHouseReleaseId)
    {
        // Unlike the method above, no CreatorId is set, and the release number is also placed in
        // the document description.
        var accountDocument = new CreateAccountDocumentDto
        {
            Type = DocumentType.Automatic,
            CustomType = 6,
            RegisterDate = DateTime.Now,
            Status = AccountDocumentStatus.Temporary,
            Description = $"سند خروج از انبار شماره {wareHouseReleaseId} "
        };

        long totalCost = await CalcMaterialCostForWareHouseReleaseAsync(request.Materials, request.OfficeId, request.ClinicId);
        
        var transactions = new List<TransactionDto>
        {
            new TransactionDto
            {
                // Here the debtor line uses the WarehouseReleaseCreditor sub-account and the
                // creditor line uses WarehouseReleaseDebtor, members spelled differently from
                // those in the method above.
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WarehouseReleaseCreditor),
                Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                Amount = totalCost,
                TransactionType = AccountTransactionType.Debtor
            },
            new TransactionDto
            {
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WarehouseReleaseDebtor),
                Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                Amount = totalCost,
                TransactionType = AccountTransactionType.Creditor
            }
        };

        accountDocument.Transactions = transactions.OrderByDescending(x => x.TransactionType).ToList();

        var (documentId, _, _) = await _accountDocumentService.CreateAccountDocumentAsync(accountDocument);

        return documentId ?? 0;
    }

    public async Task<int> AddWareHouseTransferAccountDocumentAsync(AddWarehouseTransferDto request, int wareHouseTransferId)
    {
        var accountDocument = new CreateAccountDocumentDto
        {
            Type = DocumentType.Automatic,
            CreatorId = request.TransfereeUserId.ToString(),
            CustomType = 6,
            RegisterDate = DateTime.Now,
            Status = AccountDocumentStatus.Temporary,
            Description = "سند انتقال بین انبار "
        };

        long totalCost = 0;
        // Each material is priced in its own call, using a one-item list whose new item sets only
        // Count and MaterialId, so the price write-back never touches the transfer DTO's items; a
        // failure on any item aborts the whole document.
        foreach (WarehouseTransferMaterialDto item in request.Materials)
        {
            totalCost += await CalcMaterialCostForWareHouseReleaseAsync(new List<WareHouseReleaseItemDto>
            {
                new ()
                {
                    Count = item.Count,
                    MaterialId = item.MaterialId,
                }
            }, request.OfficeId, request.ClinicId);
        }

        var transactions = new List<TransactionDto>
        {
            new TransactionDto
            {
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseReleaseDebtor),
                Description = $"بابت انتقال بین انبار شماره {wareHouseTransferId}",
                Amount = totalCost,
                TransactionType = AccountTransactionType.Debtor
            },
            new TransactionDto
            {
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseReleaseCreditor),
                Description = $"بابت انتقال بین انبار شماره {wareHouseTransferId}",
                Amount = totalCost,
                TransactionType = AccountTransactionType.Creditor
            }
        };

        accountDocument.Transactions = transactions.OrderByDescending(x => x.TransactionType).ToList();

        var (documentId, _, _) = await _accountDocumentService.CreateAccountDocumentAsync(accountDocument);

        return documentId ?? 0;
    }
    
    public async Task<bool> AutoAddWareHouseReleaseAccountDocumentAsync()
    {
        return true;
    }

    public async Task<bool> AutoAddWareTransferAccountDocumentAsync()
    {
        return true;
    }

    public async Task<bool> AutoAddPurchaseFactorAccountDocumentAsync()
    {
        return true;
    }

    public async Task<bool> AutoAddSaleFactorAccountDocumentAsync()
    {
        return true;
    }

    /// <summary>
    /// Returns the summed, rounded value of the items, and mutates items whose price had to be
    /// derived.
    /// </summary>
    public async Task<long> CalcMaterialCostForWareHouseReleaseAsync(List<WareHouseReleaseItemDto> materials, int? officeId, int? clinicId)
    {
        long cost = 0;
        foreach (WareHouseReleaseItemDto item in materials)
        {
            try
            {
                // A supplied price skips the database; for example, UnitPrice 50 with Count 4 adds
                // the rounded value of 200.
                if (item.UnitPrice.HasValue)
                {
                    cost += (item.UnitPrice.Value * item.Count).ToRoundMoney();
                    continue;
                }
                
                // Restricts purchase lines to the same office, clinic and material, so prices
                // recorded elsewhere never enter the average.
                List<long> subPurchasePrice = await _context.PurchaseFactorDetails
                    .Where(x => x.Factor.OfficeId == officeId && x.Factor.ClinicId == clinicId && x.MaterialId == item.MaterialId)
                    .Select(x => x.SubUnitPurchasePrice)
                    .ToListAsync();

                // Average throws on an empty list, meaning the material was never purchased for
                // this office and clinic; the catch below turns that into a BadRequestException.
                decimal unitAvgPrice = (decimal)subPurchasePrice.Average();
                // The rounded average is stored in the caller's item, but the cost uses the
                // unrounded average; for example, prices 100 and 101 with Count 2 give 100.5 × 2 =
                // 201 before rounding.
                item.UnitPrice = unitAvgPrice.ToRoundMoney();
                decimal itemPriceMultiplyCount = (unitAvgPrice * item.Count);
                cost += itemPriceMultiplyCount.ToRoundMoney();
            }
            catch (Exception ex)
            {
                // Any exception in the loop body, including a database error, becomes this same
                // bad-request error, with the original exception not attached.
                throw new BadRequestException("برای کالا مورد نظر رسید انباری ثبت نشده و ارزش کالا قابل محاسبه نمی باشد");
            }
        }

        // A sum of per-item rounded values, so it can differ from rounding the overall total once.
        return cost;
    }
}
