// Stand-in for the one iTextSharp 5 member the forms name (iTextSharp 5 is not served):
// the rendering mode of a visible signature. VELTARACrypto.PdfSigner maps it onto the
// served iTextSharp.LGPLv2.Core package, which does the signing.
namespace iTextSharp.text.pdf
{
    public class PdfSignatureAppearance
    {
        public enum RenderingMode
        {
            DESCRIPTION,
            GRAPHIC,
            GRAPHIC_AND_DESCRIPTION
        }
    }
}
