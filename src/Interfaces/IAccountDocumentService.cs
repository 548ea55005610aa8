/*
 * Declares account document operations: creation returns a nullable document id and nullable code
 * alongside a FluentValidation result, deletion works either by document id or by factor id, and
 * lookups fetch a document by id or an accounting person by request.
 */
using FluentValidation.Results;
using SyreRel.API.DTOs.Requests.Accounting;
using SyreRel.API.DTOs.Responses;
using SyreRel.API.DTOs.Responses.Accounting;

namespace SyreRel.API.Interfaces;

public interface IAccountDocumentService
{
    Task<(int? accountDocumentId, int? accountDocumentCode, ValidationResult validationResult)> CreateAccountDocumentAsync(CreateAccountDocumentDto request);

    Task DeleteAccountDocumentByFactorIdAsync(int factorId);

    Task DeleteAccountDocumentAsync(int AccountDocumentId);


    Task<GetAccountingPersonByIdResponse> GetAccountingPersonByIdAsync(GetAccountingPersonByIdRequest request);

    Task<AccountingDocumentResponse?> GetAccountingDocumentByIdAsync(int id);
}
