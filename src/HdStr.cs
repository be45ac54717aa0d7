/*
 * Static helpers for hex text: conversion between hex digits and bytes, a validity test, byte
 * reversal, byte-sum checksums, a string tail and a message box. One shared StreamWriter serves
 * the text-file helpers: TxtFile_Open must come before TxtFile_WriteLine, and TxtFile_Close sets
 * it to null, so writing after a close fails until the file is opened again.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace VeldeNex
{
    /// <summary>
    /// Hex text helpers: bytes are written as upper-case hex digits with no separators.
    /// </summary>
    public class HdStr
    {
        static StreamWriter TxtFile;

        public static byte[] HexStr2ByteArray(string HexStr)
        {
            // An odd trailing digit is ignored: "ABC" gives the single byte 0xAB.
            byte[] Bytes = new byte[HexStr.Length / 2];
            for (int i = 0; i < Bytes.Length; i++)
                Bytes[i] = Convert.ToByte(HexStr.Substring(i * 2, 2), 16);
            return Bytes;
        }

        /// <summary>
        /// Len -1 converts every byte, otherwise the first Len bytes.
        /// </summary>
        public static string ByteArray2HexStr(byte[] Bytes, int Len)
        {
            if (Len < 0) Len = Bytes.Length;
            // BitConverter writes "0A-1B"; removing the dashes leaves "0A1B", in upper case.
            return BitConverter.ToString(Bytes, 0, Len).Replace("-", "");
        }

        public static byte HexStr_2_Byte(string HexStr)
        {
            return Convert.ToByte(HexStr, 16);
        }

        public static uint HexStr_2_Uint32(string HexStr)
        {
            return Convert.ToUInt32(HexStr, 16);
        }

        public static bool HexStr_CheckValidity(string HexStr)
        {
            // Empty text is invalid; upper- and lower-case hex digits are both accepted.
            if (HexStr == "") return false;
            foreach (char c in HexStr)
            {
                if (!Uri.IsHexDigit(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Reverses the byte order: "00001234" gives "34120000".
        /// </summary>
        public static string HexStr_Antitone(string HexStr)
        {
            string RetStr = "";
            // Pairs are taken from the end, so with odd length the first digit is lost: "ABC"
            // gives "BC".
            for (int i = HexStr.Length - 2; i >= 0; i -= 2)
                RetStr += HexStr.Substring(i, 2);
            return RetStr;
        }

        public static string OneHexStr_Sum_1Byte(string HexStr)
        {
            // The byte sum modulo 256: "FF02" sums to 257 and gives "01".
            return (HexStr_Sum(HexStr) & 0xFF).ToString("X2");
        }

        public static string OneHexStr_Sum_2Byte(string HexStr)
        {
            // The same sum modulo 65536, four digits: "FF02" gives "0101".
            return (HexStr_Sum(HexStr) & 0xFFFF).ToString("X4");
        }

        static int HexStr_Sum(string HexStr)
        {
            int Sum = 0;
            foreach (byte b in HexStr2ByteArray(HexStr))
                Sum += b;
            return Sum;
        }

        public static string RIGHT(string Str, int n)
        {
            return Str.Substring(Str.Length - n);
        }

        public static void MsgBox(string Msg)
        {
            MessageBox.Show(Msg);
        }

        /// <summary>
        /// Mode "W" creates or overwrites the file; any other mode appends to it.
        /// </summary>
        public static void TxtFile_Open(string FileName, string Mode)
        {
            // The second StreamWriter argument is append, so "W" truncates and any other mode adds
            // to the end.
            TxtFile = new StreamWriter(FileName, Mode != "W");
        }

        public static void TxtFile_WriteLine(string Line)
        {
            TxtFile.WriteLine(Line);
        }

        public static void TxtFile_Close()
        {
            TxtFile.Close();
            TxtFile = null;
        }
    }
}
