using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

[assembly: Apartment(ApartmentState.STA)]

namespace VELTARA.Tests
{
    /// <summary>
    /// Starts the stand-ins once for all tests: the update servers' proxy, the TSA, the test CA and its OCSP responder.
    /// </summary>
    [SetUpFixture]
    public class Stubs
    {
        public const string CRL_URL = "http://ca.veltara.example/ca/root.crl";
        public static readonly string Repo = FindRepo();
        public static string Work, Www, CaDir;
        public static readonly List<string> ProxyLog = new List<string>();
        public static int ProxyPort, TsaPort, OcspPort;
        private static readonly List<Process> servers = new List<Process>();

        public static string TsaUrl { get { return "http://127.0.0.1:" + TsaPort + "/"; } }

        [OneTimeSetUp]
        public void Start()
        {
            string work = Work = Path.Combine(Path.GetTempPath(), "veltara-tests-" + Process.GetCurrentProcess().Id);
            Www = Path.Combine(work, "www");
            CaDir = Path.Combine(Www, "ca");
            Directory.CreateDirectory(Www);
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            ProxyPort = FreePort();
            TsaPort = FreePort();
            OcspPort = FreePort();
            RemoveTestCertificates(StoreName.My);
            RemoveTestCertificates(StoreName.Root);
            Run("bash", Q(Path.Combine(Repo, "stubs/ca/make_ca.sh")) + " make " + Q(CaDir) + " " + OcspPort + " " + CRL_URL, true);
            Run("bash", Q(Path.Combine(Repo, "stubs/ca/make_ca.sh")) + " trust " + Q(CaDir), true);
            Run("bash", Q(Path.Combine(Repo, "stubs/ca/make_ca.sh")) + " install " + Q(CaDir) + " signer", true);
            Serve("python3", Q(Path.Combine(Repo, "stubs/update_server.py")) + " " + ProxyPort + " " + Q(Www), ProxyPort, ProxyLog);
            Serve("python3", Q(Path.Combine(Repo, "stubs/tsa/tsa_server.py")) + " " + TsaPort + " " + Q(Path.Combine(work, "tsa")), TsaPort);
            Serve("bash", Q(Path.Combine(Repo, "stubs/ca/make_ca.sh")) + " ocsp " + Q(CaDir) + " " + OcspPort, OcspPort);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ProxyPort) { BypassProxyOnLocal = true };
        }

        [OneTimeTearDown]
        public void Stop()
        {
            foreach (Process server in servers)
            {
                try { server.Kill(); } catch (Exception) { }
            }
            Run("pkill", "-f \"openssl ocsp -index\"", false);
            Remove(StoreName.My, Cert("signer"));
            Remove(StoreName.Root, new X509Certificate2(Path.Combine(CaDir, "root.cer")));
            Directory.Delete(Work, true);
        }

        public static X509Certificate2 Cert(string name)
        {
            return new X509Certificate2(Path.Combine(CaDir, name + ".pfx"), "test", X509KeyStorageFlags.Exportable);
        }

        /// <summary>
        /// Removes what the test CA of an earlier, interrupted run left in the user's store.
        /// </summary>
        private static void RemoveTestCertificates(StoreName name)
        {
            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.RemoveRange(store.Certificates.Find(X509FindType.FindByIssuerName, "VELTARA Test Root CA", false));
            store.Close();
        }

        private static void Remove(StoreName name, X509Certificate2 cert)
        {
            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(cert);
            store.Close();
        }

        public static void Run(string file, string args, bool check)
        {
            using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                if (check && p.ExitCode != 0)
                {
                    throw new Exception(file + " " + args + " exited " + p.ExitCode);
                }
            }
        }

        /// <summary>
        /// Pumps the window messages until the condition holds, or fails after the timeout.
        /// </summary>
        public static void Until(Func<bool> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    Assert.Fail("timed out waiting");
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Control<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        public static string Q(string path)
        {
            return "\"" + path + "\"";
        }

        public static void Serve(string file, string args, int port, List<string> log = null)
        {
            Process server = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = log != null });
            servers.Add(server);
            if (log != null)
            {
                server.OutputDataReceived += (s, e) => { lock (log) { log.Add(e.Data); } };
                server.BeginOutputReadLine();
            }
            Until(() =>
            {
                try { using (new TcpClient("127.0.0.1", port)) { return true; } }
                catch (SocketException) { return false; }
            });
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRepo()
        {
            string dir = TestContext.CurrentContext.TestDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "update_server.py")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
