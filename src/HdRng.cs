/*
 * Generates random hex strings and ints from one System.Random, created on first use and shared by
 * both methods.
 */
using System;

namespace VeldeNex
{
    public class HdRng
    {
        static Random ran;
        /// <summary>
        /// 产生传入字节数长度的字符串。输出格式"3132333435"，传入的Byte数是5.
        /// </summary>
        public static string GenRandomHexString(int ByteCnt)
        {
            if (ran == null)
                ran = new Random();
            string ran_phy_Str="";
            while (ByteCnt > 0)
            {
                ByteCnt--;
                // Each byte is Next() modulo 256 written as two uppercase hex digits, so ByteCnt 3
                // gives six characters and zero gives an empty string.
                ran_phy_Str += (ran.Next() % 256).ToString("X2");
            }
            return ran_phy_Str;
        }

        /// <summary>
        /// 产生一个整数int
        /// </summary>
        public static int GenRandomInt(int MaxValue = int.MaxValue)
        {
            if (ran == null)
                ran = new Random();
            return ran.Next() % MaxValue;
        }
    }
}
