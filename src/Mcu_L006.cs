/*
 * Builds and runs a serial programming protocol for one chip family through the HdWriter helper.
 * Small IspFrame_* methods produce hex text frames, ISP_Scripts_* methods arrange them into
 * ordered script lists, and ISP_* methods run those lists through ISP_Script_Exe. That method
 * sends each frame and checks the writer status and, for "49" frames, the reply checksum. A
 * separate PreISP_* path sends a preamble, downloads embedded RAM code in "47"/"48" frames and
 * clears read-out protection before normal programming. Replies land in two static fields that
 * callers read right after execution, so runs must not interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace VeldeNex
{
    class Mcu_L006 : GarlatixMcu
    {
        // OP status info
        static string gData;
        /// <summary>
        /// gData and gState hold the last reply payload and status copied from HdWriter. Being
        /// static, they are shared by all instances of this class and its subclasses; methods such
        /// as ISP_Flash_BlankCheck read them immediately after a script list runs.
        /// </summary>
        static string gState;

        public Mcu_L006() { }

        /// <summary>
        /// Flash_Size is in KiB and pages are 512 bytes, so 64 gives 128 pages and Flash_EndAddr
        /// 0xFFFF. The EE size argument is stored and then replaced by 0, so the EE and OTP ranges
        /// collapse to address 0.
        /// </summary>
        public Mcu_L006(string _BusinessName, int _FlashSize, int _RamSize, int _EeSize)
        {
            this.BusinessName = _BusinessName;
            this.Flash_Size = _FlashSize;
            this.Ram_Size = _RamSize;
            this.Ee_Size = _EeSize;

            this.GarlatixName = "L006";


            this.Flash_PageSize = 128 * 4;

            this.Flash_StartAddr = 0x00000000;
            this.Flash_PageCount = this.Flash_Size * 1024 / this.Flash_PageSize;
            this.Flash_EndAddr = (uint)(this.Flash_StartAddr + (this.Flash_Size * 1024) - 1);

            this.Ee_Size = 0;
            this.Ee_PageSize = 4;
            this.Ee_PageCount = 0;
            this.Ee_StartAddr = 0x00000000;
            this.Ee_EndAddr = 0x00000000;

            this.Otp_Size = 0;
            this.Otp_StartAddr = 0x00000000;
            this.Otp_EndAddr = 0x00000000;

            this.Hclk = 24;
            this.UartPrs = 8;
            this.UartBauds = "115200,128000,230400,256000,1000000";

            this.DeviceNameAddr = 0x00100C60;
            this.DeviceNameCount = 16;
            this.ReadOutOption = "0,1";
            this.AutoSnWrCmd = "05";

            this.RamCodeName = "L006RamCode.bin";
            this.RamCodeStartAddr = 0x20000000;

            this.ConnectTips = new string[]{
                "Writer.VT   \t<---> \tChip.VCC",
                "Writer.RXD  \t<---> \tChip.SWCLK / PA09", 
                "Writer.TXD  \t<---> \tChip.SWDIO / PA10", 
                "Writer.GND  \t<---> \tChip.GND",
                "Writer.BOOT \t<---> \tChip.BOOT",
                "Writer.RST  \t<---> \tChip.RST (Optional)"
            };
        }

        /// <summary>
        /// Substring match of the already uppercased name against three prefixes; returns false
        /// only when none is contained.
        /// </summary>
        public static bool CheckBusinessName(String BusinessName)
        {
            String[] InclName = "HC32L130,HC32L136,HC32F030".Split(',');
            for (int i = 0; i < InclName.Count(); i++)
            {
                if (BusinessName.Contains(InclName[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Frame layout is "49", the instruction as two hex digits, the address and byte length
        /// each passed through HdStr.HexStr_Antitone, the data, then a one-byte sum over all of it.
        /// Whitespace in Info is removed first. The length defaults to data hex chars / 2, but
        /// callers pass an explicit count when Info is empty, as ReadBytes does to request Rcnt
        /// bytes. Query sends 4 data bytes, so its length field is built from "0004".
        /// </summary>
        public string IspFrame_Build(int Ins, uint Addr, string Info, int strInfoLen = 0)
        {
            string strInfo = Info.Replace("\t", "").Replace(" ", "");
            if (strInfoLen == 0) strInfoLen = strInfo.Length / 2;

            string strIns = Ins.ToString("X2");
            string strAddr = HdStr.HexStr_Antitone(Addr.ToString("X8"));
            string strLen = HdStr.HexStr_Antitone(strInfoLen.ToString("X4"));

            string retStr;

            retStr = "49" + strIns + strAddr + strLen + strInfo;
            retStr = retStr + HdStr.OneHexStr_Sum_1Byte(retStr);
            return retStr;
        }

        /// <summary>
        /// Only the low byte is kept: 80 gives "F5 50" and 300 gives "F5 2C".
        /// </summary>
        public string IspFrame_DelayMs(int DlyMs)
        {
            DlyMs = DlyMs & 0x0ff;
            return "F5 " +  DlyMs.ToString("X2");
        }

        string IspFrame_ExitIsp() { return "F0 00"; }
        string IspFrame_Query() { return IspFrame_Build(6, 0x00000000, "10 00 00 00 "); }
        /// <summary>
        /// The baud is encoded as eight hex digits before HexStr_Antitone; 115200 starts as
        /// "0001C200".
        /// </summary>
        string IspFrame_PPS(int ObjBaud)
        {
            string strBaud = HdStr.HexStr_Antitone(ObjBaud.ToString("X8"));
            return IspFrame_Build(1, 0x00000000, strBaud);
        }
        string IspFrame_ChipErase() { return IspFrame_Build(2, 0x00000000, "", 0); }
        string IspFrame_SectorErase(uint Addr) { return IspFrame_Build(3, Addr, "", 0); }
        /// <summary>
        /// The length covers the whole flash in bytes: Flash_Size 64 gives 65536, "00010000" before
        /// HexStr_Antitone.
        /// </summary>
        string IspFrame_Flash_BlankCheck()
        {
            string HexStr_Len = HdStr.HexStr_Antitone((Flash_Size * 1024).ToString("X8"));
            return IspFrame_Build(7, 0x00000000, HexStr_Len, 0);
        }
        /// <summary>
        /// Clearing protection is done with a chip erase, so it wipes flash.
        /// </summary>
        string IspFrame_ReadOutProtection_Config(bool RdProtectEn)
        {
            if (RdProtectEn) return IspFrame_Build(9, 0x00000000, "", 0);
            else return IspFrame_ChipErase();
        }
        string IspFrame_GetReadOutProtection() { return IspFrame_Build(8, 0x00000000, "", 0); }
        /// <summary>
        /// Info is empty, so Rcnt goes into the length field as the number of bytes to read.
        /// </summary>
        string IspFrame_ReadBytes(uint Addr, int Rcnt) { return IspFrame_Build(5, Addr, "", Rcnt); }
        string IspFrame_WriteBytes(uint Addr, string HexStrData) { return IspFrame_Build(4, Addr, HexStrData, 0); }
        /// <summary>
        /// Uses instruction 6 like IspFrame_Query, with the byte count as data; its reply is
        /// checked by the CmpLastRecvDatas script that follows it.
        /// </summary>
        string IspFrame_VerifyBytes(uint Addr, int ByteCnt)
        {
            return IspFrame_Build(6, Addr, HdStr.HexStr_Antitone(ByteCnt.ToString("X8")), 0);
        }
        string IspFrame_CmpLastRecvDatas(string ObjStr)
        {
            return HdWriter.VerifyBytes_Script(8, ObjStr);
        }

        /// <summary>
        /// Order matters. The writer starts at 9600 and the PPS frame announcing ObjBaud is sent at
        /// that rate. Only then is the writer switched, and the second query checks the link at the
        /// new rate.
        /// </summary>
        public override List<string> ISP_Scripts_ConnectAndPps(int ObjBaud)
        {
            List<String> ScriptList = new List<String>()
            {
                HdWriter.ConfigIspBaud_Script(9600),
                IspFrame_Query(),
                IspFrame_PPS(ObjBaud),
                HdWriter.ConfigIspBaud_Script(ObjBaud),
                IspFrame_Query()
            };
            return ScriptList;
        }

        public override List<string> ISP_Scripts_GetChipName()
        {
            // The count is cast to byte, so DeviceNameCount has to fit in 0 to 255.
            return ISP_Scripts_ReadBytes(DeviceNameAddr, (byte)DeviceNameCount);
        }
        /// <summary>
        /// Keeps the text before the first '-' and at most DeviceNameCount characters, converts it
        /// to ASCII hex and prefixes "00". For example, "ABC-X" becomes "00414243" for the compare
        /// script.
        /// </summary>
        public override List<string> ISP_Scripts_CheckChipName(string ChipName)
        {
            List<string> retList = new List<string>();

            if (ChipName.Contains('-')) ChipName = ChipName.Substring(0, ChipName.IndexOf('-'));
            if (ChipName.Length > DeviceNameCount) ChipName = ChipName.Substring(0, DeviceNameCount); 

            string tmpstr = HdStr.ByteArray2HexStr(Encoding.ASCII.GetBytes(ChipName), -1);
            string tmpScr = HdWriter.VerifyBytes_Script(8, "00" + tmpstr);
            retList.Add(tmpScr);

            return retList;
        }

        public override List<string> ISP_Scripts_Flash_ChipErase()
        {
            return new List<string>() { IspFrame_ChipErase() };

        }

        /// <summary>
        /// Page address = Flash_PageSize * PageIdx + Flash_StartAddr, so page 3 gives 0x600.
        /// </summary>
        public override List<string> ISP_Scripts_Flash_SectorErase(int PageIdx)
        {
            List<string> retList = new List<string>();
            uint ObjAddr = (uint)(Flash_PageSize * PageIdx + Flash_StartAddr);
            retList.Add(IspFrame_SectorErase(ObjAddr));

            return retList;
        }

        public override List<string> ISP_Scripts_Flash_BlankCheck()
        {
            return new List<string>() { IspFrame_Flash_BlankCheck() };
        }

        public override List<string> ISP_Scripts_ReadBytes(uint Addr, byte RdCnt)
        {
            return new List<string>() { IspFrame_ReadBytes(Addr, RdCnt) };
        }

        /// <summary>
        /// Reads in 128-byte frames from StartAddr. A count that is not a multiple of 128 still
        /// ends with a full frame, so 300 bytes issues reads at +0, +128 and +256.
        /// </summary>
        public override List<string> ISP_Scripts_ReadMemory(uint StartAddr, int RdByteCnt)
        {
            List<string> retList = new List<string>();
            for (uint i = StartAddr; i < StartAddr + RdByteCnt; i += 128)
            {
                retList.Add(IspFrame_ReadBytes(i, 128));
            }
            return retList;
        }

        /// <summary>
        /// Each zone string is eight hex address digits followed by data hex. A zone must lie
        /// wholly inside the flash, EE or OTP range, otherwise null is returned for the whole list.
        /// Writes for all zones come first, in 240-byte frames: 500 bytes at 0x1000 gives frames at
        /// 0x1000, 0x10F0 and 0x11E0 of 240, 240 and 20 bytes. Each zone then gets a verify frame
        /// and a compare against its two-byte data sum.
        /// </summary>
        public override List<string> ISP_Scripts_ProgramAndVerify(List<string> HexZoneList)
        {
            List<string> tmpList = new List<string>();

            for (int i = 0; i < HexZoneList.Count; i++)
            {
                string OneZoneStr = HexZoneList[i];
                string strAddr_Data = OneZoneStr.Substring(8);
                uint StartAddr = HdStr.HexStr_2_Uint32(OneZoneStr.Substring(0, 8));
                uint EndAddr = (uint)(StartAddr + (strAddr_Data.Length / 2) - 1);

                bool IsValidZone = false;
                if (StartAddr >= Flash_StartAddr && EndAddr <= Flash_EndAddr) IsValidZone = true;
                if (StartAddr >= Ee_StartAddr && EndAddr <= Ee_EndAddr) IsValidZone = true;
                if (StartAddr >= Otp_StartAddr && EndAddr <= Otp_EndAddr) IsValidZone = true;

                if (!IsValidZone) { return null; }
                for (; strAddr_Data != "";)
                {
                    uint DataCnt = (uint)(strAddr_Data.Length / 2);
                    uint DataCntExe = DataCnt >= 120 * 2 ? 120 * 2 : DataCnt;

                    string tmpStr = IspFrame_WriteBytes(StartAddr, strAddr_Data.Substring(0, (int)DataCntExe * 2));
                    tmpList.Add(tmpStr);

                    strAddr_Data = strAddr_Data.Substring((int)DataCntExe * 2);
                    StartAddr += DataCntExe;
                }
            }
            /// Cmp
            for (int i = 0; i < HexZoneList.Count; i++)
            {
                string OneZoneStr = HexZoneList[i];
                string strAddr_Data = OneZoneStr.Substring(8);
                uint StartAddr = HdStr.HexStr_2_Uint32(OneZoneStr.Substring(0, 8));

                string strAddr_Sum = HdStr.OneHexStr_Sum_2Byte(strAddr_Data);

                strAddr_Sum = HdStr.HexStr_Antitone(strAddr_Sum);
                string tmpStr = IspFrame_VerifyBytes(StartAddr, strAddr_Data.Length / 2);
                tmpList.Add(tmpStr);

                tmpStr = IspFrame_CmpLastRecvDatas(strAddr_Sum);
                tmpList.Add(tmpStr);
            }
            return tmpList;
        }

        /// <summary>
        /// Strips whitespace and pads an odd-length string with one "F", so "ABC" is written as
        /// bytes AB CF. Each frame carries 480 hex chars (240 bytes), and Addr advances by the
        /// bytes sent. No range check or verify step is added.
        /// </summary>
        public override List<string> ISP_Scripts_ProgramAndVerify(uint Addr, string HexByteStr)
        {
            List<string> tmpList = new List<string>();
            HexByteStr = HexByteStr.Replace(" ", "").Replace("\t", "");
            for (; (HexByteStr.Length % 2) > 0; ) HexByteStr = HexByteStr + "F";

            for (; HexByteStr.Length > 0; )
            {
                int SegLen = HexByteStr.Length > (120 * 4) ? 120 * 4 : HexByteStr.Length;
                string tmpStr = IspFrame_WriteBytes(Addr, HexByteStr.Substring(0, SegLen));
                tmpList.Add(tmpStr);
                Addr += (uint)SegLen / 2;
                HexByteStr = HexByteStr.Substring(SegLen);
            }
            return tmpList;
        }

        public override List<string> ISP_Scripts_SetReadOutProtection(bool RdProtectEn)
        {
            List<string> retList = new List<string>();
            retList.Add(IspFrame_ReadOutProtection_Config(RdProtectEn));
            return retList;
        }

        public override List<string> ISP_Scripts_GetReadOutProtection()
        {
            List<string> retList = new List<string>();

            retList.Add(IspFrame_GetReadOutProtection());

            return retList;
        }

        public override List<string> ISP_Scripts_ExitIsp()
        {
            List<String> ScriptList = new List<String>()
            {
                IspFrame_ExitIsp()
            };

            return ScriptList;
        }

        /// <summary>
        /// An empty script succeeds without sending. The writer must report "9000"; after that,
        /// frames other than "49" count as success. A "49" frame also needs the reply's trailing
        /// one-byte sum to match the rest. On a match the status comes from hex chars 2-3 of the
        /// reply and gData keeps what follows the first 16 hex chars. On a mismatch the status
        /// becomes "CC" and the call fails.
        /// </summary>
        public override bool ISP_Script_Exe(string Script)
        {
            if (Script == "") { return true; }

            HdWriter.SendAndRecv(Script);
            gData = HdWriter.gData;
            gState = HdWriter.gState;
            if (gState != "9000") return false;
            gState = "00";

            if ((Script.Substring(0, 2)) == "49")
            {
                string strCRC = HdStr.RIGHT(gData, 2);
                gData = gData.Substring(0, gData.Length - 2);
                if (HdStr.OneHexStr_Sum_1Byte(gData) == strCRC)
                {
                    gState = gData.Substring(2, 2);
                    gData = gData.Substring(16);
                }
                else gState = "CC";
            }
            if (gState != "00") return false;
            return true;
        }
        /// <summary>
        /// RetMsg is gData as left by that execution, which is the payload for "49" frames.
        /// </summary>
        public override bool ISP_Script_Exe(string Script, out string RetMsg)
        {
            bool RetStatus = ISP_Script_Exe(Script);
            RetMsg = gData;
            return RetStatus;
        }
        /// <summary>
        /// Stops at the first failing script and reports it; an empty list returns true.
        /// </summary>
        public bool ISP_ScriptList_Exe(List<string> ScriptList)
        {
            bool ExeOk = true;
            for (int i = 0; i < ScriptList.Count; i++)
            {
                if (!ExeOk) break;
                ExeOk = ISP_Script_Exe(ScriptList[i]);
            }

            return ExeOk;
        }

        /// <summary>
        /// RetMsg holds the output of the last script run, or "" for an empty list.
        /// </summary>
        public bool ISP_ScriptList_Exe(List<string> ScriptList, out string RetMsg)
        {

            RetMsg = "";
            bool ExeOk = true;
            for (int i = 0; i < ScriptList.Count; i++)
            {
                if (!ExeOk) break;
                ExeOk = ISP_Script_Exe(ScriptList[i], out RetMsg);
            }
            return ExeOk;
        }

        public override bool ISP_ConnectAndPps(int ObjBaud)
        {
            List<string> ScriptList;
            ScriptList = ISP_Scripts_ConnectAndPps(ObjBaud);
            return ISP_ScriptList_Exe(ScriptList);
        }

        public override bool ISP_ExitIsp()
        {
            List<string> ScriptList;
            ScriptList = ISP_Scripts_ExitIsp();
            return ISP_ScriptList_Exe(ScriptList);
        }

        public override string ISP_GetBusinessName()
        {
            return "";
        }

        public override bool ISP_Flash_ChipErase()
        {
            List<string> ScriptList;
            ScriptList = ISP_Scripts_Flash_ChipErase();
            return ISP_ScriptList_Exe(ScriptList);
        }

        public override bool ISP_Flash_PageErase(int PageIdx)
        {
            List<string> ScriptList;
            ScriptList = ISP_Scripts_Flash_SectorErase(PageIdx);
            return ISP_ScriptList_Exe(ScriptList);
        }

        /// <summary>
        /// Success needs both the frame to run and the payload to be exactly "01".
        /// </summary>
        public override bool ISP_Flash_BlankCheck()
        {
            List<string> ScriptList;
            ScriptList = ISP_Scripts_Flash_BlankCheck();
            bool RetStatus;
            RetStatus = ISP_ScriptList_Exe(ScriptList);
            if (RetStatus) RetStatus = (gData == "01");
            return RetStatus;
        }

        /// <summary>
        /// The result comes only from the reply: true when the query runs and its payload is "01",
        /// so a failed query reads as unprotected.
        /// </summary>
        public override bool ISP_GetReadOutProtection(bool Flag)
        {
            List<string> ScriptList;
            ScriptList = ISP_Scripts_GetReadOutProtection();

            Flag = ISP_ScriptList_Exe(ScriptList);
            if (Flag) Flag = (gData == "01");
            return Flag;
        }

        /// <summary>
        /// Sends the config frame only when the current state differs, and turning protection off
        /// goes through chip erase. Afterwards retmsg is replaced by one of three fixed messages
        /// chosen by the outcome and RdProtectEn, even when nothing was sent.
        /// </summary>
        public override bool ISP_SetReadOutProtection(bool RdProtectEn, out string retmsg)
        {
            bool bRet = ISP_GetReadOutProtection(true);
            retmsg = "";
            bool RetStatus = true;
            if (bRet != RdProtectEn)
            {
                List<string> ScriptList;
                ScriptList = ISP_Scripts_SetReadOutProtection(RdProtectEn);
                RetStatus = ISP_ScriptList_Exe(ScriptList, out retmsg);
            }
            if (!RetStatus)
                retmsg = "読み取り保護設定に失敗しました。";
            else if (RdProtectEn)
                retmsg = "読み取り保護構成は成功しましたが、データを読み取ることができません。";
            else
                retmsg = "読み取り保護が正常に解除され、データを読み出すことができます。";
            return RetStatus;
        }


        /// <summary>
        /// Loads the embedded resource named assembly name + "." + RamCodeName and appends a
        /// one-byte sum over its hex. The first frame is "48" with "00", the target address and the
        /// image length (the appended sum not counted), plus its own sum. Data follows in
        /// 200-hex-char (100-byte) frames: "47" for all but the last and "48" for the last, and
        /// PreISP_Script_Exe checks replies only for "48" frames. A 250-byte image becomes 502 hex
        /// chars, sent as 200, 200 and 102.
        /// </summary>
        public List<string> PreISP_Scripts_DownLoad(string RamCodeName)
        {
            string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            Stream ramCodeStream;
            ramCodeStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName + "." + RamCodeName);

            BinaryReader bReader = new BinaryReader(ramCodeStream);
            byte[] RamCodeBytes = new byte[ramCodeStream.Length];
            bReader.Read(RamCodeBytes, 0, RamCodeBytes.Length);
            bReader.Close();
            string RamCodeHex = HdStr.ByteArray2HexStr(RamCodeBytes, -1);
            RamCodeHex = RamCodeHex + HdStr.OneHexStr_Sum_1Byte(RamCodeHex);

            uint TargetAddr = RamCodeStartAddr;

            List<string> retList = new List<string>();

            string HexStrSbyte;
            HexStrSbyte = "00" + HdStr.HexStr_Antitone(TargetAddr.ToString("X8")) + HdStr.HexStr_Antitone(RamCodeBytes.Length.ToString("X8"));
            HexStrSbyte = "48  " + HexStrSbyte + HdStr.OneHexStr_Sum_1Byte(HexStrSbyte);
            retList.Add(HexStrSbyte);

            while (RamCodeHex != "")
            {
                int OneSbyteDataCnt = RamCodeHex.Length >= 200 ? 200 : RamCodeHex.Length;
                string HexStrData = RamCodeHex.Substring(0, OneSbyteDataCnt);
                RamCodeHex = RamCodeHex.Substring(OneSbyteDataCnt);

                if (RamCodeHex != "") { retList.Add("47  " + HexStrData); }
                else { retList.Add("48  " + HexStrData); }
            }

            return retList;
        }

        public List<string> PreISP_Scripts_Flash_ChipErase()
        {
            return new List<string>() { "48 B534 8452 BF" };
        }

        public List<string> PreISP_Scripts_GetReadOutStatus()
        {
            return new List<string>() { "48   01  FC0B 0000 0100 0000 09" };
        }

        /// <summary>
        /// Sends the preamble, downloads and runs the first RAM image, switches to 125000 baud and
        /// sends a fixed frame. It then repeats the preamble and does the same with the second
        /// image. Each preamble's second frame is matched by exact text in PreISP_ConnectAndPps, so
        /// changing its text changes how its failures are handled.
        /// </summary>
        public override List<string> PreISP_Scripts_ConnectAndPps()
        {
            List<String> ScriptList = new List<String>()
            {
                "F0 06",
                "48 B538 0200 ef ",
                HdWriter.ConfigIspBaud_Script(1000 *  125),
                IspFrame_DelayMs(1)
            };
            ScriptList.AddRange(PreISP_Scripts_DownLoadRamcodeAndRun("L006RamCheck_High.bin"));

            ScriptList.Add(HdWriter.ConfigIspBaud_Script(1000 * 125));
            ScriptList.Add(" 48 EFEF EFEF");
            {
                ScriptList.Add("F0 06");
                ScriptList.Add("48 B538 0200 ef ");
                ScriptList.Add(HdWriter.ConfigIspBaud_Script(1000 * 125));
                ScriptList.Add(IspFrame_DelayMs(1));
            }
            ScriptList.AddRange(PreISP_Scripts_DownLoadRamcodeAndRun("L006RamCheck_Low.bin"));

            ScriptList.Add(HdWriter.ConfigIspBaud_Script(1000 * 125));
            ScriptList.Add(" 48 EFEF EFEF");
            {
                ScriptList.Add("F0 06");
                ScriptList.Add("48 B538 0200 ef ");
                ScriptList.Add(HdWriter.ConfigIspBaud_Script(1000 * 125));
                ScriptList.Add(IspFrame_DelayMs(1));
            }
            return ScriptList;
        }

        /// <summary>
        /// After the download, appends a fixed "47" frame, whose reply is not checked, and an 80 ms
        /// delay frame ("F5 50").
        /// </summary>
        public override List<string> PreISP_Scripts_DownLoadRamcodeAndRun(string RamCodeName)
        {
            List<string> retList = new List<string>();
            retList.AddRange(PreISP_Scripts_DownLoad(RamCodeName));
            retList.Add("47 C0 00000000 00000000 C0");
            retList.Add(IspFrame_DelayMs(80));
            return retList;
        }

        /// <summary>
        /// Whitespace is removed before sending, unlike ISP_Script_Exe. After the "9000" writer
        /// status, frames not starting with "48" succeed outright, while "48" frames succeed only
        /// when the reply begins with "01".
        /// </summary>
        public override bool PreISP_Script_Exe(string Script)
        {
            Script = Script.Replace(" ", "").Replace("\t", "");

            HdWriter.SendAndRecv(Script);
            gData = HdWriter.gData;
            gState = HdWriter.gState;
            if (gState != "9000") return false;
            gState = "00";

            if ((Script.Substring(0, 2).ToUpper()) != "48") return true;
            if (gData.Substring(0, 2) == "01") { return true; }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stops at the first failure; an empty list returns true.
        /// </summary>
        public override bool PreISP_ScriptList_Exe(List<string> ScriptList)
        {
            bool ExeOk = true;
            for (int i = 0; i < ScriptList.Count; i++)
            {
                if (!ExeOk) break;
                ExeOk = PreISP_Script_Exe(ScriptList[i]);
            }

            return ExeOk;
        }

        /// <summary>
        /// Runs the connect list but forgives a failure of the "48B5380200EF" frame. Success is
        /// restored and i++ skips the next entry, so that baud change is not sent and the delay
        /// frame runs next. Any other failure ends the loop. Afterwards the read-out status is
        /// queried, and a chip erase is sent when hex chars 4-5 of its reply are not "FF". A failed
        /// status query returns false with PreMsg left empty.
        /// </summary>
        public override bool PreISP_ConnectAndPps(out string PreMsg)
        {
            PreMsg = "";
            List<string> ScriptList;
            ScriptList = PreISP_Scripts_ConnectAndPps();
            bool ExeOk = true;
            for (int i = 0; i < ScriptList.Count; i++)
            {
                if (!ExeOk) break;
                ExeOk = PreISP_Script_Exe(ScriptList[i]);

                if (ScriptList[i].Replace(" ", "").Replace("\t", "").ToUpper() == "48B5380200EF")
                {
                    if (!ExeOk)
                    {
                        ExeOk = true;
                        i++;
                    }
                }
            }

            if (!ExeOk) { PreMsg = "RamCode のダウンロード中にエラーが発生しました..."; }
            else
            {
                ScriptList = PreISP_Scripts_GetReadOutStatus();
                ExeOk = PreISP_ScriptList_Exe(ScriptList);
                if ((ExeOk) && ((gData.Substring(4, 2) != "FF")))
                {
                    ScriptList = PreISP_Scripts_Flash_ChipErase();
                    ExeOk = PreISP_ScriptList_Exe(ScriptList);
                    if (ExeOk) PreMsg = "読み取り保護の解除が完了しました...";
                    else PreMsg = "読み取り保護をオフにできませんでした...";
                }
            }
            return ExeOk;
        }

    }
}
