/*
 * Describes a second chip series that uses the L008 protocol code unchanged. Only the identity,
 * the name masks and the memory layout fields are set here, and these match L008's: 512-byte Flash
 * pages from address 0, no Ee or OTP range, a 24 MHz clock and a 16-byte device name at 0x100C60.
 * Every script, frame and execution method is inherited.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;   //输出流
using System.IO;            //Dir
using System.Security;
using static VeldeNex.HdStr;

namespace VeldeNex
{
    class Mcu_L015:Mcu_L008
    {
        public  Mcu_L015() {//构造函数
        }
        public  Mcu_L015(string _BusinessName,int _FlashSize,int _RamSize,int _EeSize)
        {
            BusinessName = _BusinessName;
            Flash_Size = _FlashSize; Ram_Size = _RamSize; Ee_Size = _EeSize;
            /*  Flash信息   */
            GarlatixName = "L015"; Flash_PageSize = 512; Flash_StartAddr = 0x00000000; Flash_PageCount = Flash_Size * 1024 / Flash_PageSize;
            // For a 256 KB part this gives 512 pages and Flash_EndAddr 0x3FFFF.
            Flash_EndAddr = (uint)(Flash_StartAddr + Flash_Size * 1024 - 1);
            /*  Flash信息   */
            Ee_Size = 0x00; Ee_PageSize = 4;        Ee_PageCount = 0x00;
            Ee_StartAddr = 0x00000000;              Ee_EndAddr = 0x00000000;
            /*   Ee信息     */
            Otp_Size = 0x00; Otp_StartAddr = 0x00000000;         Otp_EndAddr = 0x00000000;
            /* OTP (UID)信息*/
            Hclk = 24; UartPrs = 8; 
            UartBauds = "115200,200000,250000,375000,500000,750000,1000000,1500000,3000000"; 
            //以下11位为了在线更新写器程序而改动
            DeviceNameAddr = 0x100C60;    DeviceNameCount = 0x10;
            ReadOutOption = "0,1"; AutoSnWrCmd = "11"; RamCodeName="";RamCodeStartAddr=0x20000000;
            ConnectTips  = new string[] { "Writer.VT   \t<---> \tChip.VCC",
                                          "Writer.RXD  \t<---> \tChip.SWCLK",
                                          "Writer.TXD  \t<---> \tChip.SWDIO",
                                          "Writer.GND  \t<---> \tChip.GND",
                                          "Writer.BOOT \t<---> \tChip.BOOT",
                                          "Writer.RST  \t<---> \tChip.RST (Optional)"
            };
        }

        /// <summary>
        /// A name containing any of these eight masks selects this class. The match is a substring
        /// test, so suffixed part names also match.
        /// </summary>
        public static bool CheckBusinessName(string BusinessName)
        {
            string[] BusinessNameMask = "HC32F170,HC32F176,HC32F190,HC32F196,HC32L170,HC32L176,HC32L190,HC32L196".Split(',');
            for (int i = 0; i < BusinessNameMask.Length; i++)
            {
                if (BusinessName.Contains(BusinessNameMask[i])) return true;
            }
            return false;
        }




    }
}
