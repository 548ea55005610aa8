/*
 * Stores and reads a certificate and a private key for each application id as two text files under
 * TaxCertificates/{appId}, a path relative to the process working directory. GetCertPath builds
 * both paths, and the other methods go through it so they agree.
 */
namespace SyreRel.API.Services
{
    public class TaxCertificateManager
    {
        private const string CertFolder = "TaxCertificates";
        private const string CertFileName = "certificate.crt";
        private const string PrivateKeyFileName = "private_key.pem";

        public bool IsCertificateExist(int appId)
        {
            var (certPath, privateKeyPath) = GetCertPath(appId);
            // Both files must exist, so a lone certificate or a lone key counts as absent.
            return File.Exists(certPath) && File.Exists(privateKeyPath);
        }

        public async Task EnsureApplicationCertificate(int appId, string privateKeyContent, string certificateContent, bool createForce = false)
        {
            // Writing is skipped only when both files exist, so if one is missing both are
            // rewritten, and createForce overwrites an existing pair.
            if (IsCertificateExist(appId) && !createForce)
                return;

            var appFolder = Path.Combine(CertFolder, $"{appId}");
            if (!Directory.Exists(appFolder))
                Directory.CreateDirectory(appFolder);

            var (certPath, privateKeyPath) = GetCertPath(appId);

            await File.WriteAllTextAsync(certPath, certificateContent);
            await File.WriteAllTextAsync(privateKeyPath, privateKeyContent);
        }

        public (string? PrivateKey, string? Certificate) GetApplicationCertificate(int appId)
        {
            if (!IsCertificateExist(appId))
                return (null, null);

            var (certPath, privateKeyPath) = GetCertPath(appId);

            // Traced through the return, PrivateKey carries the private_key.pem text and
            // Certificate carries the certificate.crt text.
            var certificate = File.ReadAllText(privateKeyPath);
            var privateKey = File.ReadAllText(certPath);

            return (certificate, privateKey);
        }

        public (string certPath, string privateKeyPath) GetCertPath(int appId)
        {
            var appFolder = Path.Combine(CertFolder, $"{appId}");
            var certPath = Path.Combine(appFolder, CertFileName);
            var privateKeyPath = Path.Combine(appFolder, PrivateKeyFileName);

            return (certPath, privateKeyPath);
        }
    }
}
