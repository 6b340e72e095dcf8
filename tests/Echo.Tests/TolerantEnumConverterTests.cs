using Echo.Messages;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Newtonsoft.Json;
using Xunit;

namespace Echo.Tests
{
    public class TolerantEnumConverterTests
    {
        private static T Read<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, new TolerantEnumConverter());
        }

        [Fact]
        public void NamesMatchWithoutCase()
        {
            Assert.Equal(StreamTypes.HDMI_AUDIO, Read<StreamTypes>("\"hdmi_audio\""));
            Assert.Equal(NodeType.HDMI_DECODER, Read<NodeType>("\"Hdmi_Decoder\""));
        }

        [Fact]
        public void DefinedNumbersAreKept()
        {
            Assert.Equal(StreamTypes.RS232, Read<StreamTypes>("4"));
            Assert.Equal(StreamTypes.NONE, Read<StreamTypes>("42"));
        }

        [Fact]
        public void UnknownValuesFallBackInOrder()
        {
            Assert.Equal(NodeType.NULL_SOURCE, Read<NodeType>("\"SOMETHING_NEW\""));
            Assert.Equal(StreamTypes.NONE, Read<StreamTypes>("\"SOMETHING_NEW\""));
            Assert.Equal(SourceReference.RefClasses.UNKNOWN, Read<SourceReference.RefClasses>("\"SOMETHING_NEW\""));
            Assert.Equal(AspectRatioMode.stretch, Read<AspectRatioMode>("\"\""));
        }

        [Fact]
        public void NullableTargetsGetNull()
        {
            Assert.Null(Read<StreamTypes?>("\"SOMETHING_NEW\""));
            Assert.Equal(StreamTypes.USB, Read<StreamTypes?>("\"usb\""));
        }

        [Fact]
        public void WritesMemberNames()
        {
            Assert.Equal("\"INFRARED\"", JsonConvert.SerializeObject(StreamTypes.INFRARED, new TolerantEnumConverter()));
        }
    }
}
