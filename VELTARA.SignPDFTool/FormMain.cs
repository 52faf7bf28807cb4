/*
 * Signs PDF files with a certificate from the current user's personal store, one file at a time or
 * by handing a whole folder to a separate dialog, and also edits and saves the default signature
 * profile and checks for a newer version in the background. Picking a certificate in either combo
 * box calls checkValid, which attaches handlers to the shared BackgroundWorker bw and validates
 * the certificate off the UI thread. The result comes back through bw_ProgressChanged, which
 * updates that tab's icon, label and sign button and sets _verifyOK. Both sign buttons stop while
 * bw is busy or _verifyOK is false, and both build _defaultProfile with InitProfile before
 * signing. _signType and _checkType decide which tab's controls a handler touches, so tab
 * switching has to keep them in step. Temporary files made while signing are collected in
 * _workingFiles and deleted when the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using VELTARACrypto;
using VELTARA.SignPDFTool.Properties;
using System.Net.NetworkInformation;

namespace VELTARA.SignPDFTool
{
    public partial class FormMain : Form
    {
        private Dictionary<ConfigKey, object> AllConfig;
        /// <summary>
        /// Holds the checking options, TSA settings and signature profiles. It is replaced by a
        /// fresh CryptoConfig on every tab change and in loadProfile, so settings saved on the
        /// config tab reach later checks and signings only after a tab switch.
        /// </summary>
        private CryptoConfig cryptoConfig;
        /// <summary>
        /// Set by bw_ProgressChanged when a check finishes and cleared when a combo's text becomes
        /// empty. Both sign handlers refuse to run while it is false.
        /// </summary>
        private bool _verifyOK = false;
        /// <summary>
        /// Marks the active tab: SIGN_PDF for the single-file tab, any other value for the folder
        /// tab. loadCertificates, combo_Certs_TextChanged and checkValid read it to pick which
        /// combo and status controls to use.
        /// </summary>
        private int _signType;
        /// <summary>
        /// A copy of _signType taken when a check starts. The progress and completion handlers read
        /// this copy, so they update the tab that started the check even if the user switches tabs
        /// while the worker runs.
        /// </summary>
        private int _checkType;
        /// <summary>
        /// The certificate last chosen in either combo. bw_DoWork reads it on the worker thread,
        /// and DoPdfSigning uses its X509 certificate.
        /// </summary>
        private CertInfo _selectedCert;
        /// <summary>
        /// Rebuilt by InitProfile just before each signing, from the first saved profile or from
        /// built-in values.
        /// </summary>
        private SignatureProfile _defaultProfile;
        /// <summary>
        /// Temporary image files created by DoPdfSigning. They cannot be deleted while an image
        /// loaded from them is open, so they are kept here and removed in FormMain_FormClosing.
        /// </summary>
        private List<string> _workingFiles;
        /// <summary>
        /// The one worker used for certificate checks. Its handlers are attached in checkValid and
        /// detached in bw_RunWorkerCompleted, so each run has exactly one set. Its IsBusy flag also
        /// blocks both sign buttons while a check is running.
        /// </summary>
        private BackgroundWorker bw = new BackgroundWorker();
        /// <summary>
        /// Filled on the update worker thread by GetCurrentClientInfo. It holds the running file
        /// version and the candidate manifest addresses.
        /// </summary>
        private ClientInfo CurrentClient = null;
        /// <summary>
        /// The version manifest downloaded and parsed in bwCheckForUpdate_DoWork.
        /// </summary>
        private ClientInfo LatestClientInfo = null;
        /// <summary>
        /// Kept so that a later update check does not start a second updater while the first one is
        /// still running.
        /// </summary>
        private Process updaterProcess = null;
        /// <summary>
        /// Candidate addresses for the version manifest. GetCurrentClientInfo copies them into
        /// UpdateUrls for the downloader.
        /// </summary>
        private string[] availablePaths = new string[]
        { 
            @"http://updates1.example/plugin/SignPDFTool/prod/latest.json",
            @"http://updates2.example/plugin/SignPDFTool/prod/latest.json",
            @"http://updates3.example/plugin/SignPDFTool/prod/latest.json",
            @"http://updates4.example/plugin/SignPDFTool/prod/latest.json", 
            @"http://updates5.example/plugin/SignPDFTool/prod/latest.json"};
        private string[] availablePaths_CCW = new string[]
        { 
            @"http://updates1.example/plugin/CAWatcher/latest.json",
            @"http://updates2.example/plugin/CAWatcher/latest.json",
            @"http://updates3.example/plugin/CAWatcher/latest.json",
            @"http://updates4.example/plugin/CAWatcher/latest.json" };
        /// <summary>
        /// Runs the version check started by CheckForUpdate. Its handlers are attached there and
        /// removed when the run completes.
        /// </summary>
        BackgroundWorker bwCheckForUpdate = new BackgroundWorker();

        public FormMain()
        {
            // This must run first, because the lines after it use toolTip1 and picVerifyStatus,
            // which it creates.
            InitializeComponent();
            // The window title shows the assembly version, which can differ from the file version
            // that GetCurrentClientInfo compares.
            this.Text = string.Format("Công cụ ký văn bản điện tử {0}", Assembly.GetExecutingAssembly().GetName().Version.ToString());

            // Progress reporting must be on, because bw_DoWork passes its whole result through
            // ReportProgress and not through e.Result.
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;

            //Set the ToolTip text for PictureBox.
            toolTip1.SetToolTip(picVerifyStatus, "Chứng thư số đang dùng để ký không tồn tại hoặc đã hết hạn sử dụng");
            // ToolTipIcon belongs to the whole ToolTip, not to one control. Each later assignment
            // changes the icon for every tooltip toolTip1 shows, including the one on the other
            // tab.
            toolTip1.ToolTipIcon = ToolTipIcon.Warning;

            cryptoConfig = new CryptoConfig();

            _workingFiles = new List<string>();
        }

        /// <summary>
        /// Runs on the worker thread and never touches controls. Every outcome goes to
        /// bw_ProgressChanged as a 100 percent report: a null state means the certificate passed, a
        /// string means it passed with a note, and an Exception means it failed.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Cancellation is checked only before any work starts. The 0 percent report is ignored
            // by bw_ProgressChanged, which acts only on 100.
            if (bw.CancellationPending == true)
            {
                e.Cancel = true;
                bw.ReportProgress(0, "Đã huỷ bỏ");
                return;
            }

            try
            {
                // With no certificate selected, the thrown exception is caught below and reported
                // as a failed check.
                if (_selectedCert == null)
                {
                    throw new Exception("Không có chứng thư số để kiểm tra. Vui lòng kiểm tra chứng thư và quay lại sau!");
                }
                // The certificate is checked as of the current time. The online, OCSP and
                // extra-CRL options come from cryptoConfig as it was loaded at the last tab
                // change.
                CertChecker checker = new CertChecker(_selectedCert.X509, DateTime.Now, true, false, null)
                {
                    OnlineCheckingAllowed = cryptoConfig.AllowedOnlineCheckingCert,
                    CheckingViaOcsp = cryptoConfig.AllowedOCSPForCheckingSigningCert,
                    AdditionalCRLs = cryptoConfig.AdditionalCrls
                };

                // Check returns a code that is compared with the Errors values. Each known failure
                // code becomes an exception with a user-facing message, and the catch below turns
                // it into a failure report.
                int value = checker.Check();
                switch (value)
                {
                    case (int)Errors.EMPTY_CERT:
                        {
                            throw new Exception("Chứng thư số không hợp lệ.");
                        }
                    case (int)Errors.NO_CERT_CHAIN:
                        {
                            throw new Exception("Chứng thư số chưa được cài đặt đầy đủ. Xin vui lòng cài đặt chứng thư số và thử lại!");
                        }
                    case (int)Errors.NO_CERT_IN_STORE:
                        {
                            throw new Exception("Chứng thư số chưa được lưu trên máy tính. Xin vui lòng lưu chứng thư số và thử lại!");
                        }
                    case (int)Errors.NO_SIGNING_USAGE:
                        {
                            throw new Exception("Chứng thư số không hỗ trợ chức năng chữ ký số. Vui lòng kiểm tra mục đích sử dụng của chứng thư số.");
                        }
                    case (int)Errors.VALUE_EXPIRED_CERT:
                        {
                            throw new Exception("Chứng thư số đã hết hạn sử dụng.");
                        }
                    case (int)Errors.NO_CA_ENCODED_IN_CERT:
                        {
                            throw new Exception("Không tìm thấy CA.");
                        }
                    case (int)Errors.NO_OCSP_ENCODED_IN_CERT:
                        {
                            throw new Exception("Không tìm thấy đường dẫn OCSP.");
                        }
                    case (int)Errors.CANT_CONNECT_OCSP_TO_CHECK:
                        {
                            throw new Exception("Không thể kết nối OCSP để kiểm tra.");
                        }
                    case (int)Errors.CERT_REVOKED:
                        {
                            throw new Exception("Chứng thư số đã bị thu hồi hoặc hết hạn.");
                        }
                    case (int)Errors.NO_CRL_ENCODED_IN_CERT:
                        {
                            throw new Exception("Không tìm thấy đường dẫn CRL.");
                        }
                    // The UNKNOWN code is reported with a string state, and bw_ProgressChanged
                    // handles that like a pass with the message appended, so the sign button stays
                    // enabled.
                    case (int)Errors.UNKNOWN:
                        {
                            bw.ReportProgress(100, "Đã xảy ra lỗi không xác định. Xin vui lòng thử lại sau");
                            break;
                        }
                    // Any code not listed above gives a null state, which bw_ProgressChanged
                    // treats as a plain pass.
                    default:
                        {
                            bw.ReportProgress(100);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Both the exceptions thrown above and unexpected ones from CertChecker arrive
                // here. They are passed on as the Exception state that marks the check as failed.
                bw.ReportProgress(100, ex);
            }
        }

        /// <summary>
        /// Raised on the UI thread, so changing controls here is safe. Only the final 100 percent
        /// report changes any state.
        /// </summary>
        void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 100)
            {
                PictureBox pic = null;
                Button btnSign = null;
                Label lblStatus = null;
                // The control set is chosen by _checkType, the tab that started the check, not by
                // whichever tab is active now.
                if (_checkType == (int)SignTypes.SIGN_PDF)
                {
                    pic = picVerifyStatus;
                    btnSign = btnSign1;
                    lblStatus = lblCertInfor;
                }
                else
                {
                    pic = pic2VerifyStatus;
                    btnSign = btnSign2;
                    lblStatus = lblCertInfor2;
                }
                // A null state means no problem was found: the sign button is enabled, the OK icon
                // is shown and _verifyOK becomes true.
                if (e.UserState == null)
                {
                    //no error => intetify the verify status is ok ==> allow to sign PDF
                    toolTip1.SetToolTip(pic, "Chứng thư số đã sẵn sàng để ký lên văn bản PDF");
                    toolTip1.ToolTipIcon = ToolTipIcon.Info;
                    btnSign.Enabled = true;
                    lblStatus.Text = "Chứng thư số đã sẵn sàng";
                    pic.Image = Resources.ok16;
                    btnSign.Enabled = true;
                    _verifyOK = true;
                }
                else if (e.UserState is string)
                {
                    toolTip1.SetToolTip(pic, (string)e.UserState);
                    toolTip1.ToolTipIcon = ToolTipIcon.Info;
                    //no error => intetify the verify status is ok ==> allow to sign PDF
                    btnSign.Enabled = true;
                    lblStatus.Text = "Chứng thư số đã sẵn sàng. " + e.UserState;
                    pic.Image = Resources.ok16;
                    btnSign.Enabled = true;
                    _verifyOK = true;
                }
                else if (e.UserState is Exception)
                {
                    // A failed check disables the sign button, shows the alert icon and clears
                    // _verifyOK, so that tab's sign handler refuses to run until a later check
                    // passes.
                    Exception ex = e.UserState as Exception;
                    //error => intetify the verify status is NOT ok ==> do not allow to sign PDF
                    toolTip1.SetToolTip(pic, ex.Message);
                    toolTip1.ToolTipIcon = ToolTipIcon.Warning;
                    btnSign.Enabled = false;
                    lblStatus.Text = "Chứng thư số đã sẵn sàng. " + ex.Message;
                    pic.Image = Resources.alert2;
                    _verifyOK = false;

                }
                // The status bar goes back to ready whatever the outcome, replacing the checking
                // text set in checkValid.
                lblMessage.Text = "Sẵn sàng.";
            }
        }

        /// <summary>
        /// Runs on the UI thread after bw_DoWork returns. It re-enables the combo that checkValid
        /// disabled.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_checkType == (int)SignTypes.SIGN_PDF)
            {
                Combo_Certs.Enabled = true;
            }
            else
            {
                combo_Certs2.Enabled = true;
            }

            // The handlers are detached because checkValid attaches them again on every run. If
            // they stayed attached, each later check would run bw_DoWork and the UI updates once
            // for every extra subscription.
            bw.DoWork -= new DoWorkEventHandler(bw_DoWork);
            bw.ProgressChanged -= new ProgressChangedEventHandler(bw_ProgressChanged);
            bw.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
        }

        /// <summary>
        /// Starts an asynchronous check of _selectedCert for the given tab. If a check is already
        /// running it returns with no effect, so a certificate picked during a check is not checked
        /// unless it is picked again.
        /// </summary>
        void checkValid(int signType = (int)SignTypes.SIGN_PDF)
        {
            if (bw.IsBusy)
            {
                return;
            }
            // Both fields are set together; _checkType then stays fixed for this run even if a tab
            // change alters _signType.
            _signType = _checkType = signType;
            Application.DoEvents();
            lblMessage.Text = "Đang kiểm tra...";

            // Disabling the sign button and the combo for the duration of the check stops the user
            // from signing, or from changing the certificate, before a result arrives.
            if (_signType == (int)SignTypes.SIGN_PDF)
            {
                picVerifyStatus.Image = Resources.loading2;
                btnSign1.Enabled = false;
                // Disable controls to prevent changing cert while checking
                Combo_Certs.Enabled = false;
            }
            else
            {
                pic2VerifyStatus.Image = Resources.loading2;
                btnSign2.Enabled = false;
                combo_Certs2.Enabled = false;
            }

            // Handlers are attached for this run only; bw_RunWorkerCompleted removes them.
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Rebuilds the combo for the current tab from the current user's personal certificate
        /// store. It keeps only certificates whose key usage includes NonRepudiation, so a
        /// certificate marked only for DigitalSignature is left out.
        /// </summary>
        void loadCertificates()
        {
            ComboBox combo = Combo_Certs;
            if (_signType != (int)SignTypes.SIGN_PDF)
            {
                combo = combo_Certs2;
            }

            combo.Items.Clear();

            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly makes the open fail instead of creating the store. That exception
            // is not caught here.
            store.Open(OpenFlags.OpenExistingOnly);
            foreach (X509Certificate2 cert in store.Certificates)
            {
                try
                {
                    // Certificates whose details CertInfo cannot read throw here and are skipped
                    // by the empty catch below.
                    CertInfo temp = new CertInfo(cert);
                    if ((temp.KeyUsages & X509KeyUsageFlags.NonRepudiation) != 0)
                    {
                        combo.Items.Add(temp);
                    }
                }
                catch (Exception)
                {
                    //Error reading cert's information.
                    //Ignore and continue.
                }
            }
            store.Close();
        }

        /// <summary>
        /// Get selected certificate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void combo_Certs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler serves both certificate combos, so the combo comes from sender, while
            // the tab to check comes from _signType.
            ComboBox currentCombo = sender as ComboBox;
            if (currentCombo.SelectedItem == null)
            {
                return;
            }
            // checkValid is skipped while bw is busy, so this selection is stored but checked only
            // on a later selection.
            _selectedCert = currentCombo.SelectedItem as CertInfo;
            checkValid(_signType);
        }

        /// <summary>
        /// An empty combo text clears the selection and _verifyOK, and shows the no-certificate
        /// warning on the tab given by _signType.
        /// </summary>
        void combo_Certs_TextChanged(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (string.IsNullOrEmpty(combo.Text))
            {
                _selectedCert = null;
                _verifyOK = false;
                if (_signType == (int)SignTypes.SIGN_PDF)
                {
                    picVerifyStatus.Image = Resources.alert2;
                    toolTip1.SetToolTip(picVerifyStatus, "Chưa chọn chứng thư số");
                    toolTip1.ToolTipIcon = ToolTipIcon.Warning;
                    lblCertInfor.Text = "Chưa chọn chứng thư số";
                }
                else
                {
                    pic2VerifyStatus.Image = Resources.alert2;
                    toolTip1.SetToolTip(pic2VerifyStatus, "Chưa chọn chứng thư số");
                    toolTip1.ToolTipIcon = ToolTipIcon.Warning;
                    lblCertInfor2.Text = "Chưa chọn chứng thư số";
                }
            }
        }

        /// <summary>
        /// Load certificate wHen dropping
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void combo_Certs_DropDown(object sender, EventArgs e)
        {
            // The list is reloaded every time a combo opens, so certificates added to the store
            // since the last load appear.
            loadCertificates();
            lblMessage.Text = "Sẵn sàng.";
        }

        /// <summary>
        /// Runs once the window is visible. It fills the certificate list and selects the first
        /// entry, which raises SelectedIndexChanged and starts the first check. It then starts the
        /// update check.
        /// </summary>
        void FormMain_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            loadCertificates();
            if (Combo_Certs.Items.Count > 0)
            {
                Combo_Certs.SelectedIndex = 0;
            }
            CheckForUpdate();
        }

        /// <summary>
        /// CLOSE FORM
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_Close_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosing, where the temporary files are deleted.
            Close();
        }

        /// <summary>
        /// CHOOSE PDF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnChoosePdf_Click(object sender, EventArgs e)
        {
            // After a PDF is picked, an output path is proposed next to it; for example,
            // C:\docs\report.pdf gives C:\docs\report_signed.pdf.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = false;
            ofd.Filter = "PDF Files (.pdf)|*.pdf";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                txt_PDFFilePath.Text = ofd.FileName;
                txt_SignFilePath.Text = Path.Combine(Path.GetDirectoryName(ofd.FileName), string.Format("{0}_signed.pdf", Path.GetFileNameWithoutExtension(ofd.FileName)));
                lblMessage.Text = "Sẵn sàng.";
            }
        }

        void btnSavePdfTo_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current output path when there is one. A path that Path
            // cannot parse is ignored and the dialog's default location is used.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "PDF Files (.pdf)|*.pdf";

            if (txt_SignFilePath.Text != "")
            {
                try
                {
                    sfd.InitialDirectory = Path.GetDirectoryName(txt_SignFilePath.Text);
                    sfd.FileName = Path.GetFileNameWithoutExtension(txt_SignFilePath.Text);
                }
                catch
                {
                    //Do nothing. Just get the default path.
                }
            }

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                txt_SignFilePath.Text = sfd.FileName;
                lblMessage.Text = "Sẵn sàng.";
            }
        }

        /// <summary>
        /// Do signing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnSign1_Click(object sender, EventArgs e)
        {
            // The checks run in order: a busy worker, missing input or output paths, a failed or
            // missing certificate check, then an input that PdfSigner.IsPDF rejects. Each one
            // stops with a status-bar message before any file is written.
            if (bw.IsBusy == true)
            {
                lblMessage.Text = "Bộ ký đang bận. Xin vui lòng chờ trong giây lát";
                return;
            }

            if (string.IsNullOrEmpty(txt_PDFFilePath.Text) || string.IsNullOrEmpty(txt_SignFilePath.Text))
            {
                lblMessage.Text = "Bạn phải chọn văn bản đầu vào hợp lệ và nơi lưu file tài liệu ký điện tử!";
                return;
            }

            if (!_verifyOK)
            {
                lblMessage.Text = "Vui lòng kiểm tra chứng thư số trước khi thực hiện chức năng ký";
                return;
            }

            if (!PdfSigner.IsPDF(txt_PDFFilePath.Text))
            {
                lblMessage.Text = "File bạn vừa chọn không đúng chuẩn PDF";
                return;
            }

            // The profile is rebuilt right before signing, so it reflects the cryptoConfig loaded
            // at the last tab change.
            InitProfile();
            try
            {
                DoPdfSigning();
            }
            catch (Exception ex)
            {
                // DoPdfSigning wraps its errors with a prefix, and the message is shown in the
                // status bar rather than a dialog.
                lblMessage.Text = "Lỗi ký văn bản điện tử. " + ex.Message;
            }
        }

        /// <summary>
        /// Uses the first saved profile. If none is saved, it builds one: bottom-right, page 1, 160
        /// by 60, font size 0, image plus description, organization hidden, and the built-in
        /// background image. These differ from the values btnSave_Click uses for empty fields,
        /// which are 150 by 150 and bottom-left.
        /// </summary>
        private void InitProfile()
        {
            if (cryptoConfig.PdfSignerProfiles.Count == 0)
            {
                _defaultProfile = new SignatureProfile()
                                             {
                                                 Name = "Default Profile",
                                                 DefaultPosition = (int) SignaturePositions.SIGN_BOTTOM_RIGHT,
                                                 FontSize = 0,
                                                 Mode = (int) SignerModes.GRAPHICAL_MODE_AND_DESCRIPTION,
                                                 Page = 1,
                                                 SignatureWidth = 160,
                                                 SignatureHeight = 60,
                                                 ProfileType = (int) ProfileTypes.NORMAL_PROFILE,
                                                 ShowDate = true,
                                                 ShowEmail = true,
                                                 ShowLabel = true,
                                                 ShowOrg = false,
                                                 Image = CryptoConfig.BitmapToBase64(Resources.sigbg)
                                             };
            }
            else
            {
                _defaultProfile = cryptoConfig.PdfSignerProfiles[0];
            }
        }

        /// <summary>
        /// Do signing
        /// </summary>
        private void DoPdfSigning()
        {
            // Writes the profile image to a temporary file and reopens it with Image.FromFile to
            // get the Image the signer needs. Image.FromFile keeps that file locked until the
            // image is disposed, which is why the file is deleted at form close and not here.
            Image _bmp = null;
            try
            {
                Cursor = Cursors.WaitCursor;

                lblMessage.Text = "Đang thực hiện ký văn bản điện tử";

                string tempPath = Path.GetTempFileName();
                _workingFiles.Add(tempPath);

                Bitmap _currImage = null;
                try
                {
                    // An image that cannot be decoded from base64 falls back to the built-in
                    // background, so a bad saved image does not stop signing.
                    _currImage = CryptoConfig.Base64ToBitmap(_defaultProfile.Image);
                }
                catch
                {
                    _currImage = Resources.sigbg;
                }
                _currImage.Save(tempPath);
                _currImage.Dispose();

                _bmp = Image.FromFile(tempPath);

                // The signer reads the input path and writes to the output path shown on the
                // single-file tab.
                PdfSigner signer = new PdfSigner(txt_PDFFilePath.Text, txt_SignFilePath.Text, _selectedCert.X509);
                signer.Reason = string.Format("Ký bởi {0}", _selectedCert.ToString());

                signer.ShowDate = _defaultProfile.ShowDate;
                signer.ShowEmail = _defaultProfile.ShowEmail;
                signer.ShowLabel = _defaultProfile.ShowLabel;
                signer.ShowOrg = _defaultProfile.ShowOrg;

                // Profile modes map to iTextSharp rendering modes. The image is attached only for
                // modes that draw a graphic, and any mode value other than the two listed is
                // treated as image plus description.
                switch (_defaultProfile.Mode)
                {
                    case (int)SignerModes.ONLY_DESCRIPTION:
                        {
                            signer.SignatureAppearance = PdfSignatureAppearance.RenderingMode.DESCRIPTION;
                            break;
                        }
                    case (int)SignerModes.ONLY_IMAGE:
                        {
                            signer.SignatureAppearance = PdfSignatureAppearance.RenderingMode.GRAPHIC;
                            signer.SignatureImage = _bmp;
                            break;
                        }
                    default:
                        {
                            signer.SignatureAppearance = PdfSignatureAppearance.RenderingMode.GRAPHIC_AND_DESCRIPTION;
                            signer.SignatureImage = _bmp;
                            break;
                        }
                }
                signer.FontSize = _defaultProfile.FontSize;


                // With TSA turned off, the TSA address is set to an empty string.
                if (cryptoConfig.UsedTsa)
                {
                    signer.TsaUrl = cryptoConfig.TsaAddress;
                }
                else
                {
                    signer.TsaUrl = "";
                }

                // Sign
                float xPos = 0, yPos = 0;
                // Each corner becomes 0 or 100 on each axis; for example, SIGN_BOTTOM_RIGHT gives
                // x 100 and y 100. Any other DefaultPosition value leaves both at 0, the same as
                // top-left.
                switch (_defaultProfile.DefaultPosition)
                {
                    case (int)SignaturePositions.SIGN_BOTTOM_LEFT:
                        xPos = 0;
                        yPos = 100;
                        break;
                    case (int)SignaturePositions.SIGN_BOTTOM_RIGHT:
                        xPos = 100;
                        yPos = 100;
                        break;
                    case (int)SignaturePositions.SIGN_TOP_LEFT:
                        xPos = 0;
                        yPos = 0;
                        break;
                    case (int)SignaturePositions.SIGN_TOP_RIGHT:
                        xPos = 100;
                        yPos = 0;
                        break;
                }
                // The page, width and height come from the profile, and the last argument is
                // always 0.
                signer.Sign(_defaultProfile.Page, xPos, yPos, _defaultProfile.SignatureWidth, _defaultProfile.SignatureHeight, 0);

                lblMessage.Text = "Đã hoàn thành đóng dấu";
            }
            catch (Exception ex)
            {
                // The inner exception is kept, and its message is repeated after the prefix so
                // that btnSign1_Click can show it.
                throw new Exception(string.Format("Không thể thực hiện ký văn bản điện tử. {0}", ex.Message), ex);
            }
            finally
            {
                // Disposing _bmp releases the lock on the temporary file, so FormMain_FormClosing
                // can delete it later.
                this.Cursor = Cursors.Default;
                if (_bmp != null)
                {
                    _bmp.Dispose();
                }
            }
        }

        /// <summary>
        /// On form closing, remove all temporary files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disposes the status icon and deletes the temporary image files. Deletion stops at
            // the first file that throws, and the exception is swallowed, so closing the form is
            // never blocked.
            try
            {
                picVerifyStatus.Image.Dispose();
                foreach (string file in _workingFiles)
                {
                    File.Delete(file);
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Selecting the folder tab sets _signType before calling loadCertificates, because that
        /// call picks combo_Certs2 from it. It then selects the first certificate, which starts a
        /// check. The config tab loads the saved settings into its controls.
        /// </summary>
        void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tpSignSingle)
            {
                _signType = (int)SignTypes.SIGN_PDF;
            }
            else if (tabControl1.SelectedTab == tpSignMulti)
            {
                _signType = (int)SignTypes.SIGN_FOLDER;
                loadCertificates();
                if (combo_Certs2.Items.Count > 0)
                {
                    combo_Certs2.SelectedIndex = 0;
                }
            }
            else if (tabControl1.SelectedTab == tpCfgDefault)
            {
                loadDefaultConfig();
                _signType = (int)SignTypes.SIGN_PDF;
            }
            // A fresh CryptoConfig is loaded on every tab change, so settings saved on the config
            // tab are used by the next check or signing.
            cryptoConfig = new CryptoConfig();
        }

        /// <summary>
        /// Load current default config
        /// </summary>
        void loadDefaultConfig()
        {
            // A missing boolean setting shows as unchecked. The TSA address is cast directly, so a
            // missing address leaves the box empty.
            AllConfig = new Dictionary<ConfigKey, object>();
            object _data = CryptoConfig.GetConfigByKey(ConfigKey.TSA_ENABLE);
            chbTSA.Checked = _data != null ? Convert.ToBoolean(_data) : false;

            txtTsaUrl.Text = (string)CryptoConfig.GetConfigByKey(ConfigKey.TSA_ADDRESS);
            // The Tag keeps the loaded TSA address alongside the editable text.
            txtTsaUrl.Tag = txtTsaUrl.Text;

            _data = CryptoConfig.GetConfigByKey(ConfigKey.ONLINE_CHECKING_CERT_ENABLE);
            chbOnlineCheckingCert.Checked = _data == null ? false : Convert.ToBoolean(_data);

            _data = CryptoConfig.GetConfigByKey(ConfigKey.OCSP_CHECKING_CERT_ENABLE);
            chbOCSPforCheckingCert.Checked = _data == null ? false : Convert.ToBoolean(_data);

            try
            {
                // The working folder is created if it is missing, and any error doing so is
                // ignored.
                if (!Directory.Exists(CryptoConfig.WORKING_PATH))
                {
                    Directory.CreateDirectory(CryptoConfig.WORKING_PATH);
                }
            }
            catch { }
            try
            {
                // Any failure while loading the profile, such as a stored index that the combo
                // cannot accept, leaves the controls unchanged and shows nothing to the user.
                loadProfile();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Load profile
        /// </summary>
        private void loadProfile()
        {
            // Reloads the configuration and copies only the first profile into the controls; the
            // break at the end ignores any others. Mode and DefaultPosition are used directly as
            // combo indexes, matching how btnSave_Click stores SelectedIndex.
            cryptoConfig = new CryptoConfig();
            foreach (SignatureProfile p in cryptoConfig.PdfSignerProfiles)
            {
                cboMode.SelectedIndex = p.Mode;
                cboPosition.SelectedIndex = p.DefaultPosition;

                txtWidth.Text = p.SignatureWidth.ToString();
                txtWidth.Tag = p.SignatureWidth.ToString();

                txtHeight.Text = p.SignatureHeight.ToString();
                txtHeight.Tag = p.SignatureHeight.ToString();

                chbEmail.Checked = p.ShowEmail;
                chbOrg.Checked = p.ShowOrg;
                chbSigningDate.Checked = p.ShowDate;
                chbLabel.Checked = p.ShowLabel;

                txtFontSize.Text = p.FontSize.ToString();
                // Each Tag holds the last accepted value; txtFontSize_Leave restores it when the
                // box is left empty.
                txtFontSize.Tag = p.FontSize.ToString();

                picImage.Image = CryptoConfig.Base64ToBitmap(p.Image);

                break;
            }
        }

        /// <summary>
        /// Validate digits only textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keeps digits and control keys such as Backspace, and drops every other character.
            // Pasted text does not go through this handler.
            if (!char.IsNumber(e.KeyChar))
            {
                if (!char.IsControl(e.KeyChar))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces the preview image after a size check. The size in megabytes is rounded to two
        /// places before it is compared with 3.5. For example, 3,675,000 bytes gives 3.50 and is
        /// accepted, while 3,680,000 bytes gives 3.51 and is rejected.
        /// </summary>
        private void ChangeSigningImage()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = false;
            ofd.Filter = "Image Files( *.png, *.jpg, *.jpeg, *.tiff, *.bmp)|*.png;*.jpg;*.jpeg;*.tiff;*.bmp";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(ofd.FileName);
                    decimal len_mb = decimal.Round((decimal)fileInfo.Length / 1024 / 1024, 2, MidpointRounding.AwayFromZero);
                    if (len_mb.CompareTo(3.5m) > 0)
                    {
                        MessageBox.Show("Kích thước tối đa cho phép của ảnh chữ ký là 3.5MB." + "\r\nVui lòng chọn một ảnh chữ ký khác.", "VELTARA Sign PDF", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // The new image is loaded before the old one is disposed, so if loading or the
                    // Bitmap cast throws, the old preview stays in place. Image.FromFile keeps the
                    // chosen file locked while it is shown.
                    Bitmap newImage = (Bitmap)Image.FromFile(ofd.FileName);
                    picImage.Image.Dispose();
                    picImage.Image = newImage;
                    picImage.Refresh();
                }
                catch (Exception)
                {
                    MessageBox.Show("Không thể thay đổi ảnh chữ ký." + "\r\nVui lòng chọn một ảnh chữ ký khác.", "VELTARA Sign PDF", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void btnChangeImage_Click(object sender, EventArgs e)
        {
            ChangeSigningImage();
        }
        
        /// <summary>
        /// When the box is left empty, it is reset to the last accepted value in Tag, or to "0" if
        /// there is none. Any other value becomes the new Tag.
        /// </summary>
        private void txtFontSize_Leave(object sender, EventArgs e)
        {
            //if fontsize is empty, return the default or last
            if (string.IsNullOrEmpty(txtFontSize.Text))
            {
                MessageBox.Show("Font sizw không thể bỏ trống.\r\nHệ thống hiện tại sẽ tự động thiết lập \r\nfont size mặc định là 0 (tự động co giãn)", "Cấu hình chữ ký", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (txtFontSize.Tag == null)
                    txtFontSize.Text = "0";
                else
                    txtFontSize.Text = (string)txtFontSize.Tag;
            }
            else
            {
                txtFontSize.Tag = txtFontSize.Text;
            }
        }

        /// <summary>
        /// The four general settings are written first, one at a time. If building the profile then
        /// fails, for example int.Parse overflowing on "99999999999", those settings stay saved but
        /// the profile is not.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            //Save configuration
            CryptoConfig.SetConfigByKey(ConfigKey.TSA_ENABLE, chbTSA.Checked);
            CryptoConfig.SetConfigByKey(ConfigKey.TSA_ADDRESS, txtTsaUrl.Text.Trim());
            CryptoConfig.SetConfigByKey(ConfigKey.ONLINE_CHECKING_CERT_ENABLE, chbOnlineCheckingCert.Checked);
            CryptoConfig.SetConfigByKey(ConfigKey.OCSP_CHECKING_CERT_ENABLE, chbOCSPforCheckingCert.Checked);

            try
            {
                string image_base64 = "";
                // The preview is saved to a temporary file and reopened as a separate Bitmap for
                // encoding. The using block disposes it before finally deletes the file, which is
                // needed because a Bitmap loaded from a file keeps that file locked.
                string tempFile = Path.GetTempFileName();
                try
                {
                    if (picImage.Image != null)
                    {
                        picImage.Image.Save(tempFile);
                        using (Bitmap image = new Bitmap(tempFile))
                        {
                            image_base64 = CryptoConfig.BitmapToBase64(image);
                        }
                    }
                }
                finally
                {
                    File.Delete(tempFile);
                }
                //Save profile
                SignatureProfile profile = new SignatureProfile()
                {
                    Name = "Default Profile",

                    DefaultPosition = cboPosition.SelectedIndex == -1 ? (int)SignaturePositions.SIGN_BOTTOM_LEFT : cboPosition.SelectedIndex,

                    FontSize = int.Parse(txtFontSize.Text),

                    Mode = cboMode.SelectedIndex == -1 ? (int)SignerModes.GRAPHICAL_MODE_AND_DESCRIPTION : cboMode.SelectedIndex,

                    Page = 1,

                    ShowDate = chbSigningDate.Checked,

                    ShowEmail = chbEmail.Checked,
                    ShowLabel = chbLabel.Checked,
                    ShowOrg = chbOrg.Checked,

                    ProfileType = (int)ProfileTypes.NORMAL_PROFILE,
                    SignatureWidth = string.IsNullOrEmpty(txtWidth.Text.Trim()) ? 150 : int.Parse(txtWidth.Text.Trim()),

                    SignatureHeight = string.IsNullOrEmpty(txtHeight.Text.Trim()) ? 150 : int.Parse(txtHeight.Text.Trim()),

                    Image = image_base64
                };
                // The saved profile list is replaced with this single profile, which InitProfile
                // and loadProfile then read as entry 0.
                cryptoConfig.PdfSignerProfiles = new List<SignatureProfile>();
                cryptoConfig.PdfSignerProfiles.Add(profile);
                cryptoConfig.SaveProfiles();
                MessageBox.Show("Đã thực hiện lưu các thiết lập thành công. ", "Cấu hình chữ ký", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Không thể lưu thiết lập được. \r\n " + ex.Message, "Cấu hình chữ ký", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnChangeFolderSignAll_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // The input folder is required by btnSignAllFile_Click.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txt_InputFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }
        private void btnChangeSaveFolderSignAll_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // The output folder may be left empty; its text is passed to FormFolderSign unchanged.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txt_OutputFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }
        /// <summary>
        /// Checks for a busy worker, a missing input folder and a failed certificate check, then
        /// opens the folder-signing dialog modally. It takes the certificate from combo_Certs2's
        /// current item, not from _selectedCert.
        /// </summary>
        private void btnSignAllFile_Click(object sender, EventArgs e)
        {
            if (bw.IsBusy == true)
            {
                lblMessage.Text = "Bộ ký đang bận. Xin vui lòng chờ trong giây lát";
                return;
            }

            if (string.IsNullOrEmpty(txt_InputFolder.Text))
            {
                lblMessage.Text = "Bạn phải chọn thư mục văn bản gốc!";
                return;
            }
            if (!_verifyOK)
            {
                lblMessage.Text = "Vui lòng kiểm tra chứng thư số trước khi thực hiện chức năng ký";
                return;
            }

            InitProfile();
            var formVanban = new FormFolderSign((combo_Certs2.SelectedItem as CertInfo).X509, _defaultProfile, txt_InputFolder.Text, txt_OutputFolder.Text);
            formVanban.ShowDialog();
        }

        #region BACKGROUND WORKER __ Check for update
        /// <summary>
        /// Runs on the update worker thread. It downloads the manifest into a new folder under the
        /// application data folder, parses it and deletes the folder. e.Result is true only when
        /// the latest version compares higher than the running one. On any failure the result stays
        /// null, and the completion handler treats that as no update.
        /// </summary>
        private void bwCheckForUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            String app_data = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            String updatePath = "VELTARA_SignPDFTool_Update_";
            // The timestamp runs down to ten-millionths of a second, so each run gets its own
            // download folder.
            String dateString = DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss_fffffff");
            String tempPath = Path.Combine(app_data, updatePath + dateString);

            try
            {
                this.CurrentClient = GetCurrentClientInfo();
                Directory.CreateDirectory(tempPath);
                var updateDownloader = new TeldaTia.FileDownloader(this.CurrentClient.UpdateUrls, tempPath);
                updateDownloader.DownloadSync();
                this.LatestClientInfo = GetLatestVersionInformation(updateDownloader.DownloadingTo);
                doRemoveTempFolder(tempPath);

                var result = TeldaTia.VersionTools.Compare(this.LatestClientInfo.Version, this.CurrentClient.Version);
                if (result > 0)
                {
                    e.Result = true;
                }
                else
                {
                    e.Result = false;
                }
            }
            catch (Exception)
            {
                doRemoveTempFolder(tempPath);
            }
        }
        void bwCheckForUpdate_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Detaches the handlers added in CheckForUpdate. If an update was found, it reads the
        /// install folder from a LocalMachine registry value, or uses this program's folder when
        /// the value is absent. It copies the updater from the install folder into a folder under
        /// the application data folder and runs that copy with the install folder as a quoted
        /// argument. It then closes this form.
        /// </summary>
        void bwCheckForUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bwCheckForUpdate.DoWork -= new DoWorkEventHandler(bwCheckForUpdate_DoWork);
            bwCheckForUpdate.ProgressChanged -= new ProgressChangedEventHandler(bwCheckForUpdate_ProgressChanged);
            bwCheckForUpdate.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bwCheckForUpdate_RunWorkerCompleted);

            this.Invoke(new MethodInvoker(delegate()
            {
                try
                {
                    if (e.Result != null && (bool)e.Result == true)
                    {
                        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        try
                        {
                            string updaterPath = null;
                            using (VELTARA.Configuration.XRegistry reg = new VELTARA.Configuration.XRegistry(Microsoft.Win32.Registry.LocalMachine, "Software\\VELTARA\\STAR SignPDFTool"))
                            {
                                Object obj = reg.Read("VELTARAPath");
                                if (obj == null)
                                {
                                    updaterPath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                                }
                                else
                                {
                                    updaterPath = Path.GetDirectoryName((string)obj);
                                }
                            }
                            string rootFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VELTARA", "updater_signpdftool");
                            if (!Directory.Exists(rootFolder))
                            {
                                try
                                {
                                    Directory.CreateDirectory(rootFolder);
                                }
                                catch { }
                            }
                            string updaterFilePath = Path.Combine(rootFolder, "updater_signpdftool.exe");

                            File.Copy(Path.Combine(updaterPath, "updater_signpdftool.exe"), updaterFilePath, true);
                            // The updater starts only if no process named SignPDFTool is running
                            // and no updater started earlier is still alive; otherwise nothing
                            // happens and the form stays open.
                            if (Process.GetProcessesByName("SignPDFTool").Length == 0)
                            {
                                if (this.updaterProcess == null || (this.updaterProcess != null && this.updaterProcess.HasExited))
                                {
                                    this.updaterProcess = new Process();
                                    ProcessStartInfo startInfo = new ProcessStartInfo();
                                    startInfo.FileName = updaterFilePath;
                                    startInfo.Arguments = string.Format("\"{0}\"", updaterPath);
                                    startInfo.UseShellExecute = false;

                                    this.updaterProcess.StartInfo = startInfo;
                                    this.updaterProcess.Start();
                                    this.Close();
                                }
                            }

                        }
                        finally
                        {
                            this.Cursor = System.Windows.Forms.Cursors.Default;
                        }
                    }
                }
                catch
                {

                }
            }));
        }

        /// <summary>
        /// Called once from FormMain_Shown. RunWorkerAsync throws InvalidOperationException if the
        /// worker is still busy.
        /// </summary>
        public void CheckForUpdate()
        {
            bwCheckForUpdate.DoWork += new DoWorkEventHandler(bwCheckForUpdate_DoWork);
            bwCheckForUpdate.ProgressChanged += new ProgressChangedEventHandler(bwCheckForUpdate_ProgressChanged);
            bwCheckForUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwCheckForUpdate_RunWorkerCompleted);
            bwCheckForUpdate.RunWorkerAsync();
        }
        #endregion

        /// <summary>
        /// Deletes the folder and everything in it. A missing folder does nothing, and errors
        /// during deletion are ignored.
        /// </summary>
        private void doRemoveTempFolder(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            try
            {
                Directory.Delete(path, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes the version from the executing assembly's file version, not its assembly version,
        /// and uses availablePaths as the update addresses. Any failure is rethrown with a fixed
        /// message that bwCheckForUpdate_DoWork catches.
        /// </summary>
        private ClientInfo GetCurrentClientInfo()
        {
            ClientInfo currentInfo = new ClientInfo();
            try
            {
                FileVersionInfo _vinfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

                currentInfo.Version = _vinfo.FileVersion;
                currentInfo.UpdateUrls = new List<string>();

                currentInfo.UpdateUrls.AddRange(this.availablePaths);
                return currentInfo;
            }
            catch (Exception)
            {
                throw new Exception("Không đọc được thông tin phiên bản hiện thời của Bộ công cụ ký văn bản điện tử");
            }
        }

        /// <summary>
        /// Deserializes the downloaded JSON by matching its Version and UpdateUrls fields to
        /// ClientInfo. A read or parse failure becomes an exception with a fixed message.
        /// </summary>
        private ClientInfo GetLatestVersionInformation(string fileName)
        {
            try
            {
                string json = File.ReadAllText(fileName);
                JavaScriptSerializer jss = new JavaScriptSerializer();
                return jss.Deserialize<ClientInfo>(json);
            }
            catch
            {
                throw new Exception("Không tìm thấy thông tin phiên bản mới nhất của Bộ công cụ ký văn bản điện tử");
            }
        }

        /// <summary>
        /// A plain holder for a version and its update addresses, used both for the running program
        /// and for the downloaded manifest. JavaScriptSerializer needs its public parameterless
        /// constructor and settable properties.
        /// </summary>
        public class ClientInfo
        {
            private string _version;
            private List<string> _updateUrls;

            public ClientInfo()
            {

            }
            public string Version
            {
                get
                {
                    return _version;
                }

                set
                {
                    _version = value;
                }
            }

            public List<string> UpdateUrls
            {
                get
                {
                    return _updateUrls;
                }

                set
                {
                    _updateUrls = value;
                }
            }
        }
    }
}
