/*
 * Recovers a stored password by reading an encrypted string from a fixed path and decrypting it
 * with the processor ID as the key. The processor ID is cached in a file in the application
 * directory after the first WMI query. Helpers.IsCore() picks which decryption routine runs.
 */
using System;
using System.Management;

namespace Echo.Utilities
{
    public class LocalPasswordFile
    {
        private const string _passwordFileName = "echo.data";
        private const string _passwordFilePath = @"C:\echo\";

        public static string GetPassword()
        {
            string password = string.Empty;
            string pathToFile = System.IO.Path.Combine(_passwordFilePath, _passwordFileName);
            // A missing or empty password file yields an empty string rather than an error.
            if (System.IO.File.Exists(pathToFile))
            {
                string compressedAES = System.IO.File.ReadAllText(pathToFile);
                if (!string.IsNullOrEmpty(compressedAES))
                {
                    string passwordKeyCPU = GetCpuSerialNumber_Faster();
                    if (Helpers.IsCore())
                    {
                        password = StringCipher.DecryptBouncyCastle(compressedAES, passwordKeyCPU);
                    }
                    else
                    {
                        password = StringCipher.Decrypt(compressedAES, passwordKeyCPU);
                    }
                }
            }
            return password;
        }

        private static string GenerateToken()
        {
            return Guid.NewGuid().ToString().Replace("-", "");
        }

        private static string GetCpuSerialNumber()
        {
            string cpuSerialNumber = string.Empty;
            // Only the first processor instance is read, since the loop breaks after one. With no
            // instances the result stays empty.
            foreach (ManagementObject processor in new ManagementClass("win32_processor").GetInstances())
            {
                cpuSerialNumber = processor.Properties["processorID"].Value.ToString();
                break;
            }
            return cpuSerialNumber;
        }

        private static string GetCpuSerialNumber_Faster()
        {
            string pathToFile = System.IO.Path.Combine(WelrolorPath.ApplicationDirectory, "echo.data.bin");
            // The WMI query runs only while the cache file is absent. Later calls read the stored
            // value, so deleting that file forces a fresh query.
            if (!System.IO.File.Exists(pathToFile))
            {
                string cpuSerialNumber = GetCpuSerialNumber();
                FileHandle.WriteFile("", pathToFile, cpuSerialNumber);
            }
            return System.IO.File.ReadAllText(pathToFile);
        }
    }
}
