/*
 * Describes a device's identity as settable properties filled by one constructor in parameter
 * order: engine, firmware strings, receiver and transmitter flags, vendor and product IDs, and a
 * FirmwareDetails list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;

namespace Echo.Messages
{
    public class DeviceIdentity
    {
        public enum Engines
        {
            BLUERIVER_NT,
            PLETHORA
        }

        /// <summary>
        /// Engine is written as its enum name in JSON, for example "PLETHORA" rather than 1.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Engines Engine { get; set; }
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// IsReceiver and IsTransmitter are independent; nothing here stops both or neither being
        /// true, and the access-control wrappers check them in their constructors.
        /// </summary>
        public bool IsReceiver { get; set; }
        public bool IsTransmitter { get; set; }
        public string VendorID { get; set; }
        public string ProductID { get; set; }
        public string FirmwareComment { get; set; }
        public string FirmwareRC { get; set; }
        public List<FirmwareDetails> FirmwareDetails { get; set; }

        /// <summary>
        /// Arguments are assigned without null checks, and firmware_details is stored as the same
        /// list reference the caller passed.
        /// </summary>
        public DeviceIdentity(Engines engine,
            string firmware_version,
            bool is_receiver,
            bool is_transmitter,
            string vendor_id,
            string product_id,
            string firmware_comment,
            string firmware_rc,
            List<FirmwareDetails> firmware_details)
        {
            Engine = engine;
            FirmwareVersion = firmware_version;
            IsReceiver = is_receiver;
            IsTransmitter = is_transmitter;
            VendorID = vendor_id;
            ProductID = product_id;
            FirmwareComment = firmware_comment;
            FirmwareRC = firmware_rc;
            FirmwareDetails = firmware_details;
        }
    }
}
