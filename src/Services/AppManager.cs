/*
 * Finds the calling app's id in the authenticated user's NameIdentifier claim, then uses it to
 * load that app's stored tax settings. GetTaxInfoAsync checks those settings, has the certificate
 * manager prepare the app's certificate material, and adds the resulting file paths. Both methods
 * need a live HTTP context with an authenticated user.
 */
using System.Security.Claims;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Exceptions;
using SyreRel.API.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace SyreRel.API.Services;

public class AppManager : IAppManager
{
    private readonly IHttpContextAccessor httpContextAccessor;
    private readonly IRepository<IntegratedApp> repo;
    private readonly TaxCertificateManager certificateManager;

    public AppManager(IHttpContextAccessor httpContextAccessor,
        IRepository<IntegratedApp> repo,
        TaxCertificateManager certificateManager
    )
    {
        this.httpContextAccessor = httpContextAccessor;
        this.repo = repo;
        this.certificateManager = certificateManager;
    }

    /// <summary>
    /// Throws when there is no HTTP context or the user is not authenticated; int.Parse also throws
    /// if the claim is not numeric.
    /// </summary>
    public int GetAppId()
    {
        if (httpContextAccessor.HttpContext?.User.Identity?.IsAuthenticated != true)
            throw new InvalidOperationException("cannot get not authenticated user id");

        var userIdString = httpContextAccessor.HttpContext
            .User.FindFirst(ClaimTypes.NameIdentifier)?.Value;

        if (userIdString is null)
            throw new InvalidOperationException("user id is null!");

        return int.Parse(userIdString);
    }

    public async Task<TaxInfoModel?> GetTaxInfoAsync()
    {
        var appId = GetAppId();
        // Uses a no-tracking projection, so the path values set below are only returned to the
        // caller; nothing here saves them.
        var taxInfo = await repo.QueryAsNoTracking.Where(x => x.Id == appId)
            .Select(x => x.TaxInfo)
            .FirstOrDefaultAsync();

        // A missing settings row also ends here, because taxInfo?.MemoryId is null, so the value
        // returned later is never null.
        if (string.IsNullOrEmpty(taxInfo?.MemoryId))
        {
            throw new BadRequestException("شناسه حافظه مالیاتی در تنظیمات وارد نشده است");
        }

        // Fails only when both the certificate and the private key are blank; one of them alone
        // passes.
        if (string.IsNullOrWhiteSpace(taxInfo.Certificate) && string.IsNullOrWhiteSpace(taxInfo.PrivateKey))
        {
            throw new BadRequestException("اطلاعات کلید خصوصی و گواهی امضاء در سامانه  به ثبت نرسیده است");
        }

        // update certificates
        await certificateManager.EnsureApplicationCertificate(appId, taxInfo.PrivateKey, taxInfo.Certificate, false);
        // The tuple's first item becomes the certificate path and its second item the private key
        // path.
        var (cert, key) = certificateManager.GetCertPath(appId);

        taxInfo.CertificatePath = cert;
        taxInfo.PrivateKeyPath = key;

        return taxInfo;
    }
}
