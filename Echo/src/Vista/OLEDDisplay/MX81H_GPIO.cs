/*
 * Reads and writes chip registers through an index/data port pair, using the InpOutx64 exports
 * Out32 and Inp32. A register number goes to the index port, then the value is written to or read
 * from the data port. Initialize writes a fixed set of registers once. The bit helpers read one
 * register, change a single bit and write the byte to a neighbouring register, between Unlock and
 * Lock calls made by the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace Vista.OLEDDisplay
{
    public class MX81H_GPIO
    {
        private const short SIO_INDEX = 0x4E;
        private const short SIO_DATA = 0x4F;

        private const byte CS = 0;
        private const byte DC = 1;
        private const byte CLK = 2;
        private const byte DATA = 3;

        /// <summary>
        /// Set only after the setup writes; a failed attempt leaves it false, so the next call
        /// tries again.
        /// </summary>
        private bool _initialized;

        [DllImport("InpOutx64.dll", EntryPoint = "Out32")]
        private static extern void Out32(short sio, short value);
        [DllImport("InpOutx64.dll", EntryPoint = "Inp32")]
        private static extern short Inp32(short sio);
        [DllImport("InpOutx64.dll", EntryPoint = "IsInpOutDriverOpen")]
        private static extern bool IsInpOutDriverOpen();

        public bool Initialize()
        {
            if (!_initialized)
            {
                if(IsInpOutDriverOpen())
                {
                    Unlock();
                    Ldn(0x06);
                    Write_Reg(0x30, 1);
                    Write_Reg(0xA0, 0x7B);
                    Write_Reg(0x90, 0x0F);
                    Lock();

                    _initialized = true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        public void Unlock()
        {
            Out32(SIO_INDEX, 0x87);
            Out32(SIO_INDEX, 0x87);
        }

        public void Lock()
        {
            Out32(SIO_INDEX, 0xAA);
        }

        public void Ldn(byte ldn)
        {
            Out32(SIO_INDEX, 7);
            Out32(SIO_DATA, ldn);
        }

        public void Write_Reg(byte reg, byte val)
        {
            Out32(SIO_INDEX, reg);
            Out32(SIO_DATA, val);
        }

        public byte Read_Reg(byte reg)
        {
            Out32(SIO_INDEX, reg);
            return (byte)Inp32(SIO_DATA);
        }

        /// <summary>
        /// Reads the current byte from 0xA2 and writes the changed byte to 0xA1, with bit n at
        /// position n + 3. For bit 2 the mask is 1 &lt;&lt; 5 = 0x20. Any nonzero val sets the bit,
        /// so a masked byte such as 0x80 counts as high.
        /// </summary>
        public void Write_Gpo(byte bit, byte val)
        {
            if(val > 0)
            {
                Write_Reg(0xA1, (byte)(Read_Reg(0xA2) | (1 << (bit + 3))));
            }
            else
            {
                Write_Reg(0xA1, (byte)(Read_Reg(0xA2) & ~(1 << (bit + 3))));
            }
        }

        /// <summary>
        /// The same read-modify-write on bit 0, reading 0x92 and writing 0x91.
        /// </summary>
        public void Reset(byte val)
        {
            if (val > 0)
            {
                Write_Reg(0x91, (byte)(Read_Reg(0x92) | 1));
            }
            else
            {
                Write_Reg(0x91, (byte)(Read_Reg(0x92) & ~1));
            }
        }

        public Int32 Read_Gpi(byte bit)
        {
            return (Read_Reg(0x92) >> bit) & 1;
        }

        public Int32 Read_Gpo(byte bit)
        {
            return (Read_Reg(0xA2) >> (bit + 3)) & 1;
        }
    }
}
