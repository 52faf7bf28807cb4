/*
 * Drives the signing tool's main window end to end, as a user would. Each test saves the settings
 * files and gets its own documents folder and a Dialogs helper to answer modal windows. Tear-down
 * disposes these, deletes any update manifest and restores the files. Controls are found by name
 * through Stubs.Control, and user events are raised by invoking the controls' non-public On
 * methods. The tests cover certificate listing and checking, refusals, signing one file or a
 * folder, saved settings driving the next signing, input checks on the settings tab, and the
 * update check at start.
 */
extern alias lgpl;

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;
using VELTARA.SignPDFTool;
using VELTARACrypto;
using Lgpl = lgpl::iTextSharp.text;
using LgplPdf = lgpl::iTextSharp.text.pdf;

namespace VELTARA.Tests
{
    [TestFixture]
    public class SignToolTests
    {
        /// <summary>
        /// Prefix of the certificate status label once a check has ended.
        /// </summary>
        private const string READY = "Chứng thư số đã sẵn sàng";
        private FormMain form;
        private Dialogs dialogs;
        private string dir;
        private readonly UserState userState = new UserState();

        [SetUp]
        public void Start()
        {
            userState.Files(CryptoConfigTests.SettingsFiles);
            // A hex hash of the test name gives each test its own folder under Stubs.Work.
            dir = Path.Combine(Stubs.Work, "docs-" + TestContext.CurrentContext.Test.Name.GetHashCode().ToString("x"));
            Directory.CreateDirectory(dir);
            // Started before any form opens, so dialogs raised during start-up are answered.
            dialogs = new Dialogs();
        }

        [TearDown]
        public void Close()
        {
            dialogs.Dispose();
            if (form != null)
            {
                form.Dispose();
            }
            // Removes the manifest OpenWithLatest may have written; File.Delete does nothing when
            // the file is absent.
            File.Delete(Path.Combine(Stubs.Www, "plugin", "SignPDFTool", "prod", "latest.json"));
            userState.Restore();
        }

        /// <summary>
        /// Opens the main window as Program does and waits until the first certificate check has ended.
        /// </summary>
        private void Open()
        {
            form = new FormMain();
            form.Show();
            // Waits for the status label to report the end of the first check, then for the form's
            // bw worker to go idle.
            Stubs.Until(() => Status.StartsWith(READY) || Status.StartsWith("Chứng thư số đã sẵn sàng. "));
            Stubs.UntilIdle(form, "bw");
        }

        private T C<T>(string name) where T : Control
        {
            return Stubs.Control<T>(form, name);
        }

        private string Status { get { return C<Label>("lblCertInfor").Text; } }

        private string Line
        {
            // The message shown in the status strip's lblMessage item.
            get { return C<StatusStrip>("statusStrip1").Items["lblMessage"].Text; }
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // Invokes a non-public instance method such as OnDropDown, as the control would on
            // user input.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Opens the combo, which reloads the certificates and leaves none chosen. Windows then raises
        /// TextChanged for the emptied text; Mono's DropDownList raises none, so it is raised here.
        /// </summary>
        private static void Reload(ComboBox combo)
        {
            Raise(combo, "OnDropDown", EventArgs.Empty);
            Raise(combo, "OnTextChanged", EventArgs.Empty);
        }

        [Test]
        public void StartListsSigningCertificatesChecksTheFirstAndReloadsOnOpen()
        {
            Open();
            ComboBox combo = C<ComboBox>("Combo_Certs");
            Assert.AreEqual(0, combo.SelectedIndex);
            // The signer certificate is listed first and chosen at start.
            Assert.AreEqual(Stubs.Cert("signer").Thumbprint, ((CertInfo)combo.SelectedItem).X509.Thumbprint);
            Assert.AreEqual(READY, Status);
            // Signing is allowed once that certificate has passed its check.
            Assert.IsTrue(C<Button>("btnSign1").Enabled);

            int count = combo.Items.Count;
            X509Certificate2 revoked = Stubs.Cert("revoked");
            // Added to the personal store and removed in finally, so later tests see the store
            // unchanged.
            Stubs.Store(StoreName.My, s => s.Add(revoked));
            try
            {
                // Opening the list reloads it, so the new certificate shows up.
                Raise(combo, "OnDropDown", EventArgs.Empty);
                Assert.AreEqual(count + 1, combo.Items.Count);
            }
            finally
            {
                Stubs.Store(StoreName.My, s => s.Remove(revoked));
            }
        }

        [Test]
        public void EmptyChoiceSaysSoAndRevokedCertificateDisablesSigning()
        {
            // Set before Open, so the window starts with online checking.
            CryptoConfig.SetConfigByKey(ConfigKey.ONLINE_CHECKING_CERT_ENABLE, true);
            Open();
            Assert.AreEqual(READY, Status);
            X509Certificate2 revoked = Stubs.Cert("revoked");
            Stubs.Store(StoreName.My, s => s.Add(revoked));
            try
            {
                ComboBox combo = C<ComboBox>("Combo_Certs");
                Reload(combo);
                // The status shown when no certificate is chosen.
                Assert.AreEqual("Chưa chọn chứng thư số", Status);
                for (int i = 0; i < combo.Items.Count; i++)
                {
                    if (((CertInfo)combo.Items[i]).X509.Thumbprint == revoked.Thumbprint)
                    {
                        // Choosing the revoked certificate starts its check.
                        combo.SelectedIndex = i;
                    }
                }
                // Waits until the status has changed and the message line is back to its idle
                // text.
                Stubs.Until(() => Status != READY && Line == "Sẵn sàng.");
                // The ready prefix stays, with a sentence added for the revoked certificate.
                Assert.AreEqual("Chứng thư số đã sẵn sàng. Chứng thư số đã bị thu hồi hoặc hết hạn.", Status);
                Assert.IsFalse(C<Button>("btnSign1").Enabled);
            }
            finally
            {
                Stubs.Store(StoreName.My, s => s.Remove(revoked));
            }
        }

        [Test]
        public void SignOnePdfWithTheDefaultProfile()
        {
            string input = PdfSignerTests.MakePdf(Path.Combine(dir, "contract.pdf"));
            Open();
            dialogs.Paths.Enqueue(input);
            C<Button>("btnChoosePdf").PerformClick();
            // Picking the input fills in an output beside it, named with the _signed suffix.
            Assert.AreEqual(Path.Combine(dir, "contract_signed.pdf"), C<TextBox>("txt_SignFilePath").Text);
            string output = Path.Combine(dir, "chosen.pdf");
            dialogs.Paths.Enqueue(output);
            C<Button>("btnSavePdfTo").PerformClick();
            // The save dialog replaces that default.
            Assert.AreEqual(output, C<TextBox>("txt_SignFilePath").Text);

            // PerformClick returns after signing, because the message line and the file are
            // checked straight away.
            C<Button>("btnSign1").PerformClick();
            Assert.AreEqual("Đã hoàn thành đóng dấu", Line);
            float[] position;
            LgplPdf.PdfPkcs7 pkcs7 = PdfSignerTests.ReadSignature(output, out position);
            StringAssert.StartsWith("Ký bởi Test signer", pkcs7.Reason);
            float right = Lgpl.PageSize.A4.Width;
            // The default profile's box: right edge at the page width, 160 points wide, lower edge
            // at 0.
            Assert.AreEqual(new float[] { right - 160, 0, right }, new float[] { position[1], position[2], position[3] });
        }

        [Test]
        public void SignRefusesEmptyPathsNonPdfAndUncheckedCertificate()
        {
            string text = Path.Combine(dir, "notes.pdf");
            File.WriteAllText(text, "plain text");
            Open();
            // Nothing is chosen yet, so this gives the empty-path refusal.
            C<Button>("btnSign1").PerformClick();
            Assert.AreEqual("Bạn phải chọn văn bản đầu vào hợp lệ và nơi lưu file tài liệu ký điện tử!", Line);

            dialogs.Paths.Enqueue(text);
            C<Button>("btnChoosePdf").PerformClick();
            C<Button>("btnSign1").PerformClick();
            // The .pdf name holding plain text is refused by its header.
            Assert.AreEqual("File bạn vừa chọn không đúng chuẩn PDF", Line);

            Reload(C<ComboBox>("Combo_Certs"));
            C<Button>("btnSign1").PerformClick();
            // The input is still the text file, so the certificate refusal is reported ahead of
            // the PDF one.
            Assert.AreEqual("Vui lòng kiểm tra chứng thư số trước khi thực hiện chức năng ký", Line);
        }

        /// <summary>
        /// Chooses the folders on the second tab and runs FormFolderSign, returning its result list.
        /// </summary>
        private string[] SignFolder(string input, string output)
        {
            Open();
            TabControl tabs = C<TabControl>("tabControl1");
            tabs.SelectedIndex = 1;
            // Waits for the folder-sign button to be enabled before using the tab.
            Stubs.Until(() => C<Button>("btnSign2").Enabled);
            dialogs.Paths.Enqueue(input);
            C<Button>("btnChangeFolderSignAll").PerformClick();
            // An empty output leaves the output folder as the window chose it.
            if (output != "")
            {
                dialogs.Paths.Enqueue(output);
                C<Button>("btnChangeSaveFolderSignAll").PerformClick();
            }
            string[] result = null;
            // Called on each tick for FormFolderSign. Once its second tab shows, column 1 of every
            // row is collected. The empty-folder status gives a one-item result, and otherwise
            // false asks again on the next tick.
            dialogs.OnForm = f =>
            {
                if (!(f is FormFolderSign))
                {
                    return false;
                }
                string status = Stubs.Control<Label>(f, "lbl_Status").Text;
                ListView list = Stubs.Control<ListView>(f, "listView1");
                if (Stubs.Control<TabControl>(f, "tabControl_main").SelectedIndex == 1)
                {
                    result = new string[list.Items.Count];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // The tests expect each source file and each signed file among these
                        // texts.
                        result[i] = list.Items[i].SubItems[1].Text;
                    }
                }
                else if (status == "Không có văn bản PDF nào trong thư mục.")
                {
                    result = new string[] { status };
                }
                else
                {
                    return false;
                }
                // Closing it lets the PerformClick below return with result set.
                f.Close();
                return true;
            };
            C<Button>("btnSign2").PerformClick();
            return result;
        }

        [Test]
        public void SignAFolderIntoTheOutputFolder()
        {
            string input = Path.Combine(dir, "in"), output = Path.Combine(dir, "out");
            PdfSignerTests.MakePdf(Path.Combine(input, "a.pdf"));
            PdfSignerTests.MakePdf(Path.Combine(input, "b.pdf"));
            Directory.CreateDirectory(output);
            string[] result = SignFolder(input, output);

            string[] expected =
            {
                Path.Combine(input, "a.pdf"), Path.Combine(output, "a_signed.pdf"),
                Path.Combine(input, "b.pdf"), Path.Combine(output, "b_signed.pdf")
            };
            // Order-free: every source and its name_signed.pdf copy in the output folder.
            CollectionAssert.AreEquivalent(expected, result);
            float[] position;
            // Reading back checks that the signature verifies.
            PdfSignerTests.ReadSignature(Path.Combine(output, "b_signed.pdf"), out position);
        }

        [Test]
        public void WithoutOutputFolderSignsBesideOriginalsAndAnEmptyFolderSaysSo()
        {
            string input = Path.Combine(dir, "in");
            PdfSignerTests.MakePdf(Path.Combine(input, "a.pdf"));
            // With no output folder chosen, the signed copy lands beside the original.
            CollectionAssert.Contains(SignFolder(input, ""), Path.Combine(input, "a_signed.pdf"));
            Assert.IsTrue(File.Exists(Path.Combine(input, "a_signed.pdf")));

            // Disposed because the second SignFolder opens a new window into form, and tear-down
            // disposes only that one.
            form.Dispose();
            string empty = Path.Combine(dir, "empty");
            Directory.CreateDirectory(empty);
            CollectionAssert.AreEqual(new[] { "Không có văn bản PDF nào trong thư mục." }, SignFolder(empty, ""));
        }

        [Test]
        public void SettingsLoadSaveAndDriveTheNextSigning()
        {
            // Set before Open so the settings tab loads them. TSA use itself is not set, so its
            // box starts unchecked.
            CryptoConfig.SetConfigByKey(ConfigKey.TSA_ADDRESS, Stubs.TsaUrl);
            CryptoConfig.SetConfigByKey(ConfigKey.OCSP_CHECKING_CERT_ENABLE, true);
            Open();
            C<TabControl>("tabControl1").SelectedIndex = 2;
            Assert.AreEqual(Stubs.TsaUrl, C<TextBox>("txtTsaUrl").Text);
            Assert.IsTrue(C<CheckBox>("chbOCSPforCheckingCert").Checked);
            Assert.IsFalse(C<CheckBox>("chbTSA").Checked);

            C<CheckBox>("chbTSA").Checked = true;
            C<TabControl>("tabControl2").SelectedIndex = 1;
            // The enum values are the combo indexes: text only, top-left corner.
            C<ComboBox>("cboMode").SelectedIndex = (int)SignerModes.ONLY_DESCRIPTION;
            C<ComboBox>("cboPosition").SelectedIndex = (int)SignaturePositions.SIGN_TOP_LEFT;
            C<TextBox>("txtWidth").Text = "200";
            C<TextBox>("txtHeight").Text = "70";
            C<TextBox>("txtFontSize").Text = "9";
            string png = Path.Combine(dir, "sign.png");
            new System.Drawing.Bitmap(30, 12).Save(png);
            dialogs.Paths.Enqueue(png);
            // The image comes through the file dialog from the queued path.
            C<Button>("btnChangeImage").PerformClick();
            Assert.AreEqual(30, C<PictureBox>("picImage").Image.Width);
            C<Button>("btnSave").PerformClick();
            // Saving shows a message box, which Dialogs records and closes.
            Assert.AreEqual("Đã thực hiện lưu các thiết lập thành công. ", dialogs.Messages[0]);

            SignatureProfile saved = new CryptoConfig().PdfSignerProfiles[0];
            // A new CryptoConfig reads the saved profile: mode 0, position 2, 200 by 70, font size
            // 9.
            Assert.AreEqual(new object[] { 0, 2, 200, 70, 9 }, new object[] { saved.Mode, saved.DefaultPosition, saved.SignatureWidth, saved.SignatureHeight, saved.FontSize });
            Assert.AreEqual(30, CryptoConfig.Base64ToBitmap(saved.Image).Width);

            C<TabControl>("tabControl1").SelectedIndex = 0;
            string input = PdfSignerTests.MakePdf(Path.Combine(dir, "doc.pdf"));
            dialogs.Paths.Enqueue(input);
            C<Button>("btnChoosePdf").PerformClick();
            // Signs with the saved profile; the output is named from the input with the _signed
            // suffix.
            C<Button>("btnSign1").PerformClick();
            float[] position;
            LgplPdf.PdfPkcs7 pkcs7 = PdfSignerTests.ReadSignature(Path.Combine(dir, "doc_signed.pdf"), out position);
            Assert.IsNotNull(pkcs7.TimeStampToken);
            // Top-left box: left edge at 0, 200 wide, top at the page height. The timestamp
            // checked above comes from the TSA box ticked earlier.
            Assert.AreEqual(new float[] { 0, 200, Lgpl.PageSize.A4.Height }, new float[] { position[1], position[3] - position[1], position[4] });
        }

        [Test]
        public void FontSizeDigitsOnlyNeverEmptyAndLargeImagesRefused()
        {
            Open();
            C<TabControl>("tabControl1").SelectedIndex = 2;
            C<TabControl>("tabControl2").SelectedIndex = 1;
            TextBox fontSize = C<TextBox>("txtFontSize");
            KeyPressEventArgs letter = new KeyPressEventArgs('a');
            Raise(fontSize, "OnKeyPress", letter);
            // Handled means the key is swallowed: letters are blocked and digits pass.
            Assert.IsTrue(letter.Handled);
            KeyPressEventArgs digit = new KeyPressEventArgs('7');
            Raise(fontSize, "OnKeyPress", digit);
            Assert.IsFalse(digit.Handled);

            fontSize.Text = "12";
            Raise(fontSize, "OnLeave", EventArgs.Empty);
            fontSize.Text = "";
            Raise(fontSize, "OnLeave", EventArgs.Empty);
            // Leaving the box empty restores the last value and shows a message.
            Assert.AreEqual("12", fontSize.Text);
            StringAssert.StartsWith("Font sizw không thể bỏ trống.", dialogs.Messages[0]);

            string big = Path.Combine(dir, "big.png");
            // 4 MiB of zeros; the expected message is the size refusal.
            File.WriteAllBytes(big, new byte[4 * 1024 * 1024]);
            dialogs.Paths.Enqueue(big);
            C<Button>("btnChangeImage").PerformClick();
            StringAssert.StartsWith("Kích thước tối đa cho phép của ảnh chữ ký là 3.5MB.", dialogs.Messages[1]);
        }

        /// <summary>
        /// Offers the given version on the update servers and opens the main window.
        /// </summary>
        private void OpenWithLatest(string version)
        {
            string folder = Path.Combine(Stubs.Www, "plugin", "SignPDFTool", "prod");
            Directory.CreateDirectory(folder);
            // The manifest offered to the update check, with the given version and no update
            // addresses.
            File.WriteAllText(Path.Combine(folder, "latest.json"), "{\"Version\":\"" + version + "\",\"UpdateUrls\":[]}");
            form = new FormMain();
            // Unlike Open, this does not wait for the certificate check.
            form.Show();
        }

        [Test]
        public void NewerVersionStartsTheUpdaterAndCloses()
        {
            string copy = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VELTARA", "updater_signpdftool", "updater_signpdftool.exe");
            // The updater copy is saved and restored like the settings files.
            userState.Files(copy);
            string installed = TestContext.CurrentContext.TestDirectory;
            // The key is saved for restore, then pointed at the executable in the test folder.
            userState.Key(Registry.LocalMachine, "Software\\VELTARA\\STAR SignPDFTool");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\VELTARA\\STAR SignPDFTool"))
            {
                key.SetValue("VELTARAPath", Path.Combine(installed, "VELTARA.SignPDFTool.exe"));
            }
            // A version the tool treats as newer than its own, as the test expects.
            OpenWithLatest("9.0.0.0");
            Stubs.Until(() => form.IsDisposed || !form.Visible);
            // The private updaterProcess field holds the process the window started.
            Process updater = (Process)typeof(FormMain).GetField("updaterProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            try
            {
                Assert.IsTrue(File.Exists(copy));
                Assert.AreEqual(copy, updater.StartInfo.FileName);
                // The updater gets the quoted install folder, which is the folder of the path
                // written to the registry.
                Assert.AreEqual("\"" + installed + "\"", updater.StartInfo.Arguments);
            }
            finally
            {
                // Kills the started updater so it does not outlive the test.
                updater.Kill();
            }
        }

        [Test]
        public void SameVersionLeavesTheToolOpen()
        {
            OpenWithLatest(typeof(FormMain).Assembly.GetName().Version.ToString());
            // Waits until the proxy log shows the manifest fetched with status 200.
            Stubs.Until(() => Stubs.ProxyLog.Contains("GET http://updates1.example/plugin/SignPDFTool/prod/latest.json 200"));
            // Pumps messages for about a second, giving the window time to close if it were going
            // to.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            Assert.IsTrue(form.Visible);
        }
    }
}
