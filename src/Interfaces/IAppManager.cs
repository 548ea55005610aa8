/*
 * Exposes the current app id and, asynchronously, its tax information.
 */
using SyreRel.API.Entities;

namespace SyreRel.API.Interfaces;

public interface IAppManager
{
    int GetAppId();

    Task<TaxInfoModel> GetTaxInfoAsync();
}
