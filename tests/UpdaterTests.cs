using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;
using TeldaTia;

namespace VELTARA.Tests
{
    [TestFixture]
    public class UpdaterTests
    {
        /// <summary>
        /// This value lives under LocalMachine, so writing it needs write access to that hive.
        /// </summary>
        private const string RUN_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
        /// <summary>
        /// Subject names searched in the current user's stores.
        /// </summary>
        private const string ROOT_CA = "Co quan chung thuc so chuyen dung Chinh phu (RootCA)";
        private const string SUB_CA = "Co quan chung thuc so Chinh phu";
        private static readonly string VersionJson = Path.Combine("setup", "PDFSignTool", "version.json");
        /// <summary>
        /// Set by Check and disposed at teardown.
        /// </summary>
        private frmMain form;
        /// <summary>
        /// NUnit shares one fixture instance across tests, so this stack is emptied by each
        /// teardown.
        /// </summary>
        private readonly UserState userState = new UserState();

        [SetUp]
        public void InstallTool()
        {
            userState.Key(Registry.LocalMachine, RUN_KEY);
            userState.Key(Registry.CurrentUser, VELTARA.Configuration.Configuration.KEY);
            // Saved first, then deleted, so each test starts with no proxy settings unless it
            // writes them.
            Registry.CurrentUser.DeleteSubKeyTree(VELTARA.Configuration.Configuration.KEY, false);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RUN_KEY))
            {
                // Removing this value is what produces the missing-version case in
                // CheckWithoutInstalledToolShowsError.
                key.SetValue("VELTARASignPDFTool", Path.Combine(TestContext.CurrentContext.TestDirectory, "VELTARA.SignPDFTool.exe"));
            }
            Publish("9.1.0.0");
        }

        [TearDown]
        public void Close()
        {
            if (form != null)
            {
                form.Dispose();
            }
            FileDownloader.CustomProxy = null;
            userState.Restore();
        }

        private static void Publish(string version)
        {
            Directory.CreateDirectory(Path.Combine(Stubs.Www, "setup", "PDFSignTool"));
            File.WriteAllText(Path.Combine(Stubs.Www, VersionJson),
                "{\"Version\":\"" + version + "\",\"UpdateUrls\":[\"http://update-host.example/setup/PDFSignTool/setup.msi\"]}");
            // The installer file holds only the text "installer". The update test expects the
            // download to end with the error title.
            File.WriteAllText(Path.Combine(Stubs.Www, "setup", "PDFSignTool", "setup.msi"), "installer");
        }

        /// <summary>
        /// Starts the updater as Program does, with an empty folder as the tool's, and waits until its check has ended.
        /// </summary>
        private void Check()
        {
            form = Program.CreateMainForm(new string[] { Path.Combine(Stubs.Www, "empty") });
            // bw is the name of the form's private BackgroundWorker field.
            Stubs.UntilIdle(form, "bw");
        }

        private string Title { get { return Stubs.Control<Label>(form, "lbTitle").Text; } }
        private string Details { get { return Stubs.Control<Label>(form, "lbDetails").Text; } }

        [Test]
        public void CheckOffersNewerVersion()
        {
            Check();
            Assert.AreEqual("Đã có cập nhật mới.", Title);
            Assert.IsTrue(Stubs.Control<Button>(form, "btnUpdate").Visible);
        }

        [Test]
        public void CheckWithSameVersionIsUpToDate()
        {
            // Publishing the version the form already reports hides the update button.
            Publish("1.0.0.0");
            Check();
            Assert.AreEqual("Bạn đang sử dụng phiên bản mới nhất.", Title);
            Assert.AreEqual("Phiên bản hiện tại 1.0.0.0", Details);
            Assert.IsFalse(Stubs.Control<Button>(form, "btnUpdate").Visible);
        }

        [Test]
        public void CheckWithoutInstalledToolShowsError()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RUN_KEY))
            {
                // The false argument means no exception is thrown if the value is already gone.
                key.DeleteValue("VELTARASignPDFTool", false);
            }
            Check();
            Assert.AreEqual("Không tìm thấy thông tin phiên bản hiện tại.", Details);
        }

        [Test]
        public void UpdateDownloadsInstallerAddsCAsAndStopsAtWinVerifyTrust()
        {
            Check();
            // Both CAs are saved and removed first, so the asserts below can only pass if the
            // update adds them again.
            userState.Certificates(StoreName.Root, X509FindType.FindBySubjectName, ROOT_CA);
            userState.Certificates(StoreName.CertificateAuthority, X509FindType.FindBySubjectName, SUB_CA);
            Stubs.Control<Button>(form, "btnUpdate").PerformClick();
            Stubs.UntilIdle(form, "bw");
            Assert.AreEqual("Lỗi tải bộ cài đặt cập nhật.", Title);
            // The proxy's output thread may still be appending, so the log is read under its lock.
            lock (Stubs.ProxyLog)
            {
                // Lines have the form method, URL, status, as written by the proxy script.
                CollectionAssert.Contains(Stubs.ProxyLog, "GET http://update-host.example/setup/PDFSignTool/setup.msi 200");
            }
            Assert.IsTrue(InStore(StoreName.Root, ROOT_CA));
            Assert.IsTrue(InStore(StoreName.CertificateAuthority, SUB_CA));
        }

        [Test]
        public void VersionLeadingOutOfTheUpdateFolderIsRefusedAndNothingOutsideIsDeleted()
        {
            string outside = "veltara-outside-" + System.Diagnostics.Process.GetCurrentProcess().Id;
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), outside);
            userState.Folder(folder);
            File.WriteAllText(Path.Combine(folder, "keep.txt"), "keep");
            // The version contains ../ and so points at the folder created above, next to where it
            // would otherwise be joined.
            Publish("9.0.0.0/../" + outside);
            Check();
            Stubs.Control<Button>(form, "btnUpdate").PerformClick();
            Stubs.UntilIdle(form, "bw");
            Assert.AreEqual("Lỗi tải bộ cài đặt cập nhật.", Title);
            Assert.AreEqual("Không tìm thấy thông tin phiên bản cập nhật.", Details);
            // Proves the folder outside was not deleted during the refused update.
            FileAssert.Exists(Path.Combine(folder, "keep.txt"));
        }

        private static bool InStore(StoreName name, string subject)
        {
            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                // The false argument matches certificates whether or not they chain to a trusted
                // root.
                return store.Certificates.Find(X509FindType.FindBySubjectName, subject, false).Count > 0;
            }
            finally
            {
                store.Close();
            }
        }

        [Test]
        public void ConfiguredProxyWithCredentialsCarriesDownloads()
        {
            int port = Stubs.FreePort();
            List<string> log = new List<string>();
            // A second proxy that needs the user:secret credentials, with its own log.
            Stubs.Serve("python3", Stubs.Q(Path.Combine(Stubs.Repo, "stubs/update_server.py")) + " " + port + " " + Stubs.Q(Stubs.Www) + " --auth user:secret", port, log);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(VELTARA.Configuration.Configuration.KEY))
            {
                key.SetValue("UsedProxy", 1);
                key.SetValue("PxAddress", "127.0.0.1");
                key.SetValue("PxPort", port);
                key.SetValue("UsePxAuth", 1);
                key.SetValue("PxUsername", "user");
                key.SetValue("PxPassword", "secret");
            }
            IWebProxy defaultProxy = WebRequest.DefaultWebProxy;
            // Nothing listens on this port, so reaching the version file proves that the
            // configured proxy was used. The finally block puts the shared default back even if
            // Check fails.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Stubs.FreePort());
            try
            {
                Check();
            }
            finally
            {
                WebRequest.DefaultWebProxy = defaultProxy;
            }
            Assert.AreEqual("Đã có cập nhật mới.", Title);
            lock (log)
            {
                // The request is found in this proxy's log, not in Stubs.ProxyLog.
                CollectionAssert.Contains(log, "GET http://update-host.example/setup/PDFSignTool/version.json 200");
            }
        }

        [Test]
        public void VersionCompareGoesPartByPartAsNumbers()
        {
            // The parts are compared as numbers: 10 > 9, although the text "1.10" sorts before
            // "1.9".
            Assert.Greater(VersionTools.Compare("1.10.0", "1.9.9"), 0);
            // The third part decides: 0 < 1, so the four-part version is smaller.
            Assert.Less(VersionTools.Compare("1.0.0.1", "1.0.1"), 0);
            // Parts that are missing compare as zero.
            Assert.AreEqual(0, VersionTools.Compare("1.0", "1.0.0.0"));
        }

        [Test]
        public void DownloaderFallsThroughToTheNextUrlAndThrowsWhenAllFail()
        {
            string folder = Path.Combine(Stubs.Www, "downloads");
            Directory.CreateDirectory(folder);
            // The first URL starts with an invisible U+200E left-to-right mark. The second answers
            // 404, and the third is valid.
            FileDownloader downloader = new FileDownloader(new List<string>
            {
                "\u200Ehttp://update-host.example/setup/PDFSignTool/version.json",
                "http://update-host.example/missing/version.json",
                "http://update-host.example/setup/PDFSignTool/version.json"
            }, folder);
            downloader.DownloadSync();
            // The file name is taken from the URL, so it is saved as version.json in the given
            // folder.
            Assert.AreEqual(Path.Combine(folder, "version.json"), downloader.DownloadingTo);
            FileAssert.AreEqual(Path.Combine(Stubs.Www, VersionJson), downloader.DownloadingTo);

            FileDownloader failing = new FileDownloader(new List<string> { "http://update-host.example/missing/a.json" }, folder);
            // With its only URL missing, DownloadSync throws a WebException.
            Assert.Throws<WebException>(() => failing.DownloadSync());
        }
    }
}
