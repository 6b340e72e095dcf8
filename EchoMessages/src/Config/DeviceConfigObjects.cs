using Echo.Messages.Enums;
using System;
using Newtonsoft.Json;
using System.Linq;
using Echo.Messages.Config;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Config
{
    /// <summary>
    /// One stream route keyed by device ID: source stream at a TX index to a destination device at
    /// an RX index.
    /// </summary>
    public class StreamConfigurationObject
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamDirection StreamDirection; // key

        /// <summary>
        /// The stream source type - by the time this is being used, it should be readily available as an actual stream.
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes SourceType { get; set; }

        /// <summary>
        /// This is a descriptor - required because the layout item starts understanding what the stream is in its destination, where the cell indexes are unknown.
        /// </summary>
        public string Source { get; set; } // maybe not required - but really good to have because of the IP thing and NONAME

        public int IndexTX { get; set; } // key - the TX index where it comes from
        public string Dest { get; set; } // device or layout item (the layout TBD)
        public int IndexRX { get; set; } // key - the RX index where it goes to

        /// <summary>
        /// This is the DeviceID to which command may be issue
        /// </summary>
        public string DestIP { get; set; } // maybe not required, what is this? we can put 'n/a', we don't parse it so... not needed - I wouldn't break all that for that in particular

        /// <summary>
        /// Constructor stores every field as given; no validation or case normalization.
        /// </summary>
        public StreamConfigurationObject(StreamDirection streamDirection, string source, StreamTypes sourceType, int indexTX, string dest, int indexRX, string destIP)
        {
            StreamDirection = streamDirection;
            Source = source;
            SourceType = sourceType;
            IndexTX = indexTX;
            Dest = dest;
            IndexRX = indexRX;
            DestIP = destIP;
        }

        // https://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode
        public override int GetHashCode()
        {
            // Hashes the same seven fields Equals compares, so equal objects give equal hashes.
            return Tuple.Create(StreamDirection, Source, SourceType, IndexTX, Dest, IndexRX, DestIP).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            StreamConfigurationObject objAsStreamConfigurationObject = obj as StreamConfigurationObject;
            if (objAsStreamConfigurationObject == null)
                return false;
            else
                return Equals(objAsStreamConfigurationObject);
        }
        public bool Equals(StreamConfigurationObject other)
        {
            if (other == null)
                return false;

            // String comparisons here are ordinal and case-sensitive, while ConvertToDisplayArray
            // matches Dest ignoring case.
            if (this.Dest != other.Dest)
                return false;

            if (this.DestIP != other.DestIP)
                return false;

            if (this.StreamDirection != other.StreamDirection)
                return false;

            if (this.IndexRX != other.IndexRX)
                return false;

            if (this.IndexTX != other.IndexTX)
                return false;

            if (this.Source != other.Source)
                return false;

            if (this.SourceType != other.SourceType)
                return false;

            return true;
        }



        /// <summary>
        /// Converts a StreamConfigurationObject in Device spec (with device IDs) to Display Array spec (with Rows / Columns)
        /// </summary>
        /// <param name="displayArray"></param>
        /// <returns></returns>
        public StreamConfigurationObjectForDisplayArray ConvertToDisplayArray(DisplayArrayConfigurationObject displayArray)
        {
            if (displayArray != null)
            {
                // Device match on Dest is case-insensitive via ToLower; a null Devices list, null
                // DeviceID or null Dest throws here.
                DeviceArrayObject deviceArrayObject = displayArray.Devices.FirstOrDefault(x => x.DeviceID.ToLower() == this.Dest.ToLower());
                if (deviceArrayObject != null)
                {
                    return new StreamConfigurationObjectForDisplayArray(this.StreamDirection, this.Source, this.SourceType, this.IndexTX, deviceArrayObject.Row, deviceArrayObject.Column, this.IndexRX, this.DestIP);
                }
            }
            // Null when there is no display array or no device with that ID.
            return null;
        }
    }

    /// <summary>
    /// The same stream route as StreamConfigurationObject, but with the destination named by row
    /// and column in the display array instead of a device ID.
    /// </summary>
    public class StreamConfigurationObjectForDisplayArray
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamDirection StreamDirection; // key
        public int Row;
        public int Column; // those two values

        /// <summary>
        /// The stream source type - by the time this is being used, it should be readily available as an actual stream.
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes SourceType { get; set; }

        /// <summary>
        /// This is a descriptor - required because the layout item starts understanding what the stream is in its destination, where the cell indexes are unknown.
        /// </summary>
        public string Source { get; set; }

        public int IndexTX { get; set; } // key - the TX index where it comes from
        public int IndexRX { get; set; } // key - the RX index where it goes to
        public string DestIP { get; set; } // maybe not required, what is this? we can put 'n/a', we don't parse it so... not needed, we require it to be stored here - I wouldn't break all that for that in particular

        public StreamConfigurationObjectForDisplayArray(StreamDirection streamDirection, string source, StreamTypes sourceType, int indexTX, int row, int column, int indexRX, string destIP)
        {
            StreamDirection = streamDirection;
            Source = source;
            SourceType = sourceType;
            IndexTX = indexTX;
            Row = row;     // no equivalent in the DeviceArrayObject version of this class
            Column = column;      // no equivalent in the DeviceArrayObject version of this class
            IndexRX = indexRX;
            DestIP = destIP;
        }

        // https://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode
        public override int GetHashCode()
        {
            // Covers exactly the eight fields Equals compares.
            return Tuple.Create(StreamDirection, Source, SourceType, IndexTX, Row, Column, IndexRX, DestIP).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            StreamConfigurationObjectForDisplayArray objAsStreamConfigurationObject = obj as StreamConfigurationObjectForDisplayArray;
            if (objAsStreamConfigurationObject == null)
                return false;
            else
                return Equals(objAsStreamConfigurationObject);
        }
        public bool Equals(StreamConfigurationObjectForDisplayArray other)
        {
            if (other == null)
                return false;

            if (this.Row != other.Row)
                return false;

            if (this.Column != other.Column)
                return false;

            if (this.DestIP != other.DestIP)
                return false;

            if (this.StreamDirection != other.StreamDirection)
                return false;

            if (this.IndexRX != other.IndexRX)
                return false;

            if (this.IndexTX != other.IndexTX)
                return false;

            if (this.Source != other.Source)
                return false;

            if (this.SourceType != other.SourceType)
                return false;

            return true;
        }

        
        /// <summary>
        /// Converts a StreamConfigurationObjectForDisplayArray in Display array spec (with Rows / Columns) to the Device Object Array spec (the one based on Device IDs)
        /// </summary>
        /// <param name="displayArray"></param>
        /// <returns></returns>
        public StreamConfigurationObject ConvertFromDisplayArray(DisplayArrayConfigurationObject displayArray)
        {
            if (displayArray != null)
            {
                // The first device at this row and column wins if several share a cell.
                DeviceArrayObject deviceArrayObject = displayArray.Devices.FirstOrDefault(x => x.Row == this.Row && x.Column == this.Column);
                if (deviceArrayObject != null)
                {
                    // The device ID is lowercased on the way back, so a round trip can change its
                    // case.
                    return new StreamConfigurationObject(this.StreamDirection, this.Source, this.SourceType, this.IndexTX, deviceArrayObject.DeviceID.ToLower(), this.IndexRX, this.DestIP);
                }
            }
            // Null when there is no display array or no device at that row and column.
            return null;
        }
    }
}
