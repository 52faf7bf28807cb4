using System.Security.Cryptography.X509Certificates;

namespace VELTARACrypto
{
    /// <summary>
    /// A certificate as the forms show it.
    /// </summary>
    public class CertInfo
    {
        public CertInfo(X509Certificate2 cert)
        {
            X509 = cert;
            KeyUsages = X509KeyUsageFlags.None;
            foreach (X509Extension extension in cert.Extensions)
            {
                X509KeyUsageExtension usage = extension as X509KeyUsageExtension;
                if (usage != null)
                {
                    KeyUsages = usage.KeyUsages;
                }
            }
        }

        public X509Certificate2 X509 { get; private set; }

        public X509KeyUsageFlags KeyUsages { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} - {1} ({2:dd/MM/yyyy} - {3:dd/MM/yyyy})",
                X509.GetNameInfo(X509NameType.SimpleName, false),
                X509.GetNameInfo(X509NameType.SimpleName, true),
                X509.NotBefore, X509.NotAfter);
        }
    }
}
