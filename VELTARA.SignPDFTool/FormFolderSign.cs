/*
 * Signs every PDF file in one folder with one certificate and one signature profile, showing
 * progress on the first tab page and per-file results on the second. When the form is shown, one
 * background worker lists the input folder's *.pdf files. Its completion handler sizes the
 * progress bar and starts a second worker that signs the files one by one. The lists _fileIn and
 * _fileOut are filled on worker threads and read in completion handlers, so listing must finish
 * before signing, and signing before results are shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using VELTARACrypto;
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace VELTARA.SignPDFTool
{
    public partial class FormFolderSign : Form
    {
        #region Private Vars

        X509Certificate2 _signer;
        string _folderIn;
        string _folderOut;
        /// <summary>
        /// Full paths of the input PDFs, filled by the listing worker; each entry is signed and
        /// shown in this order.
        /// </summary>
        List<string> _fileIn;
        /// <summary>
        /// One entry per signed input at the same index: the output path on success or the
        /// exception message on failure.
        /// </summary>
        List<string> _fileOut;
        SignatureProfile _profile;
        /// <summary>
        /// Paths of temporary image files created by the signing worker.
        /// </summary>
        List<string> _tmpFileVisible;

        CryptoConfig _cfg;
        /// <summary>
        /// Both workers are created once per form; their event handlers are attached before each
        /// run and detached when it completes.
        /// </summary>
        BackgroundWorker _bgWorkerSign = new BackgroundWorker();
        BackgroundWorker _bgWorkerBuildFileList = new BackgroundWorker();
        #endregion

        #region Public constructors

        public FormFolderSign(X509Certificate2 signer, SignatureProfile profile, string folderIn, string folderOut)
        {
            InitializeComponent();

            // A tab height of 1 with fixed sizing keeps the tab headers from showing, so pages
            // change only when code sets SelectedIndex.
            tabControl_main.Appearance = TabAppearance.FlatButtons;
            tabControl_main.ItemSize = new System.Drawing.Size(0, 1);
            tabControl_main.SizeMode = TabSizeMode.Fixed;

            this._signer = signer;
            this._folderIn = folderIn;
            this._folderOut = folderOut;

            _profile = profile;

            _tmpFileVisible = new List<string>();
            

            tb_SignInfo.Text = new CertInfo(signer).ToString();
            tb_FolderIn.Text = _folderIn;
            tb_FolderOut.Text = _folderOut;

            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, and both workers call it.
            _bgWorkerBuildFileList.WorkerReportsProgress = true;
            _bgWorkerBuildFileList.WorkerSupportsCancellation = true;

            _bgWorkerSign.WorkerReportsProgress = true;
            _bgWorkerSign.WorkerSupportsCancellation = true;

            _cfg = new CryptoConfig();

        }

        #endregion

        #region private methods

        /// <summary>
        /// Called from the Shown handler; RunWorkerAsync throws if the worker is still busy.
        /// </summary>
        private void BuildFileList()
        {
            lbl_Status.Text = Properties.Resources.MsgCheck;
            _bgWorkerBuildFileList.DoWork += new DoWorkEventHandler(_bgWorkerBuildFileList_DoWork);
            _bgWorkerBuildFileList.ProgressChanged += new ProgressChangedEventHandler(_bgWorkerBuildFileList_ProgressChanged);
            _bgWorkerBuildFileList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_bgWorkerBuildFileList_RunWorkerCompleted);
            _bgWorkerBuildFileList.RunWorkerAsync();

        }

        /// <summary>
        /// Runs on the UI thread after listing. Detaching the handlers first keeps a later run from
        /// invoking them twice. A non-null Result is the exception stored by DoWork. An empty
        /// folder stops here, so signing never starts.
        /// </summary>
        void _bgWorkerBuildFileList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _bgWorkerBuildFileList.DoWork -= new DoWorkEventHandler(_bgWorkerBuildFileList_DoWork);
            _bgWorkerBuildFileList.ProgressChanged -= new ProgressChangedEventHandler(_bgWorkerBuildFileList_ProgressChanged);
            _bgWorkerBuildFileList.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(_bgWorkerBuildFileList_RunWorkerCompleted);

            if (e.Result != null)
            {
                Exception ex = e.Result as Exception;
                lbl_Status.Text = Properties.Resources.MsgErr + ex.Message;
                return;
            }

            if (_fileIn.Count == 0)
            {
                lbl_Status.Text = Properties.Resources.MsgNotPDFIn;
                return;
            }

            // With a step of 1, each reported file advances the bar by one; for 3 files the bar is
            // full after the third.
            this.progressBar1.Maximum = _fileIn.Count;
            this.progressBar1.Step = 1;
            this.progressBar1.Value = 0;
            Sign();
        }

        void _bgWorkerBuildFileList_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The final ReportProgress(100) carries no state, so it leaves the label unchanged.
            if (e.UserState != null)
                lbl_Status.Text = (string ) e.UserState;
        }


        /// <summary>
        /// Runs on a worker thread; exceptions are caught and returned through e.Result, which the
        /// completion handler checks instead of e.Error.
        /// </summary>
        void _bgWorkerBuildFileList_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _fileIn = new List<string>();
                var dir = new System.IO.DirectoryInfo(_folderIn) ;

                // Lists only the top level of the input folder, without subfolders.
                var files = dir.GetFiles("*.pdf");

                foreach (FileInfo f in files)
                {
                    _fileIn.Add(f.FullName);
                }
                e.Result = null;
            }
            catch (Exception ex)
            {
                e.Result = ex ;
            }
            _bgWorkerBuildFileList.ReportProgress(100);
        }

        /// <summary>
        /// Resets the result list and starts the signing worker; the caller must already have
        /// filled _fileIn.
        /// </summary>
        private void Sign()
        {
            _fileOut = new List<string>();

            lbl_Status.Text = Properties.Resources.MsgStart ;

            _bgWorkerSign.DoWork += new DoWorkEventHandler(_bgWorkerSign_DoWork);
            _bgWorkerSign.ProgressChanged += new ProgressChangedEventHandler(_bgWorkerSign_ProgressChanged);
            _bgWorkerSign.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_bgWorkerSign_RunWorkerCompleted);
            _bgWorkerSign.RunWorkerAsync();
        }

        /// <summary>
        /// On success, adds two rows per input file: a numbered row with the input path and an
        /// unnumbered row with its output path or error. For 2 files that gives 4 rows, then the
        /// form switches to the results page.
        /// </summary>
        void _bgWorkerSign_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _bgWorkerSign.DoWork -= new DoWorkEventHandler(_bgWorkerSign_DoWork);
            _bgWorkerSign.ProgressChanged -= new ProgressChangedEventHandler(_bgWorkerSign_ProgressChanged);
            _bgWorkerSign.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(_bgWorkerSign_RunWorkerCompleted);

            if (e.Result != null)
            {
                Exception ex = e.Result as Exception;
                lbl_Status.Text = Properties.Resources.MsgErr + ex.Message;
                return;
            }

            listView1.Items.Clear();

            for (int i = 0; i < _fileIn.Count; i++)
            {
                var itemA = new ListViewItem((i + 1).ToString());
                itemA.SubItems.Add(_fileIn[i]);
                listView1.Items.Add(itemA);

                var itemB = new ListViewItem("");
                // Relies on _fileOut having one entry per _fileIn entry, which the per-file catch
                // in the signing loop keeps true; a failure outside that loop returns above.
                itemB.SubItems.Add(_fileOut[i]);
                listView1.Items.Add(itemB);
            }

            tabControl_main.SelectedIndex = 1;
        }

        void _bgWorkerSign_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                lbl_Status.Text = String.Format(Properties.Resources.MsgSignning, e.UserState);
                // Only reports that carry a file name advance the bar, so it ends at the file
                // count.
                progressBar1.PerformStep();
            }
        }

        /// <summary>
        /// Loads the signature image once and reuses it for every file, then signs each input in
        /// turn.
        /// </summary>
        void _bgWorkerSign_DoWork(object sender, DoWorkEventArgs e)
        {
            Bitmap bgImage = null;

            try
            {
                //Load Image
                string tmpFile = Path.GetTempFileName();
                _tmpFileVisible.Add(tmpFile);
                Bitmap bg = null;
                try
                {
                    // If the profile image is absent or cannot be decoded, the built-in background
                    // resource is used instead, so ONLY_IMAGE and GRAPHICAL_MODE_AND_DESCRIPTION
                    // always have an image.
                    bg = CryptoConfig.Base64ToBitmap(_profile.Image);
                }
                catch (Exception)
                {
                    bg = Properties.Resources.sigbg;
                }
                bg.Save(tmpFile);
                bg.Dispose();
                // The bitmap in use comes from Image.FromFile, which keeps the temporary file open
                // until bgImage is disposed in finally.
                bgImage = (Bitmap)Image.FromFile(tmpFile);

                foreach (var f in _fileIn)
                {

                    _bgWorkerSign.ReportProgress(0, f);
                    // Output goes to _folderOut when it is set, otherwise to the input file's own
                    // folder. For C:\in\a.pdf with no output folder, the file is written to C:\in
                    // under the name built by FormatFileNameW from "a".
                    string fileOut = (!String.IsNullOrEmpty(_folderOut)) ? _folderOut : Path.GetDirectoryName(f);
                    fileOut = Path.Combine(fileOut, String.Format(Properties.Resources.FormatFileNameW, Path.GetFileNameWithoutExtension(f)));
                    // A failure on one file only records its message, and the loop moves on to the
                    // next file.
                    try
                    {
                        PdfSigner pdfSigner = new PdfSigner(f, fileOut, _signer);
                        pdfSigner.Reason = String.Format(Properties.Resources.FormatSignReason, new CertInfo(_signer).ToString());
                        pdfSigner.ShowDate = _profile.ShowDate;
                        pdfSigner.ShowEmail = _profile.ShowEmail;
                        pdfSigner.ShowLabel = _profile.ShowLabel;
                        pdfSigner.ShowOrg = _profile.ShowOrg;

                        switch (_profile.Mode)
                        {
                            // ONLY_DESCRIPTION renders text only, so no image is assigned; ONLY_IMAGE
                            // is image only, and any other value renders both.
                            case (int)SignerModes.ONLY_DESCRIPTION: pdfSigner.SignatureAppearance = iTextSharp.text.pdf.PdfSignatureAppearance.RenderingMode.DESCRIPTION; break;
                            case (int)SignerModes.ONLY_IMAGE:
                                pdfSigner.SignatureAppearance = iTextSharp.text.pdf.PdfSignatureAppearance.RenderingMode.GRAPHIC;
                                pdfSigner.SignatureImage = bgImage;
                                break;
                            default:
                                pdfSigner.SignatureAppearance = iTextSharp.text.pdf.PdfSignatureAppearance.RenderingMode.GRAPHIC_AND_DESCRIPTION;
                                pdfSigner.SignatureImage = bgImage;
                                break;
                        }
                        pdfSigner.FontSize = _profile.FontSize;

                        // An empty TSA URL is set when the configuration does not use a timestamp
                        // server.
                        if (_cfg.UsedTsa)
                        {
                            pdfSigner.TsaUrl = _cfg.TsaAddress;
                        }
                        else
                        {
                            pdfSigner.TsaUrl = "";
                        }

                        float x = 0f, y = 0f;
                        // Each of the four positions picks a corner offset; any other value leaves
                        // both coordinates at 0, the same as SIGN_TOP_LEFT.
                        switch (_profile.DefaultPosition)
                        {
                            case (int)SignaturePositions.SIGN_BOTTOM_LEFT: x = 0.0f; y = 100f; break;
                            case (int)SignaturePositions.SIGN_BOTTOM_RIGHT: x = 100f; y = 100f; break;
                            case (int)SignaturePositions.SIGN_TOP_LEFT: x = 0.0f; y = 0.0f; break;
                            case (int)SignaturePositions.SIGN_TOP_RIGHT: x = 100f; y = 0.0f; break;
                        }


                        // Page, size and font come straight from the profile; the offsets come
                        // from the position switch above.
                        pdfSigner.Sign(_profile.Page, x, y, _profile.SignatureWidth, _profile.SignatureHeight, 0);
                        _fileOut.Add(fileOut);
                    }
                    catch (Exception ex)
                    {
                        _fileOut.Add(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-file handling, such as failing to write the temporary
                // image, are wrapped with a formatted message. The completion handler then shows
                // that message and does not list results.
                e.Result = new Exception(String.Format(Properties.Resources.MsgErrFile, ex.Message), ex);
            }
            finally
            {
                if (bgImage != null)
                    bgImage.Dispose();
            }
            // Runs on success and on failure; it carries no state, so the progress handler ignores
            // it.
            _bgWorkerSign.ReportProgress(100);

        }




        #endregion
        #region events
        /// <summary>
        /// Listing starts only once the form is visible, so the status label and progress bar
        /// updates can be seen.
        /// </summary>
        private void FormFolderSign_Shown(object sender, EventArgs e)
        {
            BuildFileList();
        }
        #endregion

        private void cmdEnd_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btn_seeSignInfo_Click(object sender, EventArgs e)
        {
            // Opens the standard Windows certificate dialog for the signer certificate.
            X509Certificate2UI.DisplayCertificate(_signer);
        }


        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container before the base form disposes its
            // controls.
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }
    }
}
