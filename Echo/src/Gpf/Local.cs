/*
 * Stores a random password in a file, encrypted with the CPU's processor ID as key, and reads it
 * back to build a password plus an encrypted auth token. The processor ID is read through WMI once
 * and then kept in a file in the application directory, which later runs read instead.
 * GetGlobalPassword returns an empty password until CreateGlobalPasswordFile has written the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using Echo.Utilities;

namespace Echo.Gpf
{
    public class Local : IGpf, IDisposable
    {
        private const string _passwordFileName = "echo.data";
        private const string _passwordFilePath = "C:\\echo\\";
        private bool disposedValue;

        public static void CreateGlobalPasswordFile()
        {
            if (!Directory.Exists(_passwordFilePath))
            {
                Directory.CreateDirectory(_passwordFilePath);
            }

            // An existing file is kept, so the password only changes if the file is deleted.
            if (!File.Exists(Path.Combine(_passwordFilePath, _passwordFileName)))
            {
                string cpuSerialNumber = GetCpuSerialNumber_Faster();
                string encryptedPassword = StringCipher.Encrypt(GenerateToken(), cpuSerialNumber);
                FileHandle.WriteFile(_passwordFilePath, _passwordFileName, encryptedPassword);
            }
        }

        public ServerGlobalPasswordAndEncryptedAuthToken GetGlobalPassword(ServerOptions serverOptions)
        {
            string password = string.Empty;
            string passwordFile = Path.Combine(_passwordFilePath, _passwordFileName);
            if (File.Exists(passwordFile))
            {
                string encryptedPassword = File.ReadAllText(passwordFile);
                if (!string.IsNullOrEmpty(encryptedPassword))
                {
                    string cpuSerialNumber = GetCpuSerialNumber_Faster();
                    // The decrypt routine is chosen by Helpers.IsCore(): the BouncyCastle one on
                    // .NET Core, the other one otherwise.
                    if (Helpers.IsCore())
                    {
                        password = StringCipher.DecryptBouncyCastle(encryptedPassword, cpuSerialNumber);
                    }
                    else
                    {
                        password = StringCipher.Decrypt(encryptedPassword, cpuSerialNumber);
                    }
                }
            }

            // A token is built even when password stayed empty because the file was missing or
            // empty; it carries the service user's ID claim.
            return new ServerGlobalPasswordAndEncryptedAuthToken
            {
                Password = password,
                EncryptedAuthToken = Echo.JWT.Helpers.CreateEncryptedToken(password, new Dictionary<string, object>
                {
                    { "ID", Echo.DefaultUserConfiguration.Constants.serviceUserGUID }
                })
            };
        }

        /// <summary>
        /// Gives 32 hex characters: a GUID string with its four hyphens removed.
        /// </summary>
        private static string GenerateToken()
        {
            return Guid.NewGuid().ToString().Replace("-", "");
        }

        private static string GetCpuSerialNumber()
        {
            string serialNumber = string.Empty;
            // Only the first processor instance's processorID is used; the loop breaks after it.
            foreach (ManagementObject processor in new ManagementClass("win32_processor").GetInstances())
            {
                serialNumber = processor.Properties["processorID"].Value.ToString();
                break;
            }
            return serialNumber;
        }

        private static string GetCpuSerialNumber_Faster()
        {
            string serialFilePath = Path.Combine(WelrolorPath.ApplicationDirectory, "echo.data.bin");
            // Once the cache file exists its contents are used as the key even if the CPU changes;
            // deleting the file forces a fresh WMI read.
            if (!File.Exists(serialFilePath))
            {
                string serialNumber = GetCpuSerialNumber();
                FileHandle.WriteFile("", serialFilePath, serialNumber);
            }
            return File.ReadAllText(serialFilePath);
        }

        /// <summary>
        /// Nothing is held to release; this only marks the instance disposed so it fits the using
        /// blocks in Helper.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
