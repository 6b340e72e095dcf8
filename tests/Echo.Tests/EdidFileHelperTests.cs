using System;
using System.IO;
using System.Linq;
using System.Text;
using EdidHelperLibrary;
using Xunit;

namespace Echo.Tests
{
    public class EdidFileHelperTests
    {
        private static string Edid(int length)
        {
            return "00FFFFFFFFFFFF00" + string.Concat(Enumerable.Range(8, length - 8).Select(i => (i % 256).ToString("X2")));
        }

        [Theory]
        [InlineData(EdidFileFormat.Binary)]
        [InlineData(EdidFileFormat.HexString)]
        [InlineData(EdidFileFormat.PhoenixEditor)]
        public void WrittenFileReadsBackWithItsFormat(EdidFileFormat format)
        {
            string edid = Edid(128);

            byte[] file = EdidFileHelper.WriteToFormat(edid, format);
            EdidFileFormat? detected;
            string read = EdidFileHelper.ReadToHexString(new MemoryStream(file), out detected);

            Assert.Equal(edid, read);
            Assert.Equal(format, detected);
        }

        [Fact]
        public void EditorFormatLabelsRowsWithHexOffsets()
        {
            string edid = Edid(256);

            string text = Encoding.UTF8.GetString(EdidFileHelper.WriteToFormat(edid, EdidFileFormat.PhoenixEditor));

            Assert.Contains("\r\n90 |", text);
            Assert.Contains("\r\nA0 |", text);
            Assert.Contains("\r\nF0 |", text);
            Assert.Equal(edid, EdidFileHelper.ReadToHexString(Encoding.UTF8.GetBytes(text)));
        }

        [Fact]
        public void BadInputIsRefused()
        {
            var stream = new MemoryStream();
            Assert.False(EdidFileHelper.WriteToFormat("", EdidFileFormat.HexString, stream));
            Assert.False(EdidFileHelper.WriteToFormat("00F", EdidFileFormat.Binary, stream));
            Assert.Empty(EdidFileHelper.WriteToFormat("00F", EdidFileFormat.PhoenixEditor));

            EdidFileFormat? detected;
            Assert.Null(EdidFileHelper.ReadToHexString(Encoding.ASCII.GetBytes("not a monitor file"), out detected));
            Assert.Null(detected);
            Assert.Null(EdidFileHelper.ReadToHexString(new byte[100], out detected));
        }
    }
}
