/*
 * Resolves the current financial year, as an int, for an app id.
 */
namespace SyreRel.API.Interfaces;

public interface IFinancialYearService
{
    ValueTask<int> GetCurrentFinancialYear(int appId);
}
