using System;
using System.Linq;
using System.Runtime.InteropServices;
using Panel = Vista.OLEDDisplay.OLEDDisplay;
using Xunit;

namespace Echo.Tests
{
    /// <summary>
    /// The front panel through the port driver stand-in (stubs/InpOutx64), which decodes the bit-banged
    /// lines into the panel controller's commands and display memory.
    /// </summary>
    public class OledDisplayTests : IDisposable
    {
        private const byte DisplayOff = 0xAE, DisplayOn = 0xAF, Normal = 0xA6, Inverse = 0xA7;

        [DllImport("InpOutx64.dll")] private static extern int StandInPixel(int x, int y);
        [DllImport("InpOutx64.dll")] private static extern int StandInLitPixels();
        [DllImport("InpOutx64.dll")] private static extern int StandInCommandCount();
        [DllImport("InpOutx64.dll")] private static extern int StandInCommand(int i);
        [DllImport("InpOutx64.dll")] private static extern int StandInDisplayOn();
        [DllImport("InpOutx64.dll")] private static extern int StandInInverted();
        [DllImport("InpOutx64.dll")] private static extern int StandInContrast();
        [DllImport("InpOutx64.dll")] private static extern void StandInReset();

        private readonly Panel display = new Panel();

        public OledDisplayTests()
        {
            StandInReset();
            Assert.True(display.Initialize());
        }

        public void Dispose() => display.Dispose();

        private static byte[] Commands() => Enumerable.Range(0, StandInCommandCount()).Select(i => (byte)StandInCommand(i)).ToArray();

        [Fact]
        public void InitializeSetsThePanelUpSwitchedOff()
        {
            byte[] commands = Commands();
            Assert.Equal(DisplayOff, commands.First());
            Assert.Equal(Normal, commands.Last());
            Assert.Equal(0x8F, StandInContrast());
            Assert.Equal(0, StandInDisplayOn());
        }

        [Fact]
        public void DisplayedTextLightsThePanelAndClearBlanksIt()
        {
            display.Text = "ECHO";
            display.Display();

            int lit = StandInLitPixels();
            Assert.InRange(lit, 40, 128 * 32 / 2);
            // Centred text leaves the outer columns dark.
            Assert.All(Enumerable.Range(0, 32), y => Assert.Equal(0, StandInPixel(0, y) + StandInPixel(127, y)));

            display.Clear();
            display.Display();
            Assert.Equal(0, StandInLitPixels());
        }

        [Fact]
        public void TurnOffTurnOnAndInvertSendTheirCommands()
        {
            display.TurnOn();
            Assert.Equal(DisplayOn, Commands().Last());
            Assert.Equal(1, StandInDisplayOn());
            display.TurnOff();
            Assert.Equal(DisplayOff, Commands().Last());
            Assert.Equal(0, StandInDisplayOn());

            display.Invert();
            Assert.Equal(Inverse, Commands().Last());
            Assert.True(display.IsInverted);
            display.InvertDisplay(false);
            Assert.Equal(Normal, Commands().Last());
            Assert.False(display.IsInverted);
            display.Invert();
            Assert.Equal(1, StandInInverted());
        }
    }
}
