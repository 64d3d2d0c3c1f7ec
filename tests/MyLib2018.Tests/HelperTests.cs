using System;
using System.Security.Cryptography;
using System.Text;
using MyLib2018;
using Xunit;

namespace MyLib2018.Tests
{
    public class HelperTests
    {
        // J17
        [Fact]
        public void Crc32_GivesTheMsbFirstCrcOfTheCheckString()
        {
            Assert.Equal(0x0376E6E7u, CRC.Crc32(Encoding.ASCII.GetBytes("123456789")));
        }

        // J16
        [Fact]
        public void Aes_RoundTripsTextAndBytes()
        {
            string key = "0000000000000000";
            Assert.Equal("AT+NAME=?\r\n", AESHelper.AESDecrypt(AESHelper.AESEncrypt("AT+NAME=?\r\n", key), key).TrimEnd('\0'));
            byte[] cipher = AESHelper.AESEncrypt2("AT+VER=?\r\n", key);
            Assert.Equal("AT+VER=?\r\n", AESHelper.AESDecrypt2(cipher, key).TrimEnd('\0'));
        }
    }
}
