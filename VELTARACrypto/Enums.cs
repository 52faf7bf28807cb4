/*
 * Declares the option sets shared by the signer, its settings and the certificate checks:
 * signature display modes and corner positions, which the tests use as combo-box indexes by their
 * numbers, plus sign targets, profile kinds, configuration keys and the checker's result codes.
 */
namespace VELTARACrypto
{
    public enum SignerModes
    {
        ONLY_DESCRIPTION = 0,
        ONLY_IMAGE = 1,
        GRAPHICAL_MODE_AND_DESCRIPTION = 2
    }

    public enum SignaturePositions
    {
        SIGN_BOTTOM_LEFT = 0,
        SIGN_BOTTOM_RIGHT = 1,
        SIGN_TOP_LEFT = 2,
        SIGN_TOP_RIGHT = 3
    }

    public enum SignTypes
    {
        SIGN_PDF = 0,
        SIGN_FOLDER = 1
    }

    public enum ProfileTypes
    {
        NORMAL_PROFILE = 0
    }

    public enum ConfigKey
    {
        TSA_ENABLE,
        TSA_ADDRESS,
        ONLINE_CHECKING_CERT_ENABLE,
        OCSP_CHECKING_CERT_ENABLE
    }

    /// <summary>
    /// The results of CertChecker.Check().
    /// </summary>
    public enum Errors
    {
        /// <summary>
        /// Only VALID has an explicit value; the others follow it in order, one apart.
        /// </summary>
        VALID = 0,
        EMPTY_CERT,
        NO_CERT_CHAIN,
        NO_CERT_IN_STORE,
        NO_SIGNING_USAGE,
        VALUE_EXPIRED_CERT,
        NO_CA_ENCODED_IN_CERT,
        NO_OCSP_ENCODED_IN_CERT,
        CANT_CONNECT_OCSP_TO_CHECK,
        CERT_REVOKED,
        NO_CRL_ENCODED_IN_CERT,
        UNKNOWN
    }
}
