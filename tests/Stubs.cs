/*
 * Sets up, once per test run, a work folder under the system temp path, a test certificate
 * authority made by a bash script, and three local servers on free loopback ports: an HTTP proxy
 * whose output lines are collected in ProxyLog, a TSA server, and an OCSP responder run by the
 * same script. Before the CA is installed, certificates issued by the test root are taken out of
 * the user's personal and root stores through a UserState. Teardown kills the servers, then undoes
 * that UserState and deletes the work folder. UserState keeps a stack of undo actions, pushed as
 * each piece of state is saved, so the last saved is restored first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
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
        /// <summary>
        /// Handed to the CA script's make step together with the OCSP port.
        /// </summary>
        public const string CRL_URL = "http://ca.veltara.example/ca/root.crl";
        /// <summary>
        /// Runs in the static initializer, so a repository that cannot be found fails the whole
        /// type before any test starts.
        /// </summary>
        public static readonly string Repo = FindRepo();
        /// <summary>
        /// Set only in Start. CaDir lies under Www, which is the folder handed to the proxy script.
        /// </summary>
        public static string Work, Www, CaDir;
        /// <summary>
        /// Appended from the proxy's output thread, so readers lock on the list itself, as the
        /// tests do.
        /// </summary>
        public static readonly List<string> ProxyLog = new List<string>();
        /// <summary>
        /// Each port was free when probed, but it is released before its server binds to it.
        /// </summary>
        public static int ProxyPort, TsaPort, OcspPort;
        /// <summary>
        /// Includes servers that tests start through Serve, so Stop ends those too.
        /// </summary>
        private static readonly List<Process> servers = new List<Process>();
        private static readonly UserState userState = new UserState();

        public static string TsaUrl { get { return "http://127.0.0.1:" + TsaPort + "/"; } }

        [OneTimeSetUp]
        public void Start()
        {
            // The process id keeps concurrent runs from sharing one folder.
            string work = Work = Path.Combine(Path.GetTempPath(), "veltara-tests-" + Process.GetCurrentProcess().Id);
            Www = Path.Combine(work, "www");
            CaDir = Path.Combine(Www, "ca");
            Directory.CreateDirectory(Www);
            // Creates the desktop folder if it is missing, and removes at teardown only the part
            // that this call created.
            userState.Folder(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            ProxyPort = FreePort();
            TsaPort = FreePort();
            OcspPort = FreePort();
            // Runs before the script installs new certificates. At restore, everything matching is
            // removed and the saved set is added back, which also takes out what the script
            // installed.
            userState.Certificates(StoreName.My, X509FindType.FindByIssuerName, "VELTARA Test Root CA");
            userState.Certificates(StoreName.Root, X509FindType.FindByIssuerName, "VELTARA Test Root CA");
            // With check set, a failing step throws and aborts setup before any server starts.
            Run("bash", Q(Path.Combine(Repo, "stubs/ca/make_ca.sh")) + " make " + Q(CaDir) + " " + OcspPort + " " + CRL_URL, true);
            Run("bash", Q(Path.Combine(Repo, "stubs/ca/make_ca.sh")) + " trust " + Q(CaDir), true);
            Run("bash", Q(Path.Combine(Repo, "stubs/ca/make_ca.sh")) + " install " + Q(CaDir) + " signer", true);
            // Serve returns only once the port accepts connections, so later steps can rely on the
            // proxy being up.
            Serve("python3", Q(Path.Combine(Repo, "stubs/update_server.py")) + " " + ProxyPort + " " + Q(Www), ProxyPort, ProxyLog);
            Serve("python3", Q(Path.Combine(Repo, "stubs/tsa/tsa_server.py")) + " " + TsaPort + " " + Q(Path.Combine(work, "tsa")), TsaPort);
            Serve("bash", Q(Path.Combine(Repo, "stubs/ca/make_ca.sh")) + " ocsp " + Q(CaDir) + " " + OcspPort, OcspPort);
            // BypassProxyOnLocal sends loopback requests, such as those to TsaUrl, directly, while
            // every other host goes through the proxy.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ProxyPort) { BypassProxyOnLocal = true };
        }

        [OneTimeTearDown]
        public void Stop()
        {
            // Takes a snapshot of the servers still running. Killing a parent does not end the
            // children it started.
            foreach (Process server in servers.FindAll(p => !p.HasExited))
            {
                // openssl ocsp -multi waits on SIGTERM until one of its children ends, so its children are ended too.
                Run("bash", "-c \"kill " + server.Id + "; pkill -P " + server.Id + "\"", false);
                // Waits at most five seconds and does not throw if the server is still running.
                server.WaitForExit(5000);
            }
            // Runs after the servers have stopped, so no server is still using the certificates
            // while they are put back.
            userState.Restore();
            Directory.Delete(Work, true);
        }

        public static X509Certificate2 Cert(string name)
        {
            // The .pfx files are written by the CA script; each one opens with the password
            // "test".
            return new X509Certificate2(Path.Combine(CaDir, name + ".pfx"), "test", X509KeyStorageFlags.Exportable);
        }

        public static void Store(StoreName name, Action<X509Store> change)
        {
            // Changes the current user's store, never the machine's.
            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            change(store);
            store.Close();
        }

        public static void Run(string file, string args, bool check)
        {
            // Waits with no timeout. When check is false, the exit code is ignored.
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
            // The deadline uses local wall-clock time.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    Assert.Fail("timed out waiting");
                }
                // BackgroundWorker completion is posted to this thread's message loop, so IsBusy
                // would not turn false without pumping.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Pumps the window messages until the form's background worker, kept in the named field, has ended.
        /// </summary>
        public static void UntilIdle(Form form, string worker)
        {
            // The field must be a private instance field declared on the form's own runtime type.
            // A wrong name makes GetField return null, and the call then throws.
            BackgroundWorker busy = (BackgroundWorker)form.GetType().GetField(worker, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Until(() => !busy.IsBusy);
        }

        public static T Control<T>(Control form, string name) where T : Control
        {
            // Searches nested controls and returns the first match. When nothing matches, the
            // indexer throws.
            return (T)form.Controls.Find(name, true)[0];
        }

        public static string Q(string path)
        {
            // Wraps the text in double quotes without escaping any quotes inside it.
            return "\"" + path + "\"";
        }

        public static void Serve(string file, string args, int port, List<string> log = null)
        {
            // Output is redirected only when a log is given, because otherwise nobody would read
            // it.
            Process server = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = log != null });
            servers.Add(server);
            if (log != null)
            {
                // When the stream ends, e.Data is null, and that null is added to the log as well.
                server.OutputDataReceived += (s, e) => { lock (log) { log.Add(e.Data); } };
                server.BeginOutputReadLine();
            }
            // Fails the calling test if the port does not accept a connection within Until's
            // default 30 seconds.
            Until(() =>
            {
                try { using (new TcpClient("127.0.0.1", port)) { return true; } }
                catch (SocketException) { return false; }
            });
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string FindRepo()
        {
            string dir = TestContext.CurrentContext.TestDirectory;
            // Walks upward from the test directory. If no parent holds the file, GetDirectoryName
            // eventually returns null and Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "stubs", "update_server.py")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }

    /// <summary>
    /// The user's state that tests change, saved first. Restore puts back what was there and
    /// removes what was not, the last saved first.
    /// </summary>
    public class UserState
    {
        /// <summary>
        /// Undo actions, popped in reverse order of saving.
        /// </summary>
        private readonly Stack<Action> restore = new Stack<Action>();

        /// <summary>
        /// Saves the files and removes them, so that a test starts without them.
        /// </summary>
        public void Files(params string[] paths)
        {
            foreach (string path in paths)
            {
                // A null value records that the file was absent, so the undo step deletes whatever
                // the test created there.
                byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : null;
                // Computed before the test can create folders. For example, with C:\a existing,
                // C:\a\b missing and path C:\a\b\c.txt, made is C:\a\b, which the undo step then
                // deletes.
                string made = TopMissing(Path.GetDirectoryName(path), Path.DirectorySeparatorChar, Directory.Exists);
                if (data != null)
                {
                    File.Delete(path);
                }
                restore.Push(() =>
                {
                    if (data != null)
                    {
                        File.WriteAllBytes(path, data);
                    }
                    else if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    RemoveFolder(made);
                });
            }
        }

        /// <summary>
        /// Makes the folder where it is missing.
        /// </summary>
        public void Folder(string path)
        {
            string made = TopMissing(path, Path.DirectorySeparatorChar, Directory.Exists);
            Directory.CreateDirectory(path);
            restore.Push(() => RemoveFolder(made));
        }

        /// <summary>
        /// Saves the values of a registry key.
        /// </summary>
        public void Key(RegistryKey root, string path)
        {
            // A key counts as existing when OpenSubKey returns a key.
            string made = TopMissing(path, '\\', p => { using (RegistryKey key = root.OpenSubKey(p)) { return key != null; } });
            List<Action<RegistryKey>> values = new List<Action<RegistryKey>>();
            using (RegistryKey key = root.OpenSubKey(path))
            {
                foreach (string name in key == null ? new string[0] : key.GetValueNames())
                {
                    // Keeps %NAME% references unexpanded, so expandable strings are written back
                    // as they were stored.
                    object value = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                    RegistryValueKind kind = key.GetValueKind(name);
                    values.Add(k => k.SetValue(name, value, kind));
                }
            }
            restore.Push(() =>
            {
                // When the key or one of its parents was missing, the outermost missing key is
                // deleted with everything under it.
                if (made != null)
                {
                    root.DeleteSubKeyTree(made, false);
                    return;
                }
                // Only values are put back. Subkeys created under an existing key are left in
                // place.
                using (RegistryKey key = root.CreateSubKey(path))
                {
                    foreach (string name in key.GetValueNames())
                    {
                        key.DeleteValue(name);
                    }
                    values.ForEach(set => set(key));
                }
            });
        }

        /// <summary>
        /// Saves the certificates found in the user's store and takes them out of it.
        /// </summary>
        public void Certificates(StoreName name, X509FindType type, string value)
        {
            X509Certificate2Collection found = null;
            // Store runs the action at once, so found is set before the undo action is pushed. The
            // validOnly value of false also matches expired or untrusted certificates.
            Stubs.Store(name, s => s.RemoveRange(found = s.Certificates.Find(type, value, false)));
            restore.Push(() => Stubs.Store(name, s =>
            {
                // Removes what matches at restore time, including certificates added since, before
                // adding the saved set.
                s.RemoveRange(s.Certificates.Find(type, value, false));
                s.AddRange(found);
            }));
        }

        public void Restore()
        {
            while (restore.Count > 0)
            {
                restore.Pop()();
            }
        }

        /// <summary>
        /// The outermost of the path and the folders or keys above it that do not exist, or null.
        /// </summary>
        private static string TopMissing(string path, char separator, Func<string, bool> exists)
        {
            string missing = null;
            // Stops at the first path that exists or at the empty string. An existing path returns
            // null.
            while (path.Length > 0 && !exists(path))
            {
                missing = path;
                // When no separator is left, LastIndexOf gives -1, which becomes an empty path.
                // For example, Software\X\Y with only Software existing yields Software\X.
                path = path.Substring(0, Math.Max(0, path.LastIndexOf(separator)));
            }
            return missing;
        }

        private static void RemoveFolder(string path)
        {
            if (path != null && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
    }
}
