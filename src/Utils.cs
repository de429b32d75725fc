/*
 * Converts between hex text and characters, joins four bytes into a big-endian unsigned integer,
 * and maps 40001-based address strings to zero-based ushort addresses and back.
 */
using System;
using System.Text;

namespace EnergyAnalyzer
{
    class Utils
    {
        private string ConvertAscii(string hexString)
        {
            try
            {
                string ascii = string.Empty;
                for (int i = 0; i < hexString.Length; i += 2)
                {
                    // Two hex digits make one character, and zero bytes are skipped. Odd-length or
                    // non-hex input throws; the exception is caught, so the method returns an
                    // empty string.
                    string hs = hexString.Substring(i, 2);
                    uint decval = Convert.ToUInt32(hs, 16);
                    if (decval > 0)
                    {
                        char character = Convert.ToChar(decval);
                        ascii += character;
                    }
                }
                return ascii;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
            return string.Empty;
        }

        private string ConvertHex(String asciiString)
        {
            var sb = new StringBuilder();
            var bytes = Encoding.UTF8.GetBytes(asciiString);

            foreach (var t in bytes)
            {
                // Each UTF-8 byte becomes two lowercase hex digits, e.g. "A" gives "41".
                sb.Append(string.Format("{0:x2}", t));
            }
            return sb.ToString();
        }

        public uint ByteToUint(byte b1, byte b2, byte b3, byte b4)
        {
            byte[] bytes = { b1, b2, b3, b4 };
            // b1 is the most significant byte on any platform, e.g. 0x00, 0x00, 0x01, 0x02 gives
            // 258.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToUInt32(bytes, 0);
        }

        public static ushort shortAdres(string adres)
        {
            // This is the inverse of strAdres: "40001" gives 0 and "40349" gives 348.
            return (ushort)(Convert.ToInt32(adres) - 40001);
        }

        public static string strAdres(ushort adres)
        {
            return (adres + 40001).ToString();
        }
    }
}
