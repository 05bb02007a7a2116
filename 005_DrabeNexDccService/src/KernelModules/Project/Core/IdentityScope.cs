/*
 * Makes the current thread act with other Windows credentials for the lifetime of the object. The
 * constructor logs the account on and impersonates it, and Dispose reverts to the process
 * identity. Nothing else reverts it and there is no finalizer, so the work belongs inside a using
 * block. LogonUser and impersonation exist only on Windows: elsewhere the constructor throws
 * PlatformNotSupportedException before any native call, so the caller's catch reports it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DrabeNex.DccService.KernelModules.Project.Core
{
    public class IdentityScope : IDisposable
    {
        const int LOGON32_PROVIDER_DEFAULT = 0;
        /// <summary>
        /// LOGON32_LOGON_NEWCREDENTIALS gives a token whose credentials apply to outbound network
        /// connections, while local access keeps the caller's identity.
        /// </summary>
        const int LOGON32_LOGON_NEWCREDENTIALS = 9;
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(String pszUsername, String pszDomain, String pszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("Advapi32.DLL", SetLastError = true)]
        private static extern bool ImpersonateLoggedOnUser(IntPtr hToken);

        [DllImport("Advapi32.DLL")]
        private static extern bool RevertToSelf();
        private bool disposed;
        public IdentityScope(string sUsername, string sDomain, string sPassword)
        {
            if (!OperatingSystem.IsWindows())
            {
                throw new PlatformNotSupportedException("域账号访问共享目录仅支持Windows主机");
            }

            IntPtr phToken = new IntPtr(0);
            IntPtr hToken = new IntPtr(0);

            try
            {
                //下面的函数是独立从一个账号获取他的  
                if (LogonUser(sUsername, sDomain, sPassword, LOGON32_LOGON_NEWCREDENTIALS, LOGON32_PROVIDER_DEFAULT, ref phToken) == false)
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Exception("LogonUser error;Code=" + error);
                }

                if (ImpersonateLoggedOnUser(phToken) == false)
                {
                    int error = Marshal.GetLastWin32Error();
                    throw new Exception("ImpersonateLoggedOnUser error;Code=" + error);
                }

            }
            finally
            {
                // The logon token is closed whether or not impersonation succeeded. If either call
                // fails, the exception carries the Win32 error code and no scope object is
                // returned to dispose.
                if (phToken != IntPtr.Zero)
                    CloseHandle(phToken);

                if (hToken != IntPtr.Zero)
                    CloseHandle(hToken);
            }

        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes sure repeated Dispose calls revert only once.
            if (!this.disposed)
            {
                IdentityScope.RevertToSelf();
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
