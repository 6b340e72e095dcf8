/*
 * Implements IOledDisplay without touching any hardware: every command method has an empty body,
 * and the settable properties only keep what callers assign. Initialize reports success, yet
 * IsInitialized and IsDisposed stay false because nothing here sets them. Size, Width, Height and
 * Graphics keep their defaults (an empty size, zero and null), so drawing code must not assume a
 * canvas. ErrorEvent is declared but never raised.
 */
using System;

using System.Drawing;

namespace Vista.OLEDDisplay
{
    public class FakeOledDisplay : IOledDisplay
    {
        /// <summary>
        /// error handler
        /// </summary>
        public event EventHandler<ErrorText> ErrorEvent;
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true on every call, so callers carry on as if a display were attached.
        /// </summary>
        public bool Initialize()
        {
            return true;
        }

        public bool IsInitialized { get; private set; }
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Display size
        /// </summary>
        public Size Size { get; private set; }

        /// <summary>
        /// Display width
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Display height
        /// </summary>
        public int Height { get; private set; }
        
        /// <summary>
        /// Text color
        /// </summary>
        public DisplayColor ForeColor { get; set; }

        public Font Font { get; set; }

        /// <summary>
        /// Text rendering canvas
        /// </summary>
        public Graphics Graphics { get; private set; }

        public bool IsScrolling { get; private set; }

        public DisplayMode TextDisplayMode { get; set; }

        public int HorizontalMargin { get; set; }
        public int VerticalMargin { get; set; }

        public int AutoScrollSpeed { get; set; }
        public int AutoScrollDistance { get; set; }
        public int AutoScrollSpacing { get; set; }
        
        public bool IsInverted { get; private set; }

        public byte Contrast { get; set; }

        /// <summary>
        /// Kept as given; nothing is measured or drawn from it.
        /// </summary>
        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// Does nothing, so no text appears or scrolls, whatever TextDisplayMode says.
        /// </summary>
        public void Display()
        {
        }

        public void Clear()
        {
        }


        public void TurnOff()
        {
        }


        public void TurnOn()
        {
        }


        public void InvertDisplay(bool inverted)
        {
        }
    
        public void StartScrollRight(byte start, byte stop)
        {
        }
    
        public void StartScrollLeft(byte start, byte stop)
        {
        }
    
        public void StartScrollDiagonalRight(byte start, byte stop)
        {
        }
    
        public void StartScrollDiagonalLeft(byte start, byte stop)
        {
        }
    
        public void StopScroll()
        {
        }


        public void Invert()
        {
        }
    }
}
