/*
 * Tests the signer, the settings store and the certificate checker against real files.
 * PdfSignerTests makes one-page A4 PDFs with iText, signs them and reads them back. ReadSignature
 * verifies the single signature and returns its box, and Draws walks the widget's appearance
 * stream to tell whether an image and text were painted. CryptoConfigTests saves the settings
 * files before each test and restores them after, so config changes don't outlast it.
 * CertCheckerTests runs CertChecker over certificates from Stubs and over a second CA built once
 * per fixture by a shell script.
 */
extern alias lgpl;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using NUnit.Framework;
using VELTARACrypto;
using RenderingMode = iTextSharp.text.pdf.PdfSignatureAppearance.RenderingMode;
using Lgpl = lgpl::iTextSharp.text;
using LgplPdf = lgpl::iTextSharp.text.pdf;

namespace VELTARA.Tests
{
    [TestFixture]
    public class PdfSignerTests
    {
        /// <summary>
        /// Writes a one-page A4 PDF.
        /// </summary>
        public static string MakePdf(string path)
        {
            // Created first, because File.Create fails when the folder is absent.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Lgpl.Document document = new Lgpl.Document(Lgpl.PageSize.A4);
            using (FileStream stream = File.Create(path))
            {
                // The writer must be bound before Open, and Close must end the PDF while the
                // stream is still open.
                LgplPdf.PdfWriter.GetInstance(document, stream);
                document.Open();
                document.Add(new Lgpl.Paragraph("Test document"));
                document.Close();
            }
            return path;
        }

        /// <summary>
        /// Reads the one signature back, checks it verifies, and returns it with its box on the page.
        /// </summary>
        public static LgplPdf.PdfPkcs7 ReadSignature(string pdf, out float[] position)
        {
            LgplPdf.PdfReader reader = new LgplPdf.PdfReader(pdf);
            LgplPdf.AcroFields fields = reader.AcroFields;
            List<string> names = new List<string>(fields.GetSignatureNames());
            Assert.AreEqual(1, names.Count);
            // Five numbers per widget: the page, then the lower-left and upper-right corners.
            position = fields.GetFieldPositions(names[0]);
            LgplPdf.PdfPkcs7 pkcs7 = fields.VerifySignature(names[0]);
            // Verify checks the signed digest and the signature over it.
            Assert.IsTrue(pkcs7.Verify(), "signature verifies");
            return pkcs7;
        }

        [TestCase(RenderingMode.DESCRIPTION)]
        [TestCase(RenderingMode.GRAPHIC)]
        [TestCase(RenderingMode.GRAPHIC_AND_DESCRIPTION)]
        public void SignsInEachModeWithAVerifiableSignatureInTheCorner(RenderingMode mode)
        {
            string input = MakePdf(Path.Combine(Stubs.Work, "pdf", "in.pdf"));
            // Named after the mode, so each case keeps its own output.
            string output = Path.Combine(Stubs.Work, "pdf", mode + ".pdf");
            PdfSigner signer = new PdfSigner(input, output, Stubs.Cert("signer"));
            signer.Reason = "Ký bởi test";
            signer.ShowDate = signer.ShowEmail = signer.ShowLabel = signer.ShowOrg = true;
            signer.SignatureAppearance = mode;
            // A blank image is supplied in every mode, so the DESCRIPTION case shows that this
            // mode ignores it.
            signer.SignatureImage = new Bitmap(40, 20);
            // Page 1 with x = 100 and y = 0 puts the box in the top-right corner, 160 by 60
            // points, with the default reserved size.
            signer.Sign(1, 100, 0, 160, 60, 0);

            float[] position;
            LgplPdf.PdfPkcs7 pkcs7 = ReadSignature(output, out position);
            StringAssert.Contains("Test signer", pkcs7.SigningCertificate.SubjectDN.ToString());
            Assert.AreEqual("Ký bởi test", pkcs7.Reason);
            Lgpl.Rectangle page = Lgpl.PageSize.A4;
            // The page number comes first, then llx, lly, urx and ury; the box reaches both the
            // right and the top edges.
            Assert.AreEqual(new float[] { 1, page.Width - 160, page.Height - 60, page.Width, page.Height }, position);
            // No TsaUrl was set, so there is no timestamp.
            Assert.IsNull(pkcs7.TimeStampToken);
            // Expected: an image in every mode but DESCRIPTION, and text in every mode but
            // GRAPHIC.
            Assert.AreEqual(new[] { mode != RenderingMode.DESCRIPTION, mode != RenderingMode.GRAPHIC }, Draws(output), "draws an image, draws text");
        }

        /// <summary>
        /// Whether the signature widget's appearance, with the forms it draws, draws an image and draws text.
        /// </summary>
        private static bool[] Draws(string pdf)
        {
            LgplPdf.PdfReader reader = new LgplPdf.PdfReader(pdf);
            try
            {
                LgplPdf.AcroFields fields = reader.AcroFields;
                LgplPdf.PdfDictionary widget = fields.GetFieldItem(fields.GetSignatureNames()[0]).GetWidget(0);
                bool[] draws = new bool[2];
                // Starts from the normal appearance stream (AP N).
                Walk((LgplPdf.PrStream)LgplPdf.PdfReader.GetPdfObject(widget.GetAsDict(LgplPdf.PdfName.Ap).Get(LgplPdf.PdfName.N)), draws);
                return draws;
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Each Do names an XObject in this form's own resources. Image XObjects set draws[0], and
        /// any other is walked as a nested form with its own resources. Text-showing operators set
        /// draws[1].
        /// </summary>
        private static void Walk(LgplPdf.PrStream form, bool[] draws)
        {
            LgplPdf.PdfDictionary resources = form.GetAsDict(LgplPdf.PdfName.Resources);
            LgplPdf.PdfContentParser parser = new LgplPdf.PdfContentParser(new LgplPdf.PrTokeniser(LgplPdf.PdfReader.GetStreamBytes(form)));
            List<LgplPdf.PdfObject> operands = new List<LgplPdf.PdfObject>();
            // Parse fills operands with the operator last and returns an empty list at the end of
            // the stream.
            while (parser.Parse(operands).Count > 0)
            {
                string op = operands[operands.Count - 1].ToString();
                if (op == "Do")
                {
                    LgplPdf.PrStream xobject = (LgplPdf.PrStream)LgplPdf.PdfReader.GetPdfObject(
                        resources.GetAsDict(LgplPdf.PdfName.Xobject).Get((LgplPdf.PdfName)operands[0]));
                    if (LgplPdf.PdfName.Image.Equals(xobject.GetAsName(LgplPdf.PdfName.Subtype)))
                    {
                        draws[0] = true;
                    }
                    else
                    {
                        Walk(xobject, draws);
                    }
                }
                // OR-ed, so a later non-text operator cannot clear it.
                draws[1] |= op == "Tj" || op == "TJ" || op == "'" || op == "\"";
            }
        }

        [Test]
        public void TimestampsWhenTsaUrlIsSetAndSigningAgainKeepsEverySignatureValid()
        {
            string input = MakePdf(Path.Combine(Stubs.Work, "pdf", "in.pdf"));
            string output = Path.Combine(Stubs.Work, "pdf", "tsa.pdf");
            PdfSigner signer = new PdfSigner(input, output, Stubs.Cert("signer")) { TsaUrl = Stubs.TsaUrl };
            // x = 0 and y = 100 put the 150 by 50 box in the bottom-left corner, giving the 0, 0,
            // 150, 50 position checked below.
            signer.Sign(1, 0, 100, 150, 50, 0);

            float[] position;
            LgplPdf.PdfPkcs7 pkcs7 = ReadSignature(output, out position);
            Assert.IsNotNull(pkcs7.TimeStampToken);
            // The token's imprint must match the signature it stamps.
            Assert.IsTrue(pkcs7.VerifyTimestampImprint());
            Assert.AreEqual(new float[] { 1, 0, 0, 150, 50 }, position);

            string again = Path.Combine(Stubs.Work, "pdf", "tsa-again.pdf");
            // Signs the already signed file into a new file. The appended revision must leave the
            // first signature verifying.
            new PdfSigner(output, again, Stubs.Cert("signer")).Sign(1, 100, 100, 150, 50, 0);
            LgplPdf.AcroFields fields = new LgplPdf.PdfReader(again).AcroFields;
            List<string> names = new List<string>(fields.GetSignatureNames());
            Assert.AreEqual(2, names.Count);
            foreach (string name in names)
            {
                Assert.IsTrue(fields.VerifySignature(name).Verify(), name + " verifies");
            }
        }

        [Test]
        public void IsPdfOnlyForFilesWithThePdfHeader()
        {
            string text = Path.Combine(Stubs.Work, "pdf", "note.pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(text));
            // A .pdf name with text content; IsPDF reads the bytes, not the extension.
            File.WriteAllText(text, "not a pdf");
            Assert.IsFalse(PdfSigner.IsPDF(text));
            Assert.IsTrue(PdfSigner.IsPDF(MakePdf(Path.Combine(Stubs.Work, "pdf", "in.pdf"))));
        }
    }

    [TestFixture]
    public class CryptoConfigTests
    {
        /// <summary>
        /// SignToolTests saves and restores these same files.
        /// </summary>
        public static readonly string[] SettingsFiles =
        {
            Path.Combine(CryptoConfig.WORKING_PATH, "config.json"),
            Path.Combine(CryptoConfig.WORKING_PATH, "profiles.json")
        };
        private readonly UserState userState = new UserState();

        [SetUp]
        public void SaveSettings()
        {
            userState.Files(SettingsFiles);
        }

        [TearDown]
        public void RestoreSettings()
        {
            userState.Restore();
        }

        [Test]
        public void SettingsAndProfileSurviveANewCryptoConfig()
        {
            // Written through the static setter. The fresh instance created below must read these
            // values back, so they are kept outside the object.
            CryptoConfig.SetConfigByKey(ConfigKey.TSA_ENABLE, true);
            CryptoConfig.SetConfigByKey(ConfigKey.TSA_ADDRESS, "http://tsa.example/");
            CryptoConfig.SetConfigByKey(ConfigKey.ONLINE_CHECKING_CERT_ENABLE, false);
            CryptoConfig.SetConfigByKey(ConfigKey.OCSP_CHECKING_CERT_ENABLE, true);
            CryptoConfig config = new CryptoConfig();
            config.PdfSignerProfiles = new List<SignatureProfile>
            {
                new SignatureProfile { Name = "P", Mode = 1, DefaultPosition = 3, SignatureWidth = 120, ShowOrg = true, Image = CryptoConfig.BitmapToBase64(new Bitmap(3, 2)) },
                new SignatureProfile { Name = "large image", Image = Convert.ToBase64String(new byte[3 * 1024 * 1024]) }
            };
            // Writes the profile list; the new instance below must read both it and the keys.
            config.SaveProfiles();

            CryptoConfig again = new CryptoConfig();
            Assert.IsTrue(again.UsedTsa);
            Assert.AreEqual("http://tsa.example/", again.TsaAddress);
            Assert.IsFalse(again.AllowedOnlineCheckingCert);
            Assert.IsTrue(again.AllowedOCSPForCheckingSigningCert);
            Assert.AreEqual(2, again.PdfSignerProfiles.Count);
            SignatureProfile profile = again.PdfSignerProfiles[0];
            // Compared as one array, so a mismatch shows every field.
            Assert.AreEqual(new object[] { "P", 1, 3, 120, true }, new object[] { profile.Name, profile.Mode, profile.DefaultPosition, profile.SignatureWidth, profile.ShowOrg });
            // The image survives Bitmap to base64 and back with its 3 by 2 size.
            Assert.AreEqual(new Size(3, 2), CryptoConfig.Base64ToBitmap(profile.Image).Size);
        }

        [Test]
        public void Base64ToBitmapThrowsOnEmptyText()
        {
            Assert.Throws<ArgumentException>(() => CryptoConfig.Base64ToBitmap(""));
        }
    }

    [TestFixture]
    public class CertCheckerTests
    {
        /// <summary>
        /// Folder of the second CA, shared by all tests in the fixture.
        /// </summary>
        private static string otherCa;

        /// <summary>
        /// A second CA whose root is not trusted, whose OCSP port nobody serves and whose CRL is missing.
        /// </summary>
        [OneTimeSetUp]
        public void MakeOtherCa()
        {
            otherCa = Path.Combine(Stubs.Work, "ca2");
            // Builds the CA with an OCSP port from Stubs.FreePort, where nothing listens, and a
            // CRL address that is not served.
            Stubs.Run("bash", Stubs.Q(Path.Combine(Stubs.Repo, "stubs/ca/make_ca.sh")) + " make " + Stubs.Q(otherCa) + " " + Stubs.FreePort() + " http://ca.veltara.example/ca2/missing.crl", true);
        }

        private static X509Certificate2 OtherRoot { get { return new X509Certificate2(Path.Combine(otherCa, "root.cer")); } }

        private static X509Certificate2 Other(string name)
        {
            return new X509Certificate2(Path.Combine(otherCa, name + ".pfx"), "test");
        }

        /// <summary>
        /// A certificate the tests expect to carry neither a CRL nor an OCSP address.
        /// </summary>
        private static X509Certificate2 TsaCert
        {
            get { return new X509Certificate2(Path.Combine(Stubs.Work, "tsa", "tsa.crt")); }
        }

        /// <summary>
        /// Defaults: offline, OCSP off, chain check on, no store check, no extra certificates,
        /// checked now. No additional CRLs are ever given.
        /// </summary>
        private static Errors Check(X509Certificate2 cert, bool online = false, bool ocsp = false, bool chain = true, bool store = false, X509Certificate2Collection extra = null, DateTime? at = null)
        {
            CertChecker checker = new CertChecker(cert, at ?? DateTime.Now, chain, store, extra)
            {
                OnlineCheckingAllowed = online,
                CheckingViaOcsp = ocsp,
                AdditionalCRLs = new List<string>()
            };
            return (Errors)checker.Check();
        }

        [Test]
        public void OfflineRules()
        {
            Assert.AreEqual(Errors.EMPTY_CERT, Check(null));
            Assert.AreEqual(Errors.EMPTY_CERT, Check(new X509Certificate2()));
            // Checking five years ahead, past the signer certificate's validity as the test
            // expects, gives the expiry result.
            Assert.AreEqual(Errors.VALUE_EXPIRED_CERT, Check(Stubs.Cert("signer"), at: DateTime.Now.AddYears(5)));
            Assert.AreEqual(Errors.NO_SIGNING_USAGE, Check(Stubs.Cert("nosign")));
            // The second CA's root is not trusted, so its signer fails the chain step.
            Assert.AreEqual(Errors.NO_CERT_CHAIN, Check(Other("signer")));
            // The revoked certificate is not in the store, while the signer below is.
            Assert.AreEqual(Errors.NO_CERT_IN_STORE, Check(Stubs.Cert("revoked"), store: true));
            Assert.AreEqual(Errors.VALID, Check(Stubs.Cert("signer"), store: true));
        }

        [Test]
        public void CrlRules()
        {
            Assert.AreEqual(Errors.VALID, Check(Stubs.Cert("signer"), online: true));
            Assert.AreEqual(Errors.CERT_REVOKED, Check(Stubs.Cert("revoked"), online: true));
            // chain: false keeps the chain step from deciding first, as it does for the second
            // CA's signer in OfflineRules.
            Assert.AreEqual(Errors.NO_CRL_ENCODED_IN_CERT, Check(TsaCert, online: true, chain: false));
            // The second CA's CRL address is not served, and the checker reports UNKNOWN.
            Assert.AreEqual(Errors.UNKNOWN, Check(Other("signer"), online: true, chain: false));
        }

        [Test]
        public void OcspRules()
        {
            Assert.AreEqual(Errors.VALID, Check(Stubs.Cert("signer"), online: true, ocsp: true));
            Assert.AreEqual(Errors.CERT_REVOKED, Check(Stubs.Cert("revoked"), online: true, ocsp: true));
            Assert.AreEqual(Errors.NO_OCSP_ENCODED_IN_CERT, Check(TsaCert, online: true, ocsp: true, chain: false));
            // With the issuer unavailable the result is NO_CA_ENCODED_IN_CERT; the next case
            // supplies the root.
            Assert.AreEqual(Errors.NO_CA_ENCODED_IN_CERT, Check(Other("signer"), online: true, ocsp: true, chain: false));
            X509Certificate2Collection extra = new X509Certificate2Collection(OtherRoot);
            // With the root given as an extra certificate, the check reaches the OCSP port, where
            // nobody answers.
            Assert.AreEqual(Errors.CANT_CONNECT_OCSP_TO_CHECK, Check(Other("signer"), online: true, ocsp: true, chain: false, extra: extra));
        }
    }
}
