using Echo.Messages.Enums;
using Xunit;

namespace Echo.Tests
{
    public class VICHelperTests
    {
        [Fact]
        public void CodesAndParametersMapBothWays()
        {
            VICParameters p = VICHelper.FromVIC(VIC._1920x1080_50Hz);

            Assert.Equal(1920, p.Width);
            Assert.Equal(1080, p.Height);
            Assert.Equal(50.0, p.FrameRate);
            Assert.Equal(VIC._1920x1080_50Hz, VICHelper.FromVICParameters(p));
            Assert.Equal(VIC._720x480_59_94Hz_16_9, VICHelper.FromVICParameters(new VICParameters(720, 480, 60, (double)16 / 9)));
            Assert.Equal(VIC._4096x2160_60Hz, VICHelper.FromVICParameters(VICHelper.FromVIC(VIC._4096x2160_60Hz)));
        }

        [Fact]
        public void UnmatchedValuesGiveUnknown()
        {
            Assert.Equal(VIC._unknown, VICHelper.FromVICParameters(new VICParameters(1024, 768, 60, (double)4 / 3)));
            VICParameters none = VICHelper.FromVIC(VIC._unknown);
            Assert.Equal(0, none.Width);
            Assert.Equal(VIC._unknown, VICHelper.FromVICParameters(none));
            Assert.Equal(0, VICHelper.FromHDMIVIC((HdmiVic)0x7F).Width);
        }

        [Fact]
        public void FactoryFileNamesGiveParameters()
        {
            VICParameters p = VICHelper.FromFileFactoryFileName("1920_1080_60.edid");

            Assert.Equal(VIC._1920x1080_59_94Hz, VICHelper.FromVICParameters(p));
            Assert.Equal("1920_1080_60.edid", p.ToFactoryEDIDFileName);
            Assert.Null(VICHelper.FromFileFactoryFileName("1920_1080.edid"));
            Assert.Null(VICHelper.FromFileFactoryFileName("1920_x_60.edid"));
        }
    }
}
