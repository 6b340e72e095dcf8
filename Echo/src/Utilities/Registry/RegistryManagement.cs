/*
 * Reads and writes two integer settings in the local-machine registry below a fixed base key
 * opened once in the static constructor. GetKey maps the Key enum to a subkey, creating it if
 * absent, and each property getter or setter goes through GetKey on every access.
 */
using Microsoft.Win32;
using System;

namespace Echo.Utilities.Registry
{
    public class RegistryManagement
    {
        #region Registry Path
        private const string WELROLOR_BASE_KEY = @"SOFTWARE\Zenrolio Digital Systems\Welrolor";
        /// <summary>
        /// Opened with read-write access for the whole process lifetime; if it can't be opened or
        /// created, the static constructor throws and every use of this class fails with a
        /// TypeInitializationException.
        /// </summary>
        private static readonly RegistryKey _welrolorBaseKey;
        #endregion

        #region Registry Keys
        private const string APPSTART_KEY = "AppStart";
        private const string UPDATE_KEY = "Update";
        #endregion

        #region Registry Value Names
        private const string APPSTART_BOOTFAILURE = "BootFailure";
        private const string UPDATE_VERSION = "Version";
        #endregion


        public enum Key
        {
            AppStart,
            Update
        }

        static RegistryManagement()
        {
            _welrolorBaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)
                .CreateSubKey(WELROLOR_BASE_KEY, RegistryKeyPermissionCheck.ReadWriteSubTree);
        }

        public static Microsoft.Win32.RegistryKey GetKey(Key key)
        {
            RegistryKey retRegKey = _welrolorBaseKey;
            // A value outside the enum matches no case and returns the base key itself.
            switch (key)
            {
                case Key.AppStart:
                    retRegKey = retRegKey.CreateSubKey(APPSTART_KEY, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    break;
                case Key.Update:
                    retRegKey = retRegKey.CreateSubKey(UPDATE_KEY, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    break;
            }
            return retRegKey;
        }

        public static int BootFailure
        {
            get
            {
                // Reads as 0 when the value is missing; the cast expects a stored integer.
                return (int)GetKey(Key.AppStart).GetValue(APPSTART_BOOTFAILURE, 0);
            }
            set
            {
                GetKey(Key.AppStart).SetValue(APPSTART_BOOTFAILURE, value);
            }
        }

        public static int Version
        {
            get
            {
                // A missing value reads as 1, not 0.
                return (int)GetKey(Key.Update).GetValue(UPDATE_VERSION, 1);
            }
            set
            {
                GetKey(Key.Update).SetValue(UPDATE_VERSION, value);
            }
        }

    }
}
