/*
 * Fetches upcoming installments (nextDay defaults to 3) and overdue installments.
 */
using SyreRel.API.Entities;

namespace SyreRel.API.Interfaces;

public interface IInstallmentService
{
    Task<List<Installment>> GetFeatureInstallmentsAsync(int nextDay = 3);
    Task<List<Installment>> GetOverdueInstallmentsAsync();
}
