/*
 * Describes one microcontroller for in-system programming as a set of settable properties: flash,
 * EE and OTP sizes and address ranges, RAM size, clock, UART values, and further string and
 * address settings. It also declares the programming operations as virtual methods, in layers.
 * ISP_Scripts_* and PreISP_Scripts_* build lists of script strings. ISP_Script_Exe,
 * PreISP_Script_Exe and PreISP_ScriptList_Exe run scripts. The other ISP_* and PreISP_* methods
 * return the outcome of a whole operation. Every body here is a do-nothing default returning
 * false, 0, an empty string or a new empty list, so working behaviour comes only from overrides.
 */
using System.Collections.Generic;

namespace VeldeNex
{
    public class GarlatixMcu
    {
        public string ModuleName { get; set; }
        public string GarlatixName { get; set; }
        public string BusinessName { get; set; }
        /// <summary>
        /// No code here ties Flash_Size to Flash_PageSize times Flash_PageCount, or either to
        /// Flash_StartAddr and Flash_EndAddr, and the same holds for the Ee_ and Otp_ groups, so
        /// whoever fills these must keep them consistent.
        /// </summary>
        public int Flash_Size { get; set; }
        public int Flash_PageSize { get; set; }
        public int Flash_PageCount { get; set; }
        public uint Flash_StartAddr { get; set; }
        public uint Flash_EndAddr { get; set; }
        public int Ee_Size { get; set; }
        public int Ee_PageSize { get; set; }
        public int Ee_PageCount { get; set; }
        public uint Ee_StartAddr { get; set; }
        public uint Ee_EndAddr { get; set; }
        public int Otp_Size { get; set; }
        public uint Otp_StartAddr { get; set; }
        public uint Otp_EndAddr { get; set; }
        public int Ram_Size { get; set; }
        public int Hclk { get; set; }
        public int UartPrs { get; set; }
        public string UartBauds { get; set; }
        public uint DeviceNameAddr { get; set; }
        public int DeviceNameCount { get; set; }
        public string ReadOutOption { get; set; }
        public string AutoSnWrCmd { get; set; }
        public string RamCodeName { get; set; }
        public uint RamCodeStartAddr { get; set; }
        /// <summary>
        /// String and array properties start as null, not empty, until they are set, so code
        /// reading ConnectTips or the name fields must allow for null.
        /// </summary>
        public string[] ConnectTips { get; set; }

        public virtual bool ISP_Script_Exe(string Script)
        {
            return false;
        }
        /// <summary>
        /// An out parameter must be assigned on every path, so the default gives back an empty
        /// RetStr together with false.
        /// </summary>
        public virtual bool ISP_Script_Exe(string Script,out string RetStr)
        {
            RetStr = "";
            return false;
        }
        /// <summary>
        /// Each script builder returns a new list per call, so a caller may change or clear it
        /// freely; an empty list from a default means there are no steps.
        /// </summary>
        public virtual List<string> ISP_Scripts_ConnectAndPps(int ObjBaud)
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_GetChipName()
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_CheckChipName(string ChipName)
        {
            return new List<string>();
        }

        public virtual List<string> ISP_Scripts_Flash_ChipErase()
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_Ee_ChipErase()
        {
            return new List<string>();
        }

        public virtual List<string> ISP_Scripts_Flash_SectorErase(int PageIdx)
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_Ee_SectorErase(int PageIdx)
        {
            return new List<string>();
        }

        public virtual List<string> ISP_Scripts_Flash_BlankCheck()
        {
            return new List<string>();
        }
        /// <summary>
        /// RdCnt is a byte, so one call can ask for at most 255 bytes.
        /// </summary>
        public virtual List<string> ISP_Scripts_ReadBytes(uint Addr, byte RdCnt)
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_ReadMemory(uint StartAddr, int ByteCnt)
        {
            return new List<string>();
        }
        /// <summary>
        /// HexZoneList holds zone strings like those HdHexFile's loaders produce: an eight-digit
        /// hex address followed by the data as hex. The other overload takes a single address and a
        /// hex byte string instead.
        /// </summary>
        public virtual List<string> ISP_Scripts_ProgramAndVerify(List<string> HexZoneList)
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_ProgramAndVerify(uint Addr, string HexByteStr)
        {
            return new List<string>();
        }

		public virtual List<string> ISP_Scripts_GetReadOutProtection()
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_SetReadOutProtection(bool RdProtectEn)
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_SetReadOutProtection(int ProtectLevel)
        {
            return new List<string>();
        }
        public virtual List<string> ISP_Scripts_Jump(uint JmpAddr)
        {
            return new List<string>();
        }

        public virtual List<string> ISP_Scripts_ExitIsp()
        {
            return new List<string>();
        }
        public virtual bool ISP_ConnectAndPps(int ObjBaud)
        {
            return false;
        }

        public virtual bool ISP_ExitIsp()
        {
            return false;
        }
        public virtual string ISP_GetBusinessName()
        {
            return "";
        }
        public virtual bool ISP_Flash_ChipErase()
        {
            return false;
        }
        public virtual bool ISP_Ee_ChipErase()
        {
            return false;
        }
        public virtual bool ISP_Flash_PageErase(int PageIdx)
        {
            return false;
        }
        public virtual bool ISP_Ee_PageErase(int PageIdx)
        {
            return false;
        }
        public virtual bool ISP_Flash_BlankCheck()
        {
            return false;
        }
        public virtual string ISP_ReadFlash()
        {
            return "";
        }
        public virtual bool ISP_ProgramAndVerify(List<string> HexZoneList)
        {
            return false;
        }
        public virtual bool ISP_GetReadOutProtection(bool Flag)
        {
            return false;
        }
        /// <summary>
        /// The two ISP_GetReadOutProtection overloads differ only in parameter and return type, so
        /// the argument's type picks which one runs; both defaults ignore the argument.
        /// </summary>
        public virtual int ISP_GetReadOutProtection(int Level)
        {
            return 0;
        }
        public virtual bool ISP_SetReadOutProtection(bool RdProtectEn, out string msg)
        {
            msg = "";
            return false;
        }
        public virtual bool ISP_SetReadOutProtection(int ProtectLevel, out string msg)
        {
            msg = "";
            return false;
        }
        public virtual List<string> PreISP_Scripts_ConnectAndPps()
        {
            return new List<string>();
        }
        public virtual List<string> PreISP_Scripts_DownLoadRamcodeAndRun(string RamCodeName)
        {
            return new List<string>();
        }

        public virtual bool PreISP_Script_Exe(string Script)
        {
            return false;
        }
        public virtual bool PreISP_ScriptList_Exe(List<string> ScriptList)
        {
            return false;
        }

        public virtual bool PreISP_ConnectAndPps(out string PreMsg)
        {
            PreMsg = "";
            return false;
        }
    }
}
