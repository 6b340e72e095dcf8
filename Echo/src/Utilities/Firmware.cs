/*
 * Finds firmware images by version and device type. Versions are subfolders of
 * WelrolorPath.FirmwareDirectory, CopyVersion stages a version's files into
 * WelrolorPath.BlueriverUpdateDirectory, and GetFirmwareFile picks the single staged file for a
 * device type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Echo.Utilities
{
    public class Firmware
    {
        public class FirmwareException : Exception
        {
            public FirmwareException(string message) : base(message)
            {
            }

            public FirmwareException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }
        public enum DeviceType
        {
            /// <summary>
            /// GetFirmwareFile searches file paths for the ToString form of these members, "RX" and
            /// "TX".
            /// </summary>
            RX = 1,
            TX = 2,
        }
        /// <summary>
        /// A file already present in the update folder under the same name is left as it is, not
        /// overwritten.
        /// </summary>
        public static void CopyVersion(string version)
        {
            if (!Directory.Exists(WelrolorPath.BlueriverUpdateDirectory))
            {
                Directory.CreateDirectory(WelrolorPath.BlueriverUpdateDirectory);
            }
            foreach (var formFile in Directory.EnumerateFiles(Path.Combine(WelrolorPath.FirmwareDirectory, version)))
            {
                var fileInfo = new FileInfo(formFile);
                var filePath = Path.Combine(WelrolorPath.BlueriverUpdateDirectory, fileInfo.Name);
                if (!File.Exists(filePath))
                {
                    File.Copy(formFile, filePath);
                }
            }
        }

        public static string GetFirmwareFile(string version, DeviceType deviceType)
        {
            // Matching is by substring anywhere in the full path, so version "1.2" also matches a
            // file containing "1.2.3"; exactly one match is required, otherwise FirmwareException
            // is thrown.
            var firmwareFiles = Directory.EnumerateFiles(WelrolorPath.BlueriverUpdateDirectory).ToList().Where(f => f.Contains(version)).ToList().Where(ff => ff.Contains(deviceType.ToString())).ToList();
            if (firmwareFiles.Count == 0)
            {
                throw new FirmwareException($"No firmware found matching version {version} for device type {deviceType}");
            }
            if (firmwareFiles.Count > 1)
            {
                throw new FirmwareException($"More than one firmware found matching version {version} for device type {deviceType}");
            }
            // Returns only the file name, relative to the update folder.
            return new FileInfo(firmwareFiles.First()).Name;
        }

        public static List<string> GetVersions()
        {
            var returnValue = new List<string>();
            foreach (var vPath in Directory.EnumerateDirectories(WelrolorPath.FirmwareDirectory))
            {
                var di = new DirectoryInfo(vPath);
                returnValue.Add(di.Name);
            }
            return returnValue;
        }
    }
}
