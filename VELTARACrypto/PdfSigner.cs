/*
 * Produces a signed copy of a PDF with a visible signature box. The constructor fixes the input,
 * the output and the certificate, and the properties set the look, so they must be set before
 * Sign. Sign opens the input with iText and appends a revision. It places the box by percentages
 * of the page's crop box and fills it with text from Describe, an image from ToPdfImage, or both.
 * It then makes a detached CMS signature with SHA-256 over the chain from BuildChain, and adds a
 * timestamp when TsaUrl is set. IsPDF is a separate header test that can be run before signing.
 */
extern alias lgpl;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Security;
using RenderingMode = iTextSharp.text.pdf.PdfSignatureAppearance.RenderingMode;
using Lgpl = lgpl::iTextSharp.text;
using LgplPdf = lgpl::iTextSharp.text.pdf;
using LgplSecurity = lgpl::iTextSharp.text.pdf.security;

namespace VELTARACrypto
{
    /// <summary>
    /// Signs a PDF with a visible, detached PKCS#7 signature made with a certificate's private key.
    /// </summary>
    public class PdfSigner
    {
        /// <summary>
        /// Tried in order. The first file present is embedded with Identity-H encoding so the
        /// captions' accented letters can be drawn. Helvetica is used when neither file exists.
        /// </summary>
        private static readonly string[] FONT_FILES = new string[]
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "arial.ttf"),
            "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"
        };

        private readonly string inputPdf;
        private readonly string outputPdf;
        private readonly X509Certificate2 cert;

        public PdfSigner(string inputPdf, string outputPdf, X509Certificate2 cert)
        {
            this.inputPdf = inputPdf;
            this.outputPdf = outputPdf;
            this.cert = cert;
            SignatureAppearance = RenderingMode.GRAPHIC_AND_DESCRIPTION;
            TsaUrl = "";
        }

        public string Reason { get; set; }
        public bool ShowDate { get; set; }
        public bool ShowEmail { get; set; }
        public bool ShowLabel { get; set; }
        public bool ShowOrg { get; set; }
        public RenderingMode SignatureAppearance { get; set; }
        /// <summary>
        /// Optional. With none, the default mode falls back to text only, and GRAPHIC mode leaves
        /// the box empty.
        /// </summary>
        public Image SignatureImage { get; set; }

        /// <summary>
        /// The font size of the description; 0 fits the text to the box.
        /// </summary>
        public int FontSize { get; set; }

        /// <summary>
        /// The timestamp server's address; empty for no timestamp.
        /// </summary>
        public string TsaUrl { get; set; }

        /// <summary>
        /// Whether the file begins with the PDF header.
        /// </summary>
        public static bool IsPDF(string path)
        {
            // A missing file throws from File.OpenRead; a file under five bytes gives false.
            byte[] header = new byte[5];
            using (FileStream stream = File.OpenRead(path))
            {
                return stream.Read(header, 0, 5) == 5 && Encoding.ASCII.GetString(header) == "%PDF-";
            }
        }

        /// <summary>
        /// Writes the signed copy, with the signature box on the given page. x and y place the box
        /// as per cent of the page: 0 is the left or top edge, 100 the right or bottom edge.
        /// </summary>
        /// <param name="estimatedSize">The bytes reserved for the signature; 0 for the default.</param>
        public void Sign(int page, float x, float y, int width, int height, int estimatedSize)
        {
            // Closed in the finally block, so the input is released even when signing throws.
            LgplPdf.PdfReader reader = new LgplPdf.PdfReader(inputPdf);
            try
            {
                using (FileStream output = new FileStream(outputPdf, FileMode.Create, FileAccess.Write))
                {
                    // Appended as a new revision, so an earlier signature keeps the bytes it covers.
                    LgplPdf.PdfStamper stamper = LgplPdf.PdfStamper.CreateSignature(reader, output, '\0', null, true);
                    LgplPdf.PdfSignatureAppearance appearance = stamper.SignatureAppearance;
                    appearance.Reason = Reason;
                    // Local time. Describe reads the clock again for the date it prints.
                    appearance.SignDate = DateTime.Now;
                    appearance.Acro6Layers = true;

                    Lgpl.Rectangle box = reader.GetCropBox(page);
                    // Worked example: an A4 crop box is 595 by 842 points, so x = 100 with a
                    // 160-point width gives left = 0 + (595 - 160) * 1 = 435, and the box touches
                    // the right edge.
                    float left = box.Left + (box.Width - width) * Clamp(x) / 100f;
                    // Measured down from the top: y = 0 with height 60 gives top = 842, so the box
                    // spans 782 to 842. y = 100 with height 50 gives top = 50, so the box sits on
                    // the bottom edge.
                    float top = box.Top - (box.Height - height) * Clamp(y) / 100f;
                    appearance.SetVisibleSignature(new Lgpl.Rectangle(left, top - height, left + width, top), page, null);

                    Lgpl.Font font = CreateFont();
                    appearance.Layer2Font = font;
                    // Any mode other than the two named cases, GRAPHIC_AND_DESCRIPTION included,
                    // takes the default branch.
                    switch (SignatureAppearance)
                    {
                        case RenderingMode.DESCRIPTION:
                            appearance.Render = LgplPdf.PdfSignatureAppearance.SignatureRender.Description;
                            appearance.Layer2Text = Describe();
                            break;
                        case RenderingMode.GRAPHIC:
                            appearance.Render = LgplPdf.PdfSignatureAppearance.SignatureRender.Description;
                            // Empty text, so this mode draws only the image, which the tests check
                            // by walking the appearance stream.
                            appearance.Layer2Text = "";
                            appearance.Image = ToPdfImage(SignatureImage);
                            break;
                        default:
                            // Without an image, the default mode renders the description alone.
                            appearance.Render = SignatureImage == null
                                ? LgplPdf.PdfSignatureAppearance.SignatureRender.Description
                                : LgplPdf.PdfSignatureAppearance.SignatureRender.GraphicAndDescription;
                            appearance.SignatureGraphic = ToPdfImage(SignatureImage);
                            appearance.Layer2Text = Describe();
                            break;
                    }

                    List<Org.BouncyCastle.X509.X509Certificate> chain = BuildChain();
                    // Signs with the certificate's private key, so the certificate must carry one.
                    LgplSecurity.IExternalSignature signature = new LgplSecurity.X509Certificate2Signature(cert, "SHA-256");
                    LgplPdf.ITsaClient tsa = string.IsNullOrEmpty(TsaUrl) ? null : new LgplPdf.TsaClientBouncyCastle(TsaUrl);
                    // No CRL list and no OCSP client are passed, so no revocation data goes into
                    // the signature. An estimatedSize of 0 leaves the reserved space to the
                    // library.
                    LgplSecurity.MakeSignature.SignDetached(appearance, signature, chain, null, null, tsa, estimatedSize, LgplSecurity.CryptoStandard.Cms);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Keeps a percentage within 0 to 100 so that, when the box fits the page, it stays inside
        /// the crop box.
        /// </summary>
        private static float Clamp(float percent)
        {
            return Math.Max(0f, Math.Min(100f, percent));
        }

        private Lgpl.Font CreateFont()
        {
            foreach (string file in FONT_FILES)
            {
                if (File.Exists(file))
                {
                    LgplPdf.BaseFont baseFont = LgplPdf.BaseFont.CreateFont(file, LgplPdf.BaseFont.IDENTITY_H, LgplPdf.BaseFont.EMBEDDED);
                    return new Lgpl.Font(baseFont, FontSize);
                }
            }
            return new Lgpl.Font(Lgpl.Font.HELVETICA, FontSize);
        }

        /// <summary>
        /// The signature's text: the signer, then organisation, e-mail and date as the Show flags ask.
        /// </summary>
        private string Describe()
        {
            // Example: with ShowLabel and ShowOrg on, no e-mail in the certificate and ShowDate
            // off, the result is the signer line and the organisation line, each with its caption.
            StringBuilder text = new StringBuilder();
            AppendLine(text, "Ký bởi: ", cert.GetNameInfo(X509NameType.SimpleName, false));
            if (ShowOrg)
            {
                AppendLine(text, "Tổ chức: ", SubjectPart("O"));
            }
            if (ShowEmail)
            {
                AppendLine(text, "Email: ", cert.GetNameInfo(X509NameType.EmailName, false));
            }
            if (ShowDate)
            {
                AppendLine(text, "Ngày ký: ", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
            }
            // Each line ends in a newline and only the trailing ones are cut, so an empty
            // certificate name with no flags set gives an empty string.
            return text.ToString().TrimEnd('\n');
        }

        private void AppendLine(StringBuilder text, string caption, string value)
        {
            // A null or empty value drops the whole line, caption included.
            if (!string.IsNullOrEmpty(value))
            {
                text.Append(ShowLabel ? caption : "").Append(value).Append('\n');
            }
        }

        private string SubjectPart(string name)
        {
            // The subject is decoded one relative name per line, such as O=Test org. A line
            // matches on the attribute name plus '=', ignoring case, so OU= never matches O=.
            foreach (string part in cert.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines).Split('\n'))
            {
                string trimmed = part.Trim();
                if (trimmed.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                {
                    // Returns the first match's value after the '='. With no match the result is
                    // null, which AppendLine skips.
                    return trimmed.Substring(name.Length + 1);
                }
            }
            return null;
        }

        private static Lgpl.Image ToPdfImage(Image image)
        {
            // Null passes through so each mode's branch can cope with a missing image.
            if (image == null)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                // Re-encoded as PNG so iText gets bytes it can read from any System.Drawing image.
                image.Save(stream, ImageFormat.Png);
                return Lgpl.Image.GetInstance(stream.ToArray());
            }
        }

        private List<Org.BouncyCastle.X509.X509Certificate> BuildChain()
        {
            List<Org.BouncyCastle.X509.X509Certificate> chain = new List<Org.BouncyCastle.X509.X509Certificate>();
            X509Chain x509Chain = new X509Chain();
            // No revocation lookup, so building stays offline. The Build result is not checked,
            // and whatever elements it produced are used, leaf first.
            x509Chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            x509Chain.Build(cert);
            foreach (X509ChainElement element in x509Chain.ChainElements)
            {
                chain.Add(DotNetUtilities.FromX509Certificate(element.Certificate));
            }
            // With no elements, the certificate alone forms the chain.
            if (chain.Count == 0)
            {
                chain.Add(DotNetUtilities.FromX509Certificate(cert));
            }
            return chain;
        }
    }
}
