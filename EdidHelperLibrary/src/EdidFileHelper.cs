using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.IO;

namespace EdidHelperLibrary
{
	/// <summary>
	/// Converts between a single-line hex string and binary, hex-text or tabular editor storage,
	/// detecting the input form on read.
	/// </summary>
	public static class EdidFileHelper
	{
		private const Int32 edidLength = 128;
		private const Int32 extendedEdidLength = 256;
		private const String phoenixEditorHeaderText = "EDID";


		/// <summary>
		/// Writes the EDID hex-string to a specified stream, optionally converting it to
		/// files supported by common utility software.
		/// </summary>
		/// <param name="edidHexString">The EDID string formatted in a single hexadecimal line.</param>
		/// <param name="targetFormat">The file format to save the EDID file as.</param>
		/// <param name="targetStream">The stream to write the file to.</param>
		/// <returns>A value indicating whether the operation succeeded.</returns>
		public static Boolean WriteToFormat(String edidHexString, EdidFileFormat targetFormat, Stream targetStream)
		{
			if (String.IsNullOrWhiteSpace(edidHexString))
			{
				return false;
			}

			switch (targetFormat)
			{
				case EdidFileFormat.Binary:
					var bytes = ConvertHexStringToByteArray(edidHexString);
					if (bytes == null)
					{
						return false;
					}
					targetStream.Write(bytes, 0, bytes.Length);
					return true;
				case EdidFileFormat.HexString:
					var stringBytes = Encoding.ASCII.GetBytes(edidHexString);
					targetStream.Write(stringBytes, 0, stringBytes.Length);
					return true;
				case EdidFileFormat.PhoenixEditor:
					var byteArray = ConvertHexStringToByteArray(edidHexString);
					if (byteArray == null)
					{
						return false;
					}
					WriteToPhoenixEditorFormat(byteArray, targetStream);
					return true;
				default:
					return false;
			}
		}


		/// <summary>
		/// Writes the EDID hex-string to a byte array, optionally converting it to
		/// formats supported by common utility software.
		/// </summary>
		/// <param name="edidHexString">The EDID string formatted in a single hexadecimal line.</param>
		/// <param name="targetFormat">The file format to save the EDID file as.</param>
		/// <returns>The bytes of the written file.</returns>
		public static Byte[] WriteToFormat(String edidHexString, EdidFileFormat targetFormat)
		{
			using (var stream = new MemoryStream())
			{
				WriteToFormat(edidHexString, targetFormat, stream);
				// The result of the write is ignored, so a failed conversion returns an empty
				// array.
				return stream.ToArray();
			}
		}


		/// <summary>
		/// Reads an EDID value from a specified stream, optionally determining the
		/// format using the content of the stream.
		/// </summary>
		/// <param name="stream">The input stream to read data from.</param>
		/// <returns>The EDID in a hexadecimal-string formatted as a single line.</returns>
		public static String ReadToHexString(Stream stream)
		{
			EdidFileFormat? detectedFormat;
			return ReadToHexString(stream, out detectedFormat);
		}


		/// <summary>
		/// Reads an EDID value from a specified stream, optionally determining the
		/// format using the content of the stream.
		/// </summary>
		/// <param name="stream">The input stream to read data from.</param>
		/// <param name="detectedFormat">The detected input format.</param>
		/// <returns>The EDID in a hexadecimal-string formatted as a single line.</returns>
		public static String ReadToHexString(Stream stream, out EdidFileFormat? detectedFormat)
		{
			detectedFormat = null;
			if ((stream == null) || !stream.CanRead || !stream.CanSeek)
			{
				return null;
			}

			String fileContents;
			using (var reader = new StreamReader(stream, Encoding.UTF8, false, 8096, true))
			{
				fileContents = reader.ReadToEnd();
				// The reader buffers the whole stream, so the position is reset here for the
				// format-specific reader that follows.
				stream.Seek(0, SeekOrigin.Begin);
			}

			// Detection order matters: the header check runs first, then the all-alphanumeric
			// check for hex text, and only then the length test for raw binary of 128 or 256
			// bytes.
			if (fileContents.Contains(phoenixEditorHeaderText))
			{
				var bytes = ReadFromPhoenixEditorFormat(stream);
				if (bytes != null)
				{
					detectedFormat = EdidFileFormat.PhoenixEditor;
					return ConvertByteArrayToHexString(bytes);
				}
			}
			else if (fileContents.All(Char.IsLetterOrDigit))
			{
				detectedFormat = EdidFileFormat.HexString;
				return fileContents;
			}
			else if ((stream.Length == edidLength) || (stream.Length == extendedEdidLength))
			{
				var bytes = new Byte[stream.Length];
				stream.Read(bytes, 0, bytes.Length);
				detectedFormat = EdidFileFormat.Binary;
				return ConvertByteArrayToHexString(bytes);
			}

			return null;
		}


		/// <summary>
		/// Reads an EDID value from a specified byte array, optionally determining the
		/// format using the content of the stream.
		/// </summary>
		/// <param name="bytes">The input byte array to read data from.</param>
		/// <returns>The EDID in a hexadecimal-string formatted as a single line.</returns>
		public static String ReadToHexString(Byte[] bytes)
		{
			EdidFileFormat? detectedFormat;
			return ReadToHexString(bytes, out detectedFormat);
		}


		/// <summary>
		/// Reads an EDID value from a specified byte array, optionally determining the
		/// format using the content of the stream.
		/// </summary>
		/// <param name="bytes">The input byte array to read data from.</param>
		/// <param name="detectedFormat">The detected input format.</param>
		/// <returns>The EDID in a hexadecimal-string formatted as a single line.</returns>
		public static String ReadToHexString(Byte[] bytes, out EdidFileFormat? detectedFormat)
		{
			using (var stream = new MemoryStream(bytes))
			{
				return ReadToHexString(stream, out detectedFormat);
			}
		}


		private static void WriteToPhoenixEditorFormat(Byte[] bytes, Stream targetStream)
		{
			using (var writer = new StreamWriter(targetStream, Encoding.UTF8, 8096, true))
			{
				writer.WriteLine("EDID BYTES:");
				writer.WriteLine("0x   00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F");
				writer.Write("    ------------------------------------------------");

				// Rounds up so a partial final row is still written, e.g. 130 bytes gives 8 full
				// rows plus 1.
				var numRows = bytes.Length / 0x10;
				if ((bytes.Length % 0x10) > 0)
				{
					numRows++;
				}

				var writeIndex = 0;
				for (var row = 0; row < numRows; row++)
				{
					for (var col = 0; col < 0x10; col++)
					{
						if (writeIndex < bytes.Length)
						{
							if (col == 0)
							{
								// The row label is the row's byte offset in hex: 00, 10, ... F0.
								writer.Write("\r\n{0:X2} |", row * 0x10);
							}

							writer.Write(" {0:X2}", bytes[writeIndex++]);
						}
					}
				}
			}
		}


		private static Byte[] ReadFromPhoenixEditorFormat(Stream sourceStream)
		{
			try
			{
				// The buffer holds at most 256 bytes; only those read are returned, and more than
				// 256 values throws and yields null.
				var bytes = new Byte[extendedEdidLength];

				using (var reader = new StreamReader(sourceStream, Encoding.UTF8, false, 8096, true))
				{
					// Read three lines, validating the header is as expected
					for (var headerLine = 0; headerLine < 3; headerLine++)
					{
						var header = reader.ReadLine();
						if ((headerLine == 0) && !header.Contains(phoenixEditorHeaderText))
						{
							return null;
						}
					}

					Int32 index = 0;
					String line;
					// Reading stops at the first empty line or at end of stream.
					while (!String.IsNullOrEmpty(line = reader.ReadLine()))
					{
						// Format: From the third element onwards (after a space), we just want
						//	two hex digits to represent a byte
						var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						// Index 0 is the row label and index 1 is the "|" separator, so byte
						// values start at index 2.
						for (var d = 2; d < parts.Length; d++)
						{
							var hexInt = Byte.Parse(parts[d], NumberStyles.HexNumber);
							bytes[index++] = hexInt;
						}
					}
					Array.Resize(ref bytes, index);
				}

				return bytes;
			}
			catch
			{
				return null;
			}
		}


		private static String ConvertByteArrayToHexString(Byte[] bytes)
		{
			// BitConverter emits uppercase pairs joined by dashes, e.g. "00-FF" becomes "00FF".
			return BitConverter.ToString(bytes).Replace("-", "");
		}


		private static Byte[] ConvertHexStringToByteArray(String byteString)
		{
			// An odd length cannot split into two-digit pairs, so callers treat null as failure.
			if (byteString.Length % 2 != 0)
			{
				return null;
			}

			var byteArray = new Byte[byteString.Length / 2];
			for (var i = 0; i < byteArray.Length; i++)
			{
				// A non-hex pair makes Convert.ToByte throw, and nothing here catches it.
				byteArray[i] = Convert.ToByte(byteString.Substring(2 * i, 2), 0x10);
			}

			return byteArray;
		}
	}
}
