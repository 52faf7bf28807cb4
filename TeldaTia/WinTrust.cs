using System;
using System.Runtime.InteropServices;

namespace TeldaTia
{
    /// <summary>
    /// HRESULTs returned by WinVerifyTrust. Unlisted values can still come back, and they are never
    /// Success.
    /// </summary>
    public enum WinVerifyTrustResult : uint
    {
        Success = 0,
        ProviderUnknown = 0x800b0001,
        ActionUnknown = 0x800b0002,
        SubjectFormUnknown = 0x800b0003,
        SubjectNotTrusted = 0x800b0004,
        FileNotSigned = 0x800b0100,
        SubjectExplicitlyDistrusted = 0x800b0111,
        SignatureOrFileCorrupt = 0x80096010,
        SubjectCertExpired = 0x800b0101,
        SubjectCertificateRevoked = 0x800b010c,
        UntrustedRoot = 0x800b0109
    }

    /// <summary>
    /// Windows' Authenticode check of a file, through wintrust.dll.
    /// </summary>
    public static class WinTrust
    {
        /// <summary>
        /// The Authenticode policy provider for signed files.
        /// </summary>
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
        /// <summary>
        /// Passed as hwnd, meaning there is no interactive user. Together with UIChoice this keeps
        /// any dialog from showing.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustFileInfo
        {
            /// <summary>
            /// Field order and sizes must match WINTRUST_FILE_INFO. The size lets the API tell
            /// structure versions apart.
            /// </summary>
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
            public IntPtr FilePath;
            public IntPtr File = IntPtr.Zero;
            public IntPtr KnownSubject = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential)]
        private class WinTrustData
        {
            /// <summary>
            /// Must match the WINTRUST_DATA layout. Declaring it as a class makes it pass by
            /// pointer.
            /// </summary>
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
            public IntPtr PolicyCallbackData = IntPtr.Zero;
            public IntPtr SIPClientData = IntPtr.Zero;
            public uint UIChoice = 2;          // WTD_UI_NONE
            /// <summary>
            /// No revocation lookup is made, so the check needs no network access.
            /// </summary>
            public uint RevocationChecks = 0;  // WTD_REVOKE_NONE
            public uint UnionChoice = 1;       // WTD_CHOICE_FILE
            public IntPtr FileInfoPtr;
            /// <summary>
            /// No state is kept, so no closing call to WinVerifyTrust is needed.
            /// </summary>
            public uint StateAction = 0;       // WTD_STATEACTION_IGNORE
            public IntPtr StateData = IntPtr.Zero;
            public IntPtr URLReference = IntPtr.Zero;
            public uint ProvFlags = 0x00000010; // WTD_SAFER_FLAG
            public uint UIContext = 0;
        }

        [DllImport("wintrust.dll", ExactSpelling = true, SetLastError = false, CharSet = CharSet.Unicode)]
        private static extern WinVerifyTrustResult WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, [In] WinTrustData pWVTData);

        public static WinVerifyTrustResult WinVerifyTrust(string fileName)
        {
            WinTrustFileInfo fileInfo = new WinTrustFileInfo();
            // Copied to unmanaged memory because the structure holds a raw pointer, not a string.
            // It is freed in the finally block.
            fileInfo.FilePath = Marshal.StringToCoTaskMemAuto(fileName);
            // A separate unmanaged copy, because WinTrustData refers to it only by pointer.
            IntPtr fileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                // false because the new block holds nothing that needs releasing first.
                Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);
                WinTrustData data = new WinTrustData();
                data.FileInfoPtr = fileInfoPtr;
                // This confirms the signature chain and file hash, not who signed. Callers compare
                // the signer's thumbprint themselves.
                return WinVerifyTrust(INVALID_HANDLE_VALUE, WINTRUST_ACTION_GENERIC_VERIFY_V2, data);
            }
            finally
            {
                // Both blocks are freed whatever the result.
                Marshal.FreeCoTaskMem(fileInfoPtr);
                Marshal.FreeCoTaskMem(fileInfo.FilePath);
            }
        }
    }
}
