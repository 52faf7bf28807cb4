/*
 * Checks whether a newer release of an installed program exists and, if the user asks, downloads
 * and installs it. The constructor applies proxy settings and starts the BackgroundWorker `bw` on
 * the check. The check reads the installed version from the executable path stored under the HKLM
 * Run key, downloads a version JSON into a timestamped temp folder and compares versions. The
 * update button closes running executables under BaseDirectory and reuses the same worker for the
 * install. The install downloads the package into a per-version folder, adds two CA certificates
 * to the user stores, checks the package signature and signer thumbprint, and runs msiexec
 * quietly. Each operation attaches its worker handlers before starting and detaches them on
 * completion, so the shared worker carries one set at a time, and every UI change goes through
 * ShowFrame or ShowProgress on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using TeldaTia.Properties;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using System.ComponentModel;

namespace TeldaTia
{
	public partial class frmMain : Form
	{
        // URL INFO
        private string[] URLS_VERSION_INFO = new string[]
        {
            "http://update-host.example/setup/PDFSignTool/version.json", "\u200Ehttp://mirror1.update-host.example/setup/PDFSignTool/version.json", "\u200Ehttp://mirror2.update-host.example/setup/PDFSignTool/version.json", "https://mirror2.update-host.example:8987/setup/PDFSignTool/version.json", "\u200Ehttp://mirror3.update-host.example/setup/PDFSignTool/version.json"
        };

        // CERT THUMBPRINTS
		private string[] CERT_THUMBPRINTS = new string[]
		{
            "31922e438e3dc1427c5662f11ab97dc89b66900f", "65137bf481c87d266054889da7414970d1a382dd", "8E01F3D06D05D83D73F5D8B15C295C9FB0BAB8DB", "\u200E7fbb6693bcef4c74c9eb722397d86f7b49b54724"
        };

        /// <summary>
        /// When true, the window stays hidden during the check, and bw_DoCheckCompleted shows it
        /// only if a newer version was found; the constructor overwrites this default with its
        /// argument.
        /// </summary>
        public bool SilentCheck = true;

		/// <summary>
		/// Holds the installed version and the list of version-info URLs built by GetClientInfo;
		/// the check downloads from these URLs.
		/// </summary>
		private ClientInfo clientInfo;
        /// <summary>
        /// Holds the deserialized remote JSON. Its Version names the install folder and fills the
        /// version text in the result frames, and its UpdateUrls are where the install downloads
        /// the package from.
        /// </summary>
        private ClientInfo updateInfo;
        /// <summary>
        /// Replaced for every download, with the previous instance's Downloading handler removed
        /// first so it no longer reaches ShowProgress; FormClosing cancels whichever instance is
        /// current.
        /// </summary>
        private FileDownloader downloader;
        private VELTARA.Configuration.Configuration config;

        /// <summary>
        /// Last frame shown; btnClose_Click reads it to decide whether to launch the installed
        /// program before closing.
        /// </summary>
        private Frame FrameOn;

        /// <summary>
        /// Points either at a per-check folder ("w" plus seconds and hundredths) or at the
        /// per-version install folder; RemoveTempDirectory deletes whatever it points to at that
        /// moment.
        /// </summary>
        private string tempDirectory;

        /// <summary>
        /// errorTitle and errorEx are always set just before ShowFrame(Frame.Error), which reads
        /// both; errorEx must not be null at that point.
        /// </summary>
        private string errorTitle;
        private Exception errorEx;
        public int ReturnCode;

        /// <summary>
        /// Folder whose executables are closed before installing and where the program is launched
        /// after success; Path.Combine throws on null, which btnClose_Click turns into an error
        /// frame.
        /// </summary>
        public string BaseDirectory;

        /// <summary>
        /// One worker shared by the check and the install. RunWorkerAsync throws
        /// InvalidOperationException while it is busy, so the two operations must not overlap.
        /// </summary>
        BackgroundWorker bw = new BackgroundWorker();

        /// <summary>
        /// InitializeComponent must come first so the controls exist before ShowFrame touches them.
        /// ReportProgress needs WorkerReportsProgress, or it throws. The proxy is configured before
        /// CheckForUpdate starts the first download.
        /// </summary>
        public frmMain(bool silent)
        {
            InitializeComponent();

            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;

            this.config = new VELTARA.Configuration.Configuration();

            this.ConfigureProxySettings();
            // Pumps pending window messages before the check begins.
            Application.DoEvents();

            this.SilentCheck = silent;
            CheckForUpdate();
        }

        #region DoCheckForUpdate
        /// <summary>
        /// Runs on the worker thread and never touches controls directly; ShowFrame and
        /// ReportProgress carry every change to the UI. A percent of -1 leaves the progress bar
        /// alone, because ShowProgress only applies values from 0 to 100.
        /// </summary>
        private void bw_DoCheckForUpdate(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.ShowFrame(Frame.Checking);
                bw.ReportProgress(0, new object[] { -1, "Kiểm tra thông tin cập nhật...", ProgressStatus.None, null });

                this.clientInfo = GetClientInfo();
                bw.ReportProgress(0, new object[] { -1, "Kiểm tra thông tin cập nhật....", ProgressStatus.None, null });

                // The folder name uses seconds without a leading zero plus hundredths. For
                // example, 12:00:07.53 gives "w753" and 12:00:17.05 gives "w1705".
                this.tempDirectory = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                            "VELTARA\\PDFSignTool\\Update\\w" + DateTime.Now.ToString("sff"));
                Directory.CreateDirectory(this.tempDirectory);

                bw.ReportProgress(0, new object[] { -1, "Kiểm tra thông tin cập nhật...", ProgressStatus.None, null });

                // Detaching the old downloader's handler keeps an earlier instance from still
                // driving the progress bar.
                if (this.downloader != null)
                {
                    downloader.Downloading -= new ProgressChangedHandler(this.ShowProgress);
                }
                this.downloader = new FileDownloader(this.clientInfo.UpdateUrls, this.tempDirectory);
                this.downloader.Downloading += new ProgressChangedHandler(this.ShowProgress);

                this.downloader.DownloadSync();

                // DownloadingTo is the local file that DownloadSync wrote. Once it has been
                // parsed, the temp folder is no longer needed and is deleted.
                this.updateInfo = this.GetUpdateInfo(this.downloader.DownloadingTo);
                this.RemoveTempDirectory();

                // A positive Compare means the remote version is newer. e.Result is true only
                // then; on any exception it stays null, and the completion handler treats null the
                // same as false.
                if (VersionTools.Compare(this.updateInfo.Version, this.clientInfo.Version) > 0)
                {
                    this.ShowFrame(Frame.UpdateInfo);
                    e.Result = true;
                }
                else
                {
                    this.ShowFrame(Frame.AlreadyUpToDate);
                    e.Result = false;
                }
            }
            catch (Exception ex)
            {
                this.errorTitle = "Lỗi kiểm tra thông tin cập nhật.";
                this.errorEx = ex;
                this.ShowFrame(Frame.Error);

                this.RemoveTempDirectory();
            }
        }
        /// <summary>
        /// UserState must be the four-element array [percent, message, status, payload] built by
        /// the ReportProgress calls; the casts throw if the layout differs.
        /// </summary>
        private void bw_DoCheckChanged(object sender, ProgressChangedEventArgs e)
        {
            var data = e.UserState as object[];
            ShowProgress((int)data[0], (string)data[1], (ProgressStatus)data[2], data[3]);
        }
        /// <summary>
        /// Detaching all three check handlers lets InstallUpdate attach its own without the check
        /// handlers firing again on the next run.
        /// </summary>
        private void bw_DoCheckCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
            bw.DoWork -= new DoWorkEventHandler(this.bw_DoCheckForUpdate);
            bw.ProgressChanged -= new ProgressChangedEventHandler(this.bw_DoCheckChanged);
            bw.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.bw_DoCheckCompleted);
            this.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    // For a hidden window, the check either found a newer version and shows the
                    // window, or found none or failed and closes it. A visible window stays open
                    // with the frame the worker set.
                    var rs = (e.Result != null && (bool)e.Result);
                    if (!Visible && rs)
                    {
                        Show();
                        // Setting TopMost on and then off brings the window to the front without
                        // leaving it pinned above other windows.
                        this.TopMost = true;
                        this.TopMost = false;
                    }
                    else if (!Visible)
                    {
                        this.Close();
                    }
                }
                catch { }
            }));
        }

        /// <summary>
        /// Shows the window unless silent, then attaches the check handlers and starts the worker.
        /// It must only be called while the worker is idle.
        /// </summary>
        public void CheckForUpdate()
		{
            if (!SilentCheck)
            {
                Application.DoEvents();
                Show();
                this.TopMost = true;
                this.TopMost = false;
            }

            bw.DoWork += new DoWorkEventHandler(this.bw_DoCheckForUpdate);
            bw.ProgressChanged += new ProgressChangedEventHandler(this.bw_DoCheckChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_DoCheckCompleted);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Same sequence as the parameterless overload, but it first stores the given silent flag
        /// and skips the DoEvents call.
        /// </summary>
        public void CheckForUpdate(bool silent)
        {
            this.SilentCheck = silent;
            if (!SilentCheck)
            {
                Show();
                this.TopMost = true;
                this.TopMost = false;
            }

            bw.DoWork += new DoWorkEventHandler(this.bw_DoCheckForUpdate);
            bw.ProgressChanged += new ProgressChangedEventHandler(this.bw_DoCheckChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_DoCheckCompleted);
            bw.RunWorkerAsync();
        }
		#endregion

        #region StartInstall
        /// <summary>
        /// Install sequence on the worker thread: download, certificate stores, signature and
        /// thumbprint check, msiexec. Each failure stage sets its own error title and shows the
        /// error frame.
        /// </summary>
        private void bw_InstallUpdate(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.ShowFrame(Frame.DownloadingSetup);
                bw.ReportProgress(0, new object[] { 0, "Đang tải cập nhật mới ....", ProgressStatus.None, null });

                string updateDirectory = Path.GetFullPath(
                        Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                            "VELTARA\\PDFSignTool\\Update\\"));
                // GetFullPath resolves any ".." in Version, so a value such as "..\\x" lands
                // outside the Update folder, fails the StartsWith test and throws. The trailing
                // separator kept on updateDirectory stops a sibling folder name from passing the
                // prefix test. A Version of "2.1.0" gives ...\Update\2.1.0.
                string versionDirectory = Path.GetFullPath(updateDirectory + this.updateInfo.Version);
                if (!versionDirectory.StartsWith(updateDirectory, StringComparison.Ordinal))
                {
                    throw new Exception("Không tìm thấy thông tin phiên bản cập nhật.");
                }
                this.tempDirectory = versionDirectory;
                Directory.CreateDirectory(this.tempDirectory);

                // If UpdateUrls is null, the foreach throws; the outer catch then reports it as a
                // download failure and deletes the folder.
                var updateUrls = new List<string>();
                foreach (var url in this.updateInfo.UpdateUrls) updateUrls.Add(url);

                // Moves the bar to 1 percent before the downloader's own progress takes over
                // through ShowProgress.
                bw.ReportProgress(0, new object[] { 1, "Đang tải cập nhật mới ...", ProgressStatus.None, null });

                if (this.downloader != null)
                {
                    downloader.Downloading -= new ProgressChangedHandler(this.ShowProgress);
                }
                this.downloader = new FileDownloader(updateUrls, this.tempDirectory);
                this.downloader.Downloading += new ProgressChangedHandler(this.ShowProgress);
                this.downloader.DownloadSync();

                // Switching to the install frame resets the bar to 0 after the download has
                // finished.
                this.ShowFrame(Frame.InstallUpdates);

                bw.ReportProgress(0, new object[] { 0, "Đang kiểm tra đường dẫn chứng thực ....", ProgressStatus.None, null });

                #region Update Cert
                // Update Cert
                try
                {
                    // Each of the two certificates is added only if no certificate with the same
                    // thumbprint is already in the target store: the first goes to the current
                    // user's Root store, the second to the current user's intermediate
                    // CertificateAuthority store. Both thumbprints come from X509Certificate2, so
                    // an ordinal comparison matches them.
                    var cert = new X509Certificate2(CACertInfo.GetRawData("-----BEGIN CERTIFICATE-----MIID+DCCAuCgAwIBAgIJAP8wOuTpCsHtMA0GCSqGSIb3DQEBBQUAMGsxCzAJBgNVBAYTAlZOMR0wGwYDVQQKDBRCYW4gQ28geWV1IENoaW5oIHBodTE9MDsGA1UEAww0Q28gcXVhbiBjaHVuZyB0aHVjIHNvIGNodXllbiBkdW5nIENoaW5oIHBodSAoUm9vdENBKTAeFw0xMDAzMTAwNTQ1NTdaFw0zMDAzMDUwNTQ1NTdaMGsxCzAJBgNVBAYTAlZOMR0wGwYDVQQKDBRCYW4gQ28geWV1IENoaW5oIHBodTE9MDsGA1UEAww0Q28gcXVhbiBjaHVuZyB0aHVjIHNvIGNodXllbiBkdW5nIENoaW5oIHBodSAoUm9vdENBKTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBANrzvexkvgul4dRUnV6GMcvLdenKrrzYnVpzIp78ijBMqWcG+cu+AJS2GbqYdbsO6JnaNLSxuxpM7Uejiwi2QBTe2NXIy4TtkadbIjPlQHUIetTYeLTESUw0vOEuwtAM2PVmoSpdEPFw4o06E3/MCtiM0fSRuyyXM8uu0EyYqUowFJbEDERqqlPeU0okutsgzUFtZkG/TM6WE97FMbA4KC5stxG8SHCe4YFNrQIaM8Ozemd11MIJaSHSvrv+EWR1TDeg02U18qB3aiaamSX2M7B3JMKedOoBo1UQkLc/ePqG2kKHVbc2p1mePX5n1etCpM6+RUjpzvdkcihxxAUjJAcCAwEAAaOBnjCBmzAPBgNVHRMBAf8EBTADAQH/MB0GA1UdDgQWBBTZFxtRoxe3nvwt22H6eQD/WHSdXDAfBgNVHSMEGDAWgBTZFxtRoxe3nvwt22H6eQD/WHSdXDAOBgNVHQ8BAf8EBAMCAQYwOAYDVR0fBDEwLzAtoCugKYYnaHR0cDovL2NhLmdvdi52bi9wa2kvcHViL2NybC9yb290Y2EuY3JsMA0GCSqGSIb3DQEBBQUAA4IBAQAbivpvhtC3w/9gWAh34UovGuSUwFDQOcmUTExhhJiADI18E49WBTeN1iC7oZhb1aFRQzW9e6NNgkSrCy5pik1gkdOtgB+qx2b3s9CCj8VNywlADH9ziMmXPgyJLv0n9TqBj7yTWT85Yc49er0nsDdvxSBqlJiiu/SGD6ZMda/mztJnkrteTAka2zw2i46rcwTSURjyYEJfpj/joxEcCqAubXwIdteNWjMhz07MrPXDa7OGdn7ppLpZEIHmSCZR+ULILtrd3cTDAzRlIP9bNzg1wc0bf4IY9ErVFZAPlnx6wxxIIOWp+JBRpf1TiKu73Q990Pmcpk92bAk68y20xRIl-----END CERTIFICATE-----"));
                    bool alreadyAdded = false;
                    var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.MaxAllowed | OpenFlags.ReadWrite);
                    var repositoryEnum = store.Certificates.GetEnumerator();
                    while (repositoryEnum.MoveNext())
                    {
                        if (repositoryEnum.Current.Thumbprint.Equals(cert.Thumbprint))
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                    if (!alreadyAdded)
                    {
                        store.Add(cert);
                    }
                    store.Close();

                    // Update Cert
                    cert = new X509Certificate2(CACertInfo.GetRawData("-----BEGIN CERTIFICATE-----MIIFLTCCBBWgAwIBAgIBBDANBgkqhkiG9w0BAQUFADBrMQswCQYDVQQGEwJWTjEdMBsGA1UECgwUQmFuIENvIHlldSBDaGluaCBwaHUxPTA7BgNVBAMMNENvIHF1YW4gY2h1bmcgdGh1YyBzbyBjaHV5ZW4gZHVuZyBDaGluaCBwaHUgKFJvb3RDQSkwHhcNMTAwMzI1MDYzMzMyWhcNMzAwMzA0MDYzMzMyWjBWMQswCQYDVQQGEwJWTjEdMBsGA1UECgwUQmFuIENvIHlldSBDaGluaCBwaHUxKDAmBgNVBAMMH0NvIHF1YW4gY2h1bmcgdGh1YyBzbyBDaGluaCBwaHUwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQCb1ZhIdeCtuCr/bmPzxv7y9DSnX7V8yhY8sSJPKHnnbrBMn6WUBVnESGZpqZP4AX05HqwUi07sSjjN30ehjzKBK56QIYjTsJF33RvMRAwG1C+nwLlRVki/KXC7RJSLwq7C6LUxvpgoIR3UgDLycW0haoroSNPL2apLrkQ1r2I54wOrwUzTRboclXMrWu/1QsdCMnWMn0zZ9hoWQyhMGzuiUfByBl8tk/j8esazpQOondLoSb7ISF5bIj0Utk7r2yMPjCf9nmVvUGZf8b9JymPuFi3bzQIcQunVTKfVAwyhfL2+OdOKGsPRt3SJTXEKsQ/7/IZFhZoPH+A4dnb4YH+bAgMBAAGjggHvMIIB6zAPBgNVHRMBAf8EBTADAQH/MAsGA1UdDwQEAwIBBjAjBglghkgBhvhCAQ0EFhYUU3ViIENBIGlzc3VlZCBieSBHQ0EwHQYDVR0OBBYEFAUxQN40vrOPwNtuxUMOPhL3Y8YcMIGdBgNVHSMEgZUwgZKAFNkXG1GjF7ee/C3bYfp5AP9YdJ1coW+kbTBrMQswCQYDVQQGEwJWTjEdMBsGA1UECgwUQmFuIENvIHlldSBDaGluaCBwaHUxPTA7BgNVBAMMNENvIHF1YW4gY2h1bmcgdGh1YyBzbyBjaHV5ZW4gZHVuZyBDaGluaCBwaHUgKFJvb3RDQSmCCQD/MDrk6QrB7TAJBgNVHRIEAjAAMDYGCWCGSAGG+EIBBAQpFidodHRwOi8vY2EuZ292LnZuL3BraS9wdWIvY3JsL3Jvb3RjYS5jcmwwNgYJYIZIAYb4QgEDBCkWJ2h0dHA6Ly9jYS5nb3Yudm4vcGtpL3B1Yi9jcmwvcm9vdGNhLmNybDAyBggrBgEFBQcBAQQmMCQwIgYIKwYBBQUHMAGGFmh0dHA6Ly9vY3NwLmNhLmdvdi52bi8wOAYDVR0fBDEwLzAtoCugKYYnaHR0cDovL2NhLmdvdi52bi9wa2kvcHViL2NybC9yb290Y2EuY3JsMA0GCSqGSIb3DQEBBQUAA4IBAQDCWUg7edxf4O0Grzj+UI9+o5NXVPkjlk/5+nCOWD94LFTqK3FbGUR+MrJNrV6OGgs9eik4CZhTCkOvHQ7SMbl6MkELW18caXyFuztX+F73kciQZaZFld9XVus1BIXt3nu/EF1FMorw4qNRoDqUc0Wnc7/D/cEth2yhOAWOAhzlVfhASXmqDL5abtDWE5JU5QLRqamls/P0pmQ27eN8WTGIO+HbWN3fFZRO2iYD2qHnjuqERA7UfteqloAMJr/oa+DTeaULZGANXvPIkd22R1JU9aDgARCmVRv9vvJ4uMTctgnJVRJEDzVu+L/HUDVly78LBQpLfQ7l+SHK1Xsr/rbI-----END CERTIFICATE-----"));
                    alreadyAdded = false;
                    // Reusing the variables for the second store; the first store was closed just
                    // above.
                    store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.MaxAllowed | OpenFlags.ReadWrite);
                    repositoryEnum = store.Certificates.GetEnumerator();
                    while (repositoryEnum.MoveNext())
                    {
                        if (repositoryEnum.Current.Thumbprint.Equals(cert.Thumbprint))
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                    if (!alreadyAdded)
                    {
                        store.Add(cert);
                    }
                    store.Close();
                }
                catch
                {
                    this.errorTitle = "Lỗi cài đặt cập nhật mới.";
                    this.errorEx = new Exception("Không thể cài đặt đường dẫn chứng thực.");
                    this.ShowFrame(Frame.Error);
                    this.RemoveTempDirectory();
                    return;
                }
                #endregion

                // Runs on the worker thread, so the window stays responsive while msiexec runs;
                // ShowFrame passes each change to the UI thread itself.
                {
                    // Verify Downloaded Certificate
                    WinVerifyTrustResult wvtresult = WinTrust.WinVerifyTrust(this.downloader.DownloadingTo);
                    // Only a Success result continues; any other result shows the error frame and
                    // deletes the downloaded package.
                    if (wvtresult == WinVerifyTrustResult.Success)
                    {
                        try
                        {
                            // Constructing X509Certificate2 from a signed file loads the
                            // certificate of the file's signer, and that signer's thumbprint is
                            // what the list below is checked against.
                            var cert = new X509Certificate2(this.downloader.DownloadingTo);

                            bool certok = false;
                            // Compared case-insensitively because the thumbprint list mixes
                            // upper-case and lower-case hex.
                            for (int i = 0; i < this.CERT_THUMBPRINTS.Length; i++)
                            {
                                if (this.CERT_THUMBPRINTS[i].Equals(cert.Thumbprint, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    certok = true;
                                    break;
                                }
                            }

                            // Kiểm tra chứng thực nguồn cập nhật
                            if (!certok)
                            {
                                // This throw lands in the inner catch, which shows the error but
                                // leaves the downloaded package in its folder.
                                throw new Exception("Nguồn cập nhật không xác thực.");
                            }

                            Process setupProcess = new Process();

                            // The log sits in the Update folder rather than the version folder, so
                            // it remains after RemoveTempDirectory deletes the version folder.
                            string msiInstallLog = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                "VELTARA\\PDFSignTool\\Update\\install.log");

                            ProcessStartInfo setupProcessInfo = new ProcessStartInfo();
                            setupProcessInfo.FileName = "msiexec.exe";
                            // Produces, for example, /i "<Update folder>\2.1.0\<downloaded file>"
                            // /quiet /qn /norestart /log "<Update folder>\install.log". The quotes
                            // keep paths with spaces intact.
                            setupProcessInfo.Arguments = String.Format("/i \"{0}\" /quiet /qn /norestart /log \"{1}\"", this.downloader.DownloadingTo, msiInstallLog);
                            // The "runas" verb only takes effect with UseShellExecute true. It
                            // asks Windows to elevate msiexec; if the user refuses, Start throws
                            // and the inner catch reports it.
                            setupProcessInfo.UseShellExecute = true;

                            if (!VELTARA.Configuration.VistaTools.IsUserAnAdmin()) setupProcessInfo.Verb = "runas";

                            setupProcess.StartInfo = setupProcessInfo;
                            setupProcess.Start();

                            // Blocking here is acceptable because this runs on the worker thread.
                            // Exit code 0 counts as success; any other code is shown in the error
                            // message, and the folder is deleted in both branches.
                            setupProcess.WaitForExit();
                            if (setupProcess.ExitCode == 0)
                            {
                                this.ShowFrame(Frame.UpdatedSuccessfully);
                                this.RemoveTempDirectory();
                            }
                            else
                            {
                                this.errorTitle = "Lỗi cài đặt cập nhật mới.";
                                this.errorEx = new Exception(String.Format("Cài đặt cập nhật lỗi {0}.", setupProcess.ExitCode));
                                this.ShowFrame(Frame.Error);
                                this.RemoveTempDirectory();
                            }
                        }
                        catch (Exception ex)
                        {
                            this.errorTitle = "Lỗi cài đặt cập nhật mới.";
                            this.errorEx = ex;
                            this.ShowFrame(Frame.Error);
                        }

                    }
                    else
                    {
                        this.errorTitle = "Lỗi cài đặt cập nhật mới.";
                        this.errorEx = new Exception("Nguồn cập nhật không xác thực.");
                        this.ShowFrame(Frame.Error);

                        this.RemoveTempDirectory();
                    }
                }

            }
            catch (Exception ex)
            {
                this.errorTitle = "Lỗi tải bộ cài đặt cập nhật.";
                this.errorEx = ex;
                this.ShowFrame(Frame.Error);

                this.RemoveTempDirectory();
            }
        }
        /// <summary>
        /// Same four-element UserState layout as bw_DoCheckChanged.
        /// </summary>
        private void bw_InstallChanged(object sender, ProgressChangedEventArgs e)
        {
            var data = e.UserState as object[];
            ShowProgress((int)data[0], (string)data[1], (ProgressStatus)data[2], data[3]);
        }
        /// <summary>
        /// Only detaches the install handlers. The final frame was already set by bw_InstallUpdate,
        /// so the window stays on it.
        /// </summary>
        private void bw_DoInstallCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bw.DoWork -= new DoWorkEventHandler(this.bw_InstallUpdate);
            bw.ProgressChanged -= new ProgressChangedEventHandler(this.bw_InstallChanged);
            bw.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this.bw_DoInstallCompleted);
        }

        /// <summary>
        /// Requires updateInfo from a finished check and an idle worker; btnUpdate_Click is the
        /// only caller in this form.
        /// </summary>
        private void InstallUpdate()
        {
            bw.DoWork += new DoWorkEventHandler(this.bw_InstallUpdate);
            bw.ProgressChanged += new ProgressChangedEventHandler(this.bw_InstallChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_DoInstallCompleted);
            bw.RunWorkerAsync();
        }
        #endregion

        #region Functions

        /// <summary>
        /// Sets the static FileDownloader.CustomProxy only when a proxy is enabled and has an
        /// address; otherwise CustomProxy is left as it was. Explicit credentials are used only
        /// when authentication is on and both the username and the password are non-empty; in every
        /// other case the logged-on user's default network credentials are attached.
        /// </summary>
        private void ConfigureProxySettings()
		{
			// Configure proxy.
			if (this.config != null && this.config.UsedProxy && !String.IsNullOrEmpty(config.PxAddress))
			{
				FileDownloader.CustomProxy = new WebProxy(this.config.PxAddress, this.config.PxPort);

				if (this.config.UsePxAuth && !string.IsNullOrEmpty(this.config.PxUsername) && !string.IsNullOrEmpty(this.config.PxPassword))
				{
					FileDownloader.CustomProxy.Credentials = new NetworkCredential(this.config.PxUsername, this.config.PxPassword, string.Empty);
				}
				else
				{
					FileDownloader.CustomProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
				}
			}
		}
		
		/// <summary>
		/// Directory.Exists returns false for null or missing paths, so calling this before any
		/// folder exists does nothing. Delete failures, such as a locked file, are swallowed and
		/// leave the folder in place.
		/// </summary>
		private void RemoveTempDirectory()
		{
			if (!Directory.Exists(this.tempDirectory))
			{
				return;
			}

			try
			{
				Directory.Delete(this.tempDirectory, true);
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Serves both the worker's progress reports and FileDownloader.Downloading. Invoke runs
		/// the body on the UI thread and blocks the caller until it finishes. The payload argument
		/// is not read.
		/// </summary>
		private void ShowProgress(int percentDone, string message, ProgressStatus status, object payload)
		{
            this.Invoke(new MethodInvoker(() =>
            {
                // Values outside 0–100, such as the -1 used during the check, leave the bar
                // unchanged.
                if (percentDone > -1 && percentDone < 101)
                {
                    this.pBar.Value = percentDone;
                }

                // A None status writes to the progress label; any other status writes to the title
                // label of the info panel. An empty message leaves either label unchanged.
                if (status == ProgressStatus.None)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        this.lbStatus.Text = message;
                    }
                }
                else if (!string.IsNullOrEmpty(message))
                {
                    this.lbTitle.Text = message;
                }
            }));
		}

		/// <summary>
		/// Runs the same check steps as bw_DoCheckForUpdate, but synchronously on the calling
		/// thread and without setting a result; a failure shows the error frame with an empty
		/// title.
		/// </summary>
		private void StartCheckForUpdate(bool visible)
		{
			try
			{
				this.ShowFrame(Frame.Checking);

				if (visible)
				{
                    this.Visible = true;
                    this.TopMost = true;
                    this.TopMost = false;
                }

				this.clientInfo = this.GetClientInfo();

				this.tempDirectory = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                            "VELTARA\\PDFSignTool\\Update\\w" + DateTime.Now.ToString("sff"));
				Directory.CreateDirectory(this.tempDirectory);

				if (this.downloader != null)
				{
					downloader.Downloading -= new ProgressChangedHandler(this.ShowProgress);
				}
				this.downloader = new FileDownloader(this.clientInfo.UpdateUrls, this.tempDirectory);
				this.downloader.Downloading += new ProgressChangedHandler(this.ShowProgress);

				this.downloader.DownloadSync();
				this.updateInfo = this.GetUpdateInfo(this.downloader.DownloadingTo);
				this.RemoveTempDirectory();
				
				if (VersionTools.Compare(this.updateInfo.Version, this.clientInfo.Version) > 0)
				{
					this.ShowFrame(Frame.UpdateInfo);
				}
				else
				{
					this.ShowFrame(Frame.AlreadyUpToDate);
				}
			}
			catch (Exception ex)
			{
				this.errorTitle = "";
				this.errorEx = ex;

				this.ShowFrame(Frame.Error);
			}
		}
		
		/// <summary>
		/// Synchronous install. WinVerifyTrust checks fileName, while the certificate and the
		/// msiexec target come from downloader.DownloadingTo. The log goes into tempDirectory, so a
		/// successful run deletes it along with the folder. A non-zero exit code is thrown and
		/// reported through the same catch as the other failures.
		/// </summary>
		private void ApplyUpdate(string fileName)
		{
			WinVerifyTrustResult wvtresult = WinTrust.WinVerifyTrust(fileName);
			if (wvtresult == WinVerifyTrustResult.Success)
			{
				try
				{
					// Verify Downloaded Certificate
                    var cert = new X509Certificate2(this.downloader.DownloadingTo);

                    bool certok = false;
                    for (int i = 0; i < this.CERT_THUMBPRINTS.Length; i++)
                    {
                        if (this.CERT_THUMBPRINTS[i].Equals(cert.Thumbprint, StringComparison.InvariantCultureIgnoreCase))
                        {
                            certok = true;
                            break;
                        }
                    }

                    // Kiểm tra chứng thực nguồn cập nhật
                    if (!certok)
                    {
                        throw new Exception("Nguồn cập nhật không xác thực.");
                    }

                    Process setupProcess = new Process();

                    string msiInstallLog = Path.Combine(this.tempDirectory, "install.log");

                    ProcessStartInfo setupProcessInfo = new ProcessStartInfo();
                    setupProcessInfo.FileName = "msiexec.exe";
                    setupProcessInfo.Arguments = String.Format("/i \"{0}\" /quiet /qn /norestart /log \"{1}\"", this.downloader.DownloadingTo, msiInstallLog);
                    setupProcessInfo.UseShellExecute = true;
                    if (!VELTARA.Configuration.VistaTools.IsUserAnAdmin()) setupProcessInfo.Verb = "runas";

                    setupProcess.StartInfo = setupProcessInfo;
					setupProcess.Start();

					setupProcess.WaitForExit();
					if (setupProcess.ExitCode == 0)
					{
						this.ShowFrame(Frame.UpdatedSuccessfully);
						this.RemoveTempDirectory();
					}
					else
					{
						throw new Exception(String.Format("Cài đặt cập nhật lỗi {0}.", setupProcess.ExitCode));
					}
				}
				catch (Exception ex)
				{
					this.errorTitle = "Installing new update failed";
					this.errorEx = ex;
					this.ShowFrame(Frame.Error);
				}
			}
			else
			{
				this.errorTitle = "Setup failed.";
				this.errorEx = new Exception("Setup file invalid.");
				this.ShowFrame(Frame.Error);
			}
		}
		
		/// <summary>
		/// Every frame change runs on the UI thread through Invoke, which blocks the worker until
		/// the controls are updated, and records the frame in FrameOn. Progress frames show
		/// pnlProgress and reset the bar to 0. Result frames hide pnlProgress and show pnlInfo
		/// instead.
		/// </summary>
		private void ShowFrame(Frame frame)
		{
            this.Invoke(new MethodInvoker(() =>
            {
                // Processes pending messages on the UI thread before the controls are rearranged.
                Application.DoEvents();

                switch (frame)
                {
                    case Frame.Checking:

                        this.FrameOn = Frame.Checking;

                        this.lbStatus.Text = "Kiểm tra thông tin cập nhật....";
                        this.btnClose.Visible = true;
                        this.btnUpdate.Visible = false;

                        this.pnlProgress.Visible = true;
                        this.pnlInfo.Visible = false;
                        // The designer places pnlInfo off to the right of the form; each frame
                        // moves it onto pnlProgress's spot so the two panels swap in place.
                        this.pnlInfo.Location = this.pnlProgress.Location;
                        this.pBar.Value = 0;

                        break;

                    case Frame.DownloadingSetup:

                        this.FrameOn = Frame.DownloadingSetup;

                        this.lbStatus.Text = "Đang tải cập nhật mới...";
                        this.btnClose.Visible = true;
                        this.btnUpdate.Visible = true;
                        // Disabled while downloading so a second click cannot start the worker
                        // again; the InstallUpdates frame does not change Enabled, so the button
                        // stays disabled.
                        this.btnUpdate.Enabled = false;

                        this.pnlProgress.Visible = true;
                        this.pnlInfo.Visible = false;
                        this.pnlInfo.Location = this.pnlProgress.Location;
                        this.pBar.Value = 0;

                        break;

                    case Frame.InstallUpdates:

                        this.FrameOn = Frame.InstallUpdates;

                        this.lbStatus.Text = "Đang cài đặt cập nhật mới...";
                        this.btnClose.Visible = true;
                        this.btnUpdate.Visible = true;

                        this.pnlProgress.Visible = true;
                        this.pnlInfo.Visible = false;
                        this.pnlInfo.Location = this.pnlProgress.Location;
                        this.pBar.Value = 0;

                        break;

                    case Frame.UpdatedSuccessfully:

                        this.FrameOn = Frame.UpdatedSuccessfully;

                        this.lbTitle.Text = "Cập nhật phiên bản mới thành công.";
                        // Requires updateInfo to be set, which is only true once a check has
                        // parsed the remote JSON.
                        this.lbDetails.Text = "Phiên bản hiện tại " + this.updateInfo.Version;

                        this.pnlProgress.Visible = false;
                        this.pnlInfo.Visible = true;
                        this.pnlInfo.Location = this.pnlProgress.Location;

                        this.btnUpdate.Visible = false;
                        this.btnClose.Visible = true;
                        this.picStatus.Image = Resources.ok48;

                        break;

                    case Frame.AlreadyUpToDate:

                        this.FrameOn = Frame.AlreadyUpToDate;

                        this.lbTitle.Text = "Bạn đang sử dụng phiên bản mới nhất.";
                        // Shows the remote version, which the check found to be equal to or lower
                        // than the installed one.
                        this.lbDetails.Text = "Phiên bản hiện tại " + this.updateInfo.Version;

                        this.pnlProgress.Visible = false;
                        this.pnlInfo.Visible = true;
                        this.pnlInfo.Location = this.pnlProgress.Location;

                        this.btnUpdate.Visible = false;
                        this.btnClose.Visible = true;
                        this.picStatus.Image = Resources.ok48;

                        break;

                    case Frame.UpdateInfo:

                        this.FrameOn = Frame.UpdateInfo;

                        this.lbTitle.Text = "Đã có cập nhật mới.";
                        this.lbDetails.Text = "Hãy cập nhật ngay để sử dụng phiên bản mới nhất!";

                        this.pnlProgress.Visible = false;
                        this.pnlInfo.Visible = true;
                        this.pnlInfo.Location = this.pnlProgress.Location;

                        this.btnUpdate.Visible = true;
                        this.btnClose.Visible = true;
                        this.picStatus.Image = Resources.info48;

                        break;

                    case Frame.Error:

                        this.FrameOn = Frame.Error;

                        this.lbTitle.Text = this.errorTitle;
                        // Reads the fields the caller set just before switching; a null errorEx
                        // would throw here on the UI thread.
                        this.lbDetails.Text = this.errorEx.Message;

                        this.pnlProgress.Visible = false;
                        this.pnlInfo.Visible = true;
                        this.pnlInfo.Location = this.pnlProgress.Location;

                        this.btnUpdate.Visible = false;
                        this.btnClose.Visible = true;
                        this.picStatus.Image = Resources.error48;
                        break;
                }
            }));
		}
		#endregion

		#region Update Client Info
		/// <summary>
		/// The Run value is taken as a plain executable path, and its file version becomes the
		/// installed version. Every failure along the way, such as a missing value, a non-string
		/// value or a path FileVersionInfo cannot read, is replaced by one generic exception.
		/// FileVersion can be null when the file has no version resource.
		/// </summary>
		private ClientInfo GetClientInfo()
		{
			try
			{
                ClientInfo result = new ClientInfo();
                using (VELTARA.Configuration.XRegistry reg = new VELTARA.Configuration.XRegistry(Registry.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Run"))
                {
                    object value = reg.Read("VELTARASignPDFTool");
                    if (value != null)
                    {
                        string dir = (string)value;
                        FileVersionInfo info = FileVersionInfo.GetVersionInfo(dir);
                        result.Version = info.FileVersion;
                        result.UpdateUrls = new List<string>();
                        // Every check uses the same fixed list of version-info URLs.
                        result.UpdateUrls.AddRange(this.URLS_VERSION_INFO);
                    }
                    else
                    {
                        throw new Exception("Không tìm thấy thông tin phiên bản hiện tại.");
                    }
                }
                return result;
            }
			catch (Exception)
			{
				throw new Exception("Không tìm thấy thông tin phiên bản hiện tại.");
			}
		}

		/// <summary>
		/// Reads the whole downloaded file as text and maps the JSON onto ClientInfo. A missing
		/// file or invalid JSON becomes one generic exception. JSON that deserializes to null
		/// returns null, which then fails later in the version comparison and is caught by the
		/// worker.
		/// </summary>
		private ClientInfo GetUpdateInfo(string remoteFile)
		{
			try
			{
				var data = File.ReadAllText(remoteFile);
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				return serializer.Deserialize<ClientInfo>(data);
			}
			catch
			{
				throw new Exception("Không tìm thấy thông tin phiên bản cập nhật.");
			}
		}
        #endregion

        #region Others
        /// <summary>
        /// Walks every .exe under the folder and its subfolders, then looks up processes by file
        /// name without the extension; "Tool.exe" becomes "Tool". Matching MainModule.FileName
        /// against the full path leaves same-named programs elsewhere alone. Windowless instances
        /// are killed, while windowed ones are only asked to close, without waiting for them to
        /// exit. Errors per process, such as denied module access, and errors for the whole folder,
        /// such as a null or missing path, are ignored.
        /// </summary>
        private static void ClosingProcessesNeeded(string ProgramDirectory)
        {
            try
            {
                var dir = new DirectoryInfo(ProgramDirectory);
                var files = new List<FileInfo>(dir.GetFiles("*.exe", SearchOption.AllDirectories));
                foreach (var file in files)
                {
                    var process = Process.GetProcessesByName(file.Name.Replace(file.Extension, ""));
                    foreach (var instance in process)
                    {
                        try
                        {
                            if (instance.MainModule != null &&
                                String.Equals(instance.MainModule.FileName, file.FullName, StringComparison.OrdinalIgnoreCase))
                            {
                                if (instance.MainWindowHandle == IntPtr.Zero)
                                {
                                    instance.Kill();
                                }
                                else
                                {
                                    instance.CloseMainWindow();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region GUI
        /// <summary>
        /// After a successful install, it launches the program from BaseDirectory before closing.
        /// If the launch fails, the error frame replaces the success frame and the form stays open;
        /// the next click just closes it, because FrameOn is then Error.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
		{
			if (this.FrameOn == Frame.UpdatedSuccessfully)
			{
				try
				{
                    Process.Start(Path.Combine(this.BaseDirectory, "VELTARA.SignPDFTool.exe"));
                }
				catch(Exception)
				{
                    this.errorTitle = "Khởi chạy dịch vụ";
                    this.errorEx = new Exception("Chạy dịch vụ không thành công!");
                    this.ShowFrame(Frame.Error);
                    return;
                }
			}
			this.Close();
		}

		/// <summary>
		/// Matching processes are closed first, before the install worker starts.
		/// </summary>
		private void btnUpdate_Click(object sender, EventArgs e)
		{
            ClosingProcessesNeeded(this.BaseDirectory);
            this.InstallUpdate();
		}

        /// <summary>
        /// Cancels any download still in progress. Exceptions are ignored, and e.Cancel is never
        /// set, so closing always proceeds.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this.downloader != null)
                {
                    this.downloader.CancelSync();
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
