/*
 * Computes a 32-bit CRC one bit at a time, most significant bit first, with polynomial 0x04C11DB7,
 * starting from all ones and returning the register unchanged.
 */
namespace MyLib2018
{
    public class CRC
    {
        public static uint Crc32(byte[] data)
        {
            uint crc = 0xffffffffU;
            for (int i = 0; i < data.Length; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (((crc >> 31) & 1) != ((data[i] >> (7 - j)) & 1))
                    {
                        crc = (crc << 1) ^ 0x04C11DB7;
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }
            }
            return crc ^ 0x00000000U;
        }

       
    }
}
