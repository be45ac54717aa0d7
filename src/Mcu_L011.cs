/*
 * Adapts the L008 protocol code to a part with 256-byte Flash pages, a 0x3E0-byte Ee region at
 * 0x40200000, a 32-byte OTP range and a 48 MHz clock. Erase, read and program scripts are
 * inherited and work from these fields. Read-out protection is level-based: a "2C" frame carries
 * the level, and the reply's first byte is reported as the current level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;   //输出流
using System.Windows.Forms;  //对话框，都是静态，不用实例化
using System.Threading;     //WaitForSomeTime立即延时
using System.IO;                //UpgradeForFirmware
using static VeldeNex.HdStr;

namespace VeldeNex
{
    class Mcu_L011: Mcu_L008
    {
        public Mcu_L011() {//构造函数
        }

        public Mcu_L011(string _BusinessName, int _FlashSize, int _RamSize, int _EeSize)
        {
            BusinessName = _BusinessName;
            Flash_Size = _FlashSize; Ram_Size = _RamSize; Ee_Size = _EeSize;
            /*   Flash信息  */
            GarlatixName = "L011"; Flash_PageSize = 256; Flash_StartAddr = 0x00000000;Flash_PageCount = Flash_Size*1024/Flash_PageSize;
            Flash_EndAddr = (uint)(Flash_StartAddr + Flash_Size * 1024 - 1);
            /*   Ee信息  */
            Ee_Size = 0x3e0; Ee_PageSize = 4; Ee_PageCount = Ee_Size / Ee_PageSize; Ee_StartAddr = 0x40200000;
            // Ee_PageCount is 0x3E0 / 4 = 248 and Ee_EndAddr is 0x402003DF, so ProgramAndVerify
            // accepts Ee zones within 0x40200000..0x402003DF.
            Ee_EndAddr = (uint)(Ee_StartAddr + Ee_Size - 1);
            /* OTP (UID)信息*/
            Otp_Size = 0x20; Otp_StartAddr = 0x100860;    Otp_EndAddr = 0x10087F;
            // With a 48 MHz clock, the inherited PPS calculation maps 115200 to divisor 52, which
            // gives an actual rate of 6,000,000 / 52, rounded to 115385.
            Hclk = 48;      UartPrs = 8;
            UartBauds = "115200,200000,250000,375000,500000,750000,1000000,1500000,3000000";
            //以下11位为了在线更新写器程序而改动
            DeviceNameAddr = 0x100880; DeviceNameCount = 0x20;
            ReadOutOption = "0,1,2,3"; //读使能等级(RDP): 小写定义为 RDP Level0、 RDP Level1、RDP Level2; 
                                       //TZ3定义为 RDP Level0、RDP Level1、RDP Level3
            RamCodeName = "";

            AutoSnWrCmd = "11";

            ConnectTips = new string[] { "Writer.VT   \t<---> \tChip.VCC",
                                             "Writer.RXD  \t<---> \tChip.SWCLK",
                                             "Writer.TXD  \t<---> \tChip.SWDIO",
                                             "Writer.GND  \t<---> \tChip.GND",
                                             "Writer.BOOT \t<---> \tChip.BOOT",
                                             "Writer.RST  \t<---> \tChip.RST (Optional)"
            };
        }
        public static bool CheckBusinessName(string BusinessName)
        {
            string[] BusinessNameMask = "HC32L031".Split(',');
            for (int i = 0; i < BusinessNameMask.Length; i++)
            {
                if (BusinessName.Contains(BusinessNameMask[i])) return true;
            }
            return false;
        }

        private string IspFrame_ReadOutProtection_Config(int RdProtectLevel)
        {
            // Example: level 2 gives "2C 02", which IspFrame_Build turns into "65022C02" followed
            // by its CRC.
            return this.IspFrame_Build("2C" + " " + RdProtectLevel.ToString("X2"));
        }

        public override List<string> ISP_Scripts_SetReadOutProtection(int RdProtectLevel)
        {
            return new List<string>()
            {
                IspFrame_ReadOutProtection_Config(RdProtectLevel)
            };
        }
        public override bool ISP_SetReadOutProtection(int RdProtectLevel, out string retmsg)
        {
            retmsg = "";
            List<string> ScriptList = this.ISP_Scripts_SetReadOutProtection(RdProtectLevel);
            bool Ret = this.ISP_ScriptList_Exe(ScriptList, out retmsg);
            if (!Ret) { retmsg = "读保护设置失败~"; return Ret;}
            // Any level other than "00" is reported as making the data unreadable, and the level's
            // hex digits are shown as they are.
            string RdProtectLevelStr = retmsg.Substring(0, 2);
            if(RdProtectLevelStr!="00") { retmsg= "当前读保护等级为"+ RdProtectLevelStr + "，数据不可读出。"; return Ret; }
            else { retmsg =  "当前读保护等级为" + RdProtectLevelStr + "，数据可以读出。"; return Ret; }
        }

    }
}
