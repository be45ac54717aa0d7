/*
 * Computes a 16-bit CRC and the MD5 and SHA digests over bytes given as hex text, and returns the
 * result as hex text. Each method turns its input into bytes with HdStr.HexStr2ByteArray. The
 * digest methods first strip spaces, tabs and commas, and format the hash with
 * HdStr.ByteArray2HexStr. CRC16_Check splits its input into data and a trailing four-character
 * CRC, then compares that CRC with what CRC16_Calc returns for the data.
 */
using System;
using System.Security.Cryptography;

namespace VeldeNex
{
    public class HdHash
    {
        public static String CRC16_Calc(String HexStrBytes)
        {
            UInt16 uiCrc = 0xffff;
            // The input is parsed as given; only CRC16_Check strips whitespace before calling this
            // method.
            Byte[] Data = HdStr.HexStr2ByteArray(HexStrBytes);

            foreach (Byte item in Data)
            {
                Byte uTemp = item;
                // Each byte is XORed with the low byte of the running CRC and then with its own
                // low nibble shifted up, and the result is mixed into the CRC shifted right by
                // eight.
                uTemp = (Byte)(uTemp ^ (uiCrc & 0x00ff));
                uTemp = (Byte)(uTemp ^ ((uTemp & 0x0f) << 4));
                uiCrc = (UInt16)((uiCrc >> 8) ^ (uTemp << 8) ^ (uTemp << 3) ^ (uTemp >> 4));
            }
            // The inverted CRC is written low byte first, so a final value of 0x1234 returns
            // "3412".
            return (((UInt16)(uiCrc ^ 0xffff)).ToString("X4").Substring(2) + ((UInt16)(uiCrc ^ 0xffff)).ToString("X4").Substring(0, 2));
        }

        public static Boolean CRC16_Check(String HexStrBytes)
        {
            // Only tabs and spaces are removed here, not commas.
            HexStrBytes = HexStrBytes.Replace("\t","").Replace(" ","");

            // At least six characters are needed, so the text must hold a data byte as well as
            // the four-character CRC.
            if (HexStrBytes.Length >= 6)
            {
                String Sour_Crc16 = HexStrBytes.Substring((HexStrBytes.Length - 4));
                String Calc_Crc16 = CRC16_Calc(HexStrBytes.Substring(0, (HexStrBytes.Length - 4)));

                // The comparison is case-sensitive, and CRC16_Calc returns upper-case digits, so a
                // lower-case CRC in the input gives false.
                if (Sour_Crc16 == Calc_Crc16)
                {
                    return true;
                }

            }

            return false;

        }

        public static String MD5_Calc(String HexStr_Source)
        {

            MD5 md5 = MD5.Create();
            Byte[] VarByte = HdStr.HexStr2ByteArray(HexStr_Source.Replace(" ", "").Replace("\t", "").Replace(",", ""));
            
            return HdStr.ByteArray2HexStr(md5.ComputeHash(VarByte), -1);
        }

        public static String SHA1_Calc(String HexStr_Source)
        {

            SHA1 sh = SHA1.Create();
            Byte[] VarByte = HdStr.HexStr2ByteArray(HexStr_Source.Replace(" ", "").Replace("\t", "").Replace(",", ""));

            return HdStr.ByteArray2HexStr(sh.ComputeHash(VarByte), -1);
        }

      

        public static String SHA256_Calc(String HexStr_Source)
        {
            SHA256 sh = SHA256.Create();
            Byte[] VarByte = HdStr.HexStr2ByteArray(HexStr_Source.Replace(" ", "").Replace("\t", "").Replace(",",""));

            return HdStr.ByteArray2HexStr(sh.ComputeHash(VarByte), -1);

        }


        public static String SHA384_Calc(String HexStr_Source)
        {
            SHA384 sh = SHA384.Create();
            Byte[] VarByte = HdStr.HexStr2ByteArray(HexStr_Source.Replace(" ", "").Replace("\t", "").Replace(",", ""));

            return HdStr.ByteArray2HexStr(sh.ComputeHash(VarByte), -1);

        }



        public static String SHA512_Calc(String HexStr_Source)
        {

            SHA512 sh = SHA512.Create();
            Byte[] VarByte = HdStr.HexStr2ByteArray(HexStr_Source.Replace(" ", "").Replace("\t", "").Replace(",", ""));

            return HdStr.ByteArray2HexStr(sh.ComputeHash(VarByte), -1);
        }

    }
}
