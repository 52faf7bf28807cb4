using System;
using System.Security.Principal;
using Microsoft.Win32;

namespace VELTARA.Configuration
{
    /// <summary>
    /// The user's proxy settings, kept in HKCU Software\VELTARA\Configuration.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER. When the key is missing, every setting keeps its default.
        /// </summary>
        public const string KEY = "Software\\VELTARA\\Configuration";

        public Configuration()
        {
            using (XRegistry reg = new XRegistry(Registry.CurrentUser, KEY))
            {
                // An absent value reads as null. Flags then become false, strings stay null and
                // the port becomes 0.
                this.UsedProxy = ToBool(reg.Read("UsedProxy"));
                this.PxAddress = (string)reg.Read("PxAddress");
                this.PxPort = Convert.ToInt32(reg.Read("PxPort") ?? 0);
                this.UsePxAuth = ToBool(reg.Read("UsePxAuth"));
                this.PxUsername = (string)reg.Read("PxUsername");
                this.PxPassword = (string)reg.Read("PxPassword");
            }
        }

        public bool UsedProxy { get; set; }
        public string PxAddress { get; set; }
        public int PxPort { get; set; }
        public bool UsePxAuth { get; set; }
        public string PxUsername { get; set; }
        public string PxPassword { get; set; }

        /// <summary>
        /// A string counts as true only when it is "1" or "true" in any case. A number counts as
        /// true when it is non-zero. Null reads as false.
        /// </summary>
        private static bool ToBool(object value)
        {
            string text = value as string;
            if (text != null)
            {
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return value != null && Convert.ToInt32(value) != 0;
        }
    }

    /// <summary>
    /// Reads the values of one registry key; a missing key reads as empty.
    /// </summary>
    public class XRegistry : IDisposable
    {
        private RegistryKey key;

        public XRegistry(RegistryKey root, string subKey)
        {
            // Opened read-only. The result is null when the subkey does not exist, and both Read
            // and Dispose allow for that.
            this.key = root.OpenSubKey(subKey, false);
        }

        /// <summary>
        /// The value, or null when the key or the value is absent.
        /// </summary>
        public object Read(string name)
        {
            return this.key == null ? null : this.key.GetValue(name);
        }

        public void Dispose()
        {
            if (this.key != null)
            {
                this.key.Close();
                // Cleared so that a second Dispose does nothing.
                this.key = null;
            }
        }
    }

    public static class VistaTools
    {
        /// <summary>
        /// True only when the current token holds the Administrators role. Under UAC a filtered
        /// token reports false.
        /// </summary>
        public static bool IsUserAnAdmin()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
