using System;
using System.Drawing;

namespace Vista.OLEDDisplay
{
    /// <summary>
    /// How text will be displayed.
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>
        /// Fit and Fixed differ in how text is sized to the panel; the AutoScroll variants add
        /// scrolling when the text does not fit.
        /// </summary>
        Fit,
        FitAutoScroll,
        Fixed,
        FixedAutoScroll
    }

    /// <summary>
    /// Indicates whether pixels will be on or off.
    /// </summary>
    public enum DisplayColor
    {
        /// <summary>
        /// Black means the pixel is off and White means it is on; the panel has no other colors.
        /// </summary>
        Black,
        White
    }

    /// <summary>
    /// Carries the text of a failure raised through ErrorEvent. OLEDDisplay passes the whole
    /// exception string from its auto-scroll loop.
    /// </summary>
    public class ErrorText
    {
        public string Text;

        public ErrorText(string text)
        {
            Text = text;
        }
    }
    public interface IOledDisplay : IDisposable
    {
        /// <summary>
        /// Initialize display
        /// </summary>
        bool Initialize();

        /// <summary>
        /// error handler
        /// </summary>
        event EventHandler<ErrorText> ErrorEvent;

        /// <summary>
        /// True once Initialize has succeeded. In OLEDDisplay, commands to the panel are skipped
        /// while it is false.
        /// </summary>
        bool IsInitialized { get; }
        bool IsDisposed { get; }

        /// <summary>
        /// Display size
        /// </summary>
        Size Size { get; }

        /// <summary>
        /// Display width
        /// </summary>
        int Width { get; }
        /// <summary>
        /// Display height
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Text color
        /// </summary>
        DisplayColor ForeColor { get; set; }

        /// <summary>
        /// Text font
        /// </summary>
        Font Font { get; set; }

        /// <summary>
        /// Text rendering canvas
        /// </summary>
        Graphics Graphics { get; }

        /// <summary>
        /// Scrolling state
        /// </summary>
        bool IsScrolling { get; }

        /// <summary>
        /// Display mode
        /// </summary>
        DisplayMode TextDisplayMode { get; set; }

        /// <summary>
        /// Horizontal text margin
        /// </summary>
        int HorizontalMargin { get; set; }
        /// <summary>
        /// Vertical text margin
        /// </summary>
        int VerticalMargin { get; set; }

        /// <summary>
        /// Auto scroll screen refresh speed
        /// </summary>
        int AutoScrollSpeed { get; set; }
        /// <summary>
        /// Auto scroll distance per refresh
        /// </summary>
        int AutoScrollDistance { get; set; }
        /// <summary>
        /// Auto scroll spacing between instances of text
        /// </summary>
        int AutoScrollSpacing { get; set; }

        /// <summary>
        /// Is display inverted (black text on white background)
        /// </summary>
        bool IsInverted { get; }

        /// <summary>
        /// Panel contrast, full byte range passed as is. In OLEDDisplay, a value set before
        /// Initialize is only stored and is sent by the initialization sequence.
        /// </summary>
        byte Contrast { get; set; }

        /// <summary>
        /// Setting renders into Graphics only. Call Display to send it to the panel. Null or empty
        /// leaves a cleared canvas.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Update display with Graphics contents (auto scroll if Text is too wide)
        /// </summary>
        void Display();

        /// <summary>
        /// Clears display
        /// </summary>
        void Clear();

        /// <summary>
        /// Turn off display power
        /// </summary>
        void TurnOff();

        /// <summary>
        /// Turn on display power
        /// </summary>
        void TurnOn();

        /// <summary>
        /// Turn on or off pixel inversion by firmware
        /// Data value will have no effect
        /// </summary>
        /// <param name="inverted"></param>
        void InvertDisplay(bool inverted);

        /// <summary>
        /// Scroll screen right with fixed star/stop rows
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        void StartScrollRight(byte start, byte stop);

        /// <summary>
        /// Scroll screen left with fixed star/stop rows
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        void StartScrollLeft(byte start, byte stop);

        /// <summary>
        /// Scroll screen diagonally right with fixed star/stop rows
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        void StartScrollDiagonalRight(byte start, byte stop);

        /// <summary>
        /// Scroll screen dagionally left with fixed star/stop rows
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        void StartScrollDiagonalLeft(byte start, byte stop);

        /// <summary>
        /// Stop all scrolling
        /// </summary>
        void StopScroll();

        /// <summary>
        /// Invert pixel colors (black pixels will light, white pixels will turn off)
        /// </summary>
        void Invert();
    }
}
