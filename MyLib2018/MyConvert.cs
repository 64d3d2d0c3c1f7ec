/*
 * Static helpers that convert between strings and byte arrays with Encoding.Default, so the bytes
 * depend on the runtime's default encoding.
 */
using System.Text;

namespace MyLib2018
{
    public class MyConvert
    {
        /// <summary>
        /// 字节数组转字符串（本机默认编码）
        /// </summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// 字符串转字节数组（本机默认编码）
        /// </summary>
        public static byte[] StringToByteArray(string str)
        {
            return Encoding.Default.GetBytes(str);
        }
    }
}
