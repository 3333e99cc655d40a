/*
 * Converts between dotted IPv4 text and 32-bit unsigned integers, with a validator used by one
 * parser. atoip checks the text with isip first and returns 0 when it fails. The other pair parses
 * and formats directly, first octet in the highest byte.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace DalneTec.Utils
{
    public static class IPManipulateUtil
    {
        public static uint atoip(string strIP)
        {
            if (!isip(strIP))
            {
                return 0;
            }
            char[] array = strIP.ToCharArray();
            uint lip = 0;
            uint i = 0;
            uint ix;
            for (ix = 0; ix < array.Length; ix++)
            {
                if (array[ix] == '.' || array[ix] == 0)
                {
                    lip = (lip << 8) + i;
                    i = 0;
                }
                else
                {
                    i = (i * 10) + (uint)(array[ix] - '0');
                }
            }
            lip = (lip << 8) + i;
            return lip;
        }

        /// <summary>
        /// Accepts only digits and dots, exactly three dots, and no segment above 255; spaces or
        /// signs make it false.
        /// </summary>
        public static bool isip(string strIP)
        {
            if (String.IsNullOrEmpty(strIP))
            {
                return false;
            }
            char[] array = strIP.ToCharArray();
            // '.' 的个数；
            int pointNumber = 0;
            int i;
            for (i = 0; i < array.Length; i++)
            {
                // [0 - 9] 且 结尾带空格 case 不合法；
                if (array[i] != '.')
                {
                    if ('0' > array[i] || array[i] > '9')
                        return false;
                }
                // 统计 '.' 的个数；
                if (array[i] == '.')
                {
                    pointNumber++;
                }
            }
            // Second pass builds each segment's number so the 255 limit can be checked.
            if (pointNumber == 3)
            {
                uint lip = 0;
                uint i2 = 0;
                for (i = 0; i < array.Length; i++)
                {
                    if (array[i] == '.' || array[i] == 0)
                    {
                        // IPv4 每段 IP 最大 255；
                        if (i2 > 255)
                        {
                            return false;
                        }
                        lip = (lip << 8) + i2;
                        i2 = 0;
                    }
                    else
                    {
                        i2 = (i2 * 10) + (uint)(array[i] - '0');
                    }
                }
                // The last segment has no dot after it, so it is checked here.
                if (i2 > 255)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        // "192.168.1.0" --> 3232235776
        public static uint GetUIntFromIP(string ipStr)
        {
            // byte.Parse throws for a segment that is not a number from 0 to 255, and only the
            // first four segments are used.
            string[] ipSegment = ipStr.Split('.');
            List<byte> intIpSegment = new List<byte>();

            foreach (string segment in ipSegment)
            {
                intIpSegment.Add(byte.Parse(segment));
            }
            uint ret = 0;
            for (int i = 0; i < 4; i++)
            {
                ret += ((uint)intIpSegment[i] << (24 - i * 8));
            }
            return ret;
        }
        // 3232235776 --> "192.168.1.0"
        public static string GetIPStrFromUint(uint ip)
        {
            // Each octet is taken from the top down; 3232235776 gives 192 first, then 168, 1 and
            // 0.
            byte ip1 = (byte)(ip >> 24);
            byte ip2 = (byte)((ip - (ip1 << 24)) >> 16);
            byte ip3 = (byte)((ip - (ip2 << 16) - (ip1 << 24)) >> 8);
            byte ip4 = (byte)((ip - (ip2 << 16) - (ip1 << 24) - (ip3 << 8)));
            return string.Format("{0}.{1}.{2}.{3}", ip1, ip2, ip3, ip4);
        }
    }
}
