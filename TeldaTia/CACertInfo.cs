using System;

namespace TeldaTia
{
    public static class CACertInfo
    {
        /// <summary>
        /// The DER bytes of a PEM certificate written on one line.
        /// </summary>
        public static byte[] GetRawData(string pem)
        {
            string body = pem.Replace("-----BEGIN CERTIFICATE-----", "").Replace("-----END CERTIFICATE-----", "").Trim();
            return Convert.FromBase64String(body);
        }
    }
}
