/*
 * Checks small library helpers against the real environment and known values. The network card
 * list is compared with NetworkInterface, registry storage is tested under the current user, AES
 * and CRC output are checked against reference results, and the CSV-backed MAC name store runs in
 * a temporary directory. The assembly attribute turns off parallel test runs for the whole test
 * assembly. Tests here and in the other classes share static state, such as CReadNetCard._nciList,
 * NetworkRelay's static fields and the process's current directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using MyLib2018.ExcelTable;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyLib2018.Tests
{
    public class HelperTests
    {
        [Fact]
        public void ReadNetCard_ListsEachCardWithItsIPv4AddressesButLoopback()
        {
            // _nciList is static and other tests fill it with a loopback card, so it is emptied
            // before and after the scan.
            CReadNetCard._nciList.Clear();
            CReadNetCard.GetNetworkInterfaceMessage();

            // Builds the expected "name=address" list from NetworkInterface: per interface, the
            // IPv4 unicast addresses other than 127.0.0.1. Interfaces without any such address are
            // dropped, and interface order is kept.
            var expected = NetworkInterface.GetAllNetworkInterfaces()
                .Select(n => n.GetIPProperties().UnicastAddresses
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork && a.Address.ToString() != "127.0.0.1")
                    .Select(a => n.Name + "=" + a.Address).ToList())
                .Where(l => l.Count > 0).SelectMany(l => l).ToList();
            var listed = CReadNetCard._nciList.SelectMany(c => c.IPv4List.Select(ip => c.adapter.Name + "=" + ip)).ToList();
            Assert.Equal(expected, listed);
            Assert.All(CReadNetCard._nciList, c => Assert.NotNull(c.adapter.GetPhysicalAddress));
            // 无Windows注册表中的网卡信息：物理网卡IP列表为空
            Assert.Empty(CReadNetCard.GetPhysicsNetworkCardIP());
            CReadNetCard._nciList.Clear();
        }

        [Fact]
        public void RegEditCtl_StoresAValueAndAddsChecksAndDeletesAStartupEntry()
        {
            // 主机（Windows）本来就有的键
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion").Close();
            var reg = new CRegEditCtl();
            // Removes a value left by an earlier run, since the constructor below writes only when
            // no value exists yet.
            reg.DeleteKey("NRConfigSoft");

            // Constructing with a path stores it under NRConfigSoft, and the separate reg instance
            // reads it back, so the value lives in the registry and not in the object.
            new CRegEditCtl(@"/srv/NRConfig.db");
            Assert.Equal(@"/srv/NRConfig.db", reg.GetDBPath("NRConfigSoft"));
            Assert.Equal(@"/srv/NRConfig.db", reg.ReadRegedit("NRConfigSoft", "NRConfigSoft"));
            new CRegEditCtl(@"/srv/other.db");   // 已有值时不改写
            Assert.Equal(@"/srv/NRConfig.db", reg.GetDBPath("NRConfigSoft"));
            reg.DeleteKey("NRConfigSoft");
            Assert.Null(reg.ReadRegedit("NRConfigSoft", "NRConfigSoft"));
            // A missing value gives null from ReadRegedit but an empty string from GetDBPath.
            Assert.Equal("", reg.GetDBPath("NRConfigSoft"));

            // The name-and-path constructor adds an entry named MyLib2018TestEntry with the path
            // as its data; the test deletes it again so nothing stays behind.
            var run = new CRegEditCtl("MyLib2018TestEntry", "/opt/test/app.exe");
            Assert.Equal("/opt/test/app.exe", run.GetRegistData("MyLib2018TestEntry"));
            Assert.True(run.IsRegeditExit("MyLib2018TestEntry"));
            run.DeleteRegist("MyLib2018TestEntry");
            Assert.False(run.IsRegeditExit("MyLib2018TestEntry"));
            // After deletion IsRegeditExit is false and GetRegistData gives an empty string rather
            // than null.
            Assert.Equal("", run.GetRegistData("MyLib2018TestEntry"));
        }

        [Fact]
        public void Aes_IsEcbWithZeroPaddingAndRoundTripsTextAndBytes()
        {
            string key = "0000000000000000";
            string text = "AT+VER=?\r\n";
            byte[] cipher = AESHelper.AESEncrypt2(text, key);
            // The string overload and the byte overload must give the same cipher for the UTF-8
            // bytes of one text.
            Assert.Equal(cipher, AESHelper.AESEncrypt2(Encoding.UTF8.GetBytes(text), key));
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                // The 10-byte command plus six zero bytes makes one 16-byte block, and ECB without
                // padding over it must equal the helper's output, which pins down both the mode
                // and zero padding; the 16-character key is 16 UTF-8 bytes, an AES-128 key.
                byte[] block = new byte[16];
                Encoding.UTF8.GetBytes(text).CopyTo(block, 0);
                Assert.Equal(aes.CreateEncryptor().TransformFinalBlock(block, 0, 16), cipher);
            }
            Assert.Equal(text, AESHelper.AESDecrypt2(cipher, key));   // 零填充去掉
            // AESEncrypt is the Base64 text of the same cipher bytes, and the last line
            // round-trips Chinese text, which takes several UTF-8 bytes per character.
            Assert.Equal(Convert.ToBase64String(cipher), AESHelper.AESEncrypt(text, key));
            Assert.Equal("模块名称", AESHelper.AESDecrypt(AESHelper.AESEncrypt("模块名称", key), key));
        }

        [Fact]
        public void Crc32_GivesTheMsbFirstCrcOfTheCheckString()
        {
            // "123456789" is the usual CRC check input. The common reflected CRC-32 gives
            // 0xCBF43926 for it, so this expected value holds only for the
            // most-significant-bit-first calculation the test name states.
            Assert.Equal(0x0376E6E7u, CRC.Crc32(Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void MacNameMaker_CreatesAddsUpdatesAndReloadsTheCsv()
        {
            string old = Directory.GetCurrentDirectory();
            // The store's file is configdata/configdata.csv relative to the current directory, so
            // each run works in an empty temporary directory of its own.
            string dir = Path.Combine(Path.GetTempPath(), "macname" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            try
            {
                var maker = new MacNameMaker();
                string csv = Path.Combine("configdata", "configdata.csv");
                // A new maker on an empty directory creates the file with just this header line.
                Assert.Equal("序号,创建日期,修改日期,MAC地址,设备名称,Do通道数,Di通道数", File.ReadAllLines(csv)[0]);

                DateTime now = DateTime.Now;
                maker.ModifyRelayBody(new RelayBody { CreateDate = now, ModifyDate = now, Mac = "48:D2:24:02:76:BB", Name = "702_数字DI模块_433", OutputNum = "2", InputNum = "2" });
                maker.ModifyRelayBody(new RelayBody { CreateDate = now, ModifyDate = now, Mac = "48:D2:24:02:76:BC", Name = "B", OutputNum = "4", InputNum = "0" });
                maker.ModifyRelayBody(new RelayBody { CreateDate = now, ModifyDate = now, Mac = "48:D2:24:02:76:BB", Name = "大厅", OutputNum = "8", InputNum = "8" });
                // One header and two records: the third call has the first MAC again, so it
                // updates that record instead of adding one.
                Assert.Equal(3, File.ReadAllLines(csv).Length);

                var again = new MacNameMaker();
                Assert.Equal(2, again.csvCtl.tList.Count);
                RelayBody first = again.csvCtl.tList[0];
                // The reload sees the updated first record, with Id 1, the new name and 8 and 8
                // channels, and numbers the second record 2.
                Assert.Equal(new object[] { 1, "48:D2:24:02:76:BB", "大厅", "8", "8" }, new object[] { first.Id, first.Mac, first.Name, first.OutputNum, first.InputNum });
                Assert.Equal(2, again.csvCtl.tList[1].Id);

                // 没有字段行的文件（FirstRead 为 false）：第一行也是数据，写回时不加字段行
                File.WriteAllLines("plain.csv", new[] { "a", "b" });
                var plain = new CsvCtl<string>("plain.csv") { String2TClass = s => s, TClass2String = s => s };
                plain.ReadFile();
                Assert.Equal(new[] { "a", "b" }, plain.tList);
                plain.WriteFile();
                Assert.Equal(new[] { "a", "b" }, File.ReadAllLines("plain.csv"));
            }
            finally
            {
                // The old directory is restored before the delete, so the process no longer sits
                // in the directory being removed.
                Directory.SetCurrentDirectory(old);
                Directory.Delete(dir, true);
            }
        }
    }
}
