/*
 * Describes a chip family that reuses all of Mcu_L006's frame building and execution, but with its
 * own name match, baud list, pin hints and a shorter pre-connect sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VeldeNex
{
    class Mcu_L005 : Mcu_L006
    {
        public Mcu_L005() { }
        /// <summary>
        /// Runs the empty base constructor and then sets every field itself. Flash_Size is in KiB,
        /// so with 512-byte pages a size of 32 gives 64 pages ending at 0x7FFF. The EE size passed
        /// in is overwritten with 0.
        /// </summary>
        public Mcu_L005(string _BusinessName, int _FlashSize, int _RamSize, int _EeSize)
        {
            // Default label; McuTable replaces it for two specific names.
            this.ModuleName = "E220-900T22x(JP)";

            this.BusinessName = _BusinessName;
            this.Flash_Size = _FlashSize;
            this.Ram_Size = _RamSize;
            this.Ee_Size = _EeSize;

            this.GarlatixName = "L005";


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
            this.UartBauds = "115200,230400,460800,691200";

            this.DeviceNameAddr = 0x00100C60;
            this.DeviceNameCount = 16;
            this.ReadOutOption = "0,1";
            this.AutoSnWrCmd = "05";

            this.RamCodeName = "L005RamCode.bin";
            this.RamCodeStartAddr = 0x20000000;

            this.ConnectTips = new string[]{
                "Writer.VT   \t<---> \tChip.VCC",
                "Writer.RXD  \t<---> \tChip.SWCLK / P35", 
                "Writer.TXD  \t<---> \tChip.SWDIO / P36", 
                "Writer.GND  \t<---> \tChip.GND",
                "Writer.RST  \t<---> \tChip.RST (Optional)"
            };
        }

        /// <summary>
        /// Matches by substring, so any name containing one of the three prefixes is accepted, and
        /// the name must be non-null. Being static, it hides Mcu_L006's version rather than
        /// overriding it.
        /// </summary>
        public static bool CheckBusinessName(String BusinessName)
        {
            String[] InclName = "HC32L110,HC32F003,HC32F005".Split(',');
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
        /// Sends only the four-frame preamble, without the RAM-code downloads Mcu_L006 adds. The
        /// delay frame keeps one byte, so 1 ms gives "F5 01".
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

            return ScriptList;
        }
    }
}
