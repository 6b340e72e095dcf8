/*
 * Holds a UART node's serial settings: baud rate, data bits and stop bits as plain integers,
 * stored without checks, plus a Parity value.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class UartNodeConfig
    {
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public int StopBits { get; set; }
        /// <summary>
        /// This Parity comes from Echo.Messages.Enums and is serialized by member name through
        /// StringEnumConverter.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Parity Parity { get; set; }

        public UartNodeConfig(int baud_rate, int data_bits, int stop_bits, Parity parity)
        {
            BaudRate = baud_rate;
            DataBits = data_bits;
            StopBits = stop_bits;
            Parity = parity;
        }
    }
}
