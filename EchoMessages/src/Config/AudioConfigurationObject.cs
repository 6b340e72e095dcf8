using Echo.Messages.Enums;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Echo.Messages.Config
{
    /// <summary>
    /// A single audio route from a source stream to a destination. Equality and hashing cover all
    /// seven properties.
    /// </summary>
    public class AudioConfigurationObject
    {
        #region Transmit Properties
        /// <summary>
        /// Either a device ID or a multicast address
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Stream type required for the transmit unit
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes SourceType { get; set; }

        /// <summary>
        /// Index to use
        /// </summary>
        public int IndexTX { get; set; }
        #endregion

        #region Receive Properties
        /// <summary>
        /// Destination group of the device if Device ID was specified for Source
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TargetGroups DestinationGroups { get; set; }

        /// <summary>
        /// Either a device ID or a multicast address
        /// </summary>
        public string Dest { get; set; }

        /// <summary>
        /// Stream type required for the receive unit
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes DestType { get; set; }

        /// <summary>
        /// Index to use
        /// </summary>
        public int IndexRX { get; set; }
        #endregion

        public AudioConfigurationObject(string source, StreamTypes sourceType, int indexTX,
            TargetGroups destinationGroups, string dest, StreamTypes destType, int indexRX)
        {
            Source = source;            
            SourceType = sourceType;
            IndexTX = indexTX;
            DestinationGroups = destinationGroups;
            Dest = dest;
            DestType = destType;
            IndexRX = indexRX;
        }

        public override int GetHashCode()
        {
            // The hash uses the same seven fields as Equals, so equal objects always give equal
            // hashes. Any field added to one must be added to the other.
            return Tuple.Create(
                Source,
                SourceType,
                IndexTX,
                Dest,
                IndexRX,
                DestinationGroups,
                DestType).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            AudioConfigurationObject m = obj as AudioConfigurationObject;

            if (m == null)
            {
                return false;
            }

            return Equals(m);
        }

        /// <summary>
        /// Determines if this object equals another audio configuration object.
        /// This will compare all the fields in both audio configuration objects.
        /// If they are the same, it will return true. Otherwise it will return false.
        /// </summary>
        public bool Equals(AudioConfigurationObject other)
        {
            if (other == null)
            {
                return false;
            }

            // Device IDs are compared case-sensitively here, although ConvertToDisplayArray
            // matches them case-insensitively.
            if (this.Dest != other.Dest)
            {
                return false;
            }

            if (this.IndexRX != other.IndexRX)
            {
                return false;
            }

            if (this.IndexTX != other.IndexTX)
            {
                return false;
            }

            if (this.Source != other.Source)
            {
                return false;
            }

            if (this.SourceType != other.SourceType)
            {
                return false;
            }

            if (this.DestinationGroups != other.DestinationGroups)
            {
                return false;
            }

            if (this.DestType != other.DestType)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts this audio configuration object to the equivalent one for display arrays. To do so, we need
        /// a display array configuration object that this audio configuration matches. 
        /// 
        /// We will find the corresponding display array destination with the device ID and
        /// replace it by the display array row and column.
        /// </summary>
        public AudioConfigurationObjectForDisplayArray ConvertToDisplayArray(DisplayArrayConfigurationObject displayArray)
        {
            if(displayArray != null)
            {
                // Dest must be non-null, and so must Devices and every DeviceID, or this throws.
                // The first device that matches ignoring case is used.
                var foundDevice = displayArray.Devices.FirstOrDefault(x => x.DeviceID.ToLower() == Dest.ToLower());
                if(foundDevice != null)
                {
                    return new AudioConfigurationObjectForDisplayArray(
                        Source, SourceType, IndexTX,
                        DestinationGroups, foundDevice.Row, foundDevice.Column, DestType, IndexRX);
                }
            }

            // Null when there is no wall or no device has this Dest.
            return null;
        }
    }

    /// <summary>
    /// The same route, but the destination is given as a wall cell (Row, Column) instead of a
    /// device ID.
    /// </summary>
    public class AudioConfigurationObjectForDisplayArray
    {
        #region Transmit Properties
        /// <summary>
        /// Either a device ID or a multicast address
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Stream type required for the transmit unit
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes SourceType { get; set; }

        /// <summary>
        /// Index to use
        /// </summary>
        public int IndexTX { get; set; }
        #endregion

        #region Receive Properties
        /// <summary>
        /// Destination group of the device if Device ID was specified for Source
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TargetGroups DestinationGroups { get; set; }

        /// <summary>
        /// Row of the stream
        /// </summary>
        public int Row;

        /// <summary>
        /// Column of the stream
        /// </summary>
        public int Column;

        /// <summary>
        /// Stream type required for the receive unit
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes DestType { get; set; }

        /// <summary>
        /// Index to use
        /// </summary>
        public int IndexRX { get; set; }
        #endregion

        public AudioConfigurationObjectForDisplayArray(string source, StreamTypes sourceType, int indexTX,
            TargetGroups destinationGroups, int row, int column, StreamTypes destType, int indexRX)
        {
            Source = source;
            SourceType = sourceType;
            IndexTX = indexTX;
            DestinationGroups = destinationGroups;
            Row = row;
            Column = column;
            DestType = destType;
            IndexRX = indexRX;
        }

        public override int GetHashCode()
        {
            // This hash covers the same eight fields that Equals compares.
            return Tuple.Create(
                Source,
                SourceType,
                IndexTX,
                Row,
                Column,
                IndexRX,
                DestinationGroups,
                DestType).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            AudioConfigurationObjectForDisplayArray m = obj as AudioConfigurationObjectForDisplayArray;

            if (m == null)
            {
                return false;
            }

            return Equals(m);
        }

        /// <summary>
        /// Determines if this object equals another audio configuration object.
        /// This will compare all the fields in both audio configuration objects.
        /// If they are the same, it will return true. Otherwise it will return false.
        /// </summary>
        public bool Equals(AudioConfigurationObjectForDisplayArray other)
        {
            if (other == null)
            {
                return false;
            }

            if(this.Row != other.Row)
            {
                return false;
            }

            if(this.Column != other.Column)
            {
                return false;
            }

            if (this.IndexRX != other.IndexRX)
            {
                return false;
            }

            if (this.IndexTX != other.IndexTX)
            {
                return false;
            }

            if (this.Source != other.Source)
            {
                return false;
            }

            if (this.SourceType != other.SourceType)
            {
                return false;
            }

            if (this.DestinationGroups != other.DestinationGroups)
            {
                return false;
            }

            if (this.DestType != other.DestType)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts this audio configuration object for display arrays to a list of audio configuration
        /// objects. To do so, we need a display array configuration object that this audio configuration matches.
        /// 
        /// We will find the corresponding display array destination with the row and column
        /// and replace it by the device ID.
        /// </summary>
        public AudioConfigurationObject ConvertFromDisplayArray(DisplayArrayConfigurationObject displayArray)
        {
            if (displayArray != null && displayArray.Devices != null)
            {
                // If more than one device shares a cell, the first one in the list is used.
                var foundDevice = displayArray.Devices.FirstOrDefault(x => x.Row == Row && x.Column == Column);
                if (foundDevice != null)
                {
                    return new AudioConfigurationObject(
                        Source, SourceType, IndexTX,
                        DestinationGroups, foundDevice.DeviceID.ToLower(), DestType, IndexRX);
                }
            }

            // Null when there is no wall, no device list, or no device at this row and column.
            return null;
        }
    }
}
