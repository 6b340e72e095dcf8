/*
 * Upgrades the saved layout configuration from file version 1 to version 2, using the display
 * array file to fill in positions. ConvertConfigFiles is the logged entry point. It calls
 * ConvertLayoutFileToCurrent, which loads both JSON files as dynamic Newtonsoft tokens through
 * GetJsonObect. Each version-1 layout entry is then matched to its display array entry by ID and
 * rewritten by ConvertLayout_1_to_2. The JSON is written back only if at least one entry was
 * upgraded.
 */
using Echo.Tracing;
using Echo.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Echo.ConfigurationFile
{
    public class FileConversion
    {
        /// <summary>
        /// Any exception from the conversion is logged here and turned into false, so callers see a
        /// missing file and a failure the same way.
        /// </summary>
        public static bool ConvertConfigFiles(ITracer _logger)
        {
            try
            {
                return ConvertLayoutFileToCurrent();
            }
            catch (Exception ex)
            {
                _logger.Error(AppDomain.CurrentDomain.FriendlyName, "ConvertConfigFiles", ex);
                return false;
            }
        }
        public static object GetJsonObect(string filePath)
        {
            try
            {
                // A missing file yields null rather than an exception, and
                // ConvertLayoutFileToCurrent treats that as "nothing to convert".
                if (File.Exists(filePath))
                {
                    // With no target type, DeserializeObject returns a JToken tree (JArray or
                    // JObject), which the callers then walk with dynamic member access.
                    return (JsonConvert.DeserializeObject(System.IO.File.ReadAllText(filePath, FileHandle.GetEncoding(filePath, Encoding.Unicode))));
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static object GetLayout()
        {
            try
            {
                return GetJsonObect(WelrolorPath.LayoutFilePath);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static object GetDisplayArray()
        {
            try
            {
                return GetJsonObect(WelrolorPath.DisplayArrayFilePath);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static bool ConvertLayoutFileToCurrent()
        {
            try
            {
                // Both files must exist; if either is absent the method returns false before
                // anything is changed.
                dynamic layoutObj = GetLayout();

                if (layoutObj == null)
                    return false;

                dynamic displayArrayObj = GetDisplayArray();

                if (displayArrayObj == null)
                    return false;

                bool needConversion = false;
                foreach (dynamic dev in layoutObj)
                {
                    // Only entries at version 1 are touched. The version is bumped to 2 even when
                    // the entry has no configurations or no matching display array entry, so it
                    // will not be revisited.
                    if (dev.FileVersion == 1)
                    {
                        needConversion = true;
                        dev.FileVersion = 2;

                        if (dev.AudioConfigurations.Count > 0 || dev.StreamConfigurations.Count > 0)
                        {
                            object origDevObj = null;

                            // The first display array entry whose ID equals the layout entry's
                            // OriginalDisplayArrayID is used; with no match, the configurations
                            // are left as they were.
                            foreach (dynamic origDev in displayArrayObj)
                            {
                                if (origDev.ID == dev.OriginalDisplayArrayID)
                                {
                                    origDevObj = origDev;
                                    break;
                                }
                            }

                            if (origDevObj != null)
                            {
                                ConvertLayout_1_to_2(dev, origDevObj);
                            }
                        }
                    }
                }

                // The whole layout array is reserialized, including entries that were already at
                // version 2, but only when some entry changed.
                if (needConversion)
                {
                    string layoutJson = JsonConvert.SerializeObject(layoutObj);
                    FileHandle.WriteFile(WelrolorPath.ConfigDirectory, "echo.layout.config", layoutJson);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The second argument is a single display array entry, not the whole file, and its Devices
        /// list is searched. Every configuration whose Dest matches a DeviceID gets that device's
        /// Row and Column and loses Dest. Unmatched configurations keep Dest. The method always
        /// returns true unless an exception escapes.
        /// </summary>
        public static bool ConvertLayout_1_to_2(dynamic layoutObj, dynamic displayArrayObj)
        {
            try
            {
                for (int i = 0; i < layoutObj.AudioConfigurations.Count; i++)
                {
                    dynamic devObj = null;

                    foreach (dynamic dev in displayArrayObj.Devices)
                    {
                        if (layoutObj.AudioConfigurations[i].Dest == dev.DeviceID)
                        {
                            devObj = dev;
                            break;
                        }
                    }

                    if (devObj != null)
                    {
                        layoutObj.AudioConfigurations[i].Row = devObj.Row;
                        layoutObj.AudioConfigurations[i].Column = devObj.Column;

                        // Row and Column are set on the original token first, so the copy carries
                        // them. For example, {Dest:"A"} with device {DeviceID:"A",Row:1,Column:2}
                        // becomes {Row:1,Column:2}.
                        JObject destObj = JObject.FromObject(layoutObj.AudioConfigurations[i]);
                        destObj.Remove("Dest");

                        // The Dest-free copy replaces the element in the array, so the change
                        // lands in the tree that ConvertLayoutFileToCurrent serializes.
                        layoutObj.AudioConfigurations[i] = destObj;
                    }
                }

                for (int i = 0; i < layoutObj.StreamConfigurations.Count; i++)
                {
                    dynamic devObj = null;

                    foreach (dynamic dev in displayArrayObj.Devices)
                    {
                        if (layoutObj.StreamConfigurations[i].Dest == dev.DeviceID)
                        {
                            devObj = dev;
                            break;
                        }
                    }

                    if (devObj != null)
                    {
                        layoutObj.StreamConfigurations[i].Row = devObj.Row;
                        layoutObj.StreamConfigurations[i].Column = devObj.Column;

                        JObject destObj = JObject.FromObject(layoutObj.StreamConfigurations[i]);
                        destObj.Remove("Dest");

                        layoutObj.StreamConfigurations[i] = destObj;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
