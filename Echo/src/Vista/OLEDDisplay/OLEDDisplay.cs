/*
 * Drives a 128x32 pixel display by bit-banging a serial link through MX81H_GPIO output bits. The
 * Text setter renders into an off-screen bitmap, and Display then sends that bitmap once or, when
 * the text is too wide, starts AutoScroll on the thread pool. AutoScroll redraws and resends
 * frames until a newer scroll generation, StopScroll or Dispose ends it. _lock serializes all port
 * traffic, and _autoScrollLock guards the canvas and text state. Where both are needed,
 * _autoScrollLock is taken first. Nothing reaches the hardware until Initialize has succeeded.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

namespace Vista.OLEDDisplay
{
    public class OLEDDisplay : IOledDisplay
    {
        #region Command defines
        private const byte LOW = 0;
        private const byte HIGH = 1;

        /// <summary>
        /// These are bit numbers for Write_Gpo, which shifts them by 3 inside the port register.
        /// </summary>
        private const byte CS = 0;
        private const byte DC = 1;
        private const byte CLK = 2;
        private const byte DATA = 3;

        private const byte COMMAND_SETCONTRAST = 0x81;
        private const byte COMMAND_DISPLAYALLON_RESUME = 0xA4;
        private const byte COMMAND_DISPLAYALLON = 0xA5;
        private const byte COMMAND_NORMALDISPLAY = 0xA6;
        private const byte COMMAND_INVERTDISPLAY = 0xA7;
        private const byte COMMAND_DISPLAYOFF = 0xAE;
        private const byte COMMAND_DISPLAYON = 0xAF;
        private const byte COMMAND_SETDISPLAYOFFSET = 0xD3;
        private const byte COMMAND_SETCOMPINS = 0xDA;
        private const byte COMMAND_SETVCOMDETECT = 0xDB;
        private const byte COMMAND_SETDISPLAYCLOCKDIV = 0xD5;
        private const byte COMMAND_SETPRECHARGE = 0xD9;
        private const byte COMMAND_SETMULTIPLEX = 0xA8;
        private const byte COMMAND_SETLOWCOLUMN = 0x00;
        private const byte COMMAND_SETHIGHCOLUMN = 0x10;
        private const byte COMMAND_SETSTARTLINE = 0x40;
        private const byte COMMAND_MEMORYMODE = 0x20;
        private const byte COMMAND_COLUMNADDR = 0x21;
        private const byte COMMAND_PAGEADDR = 0x22;
        private const byte COMMAND_COMSCANINC = 0xC0;
        private const byte COMMAND_COMSCANDEC = 0xC8;
        private const byte COMMAND_SEGREMAP = 0xA0;
        private const byte COMMAND_CHARGEPUMP = 0x8D;
        private const byte COMMAND_EXTERNALVCC = 0x1;
        private const byte COMMAND_SWITCHCAPVCC = 0x2;
        private const byte COMMAND_ACTIVATE_SCROLL = 0x2F;
        private const byte COMMAND_DEACTIVATE_SCROLL = 0x2E;
        private const byte COMMAND_SET_VERTICAL_SCROLL_AREA = 0xA3;
        private const byte COMMAND_RIGHT_HORIZONTAL_SCROLL = 0x26;
        private const byte COMMAND_LEFT_HORIZONTAL_SCROLL = 0x27;
        private const byte COMMAND_VERTICAL_AND_RIGHT_HORIZONTAL_SCROLL = 0x29;
        private const byte COMMAND_VERTICAL_AND_LEFT_HORIZONTAL_SCROLL = 0x2A;
        #endregion

        private MX81H_GPIO gpio;

        /// <summary>
        /// The canvas that Graphics draws on and SendData reads pixel by pixel.
        /// </summary>
        private Bitmap _image;
        private StringFormat _sf;
        private string _text;
        /// <summary>
        /// Measured text width rounded up, or 0 when there is no text. Display compares it with
        /// _textSize.Width to decide whether to scroll.
        /// </summary>
        private int _textWidth;
        /// <summary>
        /// The area inside the margins, or Size.Empty when there is no text.
        /// </summary>
        private Size _textSize;
        /// <summary>
        /// A copy of Font that the Fit modes resize; AutoScroll draws with it.
        /// </summary>
        private Font _drawingFont;

        private int _autoScrollDistance;

        /// <summary>
        /// error handler
        /// </summary>
        public event EventHandler<ErrorText> ErrorEvent;

        /// <summary>
        /// Guards GPIO traffic and IsScrolling. AutoScroll holds _autoScrollLock while SendData
        /// takes _lock, and Clear takes them in that same order.
        /// </summary>
        private object _lock = new object();
        private object _autoScrollLock = new object();
        /// <summary>
        /// Display and StopScroll increment it. Each AutoScroll run carries the value it was queued
        /// with and stops once the field moves on.
        /// </summary>
        private int _scrollGeneration;

        #region Constructor and destructor methods
        public OLEDDisplay()
        {
            // Size must be set before the bitmap is created, because Width and Height are read
            // from it.
            Size = new Size(DisplayWidth, DisplayHeight);
            TextDisplayMode = DisplayMode.FixedAutoScroll;
            ForeColor = DisplayColor.White;
            AutoScrollSpeed = 500;
            AutoScrollDistance = 8;
            AutoScrollSpacing = 16;
            Font = new Font("Arial", 14, FontStyle.Regular);

            gpio = new MX81H_GPIO();
            _image = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            Graphics = Graphics.FromImage(_image);
            // Glyph pixels are drawn fully on or off, with no grey edges.
            Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            _sf = new StringFormat();
            _sf.Alignment = StringAlignment.Center;
            _sf.LineAlignment = StringAlignment.Center;
            _sf.FormatFlags = StringFormatFlags.NoWrap;
        }

        ~OLEDDisplay()
        {
            Dispose();
        }
        #endregion
        #region Standard methods
        /// <summary>
        /// Only releases the canvas and clears IsScrolling, which ends a running AutoScroll loop at
        /// its next check; no command is sent to the display.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                IsScrolling = false;
                if (Graphics != null)
                {
                    Graphics.Dispose();
                    Graphics = null;
                }
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }
            }
        }

        /// <summary>
        /// Does nothing more once initialized. If the port driver is unavailable it returns false,
        /// and a later call may retry.
        /// </summary>
        public bool Initialize()
        {
            if (!IsInitialized)
            {
                if (gpio.Initialize())
                {
                    lock (_lock)
                    {
                        //Perform hardware reset
                        gpio.Unlock();

                        // Reset pulse: high, low for about 10 ms, then high again.
                        gpio.Reset(1);
                        System.Threading.Thread.Sleep(1);
                        gpio.Reset(0);
                        System.Threading.Thread.Sleep(10);
                        gpio.Reset(1);

                        gpio.Lock();

                        //Display initialization sequence
                        SendCommand(COMMAND_DISPLAYOFF);
                        SendCommand(COMMAND_SETDISPLAYCLOCKDIV);
                        SendCommand(0x80);
                        SendCommand(COMMAND_SETMULTIPLEX);
                        // YLIMIT is 31, one less than the 32 rows.
                        SendCommand(YLIMIT);
                        SendCommand(COMMAND_SETDISPLAYOFFSET);
                        SendCommand(0x00);
                        SendCommand(COMMAND_SETSTARTLINE | 0x0);
                        SendCommand(COMMAND_CHARGEPUMP);
                        SendCommand(0x14);
                        SendCommand(COMMAND_MEMORYMODE);
                        SendCommand(0x01);
                        SendCommand(COMMAND_SEGREMAP | 0x1);
                        SendCommand(COMMAND_COMSCANDEC);
                        SendCommand(COMMAND_SETCOMPINS);
                        SendCommand(0x02);
                        SendCommand(COMMAND_SETCONTRAST);
                        // Sends the stored contrast, so a value set before Initialize (when the
                        // setter sends nothing) takes effect here.
                        SendCommand(Contrast);
                        SendCommand(COMMAND_SETPRECHARGE);
                        SendCommand(0xF1);
                        SendCommand(COMMAND_SETVCOMDETECT);
                        SendCommand(0x40);
                        SendCommand(COMMAND_DISPLAYALLON_RESUME);
                        SendCommand(COMMAND_NORMALDISPLAY);

                        IsInitialized = true;
                    }
                }
            }
            return IsInitialized;
        }

        public bool IsInitialized { get; private set; }
        public bool IsDisposed { get; private set; }

        public Size Size { get; private set; }
        public int Width
        {
            get { return Size.Width; }
        }
        public int Height
        {
            get { return Size.Height; }
        }

        public DisplayColor ForeColor { get; set; }

        public Font Font { get; set; }

        public Graphics Graphics { get; private set; }

        public bool IsScrolling { get; private set; }

        public DisplayMode TextDisplayMode { get; set; }

        public int HorizontalMargin { get; set; }
        public int VerticalMargin { get; set; }

        public int AutoScrollSpeed { get; set; }
        /// <summary>
        /// Values below 1 are stored as 1, so every scroll frame moves the text. For example, 0 or
        /// -5 become 1.
        /// </summary>
        public int AutoScrollDistance
        {
            get
            {
                return _autoScrollDistance;
            }
            set
            {
                _autoScrollDistance = Math.Max(value, 1);
            }
        }
        public int AutoScrollSpacing { get; set; }
        
        public bool IsInverted { get; private set; }

        private byte _contrast = 0x8F;
        public byte Contrast
        {
            get
            {
                return _contrast;
            }
            set
            {
                // Sends only on a real change and only once initialized; otherwise the value waits
                // for Initialize.
                if (_contrast != value)
                {
                    _contrast = value;
                    lock (_lock)
                    {
                        if (IsInitialized)
                        {
                            SendCommand(COMMAND_SETCONTRAST);
                            SendCommand(_contrast);
                        }
                    }
                }
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            // Renders into the canvas only; call Display afterwards to show it. Changing Font,
            // mode or margins has no effect until Text is set again.
            set
            {
                if (IsDisposed)
                    return;

                lock (_autoScrollLock)
                {
                    _text = value;
                    _textWidth = 0;
                    _textSize = Size.Empty;
                    // The background is the opposite of ForeColor, and this also runs for null or
                    // empty text, leaving a blank canvas.
                    Graphics.Clear(ForeColor == DisplayColor.White ? Color.Black : Color.White);
                    if (!string.IsNullOrEmpty(_text))
                    {
                        _drawingFont = new Font(Font.FontFamily, Font.Size, Font.Style);
                        // With margins of 2 and 1 the box is 124 x 30.
                        _textSize = new Size(Width - (HorizontalMargin * 2), Height - (VerticalMargin * 2));
                        SizeF measure;

                        // Grows the font in 0.25 pt steps until width or height reaches the box,
                        // then shrinks until both fit. The shrink stops at 1 pt even if the text
                        // still overflows. From 14 pt, if 16.5 pt is the first size to reach the
                        // box, the result is 16.25 pt or smaller.
                        if (TextDisplayMode == DisplayMode.Fit)
                        {
                            do
                            {
                                _drawingFont = new Font(_drawingFont.FontFamily, _drawingFont.Size + 0.25f, _drawingFont.Style);
                                measure = Graphics.MeasureString(_text, _drawingFont);
                            } while (measure.Width < _textSize.Width && measure.Height < _textSize.Height);

                            do
                            {
                                _drawingFont = new Font(_drawingFont.FontFamily, _drawingFont.Size - 0.25f, _drawingFont.Style);
                                measure = Graphics.MeasureString(_text, _drawingFont);

                                if (_drawingFont.Size <= 1)
                                    break;
                            } while (measure.Width > _textSize.Width || measure.Height > _textSize.Height);
                        }
                        else if(TextDisplayMode == DisplayMode.FitAutoScroll)
                        {
                            do
                            {
                                _drawingFont = new Font(_drawingFont.FontFamily, _drawingFont.Size + 0.25f, _drawingFont.Style);
                                measure = Graphics.MeasureString(_text, _drawingFont);
                            } while (measure.Height < _textSize.Height);

                            do
                            {
                                _drawingFont = new Font(_drawingFont.FontFamily, _drawingFont.Size - 0.25f, _drawingFont.Style);
                                measure = Graphics.MeasureString(_text, _drawingFont);

                                if (_drawingFont.Size <= 1)
                                    break;
                            } while (measure.Height > _textSize.Height);
                        }
                        else
                        {
                            // Fixed modes keep the Font size as set.
                            measure = Graphics.MeasureString(_text, _drawingFont);
                        }
                        _textWidth = (int)Math.Ceiling(measure.Width);
                        // Wide text is left-aligned so that each drawn copy starts at its
                        // rectangle's x. Note that it is compared with the full Width, not the
                        // margin box.
                        _sf.Alignment = _textWidth > Width ? StringAlignment.Near : StringAlignment.Center;
                        // Text that will scroll is left undrawn here; AutoScroll draws it frame by
                        // frame.
                        if (TextDisplayMode == DisplayMode.Fit || TextDisplayMode == DisplayMode.Fixed || _textWidth <= _textSize.Width)
                        {
                            Graphics.DrawString(_text, _drawingFont,
                                                ForeColor == DisplayColor.White ? Brushes.White : Brushes.Black,
                                                new Rectangle(HorizontalMargin, VerticalMargin, _textSize.Width, _textSize.Height),
                                                _sf);
                        }
                    }
                }
            }
        }
        #endregion

        #region Text management private methods
        /// <summary>
        /// Runs on a pool thread. It takes a snapshot of _text and confirms its generation under
        /// _lock before setting IsScrolling, so a StopScroll that comes between queueing and start
        /// cancels the run.
        /// </summary>
        private void AutoScroll(object state)
        {
            int generation = (int)state;
            string text = _text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            lock (_lock)
            {
                if (generation != _scrollGeneration)
                    return;
                IsScrolling = true;
            }
            Stopwatch sw = new Stopwatch();
            long elapsedTime;
            sw.Start();
            int x = 0;
            // VolatileRead makes sure increments made on other threads are seen.
            while (IsScrolling && !IsDisposed && generation == Thread.VolatileRead(ref _scrollGeneration))
            {
                lock (_autoScrollLock)
                {
                    // Checked again because Display or StopScroll may have moved the generation
                    // while this thread waited for the lock.
                    if (generation != _scrollGeneration)
                        break;
                    try
                    {
                        elapsedTime = sw.ElapsedMilliseconds;
                        // Example: width 200, spacing 16, distance 8, Width 128. x goes -8, -16,
                        // and so on. The second copy appears once x + 216 < 128, first at -96. At
                        // x = -216 the first copy is gone, the second sits at 0, and x wraps to 0
                        // for a seamless loop.
                        x -= AutoScrollDistance;
                        Graphics.Clear(ForeColor == DisplayColor.White ? Color.Black : Color.White);
                        if (x + _textWidth > 0)
                        {
                            Graphics.DrawString(text, _drawingFont, ForeColor == DisplayColor.White ? Brushes.White : Brushes.Black, new Rectangle(x, VerticalMargin, _textWidth, _textSize.Height), _sf);
                        }
                        if (x + _textWidth + AutoScrollSpacing < Width)
                        {
                            Graphics.DrawString(text, _drawingFont, ForeColor == DisplayColor.White ? Brushes.White : Brushes.Black, new Rectangle(x + _textWidth + AutoScrollSpacing, VerticalMargin, _textWidth, _textSize.Height), _sf);
                        }
                        if (x + _textWidth + AutoScrollSpacing < AutoScrollDistance)
                        {
                            x += _textWidth + AutoScrollSpacing;
                        }

                        SendData();

                        // Sleeps the rest of the AutoScrollSpeed period, for example 500 - 120 =
                        // 380 ms, or 1 ms when a frame overruns. The sleep happens with
                        // _autoScrollLock held, so the Text setter and Clear wait for it.
                        elapsedTime = sw.ElapsedMilliseconds - elapsedTime;
                        Thread.Sleep(elapsedTime < AutoScrollSpeed ? (int)(AutoScrollSpeed - elapsedTime) : 1);
                    }
                    catch(Exception e)
                    {
                        // The error is reported and the loop goes on with the next frame.
                        ErrorEvent?.Invoke(this, new ErrorText(e.ToString()));
                    }
                }
            }

            sw.Stop();
        }
        #endregion

        #region SPI management private methods
        /// <summary>
        /// DC low marks a command byte. CS is raised, dropped for the eight bits, then raised
        /// again, all between Unlock and Lock. Every Write_Gpo is a read-modify-write of the port
        /// register.
        /// </summary>
        private void SendCommand(byte c)
        {

            gpio.Unlock();
            gpio.Write_Gpo(CS, HIGH);
            gpio.Write_Gpo(DC, LOW);
            gpio.Write_Gpo(CS, LOW);
            WriteData(c);
            gpio.Write_Gpo(CS, HIGH);
            gpio.Lock();
        }

        /// <summary>
        /// Sends the most significant bit first, setting DATA while CLK is low, then raising CLK.
        /// For 0xAF the bits are 1,0,1,0,1,1,1,1. The masked value such as 0x80 counts as high in
        /// Write_Gpo.
        /// </summary>
        private void WriteData(byte d)
        {
            // Data must be big endian
            for (int bit = 7; bit >= 0; bit--)
            {
                gpio.Write_Gpo(CLK, LOW); // CLK Low

                gpio.Write_Gpo(DATA, (byte)(d & (1 << bit)));

                gpio.Write_Gpo(CLK, HIGH); // CLK High
            }
        }

        public void Display()
        {
            if (IsInitialized && !IsDisposed)
            {
                // Always stops the previous scroll first; this raises the generation so an old
                // AutoScroll run exits.
                StopScroll();
                if (_textWidth > _textSize.Width && (TextDisplayMode == DisplayMode.FitAutoScroll || TextDisplayMode == DisplayMode.FixedAutoScroll))
                {
                    lock (_autoScrollLock)
                    {
                        // Incremented under _autoScrollLock so the new generation is not published
                        // while a frame is mid-draw.
                        ThreadPool.QueueUserWorkItem(AutoScroll, Interlocked.Increment(ref _scrollGeneration));
                    }
                }
                else
                {
                    SendData();
                }
            }
        }

        /// <summary>
        /// Sets the column range 0 to 127 and the page range 0 to 3, switches DC high for pixel
        /// data, then clocks out every pixel of the canvas.
        /// </summary>
        private unsafe void SendData()
        {
            if (IsDisposed)
                return;

            lock (_lock)
            {
                // Setup display to receieve pixel data
                SendCommand(COMMAND_COLUMNADDR);
                SendCommand(COLUMN_START);
                SendCommand(XLIMIT);
                SendCommand(COMMAND_PAGEADDR);
                SendCommand(PAGE_START);
                SendCommand(PAGE_END);

                gpio.Unlock();
                gpio.Write_Gpo(CS, HIGH);
                gpio.Write_Gpo(DC, HIGH);
                gpio.Write_Gpo(CS, LOW);

                // One 32-bit pixel each, rows 128 pixels apart (Mono's GDI+ cannot lock the canvas
                // as 8bpp indexed). A nonzero blue byte (white) drives DATA high.
                BitmapData bd = _image.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);

                int* ptr = (int*)bd.Scan0;
                int pixels;
                int x = 0;
                int bit;
                // For each column x, it walks the four 8-row bands from the top. Inside a band it
                // sends the band's bottom row first. The index is row * 128 + x with row = page /
                // 128 + bit. For example, x = 5, page 0x400, bit 7 gives 2053, which is row 15,
                // column 5.
                while (x < YARRAY)
                {
                    for (int page = 0; page < PAGE_MAX; page += PAGE_STEP)
                    {
                        pixels = page + x;
                        for (bit = 7; bit >= 0; bit--)
                        {
                            gpio.Write_Gpo(CLK, LOW); // CLK Low

                            gpio.Write_Gpo(DATA, (byte)ptr[(bit * YARRAY) + pixels]);

                            gpio.Write_Gpo(CLK, HIGH); // CLK High
                        }
                    }
                    x++;
                }
                
                // The bits are released before CS goes high; the lock stays held throughout.
                _image.UnlockBits(bd);
                gpio.Write_Gpo(CS, HIGH);
                gpio.Lock();
            }
        }
        #endregion

        #region Display commands
        public void Clear()
        {
            if (IsDisposed)
                return;

            // Only blanks the canvas; the display keeps its old image until Display or the next
            // scroll frame.
            lock (_autoScrollLock)
            lock (_lock)
            {
                if (IsInitialized)
                {
                    Graphics.Clear(ForeColor == DisplayColor.White ? Color.Black : Color.White);
                }
            }
        }

        /// <summary>
        /// Ignored before Initialize, as are TurnOn and the scroll commands.
        /// </summary>
        public void TurnOff()
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    SendCommand(COMMAND_DISPLAYOFF);
                }
            }
        }

        public void TurnOn()
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    SendCommand(COMMAND_DISPLAYON);
                }
            }
        }


        /// <summary>
        /// Keeps IsInverted in step, so a later Invert toggles from what was sent.
        /// </summary>
        public void InvertDisplay(bool inverted)
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    IsInverted = inverted;
                    if (inverted)
                    {
                        SendCommand(COMMAND_INVERTDISPLAY);
                    }
                    else
                    {
                        SendCommand(COMMAND_NORMALDISPLAY);
                    }
                }
            }
        }

        public void StartScrollRight(byte start, byte stop)
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    // Any active hardware scroll is turned off before the new scroll parameters
                    // are sent.
                    SendCommand(COMMAND_DEACTIVATE_SCROLL);
                    SendCommand(COMMAND_RIGHT_HORIZONTAL_SCROLL);
                    SendCommand(0X00);
                    SendCommand(start);
                    SendCommand(0X00);
                    SendCommand(stop);
                    SendCommand(0X00);
                    SendCommand(0XFF);
                    SendCommand(COMMAND_ACTIVATE_SCROLL);

                    IsScrolling = true;
                }
            }
        }

        public void StartScrollLeft(byte start, byte stop)
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    IsScrolling = false;
                    SendCommand(COMMAND_DEACTIVATE_SCROLL);
                    SendCommand(COMMAND_LEFT_HORIZONTAL_SCROLL);
                    SendCommand(0X00);
                    SendCommand(start);
                    SendCommand(0X00);
                    SendCommand(stop);
                    SendCommand(0X00);
                    SendCommand(0XFF);
                    SendCommand(COMMAND_ACTIVATE_SCROLL);
                    IsScrolling = true;
                }
            }
        }

        public void StartScrollDiagonalRight(byte start, byte stop)
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    IsScrolling = false;
                    SendCommand(COMMAND_DEACTIVATE_SCROLL);
                    SendCommand(COMMAND_SET_VERTICAL_SCROLL_AREA);
                    SendCommand(0X00);
                    // The vertical scroll area covers all 32 rows.
                    SendCommand((byte)Height);
                    SendCommand(COMMAND_VERTICAL_AND_RIGHT_HORIZONTAL_SCROLL);
                    SendCommand(0X00);
                    SendCommand(start);
                    SendCommand(0X00);
                    SendCommand(stop);
                    SendCommand(0X01);
                    SendCommand(COMMAND_ACTIVATE_SCROLL);
                    IsScrolling = true;
                }
            }
        }

        public void StartScrollDiagonalLeft(byte start, byte stop)
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    IsScrolling = false;
                    SendCommand(COMMAND_DEACTIVATE_SCROLL);
                    SendCommand(COMMAND_SET_VERTICAL_SCROLL_AREA);
                    SendCommand(0X00);
                    SendCommand((byte)Height);
                    SendCommand(COMMAND_VERTICAL_AND_LEFT_HORIZONTAL_SCROLL);
                    SendCommand(0X00);
                    SendCommand(start);
                    SendCommand(0X00);
                    SendCommand(stop);
                    SendCommand(0X01);
                    SendCommand(COMMAND_ACTIVATE_SCROLL);
                    IsScrolling = true;
                }
            }
        }

        /// <summary>
        /// Raising the generation makes a queued or running AutoScroll stop at its next check.
        /// Before Initialize nothing happens.
        /// </summary>
        public void StopScroll()
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    SendCommand(COMMAND_DEACTIVATE_SCROLL);
                    IsScrolling = false;
                    Interlocked.Increment(ref _scrollGeneration);
                }
            }
        }
        #endregion

        #region Convenience methods
        /// <summary>
        /// Toggles from IsInverted, which InvertDisplay also keeps up to date.
        /// </summary>
        public void Invert()
        {
            lock (_lock)
            {
                if (IsInitialized)
                {
                    if (IsInverted)
                    {
                        SendCommand(COMMAND_NORMALDISPLAY);
                        IsInverted = false;
                    }
                    else
                    {
                        SendCommand(COMMAND_INVERTDISPLAY);
                        IsInverted = true;
                    }
                }
            }
        }
        #endregion

        #region OLED Parameters
        /// <summary>
        /// 128 columns by 32 rows.
        /// </summary>
        const byte DisplayWidth = 128;
        const byte DisplayHeight = 32;
        // 128x32 Display Parameters
        const byte PAGE_START = 0x00;
        const byte PAGE_END = 0x03;
        const byte COLUMN_START = 0x00;
        // Rendering Stepping
        const int PAGE_MAX = 0x1000;
        /// <summary>
        /// PAGE_MAX 0x1000 = 4096 = 32 rows x 128 pixels. PAGE_STEP 0x400 = 1024 = one 8-row band.
        /// </summary>
        const int PAGE_STEP = 0x400;
        /// <summary>
        /// XLIMIT is the last column (127), and YARRAY is 128, the number of pixels per bitmap row
        /// used for indexing.
        /// </summary>
        const byte XLIMIT = 0x7F;
        const byte YLIMIT = 0x1F;
        const byte YARRAY = 0x80;
        #endregion
    }
}
