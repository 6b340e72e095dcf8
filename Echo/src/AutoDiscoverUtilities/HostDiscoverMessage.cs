/*
 * Encodes and decodes a host discovery message as a sequence of tag-length-value parts. ToBytes
 * reflects over the public fields and maps each field name to the MessagePart tag of the same
 * name, then joins the encoded parts. FromBytes walks a received buffer and fills in whichever
 * parts it finds. Strings travel as ASCII, the IP as four raw octets and the message type as one
 * byte. An empty value goes out as length 1 with a zero byte, so every part carries data. Parts
 * that are missing or cut off keep FromBytes' defaults instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Echo.AutoDiscoverUtilities
{
	public class HostDiscoverMessage
	{
		#region Constructors

		public HostDiscoverMessage(string senderMACAddress)
		{
			DiscoverMessageType = DiscoverMessageTypeEnum.Discover;
			ComputerName = string.Empty;
			IP = "0.0.0.0";
			MACAddress = string.Empty;
			RecipientMACAddress = string.Empty;
			SenderMACAddress = senderMACAddress;
		}

		public HostDiscoverMessage(DiscoverMessageTypeEnum discoverMessageType, string computerName, string ip, string macAddress, string recipientMACAddress, string senderMACAddress)
		{
			DiscoverMessageType = discoverMessageType;
			ComputerName = computerName;
			IP = ip;
			MACAddress = macAddress;
			RecipientMACAddress = recipientMACAddress;
			SenderMACAddress = senderMACAddress;
		}

		#endregion Constructors

		#region Enums

		public enum DiscoverMessageTypeEnum : byte
		{
			Discover = 1,
			Reply = 2
		}

		/// <summary>
		/// Each member name must match a public field name exactly, because ToBytes finds a field's
		/// tag with Enum.Parse on that name and throws if none matches.
		/// </summary>
		public enum MessagePart : byte
		{
			DiscoverMessageType = 1,
			ComputerName = 2,
			IP = 3,
			MACAddress = 4,
			RecipientMACAddress = 5,
			SenderMACAddress = 6
		}

		#endregion Enums

		#region Public Properties

		public DiscoverMessageTypeEnum DiscoverMessageType;
		public string ComputerName;
		public string IP;
		public string MACAddress;
		public string RecipientMACAddress;
		public string SenderMACAddress;

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Each position the loop reaches is read as a tag. A known tag consumes its length and
		/// data and leaves i on the last data byte, and the byte after that becomes the next tag. A
		/// repeated tag overwrites the earlier value. A part that runs past the end stops the scan,
		/// leaving the remaining fields at their defaults.
		/// </summary>
		public static HostDiscoverMessage FromBytes(byte[] buffer)
		{
			DiscoverMessageTypeEnum discoverMessageType = DiscoverMessageTypeEnum.Discover;
			string computerName = string.Empty;
			string ip = string.Empty;
			string macAddress = string.Empty;
			string recipientMACAddress = string.Empty;
			string senderMACAddress = string.Empty;

			// Only the first byte is compared against this starting tag. After that, parsePart is
			// always taken from the very byte the loop visits next, so every later check matches.
			// A value outside 1–6 falls through the switch and the scan moves on one byte.
			MessagePart parsePart = MessagePart.DiscoverMessageType;
			int length = 0;

			for(int i = 0; i < buffer.Length; i++)
			{
				if(buffer[i] == (byte)parsePart)
				{
					switch(parsePart)
					{
						case MessagePart.DiscoverMessageType:
							// This part skips its length byte and reads the single byte two past
							// the tag; for example, [1][1][2] yields Reply with i left on the 2.
							if(!HasBytes(buffer, i + 2, 1))
							{
								i = buffer.Length;
								break;
							}
							i += 2;
							discoverMessageType = (DiscoverMessageTypeEnum)buffer[i];
							break;

						case MessagePart.ComputerName:
							i++;
							if(!HasBytes(buffer, i, 1))
							{
								i = buffer.Length;
								break;
							}
							length = Convert.ToInt32(buffer[i]);
							i++;
							if(!HasBytes(buffer, i, length))
							{
								i = buffer.Length;
								break;
							}
							// A length of 1 holding a zero byte is how BuildMessageOption encodes
							// an empty string, so it decodes back to empty.
							if(length == 1)
							{
								if(buffer[i] == 0)
								{
									computerName = string.Empty;
								}
								else
								{
									computerName = Encoding.ASCII.GetString(buffer, i, length);
								}
							}
							else
							{
								computerName = Encoding.ASCII.GetString(buffer, i, length);
							}
							// Leaves i on the last data byte. For "AB" sent as [2][2][65][66], i
							// moves from the tag to the length, then to 65, then forward 1 to 66,
							// so the byte after 66 becomes the next tag.
							i += length - 1;
							break;

						case MessagePart.IP:
							i++;
							if(!HasBytes(buffer, i, 1))
							{
								i = buffer.Length;
								break;
							}
							length = Convert.ToInt32(buffer[i]);
							i++;
							// Four bytes must follow even if the stated length is smaller, since
							// the dotted form always reads four octets.
							if(!HasBytes(buffer, i, Math.Max(length, 4)))
							{
								i = buffer.Length;
								break;
							}
							ip = string.Format("{0}.{1}.{2}.{3}", buffer[i], buffer[i + 1], buffer[i + 2], buffer[i + 3]);
							i += length - 1;
							break;

						case MessagePart.MACAddress:
							i++;
							if(!HasBytes(buffer, i, 1))
							{
								i = buffer.Length;
								break;
							}
							length = Convert.ToInt32(buffer[i]);
							i++;
							if(!HasBytes(buffer, i, length))
							{
								i = buffer.Length;
								break;
							}
							if(length == 1)
							{
								if(buffer[i] == 0)
								{
									macAddress = string.Empty;
								}
								else
								{
									macAddress = Encoding.ASCII.GetString(buffer, i, length);
								}
							}
							else
							{
								macAddress = Encoding.ASCII.GetString(buffer, i, length);
							}
							i += length - 1;
							break;

						case MessagePart.RecipientMACAddress:
							i++;
							if(!HasBytes(buffer, i, 1))
							{
								i = buffer.Length;
								break;
							}
							length = Convert.ToInt32(buffer[i]);
							i++;
							if(!HasBytes(buffer, i, length))
							{
								i = buffer.Length;
								break;
							}
							if(length == 1)
							{
								if(buffer[i] == 0)
								{
									recipientMACAddress = string.Empty;
								}
								else
								{
									recipientMACAddress = Encoding.ASCII.GetString(buffer, i, length);
								}
							}
							else
							{
								recipientMACAddress = Encoding.ASCII.GetString(buffer, i, length);
							}
							i += length - 1;
							break;

						case MessagePart.SenderMACAddress:
							i++;
							if(!HasBytes(buffer, i, 1))
							{
								i = buffer.Length;
								break;
							}
							length = Convert.ToInt32(buffer[i]);
							i++;
							if(!HasBytes(buffer, i, length))
							{
								i = buffer.Length;
								break;
							}
							if(length == 1)
							{
								if(buffer[i] == 0)
								{
									senderMACAddress = string.Empty;
								}
								else
								{
									senderMACAddress = Encoding.ASCII.GetString(buffer, i, length);
								}
							}
							else
							{
								senderMACAddress = Encoding.ASCII.GetString(buffer, i, length);
							}
							i += length - 1;
							break;
					}
				}

				if(i + 1 < buffer.Length)
				{
					parsePart = (MessagePart)buffer[i + 1];
				}
			}

			return new HostDiscoverMessage(discoverMessageType, computerName, ip, macAddress, recipientMACAddress, senderMACAddress);
		}

		/// <summary>
		/// Parts are built and sized first, so the output array is allocated once at the summed
		/// length and filled in the order the parts were collected.
		/// </summary>
		public static byte[] ToBytes(HostDiscoverMessage hostDiscoverMessage)
		{
			List<byte[]> messageParts = new List<byte[]>();
			int totalMessageLength = 0;

			foreach(var fieldInfo in typeof(HostDiscoverMessage).GetFields())
			{
				MessagePart messagePart = (MessagePart)Enum.Parse(typeof(MessagePart), fieldInfo.Name);
				byte[] messagePartBytes = new byte[0];
				byte[] value = new byte[0];
				switch(fieldInfo.FieldType.Name)
				{
					case "String":
						if(fieldInfo.Name == "IP")
						{
							// IP must be four dotted numbers; fewer parts throw an index error,
							// and non-numeric text throws FormatException.
							string[] ipParts = fieldInfo.GetValue(hostDiscoverMessage).ToString().Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
							value = new byte[] { (byte)Convert.ToInt32(ipParts[0]), (byte)Convert.ToInt32(ipParts[1]), (byte)Convert.ToInt32(ipParts[2]), (byte)Convert.ToInt32(ipParts[3]) };
						}
						else
						{
							// Characters outside ASCII become '?'. A value longer than 255 bytes
							// makes BuildMessageOption throw when its length is converted to a
							// single byte.
							value = Encoding.ASCII.GetBytes(fieldInfo.GetValue(hostDiscoverMessage).ToString());
						}
						break;

					default:
						if(fieldInfo.FieldType.IsEnum)
						{
							value = new byte[] { Convert.ToByte(fieldInfo.GetValue(hostDiscoverMessage)) };
						}
						break;
				}

				messagePartBytes = BuildMessageOption(messagePart, value);
				totalMessageLength = totalMessageLength + messagePartBytes.Length;
				messageParts.Add(messagePartBytes);
			}

			byte[] message = new byte[totalMessageLength];
			int offset = 0;

			foreach(var messageOption in messageParts)
			{
				MergeMessageOption(ref message, messageOption, ref offset);
			}

			return message;
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Written as offset &lt;= Length - count so that offset + count is never computed and
		/// cannot overflow. With Length 5 and offset 3, count 2 passes and count 3 fails.
		/// </summary>
		private static bool HasBytes(byte[] buffer, int offset, int count)
		{
			return offset >= 0 && count >= 0 && offset <= buffer.Length - count;
		}

		/// <summary>
		/// Lays out [tag][length][data]. "PC" under ComputerName gives [2][2][80][67], and an empty
		/// value gives the three bytes [tag][1][0].
		/// </summary>
		private static byte[] BuildMessageOption(MessagePart messagePart, byte[] option)
		{
			byte[] messagePartOption = new byte[2 + (option.Length == 0 ? 1 : option.Length)];
			messagePartOption[0] = Convert.ToByte(messagePart);

			if(option.Length > 0)
			{
				messagePartOption[1] = Convert.ToByte(option.Length);
				for(int i = 0; i < option.Length; i++)
				{
					messagePartOption[i + 2] = option[i];
				}
			}
			else
			{
				messagePartOption[1] = Convert.ToByte(1);
				messagePartOption[2] = Convert.ToByte(0);
			}
			return messagePartOption;
		}

		/// <summary>
		/// The caller sized message to the sum of all part lengths, so each copy fits, and offset
		/// ends at the next free byte.
		/// </summary>
		private static void MergeMessageOption(ref byte[] message, byte[] option, ref int offset)
		{
			for(int i = 0; i < option.Length; i++)
			{
				message[i + offset] = option[i];
			}
			offset = offset + option.Length;
		}

		#endregion Private Methods
	}
}
