extern alias lgpl;

using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using CertificateUtil = lgpl::iTextSharp.text.pdf.security.CertificateUtil;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace VELTARACrypto
{
    /// <summary>
    /// Checks that a certificate may sign: validity, signing usage, chain, store and revocation.
    /// </summary>
    public class CertChecker
    {
        private const string CA_ISSUERS = "1.3.6.1.5.5.7.48.2";

        private readonly X509Certificate2 cert;
        private readonly DateTime checkingTime;
        private readonly bool checkChainToTrustedRoot;
        private readonly bool checkCertInStore;
        private readonly X509Certificate2Collection additionalCerts;

        public CertChecker(X509Certificate2 cert, DateTime checkingTime, bool checkChainToTrustedRoot, bool checkCertInStore, X509Certificate2Collection additionalCerts)
        {
            this.cert = cert;
            this.checkingTime = checkingTime;
            this.checkChainToTrustedRoot = checkChainToTrustedRoot;
            this.checkCertInStore = checkCertInStore;
            this.additionalCerts = additionalCerts;
        }

        public bool OnlineCheckingAllowed { get; set; }
        public bool CheckingViaOcsp { get; set; }
        public List<string> AdditionalCRLs { get; set; }

        /// <summary>
        /// The first failed rule as an Errors value, or Errors.VALID.
        /// </summary>
        public int Check()
        {
            try
            {
                if (cert == null || cert.Handle == IntPtr.Zero || cert.RawData == null || cert.RawData.Length == 0)
                {
                    return (int)Errors.EMPTY_CERT;
                }
                if (checkingTime < cert.NotBefore || checkingTime > cert.NotAfter)
                {
                    return (int)Errors.VALUE_EXPIRED_CERT;
                }
                X509KeyUsageFlags usages = new CertInfo(cert).KeyUsages;
                if ((usages & (X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.DigitalSignature)) == 0)
                {
                    return (int)Errors.NO_SIGNING_USAGE;
                }

                X509Chain chain = new X509Chain();
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationTime = checkingTime;
                if (additionalCerts != null)
                {
                    chain.ChainPolicy.ExtraStore.AddRange(additionalCerts);
                }
                bool chained = chain.Build(cert);
                if (checkChainToTrustedRoot && !chained)
                {
                    return (int)Errors.NO_CERT_CHAIN;
                }
                if (checkCertInStore && !IsInStore())
                {
                    return (int)Errors.NO_CERT_IN_STORE;
                }
                if (!OnlineCheckingAllowed)
                {
                    return (int)Errors.VALID;
                }

                BcCertificate bcCert = DotNetUtilities.FromX509Certificate(cert);
                BcCertificate issuer = FindIssuer(chain, bcCert);
                return CheckingViaOcsp ? CheckOcsp(bcCert, issuer) : CheckCrl(bcCert, issuer);
            }
            catch (Exception)
            {
                return (int)Errors.UNKNOWN;
            }
        }

        private bool IsInStore()
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                return store.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false).Count > 0;
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// The issuer from the built chain, else from the certificate's CA-issuers address; null when neither gives it.
        /// </summary>
        private static BcCertificate FindIssuer(X509Chain chain, BcCertificate bcCert)
        {
            if (chain.ChainElements.Count > 1)
            {
                BcCertificate issuer = DotNetUtilities.FromX509Certificate(chain.ChainElements[1].Certificate);
                if (IsIssuerOf(issuer, bcCert))
                {
                    return issuer;
                }
            }
            Asn1OctetString aia = bcCert.GetExtensionValue(X509Extensions.AuthorityInfoAccess);
            if (aia == null)
            {
                return null;
            }
            AuthorityInformationAccess access = AuthorityInformationAccess.GetInstance(Asn1Object.FromByteArray(aia.GetOctets()));
            foreach (AccessDescription description in access.GetAccessDescriptions())
            {
                if (description.AccessMethod.Id == CA_ISSUERS && description.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
                {
                    string url = DerIA5String.GetInstance(description.AccessLocation.Name).GetString();
                    try
                    {
                        BcCertificate issuer = new X509CertificateParser().ReadCertificate(Download(url, null));
                        if (issuer != null && IsIssuerOf(issuer, bcCert))
                        {
                            return issuer;
                        }
                    }
                    catch (Exception)
                    {
                        // This address gives no issuer; try the next.
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Whether the candidate's name and key are those that signed the certificate.
        /// </summary>
        private static bool IsIssuerOf(BcCertificate candidate, BcCertificate bcCert)
        {
            if (!candidate.SubjectDN.Equivalent(bcCert.IssuerDN))
            {
                return false;
            }
            try
            {
                bcCert.Verify(candidate.GetPublicKey());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static int CheckOcsp(BcCertificate bcCert, BcCertificate issuer)
        {
            string url = CertificateUtil.GetOcspUrl(bcCert);
            if (string.IsNullOrEmpty(url))
            {
                return (int)Errors.NO_OCSP_ENCODED_IN_CERT;
            }
            if (issuer == null)
            {
                return (int)Errors.NO_CA_ENCODED_IN_CERT;
            }

            CertificateID id = new CertificateID(CertificateID.DigestSha1, issuer, bcCert.SerialNumber);
            OcspReqGenerator generator = new OcspReqGenerator();
            generator.AddRequest(id);
            OcspResp response;
            try
            {
                response = new OcspResp(Download(url, generator.Generate().GetEncoded()));
            }
            catch (Exception)
            {
                return (int)Errors.CANT_CONNECT_OCSP_TO_CHECK;
            }
            BasicOcspResp basic = response.Status == OcspRespStatus.Successful ? response.GetResponseObject() as BasicOcspResp : null;
            if (basic == null)
            {
                return (int)Errors.CANT_CONNECT_OCSP_TO_CHECK;
            }
            if (!IsSignedByIssuer(basic, issuer))
            {
                return (int)Errors.UNKNOWN;
            }
            foreach (SingleResp single in basic.Responses)
            {
                if (!single.GetCertID().Equals(id))
                {
                    continue;
                }
                object status = single.GetCertStatus();
                if (status == CertificateStatus.Good)
                {
                    return (int)Errors.VALID;
                }
                return status is RevokedStatus ? (int)Errors.CERT_REVOKED : (int)Errors.UNKNOWN;
            }
            return (int)Errors.UNKNOWN;
        }

        /// <summary>
        /// Whether the issuer signed the response, itself or through a responder certificate it issued.
        /// </summary>
        private static bool IsSignedByIssuer(BasicOcspResp basic, BcCertificate issuer)
        {
            if (basic.Verify(issuer.GetPublicKey()))
            {
                return true;
            }
            foreach (BcCertificate responder in basic.GetCerts())
            {
                try
                {
                    responder.Verify(issuer.GetPublicKey());
                    if (basic.Verify(responder.GetPublicKey()))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    // Not issued by this issuer.
                }
            }
            return false;
        }

        private int CheckCrl(BcCertificate bcCert, BcCertificate issuer)
        {
            List<string> urls = new List<string>();
            string url = CertificateUtil.GetCrlUrl(bcCert);
            if (!string.IsNullOrEmpty(url))
            {
                urls.Add(url);
            }
            if (AdditionalCRLs != null)
            {
                urls.AddRange(AdditionalCRLs);
            }
            if (urls.Count == 0)
            {
                return (int)Errors.NO_CRL_ENCODED_IN_CERT;
            }
            foreach (string crlUrl in urls)
            {
                X509Crl crl = new X509CrlParser().ReadCrl(Download(crlUrl, null));
                if (!crl.IssuerDN.Equivalent(bcCert.IssuerDN))
                {
                    continue;
                }
                if (issuer != null)
                {
                    crl.Verify(issuer.GetPublicKey());
                }
                if (crl.IsRevoked(bcCert))
                {
                    return (int)Errors.CERT_REVOKED;
                }
            }
            return (int)Errors.VALID;
        }

        /// <summary>
        /// GETs the address, or POSTs an OCSP request to it, through the default proxy.
        /// </summary>
        private static byte[] Download(string url, byte[] ocspRequest)
        {
            using (WebClient client = new WebClient())
            {
                if (ocspRequest == null)
                {
                    return client.DownloadData(url);
                }
                client.Headers[HttpRequestHeader.ContentType] = "application/ocsp-request";
                return client.UploadData(url, "POST", ocspRequest);
            }
        }
    }
}
