/*
 * Converts device messages between objects and wire formats. Request objects become a Base64
 * string of a binary frame, a device-list response becomes JSON, and Base64 replies are decoded
 * back into response objects. The generic Serialize and Deserialize entry points cast to dynamic,
 * so the runtime type of the argument picks one of the typed overloads. Every binary frame opens
 * with the same header, which SeralizeBaseHeader writes and DeseralizeBaseHeader reads. The reader
 * also lowers a running count of unread bytes, and reply decoders use that count to spot a
 * header-only reply and return a default-filled response instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using Echo.Messages.Icron;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Echo.Messages.Enums;
using Echo.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.MessageSerializerDeserializer
{
    public class Icron
    {
        /// <summary>
        /// Casting to dynamic moves overload choice to run time, so a FilterStrategyRequest passed
        /// in as T reaches the FilterStrategyRequest overload even though T is unconstrained here.
        /// </summary>
        public void Serialize<T>(T obj, out string dest)
        {
            Serialize((dynamic)obj, out dest);
        }

        /// <summary>
        /// The new T exists only so that its runtime type selects a Deserialize overload. Each of
        /// the four overloads ignores the contents of the instance passed in and returns a response
        /// of its own, so T needs a parameterless constructor purely for that dispatch.
        /// </summary>
        public void Deserialize<T>(string json, out T dest) where T : new()
        {
            T obj = new T();
            // The dynamic result is converted to T at run time. If no overload accepts the runtime
            // type of obj, the call fails at run time rather than at compile time.
            dest = Deserialize(json, (dynamic)obj);
        }

        #region private overridding serilaizers

        #region BaseHeader
        /// <summary>
        /// Writes the common header in the fixed order magic number, message ID, protocol version,
        /// command, with the command enum narrowed to one byte. Every request serializer calls this
        /// first, so any change to the order or widths here alters every outgoing frame and must be
        /// mirrored in DeseralizeBaseHeader.
        /// </summary>
        private void SeralizeBaseHeader(BaseHeader request, BinaryWriter bw)
        {
            bw.Write(request.MagicNumber);
            bw.Write(request.MessageID);
            bw.Write(request.ProtocolVersion);
            bw.Write((byte)request.Command); // command
        }

        /// <summary>
        /// Reads the header as a 4-byte int, a 4-byte int, a version byte and a command byte, then
        /// subtracts those 10 bytes from remainingBytes. A 10-byte reply therefore leaves 0 and a
        /// 60-byte reply leaves 50. A buffer shorter than 10 bytes makes the reader throw
        /// EndOfStreamException before the subtraction.
        /// </summary>
        public void DeseralizeBaseHeader(BinaryReader br, out BaseHeader bh, ref int remainingBytes)
        {
            // The magic number is consumed only to move the stream past it; BaseHeader is built
            // from the other three fields.
            br.ReadInt32();
            int messageId = br.ReadInt32();
            byte protocolVersion = br.ReadByte();
            Commands command = (Commands)br.ReadByte();
            remainingBytes = remainingBytes - 10;

            bh = new BaseHeader(messageId, protocolVersion, command);
        }
        #endregion

        #region All devices Info response
        /// <summary>
        /// StringEnumConverter makes enum properties appear in the JSON as their names rather than
        /// their numbers, unlike Helper.ToJSON.
        /// </summary>
        public void Serialize(GetAllDevicesInformationResponse o, out string json)
        {
            JsonConverter[] converters = { new StringEnumConverter() };
            json = JsonConvert.SerializeObject(o, converters);
        }
        #endregion

        #region OnlineDeviceInformation

        /// <summary>
        /// This request has no payload, so its frame is the header alone, Base64-encoded.
        /// </summary>
        public void Serialize(DeviceInformationRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // BaseHeader
                    SeralizeBaseHeader(request, bw);
                }
                // ToArray runs after the writer's using block, so everything written has been
                // flushed. Disposing the writer also closes ms, but MemoryStream.ToArray still
                // returns the contents of a closed stream.
                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion

        #region Device Extanded Information
        /// <summary>
        /// The frame is again the header alone, with the same layout as the
        /// DeviceInformationRequest frame.
        /// </summary>
        public void Serialize(DeviceExtendedInformationRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // BaseHeader
                    SeralizeBaseHeader(request, bw);
                }
                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion

        #region ConfigurationInformationRequest

        /// <summary>
        /// A header-only frame as well; nothing follows the command byte.
        /// </summary>
        public void Serialize(ConfigurationInformationRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // BaseHeader
                    SeralizeBaseHeader(request, bw);
                }
                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion

        #region RemoveAllPairingsRequest
        /// <summary>
        /// The frame is the header followed by the raw MAC bytes, as many as MACAddressBytes holds.
        /// No length prefix is written, so only the total frame length shows where the MAC ends.
        /// </summary>
        public void Serialize(RemoveAllPairingsRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // BaseHeader
                    SeralizeBaseHeader(request, bw);

                    // MacAddress
                    bw.Write(request.MACAddressBytes, 0, request.MACAddressBytes.Length);
                }

                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion

        #region ResetDeviceRequest

        /// <summary>
        /// Same header-plus-MAC layout as RemoveAllPairingsRequest.
        /// </summary>
        public void Serialize(ResetDeviceRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // BaseHeader
                    SeralizeBaseHeader(request, bw);

                    // MacAddress
                    bw.Write(request.MACAddressBytes, 0, request.MACAddressBytes.Length);
                }

                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion

        #region FilterStrategyRequest

        /// <summary>
        /// Appends one byte after the header: the numeric value of the FilterStrategy enum cast to
        /// byte.
        /// </summary>
        public void Serialize(FilterStrategyRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;
            byte[] buf;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    SeralizeBaseHeader(request, bw);
                    bw.Write((byte)request.FilterStrategy);
                }

                buf = ms.ToArray();
                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion

        #region UseStaticIPRequest

        public void Serialize(UseStaticIPRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;
            byte[] buf;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // BaseHeader
                    SeralizeBaseHeader(request, bw);

                    // MacAddress
                    bw.Write(request.MACAddressBytes, 0, request.MACAddressBytes.Length);

                    // IP
                    bw.Write(IPAddress.Parse(request.IP).GetAddressBytes());

                    // SubnetMask
                    bw.Write(IPAddress.Parse(request.SubnetMask).GetAddressBytes());

                    // Gateway
                    bw.Write(IPAddress.Parse(request.Gateway).GetAddressBytes());
                }

                buf = ms.ToArray();
                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }
        #endregion

        #region UseDhcpRequest

        /// <summary>
        /// Header plus MAC only; unlike UseStaticIPRequest, no address fields follow.
        /// </summary>
        public void Serialize(UseDhcpRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;
            byte[] buf;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    SeralizeBaseHeader(request, bw);

                    // MacAddress
                    bw.Write(request.MACAddressBytes, 0, request.MACAddressBytes.Length);
                }

                buf = ms.ToArray();
                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion

        #region PairToDeviceRequest

        /// <summary>
        /// Header plus MAC, the same layout as UseDhcpRequest.
        /// </summary>
        public void Serialize(PairToDeviceRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;
            byte[] buf;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    SeralizeBaseHeader(request, bw);

                    // MacAddress
                    bw.Write(request.MACAddressBytes, 0, request.MACAddressBytes.Length);
                }

                buf = ms.ToArray();
                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion

        #region RemoveDevicePairingRequest

        /// <summary>
        /// Header plus MAC, the same layout as PairToDeviceRequest.
        /// </summary>
        public void Serialize(RemoveDevicePairingRequest request, out string base64Buffer)
        {
            base64Buffer = string.Empty;
            byte[] buf;
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    SeralizeBaseHeader(request, bw);

                    // MacAddress
                    bw.Write(request.MACAddressBytes, 0, request.MACAddressBytes.Length);
                }

                buf = ms.ToArray();
                base64Buffer = Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion
        #endregion

        #region private overridding deserializers

        #region ConfigurationInformationResponse
        /// <summary>
        /// Decodes a configuration reply; the response argument is ignored and replaced. Fields are
        /// read strictly in wire order, so inserting or resizing one field shifts every later one.
        /// A reply longer than the header but shorter than the full layout ends in
        /// EndOfStreamException from ReadByte, or in an exception when a short ReadBytes result is
        /// indexed or converted.
        /// </summary>
        public ConfigurationInformationResponse Deserialize(string base64Buffer, ConfigurationInformationResponse response)
        {
            response = null;

            byte[] buf = Convert.FromBase64String(base64Buffer);

            // remainingBytes starts at the decoded length, for example 10 for a header-only reply,
            // which DeseralizeBaseHeader then drops to 0.
            int remainingBytes = buf.Length;

            // The stream reads a second decode of the same Base64 text, so its bytes match buf.
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64Buffer)))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    BaseHeader header;
                    string pairedMAC = string.Empty;

                    // Base header
                    DeseralizeBaseHeader(br, out header, ref remainingBytes);

                    // A reply made of just the header yields a response filled with defaults: MSA
                    // off, VHUB off, filtering at ALLOWALL, DHCP, and empty strings.
                    if (remainingBytes == 0)
                    {
                        //no device configiuration response.
                        return new ConfigurationInformationResponse(header.MagicNumber, header.MessageID, header.ProtocolVersion, header.Command,
                            MSA.DISABLED, VHUB.DISABLED, USBFiltering.ALLOWALL, new List<string>(), string.Empty, string.Empty,
                            string.Empty, string.Empty,string.Empty, string.Empty, 0, string.Empty, string.Empty, string.Empty, NetworkAcquisitionMode.DHCP, string.Empty, string.Empty, string.Empty);
                    }


                    // MSA
                    // VHUB
                    MSA msa = (MSA)br.ReadByte();
                    // Four single-byte fields follow the header in this order: MSA, VHUB, USB
                    // filtering and network acquisition mode. Each byte is cast to its enum
                    // without a range check, so a value with no matching member still becomes an
                    // enum value.
                    VHUB vhub = (VHUB)br.ReadByte();
                    USBFiltering usbFiltering = (USBFiltering)br.ReadByte();
                    NetworkAcquisitionMode nam = (NetworkAcquisitionMode)br.ReadByte();
                    
                    //reserved
                    br.ReadByte();

                    // The 6-byte array is replaced by the result of ReadBytes. The loop formats
                    // each byte as two uppercase hex digits with no separator, so 00 1B 2C 3D 4E
                    // 5F becomes 001B2C3D4E5F.
                    byte[] macString = new byte[6];

                    macString = br.ReadBytes(6);

                    for (int cnt = 0; cnt < 6; cnt++)
                    {
                        pairedMAC += macString[cnt].ToString("X2");
                    }

                    // reserved
                    br.ReadBytes(2);

                    // PairedMAC
                    List<string> pairedMACs = new List<string>();

                    // Exactly seven 6-byte slots are read, 42 bytes in all. Every slot is added
                    // even when it is all zeros (giving 000000000000), so a full reply always
                    // yields seven entries.
                    for (int i = 0; i < 7; i++)
                    {
                        byte[] mac = new byte[6];

                        mac = br.ReadBytes(6);

                        string macStr = string.Empty;
                        for (int cnt = 0; cnt < 6; cnt++)
                        {
                            macStr += mac[cnt].ToString("X2");
                        }

                        pairedMACs.Add(macStr);
                    }
                    // SecurityTimer
                    Int16 securityTimer = BitConverter.ToInt16(br.ReadBytes(NetworkSpecs.BytesInInt16), 0);

                    // IP
                    string ip = new IPAddress(br.ReadBytes(4)).ToString();

                    // SubnetMask
                    string subnetMask = new IPAddress(br.ReadBytes(4)).ToString();

                    // Gateway
                    string gateway = new IPAddress(br.ReadBytes(4)).ToString();
                    // DNS
                    string dns = new IPAddress(br.ReadBytes(4)).ToString();
                    // reserved
                    byte reserved = br.ReadByte();

                    // reserved
                    br.ReadByte();

                    // ScreenResolution
                    Int16 sRes = BitConverter.ToInt16(br.ReadBytes(NetworkSpecs.BytesInInt16), 0); 

                    // ColorDepth
                    Int16 cDepth = BitConverter.ToInt16(br.ReadBytes(NetworkSpecs.BytesInInt16), 0); 
                    
                    // MatchingMode
                    string mMode = System.Text.Encoding.UTF8.GetString(br.ReadBytes(32));
                    // Replace strips every NUL, not only trailing ones, so a 32-byte field holding
                    // ABC followed by 29 zero bytes becomes ABC.
                    mMode = mMode.Replace("\0", "");  //remove trailing null characters.

                    //WhitelistingMatching0
                    string whitelistMatching = System.Text.Encoding.UTF8.GetString(br.ReadBytes(32));
                    whitelistMatching = whitelistMatching.Replace("\0", "");  //remove trailing null characters.

                    //WhiteListMatching1
                    string whitelistMatching1 = System.Text.Encoding.UTF8.GetString(br.ReadBytes(12));
                    // The last text field is only 12 bytes wide, unlike the two 32-byte fields
                    // before it.
                    whitelistMatching1 = whitelistMatching1.Replace("\0", "");  //remove trailing null characters.

                    // response
                    response = new ConfigurationInformationResponse(header.MagicNumber, header.MessageID,header.ProtocolVersion, header.Command,
                        msa, vhub, usbFiltering, pairedMACs, securityTimer.ToString(),
                        pairedMAC, ip, subnetMask, gateway, dns, reserved, sRes.ToString(), cDepth.ToString(), string.Empty, nam, mMode,
                        whitelistMatching, whitelistMatching1);
                }
            }
            // Reached only for a full reply, since the header-only case returned earlier. Of the
            // two reserved bytes after DNS, the first is passed into the response and the second
            // is discarded. The Int16 fields are decoded with BitConverter, which uses the host's
            // byte order, and are handed over as strings.
            return response;
        }
        #endregion

        #region DeviceInformationResponse

        /// <summary>
        /// Deserialize device information response
        /// </summary>
        /// <param name="base64Buffer">Buffer response of device request</param>
        /// <param name="response">Deserialized response</param>
        public DeviceInformationResponse Deserialize(string base64Buffer, DeviceInformationResponse response)
        {
            // The response argument is ignored. A header-only reply yields empty strings, DHCP
            // mode and version 0.
            response = null;

            // Counts remaining bytes from a separate decode of the same Base64 text that the
            // stream below reads.
            int remainingBytes = Convert.FromBase64String(base64Buffer).Length;

            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64Buffer)))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    BaseHeader header;
                    string macAddress = string.Empty;

                    // Base header
                    DeseralizeBaseHeader(br, out header, ref remainingBytes);

                    if (remainingBytes == 0)
                    {
                        //no device info response.
                        return new DeviceInformationResponse(header.MagicNumber, header.MessageID, header.ProtocolVersion,
                             header.Command, string.Empty, string.Empty, NetworkAcquisitionMode.DHCP, 0, string.Empty,
                             string.Empty, string.Empty);
                    }

                    // MacAddress
                    byte[] tempMacAddress = new byte[6];
                    tempMacAddress = br.ReadBytes(MessageSpecs.MacAddress);
                    // The first six bytes read are formatted as two uppercase hex digits each, so
                    // 0A 0B 0C 0D 0E 0F gives 0A0B0C0D0E0F.
                    for (int cnt = 0; cnt < 6; cnt++)
                    {
                        macAddress += tempMacAddress[cnt].ToString("X2");
                    }

                    // IP
                    string ip = new IPAddress(br.ReadBytes(MessageSpecs.IpAddress)).ToString();

					// NAM
                    NetworkAcquisitionMode nam = (NetworkAcquisitionMode)br.ReadByte();
                    
                    // STYLUS Version
                    // HOST Version
                    // Icron Version
                    byte version = br.ReadByte();

                    // to remove the trailing null character 
                    string stylusVersion = System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)); 
                    // The three version strings are fixed 32-byte UTF-8 fields read back to back,
                    // and NULs are removed from each, so a short version padded with zeros comes
                    // back without padding.
                    stylusVersion = stylusVersion.Replace("\0", "");

                    string hostVersion = System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)); 
                    hostVersion = hostVersion.Replace("\0", "");

                    string icronVersion = System.Text.Encoding.UTF8.GetString(br.ReadBytes(32)); 
                    // If the reply is cut off inside these text fields it still decodes, because
                    // ReadBytes returns fewer bytes instead of throwing; the result is a shorter
                    // or empty string.
                    icronVersion = icronVersion.Replace("\0", "");

                    // response
                    response = new DeviceInformationResponse(header.MagicNumber, header.MessageID,header.ProtocolVersion, 
                        header.Command, macAddress, ip, nam, version, stylusVersion, hostVersion, icronVersion);
                }
            }
            // Returned only after a full decode; the header-only branch returns its own default
            // object.
            return response;
        }
        #endregion

        #region DeviceExtendedInformationResponse

        /// <summary>
        /// Deserialize device extended information response
        /// </summary>
        /// <param name="base64Buffer">Buffer response</param>
        /// <param name="response">Deserialized response</param>
        public DeviceExtendedInformationResponse Deserialize(string base64Buffer, DeviceExtendedInformationResponse response)
        {
            // The argument is ignored, and this object is replaced either by the header-only
            // return or by the object built after the header check.
            response = new DeviceExtendedInformationResponse();
            response.PairedMacAddress = new List<string>();

            byte[] buffer = Convert.FromBase64String(base64Buffer);
            int remainingByte = buffer.Length;

            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64Buffer)))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    BaseHeader header;

                    // Base header
                    DeseralizeBaseHeader(br, out header, ref remainingByte);

                    // A header-only reply yields LexRex 0 and an empty paired-MAC list.
                    if (remainingByte == 0)
                    {
                        //no device extendeed info response.
                        return new DeviceExtendedInformationResponse(header.MagicNumber, header.MessageID, header.ProtocolVersion,
                            header.Command, 0, new List<string>());
                    }

                    response = new DeviceExtendedInformationResponse(header.MagicNumber, header.MessageID, header.ProtocolVersion,
                        header.Command, 0, new List<string>());

                    // The first payload byte is LexRex. remainingByte being above 0 means at least
                    // one byte follows the header, so buffer[0] exists.
                    buffer = br.ReadBytes(1);
                    response.LexRex = buffer[0];

                    buffer = br.ReadBytes(MessageSpecs.MacAddress);
                    // The rest of the payload is a run of 6-byte MAC records read until ReadBytes
                    // returns a short chunk, so no count field is needed. A payload of 1 + 6n
                    // bytes yields n addresses, and any leftover shorter than a full record is
                    // dropped. For example, 1 + 12 + 3 bytes gives two addresses and ignores the
                    // last 3 bytes.
                    while (buffer.Length == MessageSpecs.MacAddress)
                    {
                        string macAddress = string.Empty;
                        for (int cnt = 0; cnt < MessageSpecs.MacAddress; cnt++)
                        {
                            macAddress += buffer[cnt].ToString("X2");
                        }

                        response.PairedMacAddress.Add(macAddress);
                        buffer = br.ReadBytes(MessageSpecs.MacAddress);
                    }
                }
            }

            return response;
        }

        #endregion
        #region Ack response

        /// <summary>
        /// Deserialize ack response
        /// </summary>
        /// <param name="base64Buffer">Buffer response of device request</param>
        /// <param name="response">Deserialized response</param>
        public AcknowledgeResponse Deserialize(string base64Buffer, AcknowledgeResponse response)
        {
            // The argument is ignored. The result carries only the header fields, and any bytes
            // after the header are left unread.
            response = null;
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64Buffer)))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    BaseHeader header;
                    // Starts at 10 rather than at the buffer length, so it ends at 0 and is never
                    // checked afterward.
                    int remainingByte = 10;
                   
                    // Base header
                    DeseralizeBaseHeader(br, out header, ref remainingByte);

                    // response
                    response = new AcknowledgeResponse(header.MagicNumber, header.MessageID,
                        header.ProtocolVersion, header.Command);
                }
            }
            return response;
        }
        #endregion

        #endregion
    }
}
