using Echo.Messages.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Echo.Messages.Config
{
    /// <summary>
    /// A display wall with its grid size, bezel spacing, device cells and current window layout.
    /// Devices is read by the audio conversions above.
    /// </summary>
    public class DisplayArrayConfigurationObject
    {

        #region Versioning Params

        /// <summary>
        /// Format Version of this file
        /// </summary>
        public int FileVersion { get; set; }

        #endregion

        #region Display Wall Params

        public Guid ID { get; set; }

        [SystemTag]
        public string Name { get; set; }

        /// <summary>
        /// The shown code does not check that device rows and columns fall within Rows and Columns.
        /// </summary>
        public int Rows { get; set; }
        public int Columns { get; set; }

        public int BezelTopSpacing { get; set; }
        public int BezelBottomSpacing { get; set; }
        public int BezelLeftSpacing { get; set; }
        public int BezelRightSpacing { get; set; }

        [SystemTag]
        public List<DeviceArrayObject> Devices { get; set; }

        /// <summary>
        /// Environments that this display array will belong to.
        /// </summary>
        public List<string> DirectoryGroups { get; set; }

        /// <summary>
        /// Flag to indicate whether this was a user generated display array, or the source generated it on Discovery (Beacon)
        /// </summary>
        public bool SystemGenerated { get; set; }

        /// <summary>
        /// Current layout of the array containing the position of all windows
        /// </summary>
        public DisplayArrayLayoutObject CurrentLayout { get; set; }

        /// <summary>
        /// This can be null. For a valid value it usually comes from VICHelper.
        /// </summary>
        public VICParameters VICParameter { get; set; }

        #endregion

        public DisplayArrayConfigurationObject(Guid id, string name, int rows, int columns, int bezelTopSpacing,
            int bezelBottomSpacing, int bezelLeftSpacing, int bezelRightSpacing, VICParameters vicParameter, List<DeviceArrayObject> devices,
            List<string> directoryGroups, DisplayArrayLayoutObject currentLayout, bool systemGenerated = false)
        {
            ID = id;
            Name = name;
            Rows = rows;
            Columns = columns;
            BezelTopSpacing = bezelTopSpacing;
            BezelBottomSpacing = bezelBottomSpacing;
            BezelLeftSpacing = bezelLeftSpacing;
            BezelRightSpacing = bezelRightSpacing;
            Devices = devices;
            DirectoryGroups = directoryGroups;
            VICParameter = vicParameter;
            SystemGenerated = systemGenerated;
            CurrentLayout = currentLayout;
            // Every object built here is stamped as version 1, whatever the caller wants.
            FileVersion = 1;

            // Default to a blank layout if not specified
            if (CurrentLayout == null)
            {
                // Runs after CurrentLayout is set, so a null argument never leaves the layout null
                // when this constructor runs.
                CurrentLayout = DisplayArrayLayoutObject.CreateBlankLayout();
            }
        }

        public static DisplayArrayConfigurationObject FromJSONString(string json)
        {
            // Newtonsoft may call the constructor with the JSON values, so a missing layout
            // becomes a blank one. Invalid JSON throws, and null or empty text returns null or
            // throws, as Newtonsoft decides.
            return JsonConvert.DeserializeObject<DisplayArrayConfigurationObject>(json);
        }
    }
}
