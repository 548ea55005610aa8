/*
 * Checks the tax helpers resolved from a service scope: Verhoeff check digits, the layout of a
 * generated tax id, certificate files written per app id, the signed-in app's tax settings, and
 * app key generation. The App helper seeds an IntegratedApp with tax info, so GetTaxInfoAsync can
 * be tried with and without a memory id and keys.
 */
using Microsoft.Extensions.DependencyInjection;
using SyreRel.API.Entities;
using SyreRel.API.Exceptions;
using SyreRel.API.Interfaces;
using SyreRel.API.Services;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class TaxTests(ApiFactory factory)
{
    [Fact]
    public void Verhoeff_check_digits_match_the_known_examples()
    {
        using var scope = factory.ScopeFor(1);
        var verhoeff = scope.ServiceProvider.GetRequiredService<VerhoffProviderService>();

        // Standard Verhoeff examples: the check digit of 236 is 3, of 12345 is 1, and of 142857 is
        // 0.
        Assert.Equal(["3", "1", "0"], new[] { "236", "12345", "142857" }.Select(verhoeff.GenerateVerhoeff));
    }

    [Fact]
    public void A_tax_id_is_the_memory_id_day_serial_and_check_digit()
    {
        using var scope = factory.ScopeFor(1);
        var helper = scope.ServiceProvider.GetRequiredService<TaxHelper>();
        var verhoeff = scope.ServiceProvider.GetRequiredService<VerhoffProviderService>();
        var date = new DateTime(2025, 3, 1, 10, 30, 0);
        // Whole days since the Unix epoch. The DateTimeOffset constructor reads this
        // unspecified-kind DateTime as local time.
        var days = (int)(new DateTimeOffset(date).ToUnixTimeSeconds() / 86400);

        var (taxId, serial) = helper.GenerateTaxId("A1B2C3", 300, date);

        // The serial is 300 in lowercase hex, 12c, left-padded to ten characters.
        Assert.Equal("000000012c", serial);
        // This is the check digit's input. Each letter of the memory id is replaced by its
        // character code (A 65, B 66, C 67) and each digit is kept as is. Then come the day count
        // padded to six digits and 300 padded to twelve.
        var decimalForm = "65" + "1" + "66" + "2" + "67" + "3" + days.ToString().PadLeft(6, '0') + "300".PadLeft(12, '0');
        Assert.Equal(("A1B2C3" + days.ToString("x").PadLeft(5, '0') + serial + verhoeff.GenerateVerhoeff(decimalForm)).ToUpperInvariant(), taxId);
        // 6 memory-id characters + 5 hex day digits + 10 serial characters + 1 check digit = 22.
        Assert.Equal(22, taxId.Length);
    }

    [Fact]
    public async Task Certificates_are_written_kept_unless_forced_and_read_back()
    {
        var appId = ApiFactory.NewAppId();
        using var scope = factory.ScopeFor(appId);
        var manager = scope.ServiceProvider.GetRequiredService<TaxCertificateManager>();

        await manager.EnsureApplicationCertificate(appId, "key-1", "cert-1");
        await manager.EnsureApplicationCertificate(appId, "key-2", "cert-2");
        // Without createForce, the second call leaves the first key and certificate in place.
        Assert.Equal(("key-1", "cert-1"), manager.GetApplicationCertificate(appId));

        await manager.EnsureApplicationCertificate(appId, "key-3", "cert-3", createForce: true);
        var (certPath, keyPath) = manager.GetCertPath(appId);
        // GetCertPath returns the certificate path first and the key path second, and forcing
        // overwrote both files.
        Assert.Equal(("key-3", "cert-3"), (File.ReadAllText(keyPath), File.ReadAllText(certPath)));
        // An app id with nothing written reads back as two nulls.
        Assert.Equal((null, null), manager.GetApplicationCertificate(ApiFactory.NewAppId()));
    }

    private Task<int> App(int appId, string memoryId, string certificate, string privateKey) => factory.WithContext(async c =>
    {
        c.Add(new IntegratedApp { Id = appId, Name = "clinic", TaxInfo = new TaxInfoModel { MemoryId = memoryId, Certificate = certificate, PrivateKey = privateKey } });
        return await c.SaveChangesAsync();
    });

    [Fact]
    public async Task Tax_settings_of_the_signed_in_app_come_with_their_certificate_files()
    {
        var appId = ApiFactory.NewAppId();
        // An empty private key is accepted when a certificate is present. Both are still written
        // to files under a path that contains the app id.
        await App(appId, "A11B22", "cert-body", "");
        using var scope = factory.ScopeFor(appId);

        var settings = await scope.ServiceProvider.GetRequiredService<IAppManager>().GetTaxInfoAsync();

        Assert.Equal("A11B22", settings!.MemoryId);
        Assert.Equal(("cert-body", ""), (File.ReadAllText(settings.CertificatePath), File.ReadAllText(settings.PrivateKeyPath)));
        Assert.Contains(appId.ToString(), settings.CertificatePath);
    }

    [Fact]
    public async Task Tax_settings_without_a_memory_id_or_any_key_are_refused()
    {
        var noMemory = ApiFactory.NewAppId();
        var noKeys = ApiFactory.NewAppId();
        await App(noMemory, "", "cert", "key");
        // A whitespace-only certificate together with an empty key is refused as having no keys.
        await App(noKeys, "A11B22", " ", "");

        using var first = factory.ScopeFor(noMemory);
        var error = await Assert.ThrowsAsync<BadRequestException>(() => first.ServiceProvider.GetRequiredService<IAppManager>().GetTaxInfoAsync());
        Assert.Equal("شناسه حافظه مالیاتی در تنظیمات وارد نشده است", error.Message);

        using var second = factory.ScopeFor(noKeys);
        error = await Assert.ThrowsAsync<BadRequestException>(() => second.ServiceProvider.GetRequiredService<IAppManager>().GetTaxInfoAsync());
        Assert.Equal("اطلاعات کلید خصوصی و گواهی امضاء در سامانه  به ثبت نرسیده است", error.Message);
    }

    [Fact]
    public void Each_app_key_is_a_new_64_byte_base64_key()
    {
        using var scope = factory.ScopeFor(1);
        var provider = scope.ServiceProvider.GetRequiredService<IAppKeyProvider>();

        var (first, second) = (provider.GenerateKey(), provider.GenerateKey());

        // 64 bytes encode to 88 base64 characters: 22 groups of 4, the last one padded.
        Assert.Equal((88, 64), (first.Length, Convert.FromBase64String(first).Length));
        Assert.NotEqual(first, second);
    }
}
