/*
 * Stands in for InpOutx64.dll, the port driver of the OLED front panel's hardware (port I/O to the
 * Super-IO chip whose GPIO pins drive the panel), which can't be had here. Built as a shared
 * library whose file name is exactly InpOutx64.dll, so Mono's DllImport("InpOutx64.dll") loads it.
 *
 * It emulates what MX81H_GPIO and OLEDDisplay drive:
 * - the Super-IO index/data pair at 0x4E/0x4F: two 0x87 writes to the index port enter the
 *   configuration mode, 0xAA leaves it; register 7 selects the logical device; registers are kept
 *   per logical device and read back as written, except the pin-status registers 0x92 and 0xA2,
 *   which read the output levels of 0x91 and 0xA1 on the pins 0x90 and 0xA0 make outputs;
 * - on logical device 6, bit 0 of 0x91 is the panel's reset line, and bits 3-6 of 0xA1 are its
 *   serial lines CS, DC, CLK and DATA;
 * - the SSD1306-style controller of the 128x32 panel: with CS low, DATA is shifted in MSB first on
 *   each rising CLK edge; after 8 bits the byte is a command when DC is low and display RAM data
 *   when DC is high (CS going low starts a fresh byte). Commands and their argument bytes are
 *   decoded (display on/off, normal/inverse, entire display on, contrast, memory addressing mode,
 *   column and page address windows, scrolling) and kept in order in a log; data bytes are written
 *   to the display RAM at the address pointer, which moves as the addressing mode says.
 *
 * Read-back for tests: StandInPixel(x, y) is pixel (column x, row y) of the display RAM (bit y%8
 * of the byte at page y/8, column x), StandInLitPixels counts the lit pixels of the 128x32 panel,
 * StandInCommandCount/StandInCommand give the command bytes received (arguments included),
 * StandInDisplayOn/StandInInverted/StandInContrast the decoded state, StandInReset starts over.
 *
 * Build: sh build.sh <output folder>
 */
#include <string.h>

#define WIDTH 128
#define PAGES 8
#define PANEL_ROWS 32
#define LOG_SIZE 65536

#define SIO_INDEX 0x4E
#define SIO_DATA 0x4F
#define GPIO_LDN 6

#define PIN_CS 0x08
#define PIN_DC 0x10
#define PIN_CLK 0x20
#define PIN_DATA 0x40

static unsigned char regs[256][256];
static int config_mode, unlock_writes, ldn, index_reg;
static unsigned char lines, reset_line = 1;

static int shift, bits;
static unsigned char ram[PAGES][WIDTH];
static unsigned char cmd[8];
static int cmd_len, cmd_need;
static unsigned char log_bytes[LOG_SIZE];
static int log_count;

static int display_on, inverted, entire_on, scrolling, contrast = 0x7F, addressing = 2;
static int col, page, col_start, col_end = WIDTH - 1, page_start, page_end = PAGES - 1;

static void panel_reset(void)
{
    display_on = inverted = entire_on = scrolling = 0;
    contrast = 0x7F;
    addressing = 2;
    col = page = col_start = page_start = 0;
    col_end = WIDTH - 1;
    page_end = PAGES - 1;
    cmd_len = cmd_need = shift = bits = 0;
}

static int arguments(unsigned char c)
{
    switch (c)
    {
    case 0x20: case 0x81: case 0x8D: case 0xA8: case 0xD3: case 0xD5: case 0xD9: case 0xDA: case 0xDB:
        return 1;
    case 0x21: case 0x22: case 0xA3:
        return 2;
    case 0x29: case 0x2A:
        return 5;
    case 0x26: case 0x27:
        return 6;
    default:
        return 0;
    }
}

static void apply(void)
{
    unsigned char c = cmd[0];
    if (c == 0xAE || c == 0xAF) display_on = c & 1;
    else if (c == 0xA6 || c == 0xA7) inverted = c & 1;
    else if (c == 0xA4 || c == 0xA5) entire_on = c & 1;
    else if (c == 0x2E || c == 0x2F) scrolling = c & 1;
    else if (c == 0x81) contrast = cmd[1];
    else if (c == 0x20) addressing = cmd[1] & 3;
    else if (c == 0x21) { col = col_start = cmd[1] & 0x7F; col_end = cmd[2] & 0x7F; }
    else if (c == 0x22) { page = page_start = cmd[1] & 7; page_end = cmd[2] & 7; }
    else if (c < 0x10) col = (col & 0xF0) | c;
    else if (c < 0x20) col = (col & 0x0F) | ((c & 0x07) << 4);
    else if (c >= 0xB0 && c <= 0xB7) page = c & 7;
}

static void command(unsigned char c)
{
    if (log_count < LOG_SIZE)
        log_bytes[log_count++] = c;
    if (cmd_need == 0)
    {
        cmd_len = 0;
        cmd_need = arguments(c) + 1;
    }
    cmd[cmd_len++] = c;
    if (--cmd_need == 0)
        apply();
}

static void data(unsigned char d)
{
    ram[page][col] = d;
    if (addressing == 1)
    {
        if (page++ >= page_end) { page = page_start; if (col++ >= col_end) col = col_start; }
    }
    else if (addressing == 0)
    {
        if (col++ >= col_end) { col = col_start; if (page++ >= page_end) page = page_start; }
    }
    else if (col++ >= WIDTH - 1)
        col = 0;
}

static void set_lines(unsigned char now)
{
    unsigned char was = lines;
    lines = now;
    if ((now & PIN_CS) && !(was & PIN_CS))
        return;
    if (!(now & PIN_CS) && (was & PIN_CS))
    {
        shift = bits = 0;
        return;
    }
    if (!(now & PIN_CS) && (now & PIN_CLK) && !(was & PIN_CLK))
    {
        shift = ((shift << 1) | ((now & PIN_DATA) ? 1 : 0)) & 0xFF;
        if (++bits == 8)
        {
            bits = 0;
            if (now & PIN_DC) data((unsigned char)shift);
            else command((unsigned char)shift);
        }
    }
}

static void write_register(int reg, unsigned char value)
{
    if (reg == 7) { ldn = value; return; }
    regs[ldn][reg] = value;
    if (ldn != GPIO_LDN) return;
    if (reg == 0x91 || reg == 0x90)
    {
        int level = (regs[GPIO_LDN][0x90] & 1) ? (regs[GPIO_LDN][0x91] & 1) : 1;
        if (reset_line && !level) panel_reset();
        reset_line = level;
    }
    else if (reg == 0xA1 || reg == 0xA0)
        set_lines(regs[GPIO_LDN][0xA1] & regs[GPIO_LDN][0xA0]);
}

static unsigned char read_register(int reg)
{
    if (reg == 7) return (unsigned char)ldn;
    if (ldn == GPIO_LDN && reg == 0x92) return regs[GPIO_LDN][0x91] & regs[GPIO_LDN][0x90];
    if (ldn == GPIO_LDN && reg == 0xA2) return regs[GPIO_LDN][0xA1] & regs[GPIO_LDN][0xA0];
    return regs[ldn][reg];
}

void Out32(short port, short value)
{
    unsigned char v = (unsigned char)value;
    if ((unsigned short)port == SIO_INDEX)
    {
        if (!config_mode)
        {
            unlock_writes = v == 0x87 ? unlock_writes + 1 : 0;
            if (unlock_writes == 2) { config_mode = 1; unlock_writes = 0; }
        }
        else if (v == 0xAA)
            config_mode = 0;
        else
            index_reg = v;
    }
    else if ((unsigned short)port == SIO_DATA && config_mode)
        write_register(index_reg, v);
}

short Inp32(short port)
{
    if ((unsigned short)port == SIO_DATA && config_mode)
        return read_register(index_reg);
    return 0xFF;
}

int IsInpOutDriverOpen(void)
{
    return 1;
}

int StandInPixel(int x, int y)
{
    if (x < 0 || x >= WIDTH || y < 0 || y >= PAGES * 8) return 0;
    return (ram[y / 8][x] >> (y % 8)) & 1;
}

int StandInLitPixels(void)
{
    int lit = 0;
    for (int y = 0; y < PANEL_ROWS; y++)
        for (int x = 0; x < WIDTH; x++)
            lit += StandInPixel(x, y);
    return lit;
}

int StandInCommandCount(void) { return log_count; }
int StandInCommand(int i) { return i >= 0 && i < log_count ? log_bytes[i] : -1; }
int StandInDisplayOn(void) { return display_on; }
int StandInInverted(void) { return inverted; }
int StandInContrast(void) { return contrast; }

void StandInReset(void)
{
    memset(ram, 0, sizeof ram);
    log_count = 0;
    panel_reset();
}
