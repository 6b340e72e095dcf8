namespace Vista.OLEDDisplay
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Defines the interface for interacting with an OLED Display on
    /// the hardware.
    /// </summary>
    public interface IOledDisplay
    {
        /// <summary>
        /// Raised to report driver failures as ErrorText instead of throwing to the caller.
        /// </summary>
        event EventHandler<ErrorText> ErrorEvent;

        /// <summary>
        /// Initializes the driver. Must be called before any other drawing operation.
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        bool Initialize();

        /// <summary>
        /// Gets whether or not the display has been initialized.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Gets the dimensions of the display, in pixels.
        /// </summary>
        Size Size { get; }

        /// <summary>
        /// Gets the display width in pixels.
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Gets the display height in pixels.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Gets or sets the color of foreground geometry appearing on the display.
        /// </summary>
        DisplayColor ForeColor { get; set; }

        /// <summary>
        /// Gets or sets the font with which the draw text is styled and measured.
        /// </summary>
        Font Font { get; set; }

        /// <summary>
        /// Gets the underlying <see cref="Graphics"/> object exposing the Microsoft graphics system.
        /// </summary>
        Graphics Graphics { get; }

        /// <summary>
        /// Gets whether or not the setting <see cref="Text"/> resulted in the text being scrolled
        /// and the scrolling operation is currently in progress.
        /// </summary>
        bool IsScrolling { get; }

        /// <summary>
        /// Gets or sets the <see cref="DisplayMode"/>.
        /// </summary>
        DisplayMode TextDisplayMode { get; set; }

        /// <summary>
        /// Gets or sets the horizontal margin, in pixels, when drawing text.
        /// </summary>
        int HorizontalMargin { get; set; }

        /// <summary>
        /// Gets or sets the vertical margin, in pixels, when drawing text.
        /// </summary>
        int VerticalMargin { get; set; }

        /// <summary>
        /// Gets or sets the auto scroll speed, in pixels per second.
        /// </summary>
        int AutoScrollSpeed { get; set; }

        /// <summary>
        /// Gets or sets the auto scroll distance, in pixels.
        /// </summary>
        int AutoScrollDistance { get; set; }

        /// <summary>
        /// Gets or sets the auto scroll spacing, in pixels.
        /// </summary>
        int AutoScrollSpacing { get; set; }

        /// <summary>
        /// Gets whether or not the display is inverted. 
        /// </summary>
        bool IsInverted { get; }

        /// <summary>
        /// Gets or sets the contrast for the display. Range 0-255.
        /// </summary>
        byte Contrast { get; set; }

        /// <summary>
        /// Gets or sets the text to be drawn. Honors the current settings for 
        /// font, position, mode, and more and automatically triggers a redraw.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Transfers the internal frame buffer containing the drawn text and geometry to the display.
        /// </summary>
        void Display();

        /// <summary>
        /// Clears the screen.
        /// </summary>
        void Clear();

        /// <summary>
        /// Turns the entire display off.
        /// </summary>
        void TurnOff();

        /// <summary>
        /// Turns the entire display on.
        /// </summary>
        void TurnOn();

        /// <summary>
        /// Inverts the entire display.
        /// </summary>
        /// <param name="inverted">True to invert, false to display normally.</param>
        void InvertDisplay(bool inverted);

        /// <summary>
        /// Hardware scrolling of the region between start and stop; both are bytes, so each is
        /// limited to 0-255.
        /// </summary>
        void StartScrollRight(byte start, byte stop);
        /// <summary>
        /// Same region rules as StartScrollRight, moving in the opposite direction.
        /// </summary>
        void StartScrollLeft(byte start, byte stop);
        /// <summary>
        /// Diagonal variants take the same start and stop region as the horizontal scrolls.
        /// </summary>
        void StartScrollDiagonalRight(byte start, byte stop);
        void StartScrollDiagonalLeft(byte start, byte stop);
        /// <summary>
        /// Ends any hardware scroll begun by the StartScroll methods.
        /// </summary>
        void StopScroll();
        /// <summary>
        /// Takes no argument, unlike InvertDisplay(bool), which sets the inverted state explicitly.
        /// </summary>
        void Invert();
    }
}
