/*
 * Converts between hex record files and zone strings, each zone being an eight-digit hex start
 * address followed by the hex bytes stored contiguously from it. The three record loaders share
 * one walk over the lines: type 00 data records extend the open zone while addresses run on, and
 * an address gap, a type 04 upper-address record, or a type 01 or 05 record closes it. The loaders
 * differ in whether each record is first decrypted with HdDes.DES3_DataDec, which static key is
 * used, and which extra settings are gathered. HexLine_CheckFormat checks every record and leaves
 * its reason in HexFile_ErrorMsg, which a loader shows with HdStr.MsgBox before returning null.
 * The save methods write in the opposite direction, taking record checksums from
 * LineChecksum_Calc.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace VeldeNex
{
    class HdHexFile
    {
        static string ISP_ACK = "<ISP_ACK_KEY_PLACEHOLDER_HEX32>";
        static string HexFile_Des3Key = "<HEXFILE_DES3_KEY_PLACEHOLDER_HEX32>";
        static string UpdateHexFile_Des3Key= "<UPDATE_HEXFILE_DES3_KEY_PLACEHOLDER_HEX32>";
        /// <summary>
        /// Holds the reason for the last failed check; it is static and shared across calls, so it
        /// only means something right after a call that set it.
        /// </summary>
        public static string HexFile_ErrorMsg = "";

        //将一个DFT的HEX文件装入到LIST
        public static List<string> DftFile_Convert2List(string HexFileName, ref Dictionary<string,string> DC_ProgInfo)
        {
            // Starts the settings dictionary afresh with an authentication check flag of False and
            // an authentication code derived from the whole file's bytes, computed before any
            // record is parsed.
            DC_ProgInfo.Clear();
            DC_ProgInfo.Add("FlashFile_AuthCode_Check", "False");
            DC_ProgInfo.Add("FlashFile_AuthCode", HexFile_Default_GetAuthCode(HexFileName));

            List<string> AddrDataList = new List<string>();
            string[] HexLines = File.ReadAllLines(HexFileName);
            {
                uint AddrZoneHigh = 0;
                uint AddrZoneLow = 0;
                string HexData = "";
                for (int i = 0; i < HexLines.Length; i++)
                {
                    if (!HexLine_CheckFormat(HexLines[i]))
                    {
                        HdStr.MsgBox(HexFile_ErrorMsg);
                        return null;
                    }
                    // Substring(1) drops the leading colon, putting the fields at fixed offsets:
                    // length byte at 0, 16-bit address at 2, record type at 6, data from 8. For
                    // ":10010000AB..." DataLen is 0x10, Addr 0x0100, the type 00, and LineData 32
                    // hex digits.
                    string TmpLine = HexLines[i].Substring(1).ToUpper();
                    uint DataLen = HdStr.HexStr_2_Byte(TmpLine.Substring(0, 2));
                    uint Addr = HdStr.HexStr_2_Uint32(TmpLine.Substring(2, 4));
                    string HexFlag = TmpLine.Substring(6, 2);//00代表数据行，01代表最后一行。
                    string LineData = TmpLine.Substring(8, (int)DataLen * 2);
                    //04是扩展线性地址行，代表FFFF0000
                    if (HexFlag == "04")
                    {
                        // The open zone is stored under the old upper address before it changes,
                        // so a zone never spans two upper halves; the record data then becomes
                        // bits 16 to 31, so 0800 gives 0x08000000.
                        if (HexData != "")
                        {
                            AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                            HexData = "";
                        }
                        AddrZoneHigh = HdStr.HexStr_2_Uint32(LineData);
                        AddrZoneHigh <<= 16;
                    }

                    //碰到此符号表示要变化地址，隔断，产生新的地址和数据项
                    if (HexFlag == "01"|| HexFlag=="05")
                    {
                        // Type 01 and 05 records only close the open zone; if the file ends
                        // without either, the zone still being built is not added to the list.
                        if (HexData != "")
                        {
                            AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                            HexData = "";
                        }
                    }
                    // Type 00 data joins the open zone when its address equals the zone start plus
                    // the bytes held. A zone at 0x1000 holding 16 bytes takes a record at 0x1010,
                    // while a record at 0x1020 stores the zone and starts a new one there. Record
                    // types other than 00, 01, 04 and 05 are ignored.
                    if (HexFlag == "00")
                    {
                        if (HexData == "")
                        {
                            AddrZoneLow = Addr;
                            HexData = LineData;
                        }
                        else
                        {
                            int HexDataLenInByte = HexData.Length / 2;
                            if (AddrZoneLow + HexDataLenInByte == Addr)//地址衔接
                            {
                                HexData += LineData;
                            }
                            else    //地址不衔接，则隔断，产生新的地址和数据项
                            {
                                AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                                AddrZoneLow = Addr;
                                HexData = LineData;
                            }
                        }
                    }
                }
                {
                    uint MaxAddr = 0;
                    for (int i = 0; i < AddrDataList.Count; i++)
                    {
                        // A zone's last address is its start plus its data bytes minus one, the
                        // data bytes being half the string length less the four address bytes.
                        // "00008000" plus 32 hex digits is 40 characters, 20 - 4 - 1 = 15, giving
                        // 0x800F. With no zones FlashFile_MaxAddr is 00000000.
                        uint HexAddr = HdStr.HexStr_2_Uint32(AddrDataList[i].Substring(0, 8));
                        HexAddr = HexAddr + (uint)(AddrDataList[i].Length / 2 - 4 - 1);
                        MaxAddr = HexAddr > MaxAddr ? HexAddr : MaxAddr;
                    }
                    DC_ProgInfo.Add("FlashFile_MaxAddr", MaxAddr.ToString("X8"));
                    return AddrDataList;
                }
            }
        }

        //PUBLIC函数,将一个XX的文件装入到LIST,可能是HEX文件也可能是带注释的XX文件,fileName是文件名
        public static List<string> xxxFile_Convert2List(object HexFileName, ref Dictionary<string, string> DC_ProgInfo
            , ref List<string> EeFileZoneList, ref List<string> OtpFileZoneList)
        {
            // Reads a file that mixes settings lines with records decrypted using the HexFile key:
            // a line not starting with a colon is a settings line when it contains '=', and is
            // skipped otherwise.
            List<string> AddrDataList = new List<string>();
            string[] HexLines = File.ReadAllLines(HexFileName.ToString());

            {
                uint AddrZoneHigh = 0;
                uint AddrZoneLow = 0;
                string HexData = "";
                // The dictionary and both zone lists are cleared here, so their earlier contents
                // are lost even when the file later fails a check and null is returned.
                DC_ProgInfo.Clear();
                EeFileZoneList.Clear();
                OtpFileZoneList.Clear();
                for (int i = 0; i < HexLines.Length; i++)
                {
                    if (!HexLines[i].StartsWith(":"))//因为在合理的HEX 文件中都是以":"开始的
                    {
                        if (HexLines[i].Contains("="))
                        {
                            // Spaces and tabs are removed everywhere in the line and the split is
                            // at the first '=', so "Key = a b" becomes name Key and value ab.
                            string FieldLine = HexLines[i].Replace(" ", "");
                            FieldLine = FieldLine.Replace("\t", "");
                            string FieldName = FieldLine.Substring(0, FieldLine.IndexOf('='));
                            string FieldValue = FieldLine.Substring(FieldLine.IndexOf('=') + 1);
                            // Names containing Prog_Ee add their value to EeFileZoneList, and
                            // those containing Prog_Otp add it to OtpFileZoneList, with Prog_Ee
                            // tested first. Any other name keeps the first value seen, and later
                            // repeats are dropped.
                            if (FieldName.Contains("Prog_Ee") || FieldName.Contains("Prog_Otp"))
                            {
                                if(FieldName.Contains("Prog_Ee"))
                                    EeFileZoneList.Add(FieldValue);
                                else
                                    OtpFileZoneList.Add(FieldValue);
                            }
                            else if(!DC_ProgInfo.ContainsKey(FieldName))
                                DC_ProgInfo.Add(FieldName, FieldValue);
                        }
                        continue;
                    }
                    // Every colon is removed, not only the first, and the remaining text is
                    // decrypted before the format check, so the checksum is verified on the
                    // decrypted record.
                    string TmpLine = HexLines[i].ToUpper().Replace(":","");
                    TmpLine = HdDes.DES3_DataDec(TmpLine, HexFile_Des3Key);
                    if (!HexLine_CheckFormat(TmpLine))
                    {
                        HdStr.MsgBox(HexFile_ErrorMsg);
                        return null;
                    }
                    uint DataLen = HdStr.HexStr_2_Byte(TmpLine.Substring(0, 2));  //DataLen
                    uint Addr = HdStr.HexStr_2_Uint32(TmpLine.Substring(2, 4));//Addr
                    string HexFlag = TmpLine.Substring(6, 2);//00代表数据行，01代表最后一行。
                    string LineData = TmpLine.Substring(8, (int)DataLen * 2);
                    //04是扩展线性地址行，代表FFFF0000
                    if (HexFlag == "04")
                    {
                        if (HexData != "")
                        {
                            AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                            HexData = "";
                        }
                        AddrZoneHigh = HdStr.HexStr_2_Uint32(LineData);
                        AddrZoneHigh <<= 16;
                    }

                    //碰到此符号表示要变化地址，隔断，产生新的地址和数据项
                    if (HexFlag == "01" || HexFlag == "05")
                    {
                        if (HexData != "")
                        {
                            AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                            HexData = "";
                        }
                    }
                    if (HexFlag == "00")
                    {
                        if (HexData == "")
                        {
                            AddrZoneLow = Addr;
                            HexData = LineData;
                        }
                        else
                        {
                            int HexDataLenInByte = HexData.Length / 2;
                            if (AddrZoneLow + HexDataLenInByte == Addr)//地址衔接
                            {
                                HexData += LineData;
                            }
                            else    //地址不衔接，则隔断，产生新的地址和数据项
                            {
                                AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                                AddrZoneLow = Addr;
                                HexData = LineData;
                            }
                        }
                    }
                }
                {
                    uint MaxAddr = 0;
                    for (int i = 0; i < AddrDataList.Count; i++)
                    {
                        uint HexAddr = HdStr.HexStr_2_Uint32(AddrDataList[i].Substring(0, 8));
                        HexAddr = HexAddr + (uint)(AddrDataList[i].Length / 2 - 4 - 1);
                        MaxAddr = HexAddr > MaxAddr ? HexAddr : MaxAddr;
                    }
                    // Add throws on an existing key, so the file itself must not define a
                    // FlashFile_MaxAddr setting.
                    DC_ProgInfo.Add("FlashFile_MaxAddr", MaxAddr.ToString("X8"));
                    return AddrDataList;
                }
            }
        }

        //将一个UPDATA文件装入到LIST,可能是HEX文件也可能是带注释的XX文件,fileName是文件名
        public static List<string> UpdateFile_Convert2List(object HexFileName)
        {
            // Works like the other loaders but decrypts with the update key, skips every line not
            // starting with a colon, gathers no settings and reports no highest address.
            List<string> AddrDataList = new List<string>();
            string[] HexLines = File.ReadAllLines(HexFileName.ToString());
            {
                uint AddrZoneHigh = 0;
                uint AddrZoneLow = 0;
                string HexData = "";
                for (int i = 0; i < HexLines.Length; i++)
                {
                    if (!HexLines[i].StartsWith(":"))//因为在合理的HEX 文件中都是以":"开始的
                        continue;
                    string TmpLine = HexLines[i].ToUpper();
                    TmpLine = TmpLine.Substring(1);
                    TmpLine = HdDes.DES3_DataDec(TmpLine, UpdateHexFile_Des3Key);
                    if (!HexLine_CheckFormat(TmpLine))
                    {
                        HdStr.MsgBox(HexFile_ErrorMsg);
                        return null;
                    }
                    uint DataLen = HdStr.HexStr_2_Byte(TmpLine.Substring(0, 2));  //DataLen
                    uint Addr = HdStr.HexStr_2_Uint32(TmpLine.Substring(2, 4));//Addr
                    string HexFlag = TmpLine.Substring(6, 2);//00代表数据行，01代表最后一行。
                    string LineData = TmpLine.Substring(8, (int)DataLen * 2);
                    //04是扩展线性地址行，代表FFFF0000
                    if (HexFlag == "04")
                    {
                        if (HexData != "")
                        {
                            AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                            HexData = "";
                        }
                        AddrZoneHigh = HdStr.HexStr_2_Uint32(LineData);
                        AddrZoneHigh <<= 16;
                    }

                    //碰到此符号表示要变化地址，隔断，产生新的地址和数据项
                    if (HexFlag == "01"|| HexFlag=="05")
                    {
                        if (HexData != "")
                        {
                            AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                            HexData = "";
                        }
                    }
                    if (HexFlag == "00")
                    {
                        if (HexData == "")
                        {
                            AddrZoneLow = Addr;
                            HexData = LineData;
                        }
                        else
                        {
                            int HexDataLenInByte = HexData.Length / 2;
                            if (AddrZoneLow + HexDataLenInByte == Addr)//地址衔接
                            {
                                HexData += LineData;
                            }
                            else    //地址不衔接，则隔断，产生新的地址和数据项
                            {
                                AddrDataList.Add((AddrZoneHigh + AddrZoneLow).ToString("X8") + HexData);
                                AddrZoneLow = Addr;
                                HexData = LineData;
                            }
                        }
                    }
                }
                {
                    return AddrDataList;
                }
            }
        }

        /// <summary>
        /// Reads a plain text file of lines that each hold an eight-digit hex address and data, the
        /// layout EeOtpFile_Save writes. Each line is returned as one zone string with spaces,
        /// tabs, colons and any comment removed. Alignment must be at least 1, since zero would
        /// make the modulo below throw.
        /// </summary>
        public static List<string> EeOtpFile_Convert2List(string EeOtpFileName, int Alignment = 1)
        {
            string [] HexLines;

            HexFile_ErrorMsg = "";
            List<string> ReturnStrList = new List<string>();
            HexLines = File.ReadAllLines(EeOtpFileName);
            foreach (string TmpLine in HexLines)
            {
                string TmpZone = TmpLine;
                TmpZone = TmpZone.Replace(" ", "");
                TmpZone = TmpZone.Replace("\t", "");
                TmpZone = TmpZone.Replace(":", "");
                // Once the line contains "//", everything from the first '/' onward is dropped, so
                // "00000010 : AABB // note" becomes "00000010AABB".
                if (TmpZone.Contains("//"))
                    TmpZone = TmpZone.Substring(0, TmpZone.IndexOf('/'));
                if (TmpZone != "")
                {
                    if (!HdStr.HexStr_CheckValidity(TmpZone))
                    {
                        HexFile_ErrorMsg = "ファイル内に 16 進数以外の文字が含まれている";
                        HdStr.MsgBox(HexFile_ErrorMsg);
                        return null;
                    }
                    // Ten hex digits is the minimum, four address bytes plus one data byte; only
                    // the non-hex case above sets HexFile_ErrorMsg, and these checks show their
                    // own text instead.
                    if (TmpZone.Length < 10)
                    {
                        HdStr.MsgBox("テキストの各行の構成は Addr(4Byte) + データ(nByte)");
                        return null;
                    }
                    if ((TmpZone.Length % 2) > 0)
                    {
                        HdStr.MsgBox("テキストの各行の構成 Addr(4Byte) + データ(nByte)");
                        return null;
                    }
                    // The data byte count, half the length less four, must be a multiple of
                    // Alignment: "00000010AABBCCDD" has 4 data bytes and passes with Alignment 4
                    // but fails with 8.
                    if((TmpZone.Length/2-4)%Alignment>0)
                    {
                        HdStr.MsgBox("テキストの 1 行あたりのバイト数は次のようになります "+Alignment.ToString() + "倍");
                        return null;
                    }
                    ReturnStrList.Add(TmpZone);
                }
            }
            return ReturnStrList;
        }

        /// <summary>
        /// Checks one record after removing colons: it must have an even number of hex digits, and
        /// all its bytes, including the trailing checksum, must sum to zero modulo 256. For
        /// "00000001FF" the sum 0x100 leaves 0.
        /// </summary>
        public static bool HexLine_CheckFormat(string strHexLine)
        {
            strHexLine = strHexLine.Replace(":", "").ToUpper();
            if ((strHexLine.Length % 2) > 0)
            {
                HexFile_ErrorMsg = "HEXファイルフォーマットエラー";
                return false;
            }

            if (!HdStr.HexStr_CheckValidity(strHexLine))
            {
                HexFile_ErrorMsg = "HEX ファイルに不正な文字が含まれている";
                return false;
            }

            byte[] BytesInHex = HdStr.HexStr2ByteArray(strHexLine);
            int LineVerifyData = 0;
            for (int i = 0; i < BytesInHex.Length; i++)
            {
                LineVerifyData += BytesInHex[i];
                LineVerifyData %= 256;
            }
            if ((LineVerifyData % 256) != 0)
            {
                HexFile_ErrorMsg = "HEX ファイル行検証エラー";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the two's-complement checksum byte that makes a record's bytes sum to zero
        /// modulo 256. For "020000040001" the sum is 7 and 256 - 7 = 249 gives "F9"; a sum of 0
        /// yields "00" through the final modulo.
        /// </summary>
        private static string LineChecksum_Calc(string DataZone)
        {
            byte[] HexBytes = HdStr.HexStr2ByteArray(DataZone);
            int LineVerifyData = 0;
            for (int i = 0; i < HexBytes.Length; i++)
                LineVerifyData += HexBytes[i];
            LineVerifyData %= 256;
            LineVerifyData = 256 - LineVerifyData;
            return (LineVerifyData % 256).ToString("X2");
        }

        /// <summary>
        /// Hashes the entire file with MD5 and passes the digest, as hex, to HdDes.MAC with the
        /// ISP_ACK key and the fixed arguments shown, so the code depends on every byte of the file
        /// through the digest.
        /// </summary>
        public static string HexFile_Default_GetAuthCode(object FileName)
        {
            FileStream fs = new FileStream(FileName.ToString(), FileMode.Open, FileAccess.Read);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            string RetAuthCode = HdDes.MAC(HdStr.ByteArray2HexStr(md5.ComputeHash(fs), -1), ISP_ACK, "0000000000000000", 4);
            fs.Close();
            return RetAuthCode;
        }

        /// <summary>
        /// Writes RomValues, a hex string, as unencrypted records starting at StartAddr, in 16-byte
        /// data records. A type 04 record is written whenever bits 16 to 31 of the address differ
        /// from the previous record's, the layout DftFile_Convert2List reads back.
        /// </summary>
        public static void HexFile_Default_Save(string FileName, uint StartAddr, string RomValues)
        {
            HdStr.TxtFile_Open(FileName, "W");
            uint TmpAddr = StartAddr;
            // Starting lastAddrHigh at 0xFFFF makes the first record get a type 04 line, unless
            // StartAddr's own upper half is 0xFFFF.
            uint lastAddrHigh = 0xFFFF;
            string TmpHexStr = "";
            string TmpHexZone = "";
            while (RomValues != "")
            {
                uint AddrZoneHigh = (TmpAddr >> 16);
                if(AddrZoneHigh!= lastAddrHigh)
                {
                    lastAddrHigh =AddrZoneHigh;
                    TmpHexStr = "02000004" + AddrZoneHigh.ToString("X4");
                    string AddrLineChecksum = LineChecksum_Calc(TmpHexStr);
                    HdStr.TxtFile_WriteLine(":" + TmpHexStr + AddrLineChecksum);
                }
                // Example: StartAddr 0x0800FFF0 with 40 hex digits writes upper 0800 and a 16-byte
                // record at FFF0. TmpAddr is then 0x08010000, so it writes upper 0801 and a 4-byte
                // record at 0000.
                if (RomValues.Length > 32)
                {
                    TmpHexZone = RomValues.Substring(0, 32);
                    RomValues = RomValues.Substring(32);
                }
                else
                {
                    TmpHexZone = RomValues;
                    RomValues = "";
                }
                uint TmpAddrLow = TmpAddr & 0x0000FFFF;
                uint TmpDataLen = (uint)(TmpHexZone.Length / 2);
                TmpHexStr = TmpDataLen.ToString("X2") + TmpAddrLow.ToString("X4") + "00" + TmpHexZone;
                string DataLineChecksum = LineChecksum_Calc(TmpHexStr);
                HdStr.TxtFile_WriteLine(":" + TmpHexStr + DataLineChecksum);
                TmpAddr += TmpDataLen;
            }
            // Two fixed closing records follow: a type 05 record, which the loaders treat as a
            // zone break, and the end-of-file record.
            HdStr.TxtFile_WriteLine(":04000005000000C136");
            HdStr.TxtFile_WriteLine(":00000001FF");
            HdStr.TxtFile_Close();
        }

        /// <summary>
        /// Writes RomValues as text lines of an eight-digit address, " : " and up to 32 hex digits,
        /// advancing the address by the bytes written; StartAddr 0x100 with 40 digits gives lines
        /// at 00000100 and 00000110.
        /// </summary>
        public static void EeOtpFile_Save(string FileName, uint StartAddr, string RomValues)
        {
            HdStr.TxtFile_Open(FileName, "W");
            uint TmpAddr = StartAddr;
            while (RomValues != "")
            {
                int LenInStr = (RomValues.Length > 32) ? 32 : RomValues.Length;
                HdStr.TxtFile_WriteLine(TmpAddr.ToString("X8") + " : " + RomValues.Substring(0, LenInStr));
                RomValues = RomValues.Substring(LenInStr);
                TmpAddr += (uint)LenInStr / 2;
            }
            HdStr.TxtFile_Close();
        }
    }
}
