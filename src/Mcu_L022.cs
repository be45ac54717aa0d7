/*
 * Adapts the L011 code to a part with 512-byte Flash pages, no Ee range, a 256-byte OTP range at
 * 0x100F00 and a 32-byte device name at 0x100D90. It defines its own enter and exit frames and
 * overrides the connect and exit script lists to use them. The inherited ISP_ConnectAndPps and
 * ISP_ExitIsp call those lists through virtual dispatch, so they pick up these versions.
 */
using System.Collections.Generic;
using static VeldeNex.HdStr;

namespace VeldeNex
{
    class Mcu_L022 : Mcu_L011  //L022沿用L011的32字节芯片名称
    {
        public Mcu_L022() {//构造函数
        }

        public Mcu_L022(string _BusinessName, int _FlashSize, int _RamSize, int _EeSize)
        {
            BusinessName = _BusinessName;
            Flash_Size = _FlashSize; Ram_Size = _RamSize; Ee_Size = _EeSize;
            GarlatixName = "L022"; Flash_PageSize = 512; Flash_StartAddr = 0x00000000; Flash_PageCount = Flash_Size * 1024 / Flash_PageSize;
            Flash_EndAddr = (uint)(Flash_StartAddr + Flash_Size * 1024 - 1);
            //L022采用Flash0代替EE
            Ee_Size = 0; Ee_PageSize = 4;   Ee_PageCount = Ee_Size / Ee_PageSize;   Ee_StartAddr = 0x00000000;
            Ee_EndAddr = 0x00000000;
            //L022半数器件无OTP,有OTP的存取与主Flash无异,有OTP的器件相对较大,故这里放0x100F00
            Otp_Size = 256; Otp_StartAddr = 0x100F00; Otp_EndAddr = 0x100FFF;
            Hclk = 48; UartPrs = 8;
            UartBauds = "115200,200000,250000,375000,500000,750000,1000000,1500000,3000000";
            //以下11位为了在线更新写器程序而改动
            DeviceNameAddr = 0x100D90; DeviceNameCount = 32;
            ReadOutOption = "0,1,2,3"; //读使能等级: 定义为 RDP Level0、 RDP Level1、RDP Level2、RDP Level3
            RamCodeName = "";

            AutoSnWrCmd = "11";

            ConnectTips = new string[] { 
                    "Writer.VT   \t<---> \tChip.VCC",
                    "Writer.RXD  \t<---> \tChip.SWCLK",
                    "Writer.TXD  \t<---> \tChip.SWDIO",
                    "Writer.GND  \t<---> \tChip.GND",
                    "Writer.RST  \t<---> \tChip.RST"};


        }
        public static bool CheckBusinessName(string BusinessName)
        {
            string[] BusinessNameMask = "HC32F002".Split(',');
            for (int i = 0; i < BusinessNameMask.Length; i++)
            {
                if (BusinessName.Contains(BusinessNameMask[i])) return true;
            }
            return false;
        }
        //////////////////////////////////////L022的C4指令做了修订//////////////////////
        //////////////////////////////////////FW>=V64
        private string IspFrame_EnterIsp()
        {
            // These private methods are separate from the base class's and are reached only
            // through the overrides below.
            return "F0 22 01 ";
        }
        private string IspFrame_ExitIsp()
        {
            return "F0 22 00";
        }
        private string IspFrame_Query()
        {
            return this.IspFrame_Build("10");
        }
        private string IspFrame_PPS(ref int ObjBaud)       //返回Script,和实际设置的波特率ObjBaud
        {
            // Example with Hclk 48: 6,000,000 / 3,000,000 = 2 exactly, so 3 Mbaud is kept. 115200
            // rounds to divisor 52, which gives 115385.
            int Hclk = this.Hclk * 1000000;
            int BC_Obj = (int)(1.0 * Hclk / UartPrs / ObjBaud + 0.5);    //四舍五入
            ObjBaud = (int)(1.0 * Hclk / UartPrs / BC_Obj + 0.5);      //实际波特率
            return this.IspFrame_Build("11" + HexStr_Antitone(BC_Obj.ToString("X4")));
        }

        /// <summary>
        /// The order is the same as the inherited list, but this one uses this class's enter frame.
        /// The writer moves to 115200, the chip is queried, the rounded rate is set on both the
        /// chip and the writer, and the chip is queried again.
        /// </summary>
        public override List<string> ISP_Scripts_ConnectAndPps(int ObjBaud)
        {           //返回已经完成Adapt和PPS写入的波特率ObjBaud
            return new List<string>()
            {
                HdWriter.ConfigIspBaud_Script(115200), //切换写器波特率到L008默认的波特率后，
                                                       //再根据客户需求的波特率配置MCU
                this.IspFrame_EnterIsp(),
                this.IspFrame_Query(),
                this.IspFrame_PPS(ref ObjBaud),        //此函数调用后ObjBaud被写为从PPS寄存器的值计算出的波特率
                HdWriter.ConfigIspBaud_Script(ObjBaud),
                this.IspFrame_Query()
            };
        }
        /// <summary>
        /// This replaces the base exit frame with this class's "F0 22 00".
        /// </summary>
        public override List<string> ISP_Scripts_ExitIsp()
        {
            return new List<string>()
            {
                IspFrame_ExitIsp()
            };
        }

    }
}
