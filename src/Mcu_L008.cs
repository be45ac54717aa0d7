/*
 * Turns chip operations into lists of hex-string scripts for one chip family's serial ISP protocol
 * and runs them through HdWriter. Each private IspFrame_ method builds one frame, and all but the
 * enter, exit and delay frames are wrapped by IspFrame_Build. The ISP_Scripts_ methods put those
 * frames in order, usually a base-address frame followed by offset-based reads, writes or erases.
 * The ISP_ methods hand each list to ISP_ScriptList_Exe, which sends the frames one at a time
 * through ISP_Script_Exe and stops at the first failure. Each response is parsed into the static
 * gData and gState, which callers read after a list finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static VeldeNex.HdStr;

namespace VeldeNex
{
    class Mcu_L008:GarlatixMcu
    {
        /// <summary>
        /// This is static, so every Mcu_L008 and subclass instance shares it. ISP_Script_Exe
        /// overwrites it with the payload of the last script it ran, and ISP_GetBusinessName and
        /// the out-message overloads read it from here.
        /// </summary>
        private static string gData; //接受的数据
        /// <summary>
        /// ISP_Script_Exe first holds the writer status here, which must be "9000". It then
        /// replaces it with the chip's two-hex-digit status, where "00" means success.
        /// </summary>
        private static string gState; //状态字

        public  Mcu_L008() {//构造函数
        }
        public  Mcu_L008(string _BusinessName,int _FlashSize,int _RamSize,int _EeSize)
        {
            BusinessName = _BusinessName;
            Flash_Size = _FlashSize; Ram_Size = _RamSize; Ee_Size = _EeSize;
            /*  Flash信息   */
            GarlatixName = "L008"; Flash_PageSize = 512; Flash_StartAddr = 0x00000000; Flash_PageCount = Flash_Size * 1024 / Flash_PageSize;
            // For a 64 KB part this gives Flash_PageCount = 65536 / 512 = 128 and Flash_EndAddr =
            // 0x0000FFFF.
            Flash_EndAddr = (uint)(Flash_StartAddr + Flash_Size * 1024 - 1);
            /*  Flash信息   */
            Ee_Size = 0x00; Ee_PageSize = 4;        Ee_PageCount = 0x00;
            // The Ee and OTP ranges are zeroed here, so the _EeSize argument stored above is
            // replaced. With Ee_PageCount at 0, ISP_Scripts_Ee_ChipErase emits only its
            // base-address frame.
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
        /// The match is a case-sensitive substring test, so any name containing one of the masks is
        /// accepted. Subclasses declare their own static version with their own list, and the one
        /// that runs depends on the type named in the call.
        /// </summary>
        public static bool CheckBusinessName(string BusinessName)
        {
            string[] BusinessNameMask = "HC32F072,HC32L072,HC32L073".Split(',');
            for (int i = 0; i < BusinessNameMask.Length; i++)
            {
                if (BusinessName.Contains(BusinessNameMask[i])) return true;
            }
            return false;
        }

        /// <summary>
        /// Spaces and tabs are removed, then "65", the payload length in bytes and the CRC16 of the
        /// header plus payload are added. Example: "21 0000" becomes payload "210000" (3 bytes),
        /// giving "6503210000" followed by its CRC.
        /// </summary>
        public string IspFrame_Build(string Ins)
        {
            string Payload = Ins.Replace("\t", "").Replace(" ", "");
            string Frame = "65" + (Payload.Length / 2).ToString("X2") + Payload;
            return Frame + HdHash.CRC16_Calc(Frame);
        }
 
        /// <summary>
        /// Only the low 8 bits of the delay are kept. For example, 300 &amp; 0xFF = 44 gives "F5
        /// 2C".
        /// </summary>
        private string IspFrame_DelayMs(int DlyMs)
        {
            DlyMs &= 0xff;
            return "F5 " + DlyMs.ToString("X2");
        }
        private string IspFrame_EnterIsp()
        {
            return "F0 11 ";
        }
        private string IspFrame_ExitIsp()
        {
            return "F0 00";
        }
        private string IspFrame_Query()
        {
            return this.IspFrame_Build("10");
        }
        /// <summary>
        /// Example with Hclk 24 and UartPrs 8: 24,000,000 / 8 / 115200 = 26.04, which rounds to
        /// divisor 26. The reachable rate is then 3,000,000 / 26 = 115384.6, which rounds to 115385
        /// and is written back into ObjBaud.
        /// </summary>
        private string IspFrame_PPS(ref int ObjBaud)       //返回Script,和实际设置的波特率ObjBaud
        {
            int Hclk = this.Hclk * 1000000;
            int BC_Obj = (int)(1.0 * Hclk / UartPrs / ObjBaud + 0.5);    //四舍五入
            ObjBaud = (int)(1.0 * Hclk / UartPrs / BC_Obj + 0.5);      //实际波特率
            return this.IspFrame_Build("11" + HexStr_Antitone(BC_Obj.ToString("X4")));
        }
        private string IspFrame_SetBaseAddr(uint BaseAddr)
        {
            return this.IspFrame_Build("27" + HexStr_Antitone(BaseAddr.ToString("X8")));
        }

        public string IspFrame_Flash_ChipErase()
        {
            return this.IspFrame_Build("20");
        }
        private string IspFrame_SectorErase_CurAddr()
        {
            return this.IspFrame_Build("21 0000");
        }
        private string IspFrame_SectorErase_Offset(ushort Offset)
        {
            return this.IspFrame_Build("21 " + HexStr_Antitone(Offset.ToString("X4")));
        }
        private string IspFrame_Flash_BlankCheck()
        {
            return this.IspFrame_Build("22");
        }
        /// <summary>
        /// Enabling protection sends "00" as the option byte and disabling sends "FF".
        /// </summary>
        private string IspFrame_ReadOutProtection_Config(bool RdProtectEn)
        {
            if (RdProtectEn)
            {
                return this.IspFrame_Build("2b" + " 00");
            }
            return this.IspFrame_Build("2b" + " FF");
        }
        private string IspFrame_Jump(uint JmpAddr)
        {
            return IspFrame_Build("30" + HexStr_Antitone(JmpAddr.ToString("X8")));
        }
        /// <summary>
        /// The offset is taken relative to the last base address and cut to 16 bits. The count is
        /// encoded as two hex digits, so 128 gives "80".
        /// </summary>
        private string IspFrame_ReadBytes(uint Offset, int Rcnt)
        {
            Offset &= 0xffff;
            return this.IspFrame_Build("29" + HexStr_Antitone(Offset.ToString("X4")) + Rcnt.ToString("X2"));
        }
        /// <summary>
        /// The offset is cut to 16 bits, so the caller must first set a base address whose 64 KB
        /// block holds the target address.
        /// </summary>
        private string IspFrame_WriteBytes(uint Offset, string HexStrData)
        {
            Offset &= 0xffff;
            return IspFrame_Build("28" + HexStr_Antitone(Offset.ToString("X4")) + HexStrData);
        }

        /////////////////////////////// 以下是单条 Script 集合 - Scripts
        public override List<string> ISP_Scripts_ConnectAndPps(int ObjBaud)
        {           //返回已经完成Adapt和PPS写入的波特率ObjBaud
            // The list's elements are evaluated in order, so IspFrame_PPS rounds the local ObjBaud
            // before the second ConfigIspBaud_Script reads it. The writer therefore switches to
            // the rate the chip can actually produce. ObjBaud is passed by value, so only this
            // list sees the rounded rate.
            return new List<string>()
            {
                HdWriter.ConfigIspBaud_Script(115200), //切换写器波特率到L008默认的波特率后，
                                                       //再根据客户需求的波特率配置MCU
                this.IspFrame_EnterIsp(),
                this.IspFrame_Query(),
                this.IspFrame_PPS(ref ObjBaud),        //实际上Gm6666的硬件并不需要这条指令来写PPS，
                                                       //此函数调用后ObjBaud被写为从PPS寄存器的值计算出的波特率
                HdWriter.ConfigIspBaud_Script(ObjBaud),
                this.IspFrame_Query()
            };
        }
        public override List<string> ISP_Scripts_GetChipName()
        {
            // The read is a base-address frame at DeviceNameAddr followed by a read of
            // DeviceNameCount bytes at offset 0.
            return this.ISP_Scripts_ReadBytes(DeviceNameAddr, (byte)DeviceNameCount);            
        }
        public override List<string> ISP_Scripts_CheckChipName(string ChipName)
        {
            List<string> ScriptList = new List<string>();
            // Everything from the first '-' onward is dropped, then the name is cut to
            // DeviceNameCount characters. Example: "ABC-123" becomes "ABC", which is verified as
            // the hex bytes "414243".
            if (ChipName.Contains('-')) ChipName = ChipName.Substring(0, ChipName.IndexOf('-'));
            if (ChipName.Length > DeviceNameCount) ChipName = ChipName.Substring(0, DeviceNameCount);
            string HexStrChipName = HdStr.ByteArray2HexStr(Encoding.ASCII.GetBytes(ChipName),-1);
            string Script = HdWriter.VerifyBytes_Script(3, HexStrChipName);
            ScriptList.Add(Script);
            return ScriptList;
        }
        
        public override List<string> ISP_Scripts_Flash_ChipErase()
        {
            return new List<string>()
            {
                IspFrame_Flash_ChipErase()
            };
        }
        public override List<string> ISP_Scripts_Ee_ChipErase()
        {
            List<string> ScriptList = new List<string>();
            ScriptList.Add(IspFrame_SetBaseAddr(Ee_StartAddr));
            // Every page is erased by its offset from the single base address set above. For
            // L011's 0x3E0-byte region this gives 248 frames at offsets 0x0000, 0x0004, …, 0x03DC.
            for (ushort PageIdx = 0; PageIdx < Ee_PageCount; PageIdx++)
            {
                ushort offset = (ushort)(PageIdx * Ee_PageSize);
                string Frame = IspFrame_SectorErase_Offset(offset);
                ScriptList.Add(Frame);
            }
            return ScriptList;
        }
        public override List<string> ISP_Scripts_Flash_SectorErase(int PageIdx)
        {
            List<string> ScriptList = new List<string>();
            // Example with 512-byte pages: PageIdx 3 sets base 0x600, and the erase frame uses
            // offset 0 from that base.
            uint BaseAddr = (uint)(Flash_PageSize * PageIdx + Flash_StartAddr);
            ScriptList.Add(IspFrame_SetBaseAddr(BaseAddr));
            ScriptList.Add(IspFrame_SectorErase_CurAddr());
            return ScriptList;
        }
        public override List<string> ISP_Scripts_Ee_SectorErase(int PageIdx)
        {
            List<string> ScriptList = new List<string>();
            uint BaseAddr = (uint)(Ee_PageSize * PageIdx + Ee_StartAddr);
            ScriptList.Add(IspFrame_SetBaseAddr(BaseAddr));
            ScriptList.Add(IspFrame_SectorErase_CurAddr());
            return ScriptList;
        }
        public override List<string> ISP_Scripts_Flash_BlankCheck()
        {
            return new List<string>()
            {
                IspFrame_Flash_BlankCheck()
            };
        }
        public override List<string> ISP_Scripts_ReadBytes(uint Addr, byte RdCnt)
        {
            return new List<string>()
            {
                IspFrame_SetBaseAddr(Addr),
                IspFrame_ReadBytes(0,RdCnt)
            };
        }

        /// <summary>
        /// Reads go in chunks of up to 128 bytes, each addressed as an offset from the current
        /// base. Example: start 0x1000 with 300 bytes gives EndAddr 0x112B and reads of 128 bytes
        /// at offset 0x00, 128 at 0x80 and 44 at 0x100. If RdByteCnt is 0 and StartAddr is above 0,
        /// only the base-address frame is returned.
        /// </summary>
        public override List<string> ISP_Scripts_ReadMemory(uint StartAddr, int RdByteCnt)
        {
            List<string> ScriptList = new List<string>();
            //开始地址的16进制值，高16bit为基地址，低16bit为基地址偏移，基地址偏移有效值可取 0,512,1024,...,65024。（LQFP44的320KFlash不可偏移到0xfc00）
            //写计数值=本行的总字节数，Read数据的最大字节数为128
            int RdCntInBase = 0;            //最后一次设置的基地址已经读取过的数据总数
            // The first base is the exact start address rather than a 64 KB-aligned one, so
            // offsets in this first block count from StartAddr.
            uint BaseAddr = StartAddr;      //先用开始地址为基地址，然后设置基地址为之前基地址+64K后，基地址不再加.
            //下面之所以写uint，而不用int ，是因为执行 for ( ; StartAddr <= EndAddr; StartAddr += RdCnt0) 语句的结果是使得 StartAddr 溢出为0，
            //而int无法表示的超大负数没有溢出而是保持一个极大正整数的8F4D4032,导致泄露警告。规定使用int的地方必须使用uint来避免此泄露类的隐患。
            uint EndAddr = (uint)(StartAddr + RdByteCnt - 1);  //作为终止标志
            ScriptList.Add(IspFrame_SetBaseAddr(BaseAddr));
            for (uint CurAddr = StartAddr; CurAddr <= EndAddr; CurAddr += 128)
            {
                // After 0x10000 bytes have been read from one base (512 full chunks), the base
                // advances by 64 KB. This keeps CurAddr - BaseAddr below 0x10000 so it still fits
                // the 16-bit offset.
                if (RdCntInBase >= 0x10000)//64K
                {
                    BaseAddr += 0x10000;
                    RdCntInBase = 0;
                    ScriptList.Add(IspFrame_SetBaseAddr(BaseAddr));
                }

                uint Offset128 = CurAddr - BaseAddr;

                int RdCnt = 128;
                // The last chunk is shortened to the bytes that remain. When exactly 128 remain,
                // the formula still gives 128.
                if ((CurAddr + 128) > EndAddr) RdCnt = (int)(EndAddr - CurAddr) + 1;
                ScriptList.Add(IspFrame_ReadBytes((ushort)Offset128, RdCnt));

                RdCntInBase += RdCnt;

            } //for
            return ScriptList;
        }

        /// <summary>
        /// Each zone string is 8 hex characters of address followed by the data bytes in hex. A
        /// zone is accepted only if it lies wholly inside the Flash, Ee or OTP range. An accepted
        /// zone produces a base frame, then Ee page erases if it is in Ee, then an optional
        /// alignment write, then writes of up to 240 bytes.
        /// </summary>
        public override List<string> ISP_Scripts_ProgramAndVerify(List<string> HexZoneList)
        {
            List<string> ScriptList = new List<string>();

            for (int i = 0; i < HexZoneList.Count; i++)
            {
                string HexZone = HexZoneList[i];
                string HexStrData = HexZone.Substring(8);         //数据                
                UInt32 StartAddr = HexStr_2_Uint32(HexZone.Substring(0, 8));   //地址
                // Example: "00001002AABBCCDDEE" gives StartAddr 0x1002, 5 data bytes and EndAddr
                // 0x1006.
                UInt32 EndAddr = (uint)(StartAddr + HexStrData.Length / 2 - 1);
               
                //首先考虑不满足写操作条件而应该直接exit的情况
                bool AddrOutOfRange = true;
                if ((StartAddr >= Flash_StartAddr) && (EndAddr <= Flash_EndAddr)) AddrOutOfRange = false;
                if((StartAddr>= Ee_StartAddr) && (EndAddr <= Ee_EndAddr)) AddrOutOfRange = false;
                if ((StartAddr >= Otp_StartAddr) && (EndAddr <= Otp_EndAddr)) AddrOutOfRange = false;
                // A single zone out of range makes the whole call return null, and the scripts
                // already built for earlier zones are discarded.
                if (AddrOutOfRange)
                { return null; }     //地址和Flash、Ee、Otp都不相交时，
                //地址不满足写入要求，表示程序想要去掉in RAM写器修改Flash等内容，终止写器操作。

                {   //执行块级指令
                    //设置基地址
                    //该基地址是针对Flash和Ee是统一的，因为都是16bit的指令范围
                    UInt32 BaseAddr = StartAddr & 0xffff0000;
                    string Script = IspFrame_SetBaseAddr(BaseAddr);
                    // The base is the 64 KB-aligned block of the zone's start; a zone that crosses
                    // a 64 KB boundary is rebased in the write loop below.
                    ScriptList.Add(Script);
                    //Ee段不支持 编程 ,故采用 擦除一次 + 写入数据来达到更新了 Ee的目的
                    if ((StartAddr >= Ee_StartAddr) && (EndAddr <= Ee_EndAddr))
                    {
                        // Ee pages are erased by offset from the base set above. Example on L011:
                        // a zone at 0x40200010 of 8 bytes erases offsets 0x0010 and 0x0014. The
                        // page count uses integer division, so 10 bytes erase 2 pages.
                        ushort Offset = (ushort)(StartAddr & 0xffff);
                        ushort EescCnt = (ushort)((EndAddr - StartAddr + 1) / Ee_PageSize);
                        for (uint PageIdx = 0; PageIdx < EescCnt; PageIdx++)//此行循环总共执行EescCnt=Ee_TotalSize/Ee_PageSize次
                        {
                            ushort SectorOffset = (ushort)(PageIdx * Ee_PageSize + Offset);
                            Script = IspFrame_SectorErase_Offset(SectorOffset);
                            ScriptList.Add(Script);    //因为不需要逐次改变 基地址了，所以不用每次加入IspFrame_SetBaseAddr
                        }
                    }
                    //对4字节未对齐的首行进行对齐处理
                    if ((StartAddr % 4) > 0)
                    {
                        UInt32 HeadCnt = (uint)(HexStrData.Length / 2);
                        UInt32 HeadCnt4 = 4 - (StartAddr % 4);
                        // If the whole zone is shorter than the gap to the next 4-byte boundary,
                        // for example 2 bytes at 0x1001 where the gap is 3, no head write is made.
                        // The loop below then writes the zone from the unaligned address.
                        if (!(HeadCnt < HeadCnt4))   //如果整行数据都在非4对齐的区域，无须对齐处理，函数自动跳出
                        {
                            Script = IspFrame_WriteBytes(StartAddr & 0xffff, HexStrData.Substring(0, (int)HeadCnt4 * 2));
                            ScriptList.Add(Script);
                            HexStrData = HexStrData.Substring((int)HeadCnt4 * 2);
                            StartAddr += HeadCnt4;               //此时StartAddr已经变成4的整数了
                        }
                    }
                    while (HexStrData != "")
                    {
                        // The 64 KB block is checked against each chunk's start address. A new
                        // base frame is emitted only when a chunk begins in a different block from
                        // the previous one.
                        if ((StartAddr & 0xffff0000) != BaseAddr)
                        {
                            BaseAddr = StartAddr & 0xffff0000;
                            ScriptList.Add(IspFrame_SetBaseAddr(BaseAddr));
                        }
                        UInt32 TailCnt = (uint)(HexStrData.Length / 2);
                        //段尾剩余字节n<240时将写入n字节；段尾剩余大于等于240字节时将写入240字节
                        UInt32 WrCnt = 0xf0;
                        // Example: 500 aligned bytes are written as chunks of 240, 240 and 20.
                        if (TailCnt < 0xf0) WrCnt = TailCnt;
                        Script = IspFrame_WriteBytes(StartAddr & 0xffff, HexStrData.Substring(0, (int)WrCnt * 2));
                        ScriptList.Add(Script);
                        HexStrData = HexStrData.Substring((int)WrCnt * 2);
                        StartAddr += WrCnt;
                    }

                } //块
            }//for
            return ScriptList;
        }
        /// <summary>
        /// Each chunk of up to 240 bytes gets its own base-address frame at the chunk's exact
        /// address and is written at offset 0. Example: 300 bytes are sent as 240 bytes at Addr and
        /// 60 bytes at Addr + 240.
        /// </summary>
        public override List<string> ISP_Scripts_ProgramAndVerify(uint Addr, string HexByteStr)
        {
            List<string> ScriptList = new List<string>();
            HexByteStr = HexByteStr.Replace(" ", "").Replace("\t", "");
            while (HexByteStr.Length % 2 > 0) HexByteStr += "F";
            while (HexByteStr.Length > 0)
            {
                int MaxSegLen = 480;       //等效于240字节
                int SegLen = HexByteStr.Length > MaxSegLen ? MaxSegLen : HexByteStr.Length;
                string Script = IspFrame_SetBaseAddr(Addr);
                ScriptList.Add(Script);
                Script = IspFrame_WriteBytes(0, HexByteStr.Substring(0, SegLen));
                ScriptList.Add(Script);
                Addr += (uint)SegLen / 2;
                HexByteStr = HexByteStr.Substring(SegLen);
            }
            return ScriptList;
        }
        public override List<string> ISP_Scripts_SetReadOutProtection(bool RdProtectEn)
        {
            return new List<string>()
            {
                IspFrame_ReadOutProtection_Config(RdProtectEn)
            };
        }
        public override List<string> ISP_Scripts_Jump(uint JmpAddr)
        {
            return new List<string>()
            {
                IspFrame_Jump(JmpAddr)
            };
        }
        public override List<string> ISP_Scripts_ExitIsp()
        {
            return new List<string>()
            {
                IspFrame_ExitIsp()
            };
        }
        /////////////////////////// 以下是单条 Scrpits 的执行函数 //////////////////////////////
        public override bool ISP_Script_Exe(string Script)
        {
            // Any HdWriter status other than "9000" fails the script before the chip's response is
            // looked at.
            HdWriter.SendAndRecv(Script);
            Mcu_L008.gData = HdWriter.gData;
            Mcu_L008.gState = HdWriter.gState;

            if (Mcu_L008.gState != "9000") return false;     //外部命令执行失败退出

            Mcu_L008.gState = "00";
            // Only scripts that start with "65", as every IspFrame_Build frame does, have their
            // response parsed. Other scripts keep gState "00" and count as success once the writer
            // reports "9000".
            if (Script.Substring(0, 2) == "65")   //如果是ISP指令
            {
                // When the response passes CRC16_Check, its first and last 4 hex characters (2
                // bytes each) are removed. A response that fails the check is parsed as it is.
                if(HdHash.CRC16_Check(gData))       //如果带CRC16
                {
                    gData = gData.Substring(4);         //去掉前4位
                    gData = gData.Substring(0, gData.Length-4);       //去掉后4位
                }
                // The first byte becomes the chip status and the rest becomes gData. Example:
                // "00ABCD" gives status "00" and data "ABCD". A response shorter than one byte
                // leaves the status at "00", so the script succeeds with empty data.
                if (Mcu_L008.gData.Length >= 2)
                {
                    Mcu_L008.gState = Mcu_L008.gData.Substring(0, 2);
                    Mcu_L008.gData = Mcu_L008.gData.Substring(2);
                }
            }

            if (Mcu_L008.gState != "00") return false;        //ISP指令执行失败退出

            return true;
        }
        public override bool ISP_Script_Exe(string Script,out string RetMsg)
        {
            bool Ret = this.ISP_Script_Exe(Script);
            RetMsg = Mcu_L008.gData;
            return Ret;
        }

        //////////////////// 以下是一系列 Scripts + 单条 Script 的执行函数 ////////////////////
        public bool ISP_ScriptList_Exe(List<string> ScriptList)
        {
            // An empty list returns true. After a failure the remaining scripts are not sent.
            bool Ret = true;
            for (int i = 0; i < ScriptList.Count; i++)
            {
                if (!Ret) break;
                Ret = this.ISP_Script_Exe(ScriptList[i]);
            }
            return Ret;
        }
        public bool ISP_ScriptList_Exe(List<string> ScriptList, out string RetMsg)
        {
            // RetMsg ends up as gData from the last script that ran, which after a failure is the
            // failing one. An empty list leaves it "".
            RetMsg = "";
            bool Ret = true;
            for (int i = 0; i < ScriptList.Count; i++)
            {
                if (!Ret) break;
                Ret = this.ISP_Script_Exe(ScriptList[i], out RetMsg);
            }
            return Ret;
        }

        //////////////////////////// 以下是所有相关函数 /////////////////////////////////////////
        public override bool ISP_ConnectAndPps(int ObjBaud)
        {                                                 //完成Adapt和PPS写入
            List<string> ScriptList = this.ISP_Scripts_ConnectAndPps(ObjBaud);
            return this.ISP_ScriptList_Exe(ScriptList);
        }

        public override bool ISP_ExitIsp()
         {
            List<string> ScriptList = this.ISP_Scripts_ExitIsp();
            return this.ISP_ScriptList_Exe(ScriptList);
        }

        public override string ISP_GetBusinessName()
        {
            string ISP_RetChipName = "";
            List<string> ScriptList = this.ISP_Scripts_GetChipName();
            if (this.ISP_ScriptList_Exe(ScriptList))
            {
                byte[] Data = HdStr.HexStr2ByteArray(gData);
                bool EndMarkFlag = false;
                for (int i = 0; i < Data.Length; i++)
                {
                    // Once a zero byte is seen, it and every byte after it are zeroed. Example: 41
                    // 42 00 43 becomes 41 42 00 00, which decodes and trims to "AB". If the read
                    // fails, "" is returned.
                    EndMarkFlag = (Data[i] == 0) | EndMarkFlag;
                    if (EndMarkFlag) Data[i] = 0;
                }
                ISP_RetChipName = Encoding.Default.GetString(Data).TrimEnd('\0');
            }
            return ISP_RetChipName;
        }
        
        public override bool ISP_Flash_ChipErase()
        {
            List<string> ScriptList = this.ISP_Scripts_Flash_ChipErase();
            return this.ISP_ScriptList_Exe(ScriptList);
        }
        public override bool ISP_Ee_ChipErase()
        {
            List<string> ScriptList = this.ISP_Scripts_Ee_ChipErase();
            return this.ISP_ScriptList_Exe(ScriptList);
        }
        public override bool ISP_Flash_PageErase(int PageIdx)
        {
            List<string> ScriptList = this.ISP_Scripts_Flash_SectorErase(PageIdx);
            return this.ISP_ScriptList_Exe(ScriptList);
        }
        public override bool ISP_Ee_PageErase(int PageIdx)
        {
            List<string> ScriptList = this.ISP_Scripts_Ee_SectorErase(PageIdx);
            return this.ISP_ScriptList_Exe(ScriptList);
        }
        public override bool ISP_Flash_BlankCheck()
        {
            List<string> ScriptList = this.ISP_Scripts_Flash_BlankCheck();
            return this.ISP_ScriptList_Exe(ScriptList);
        }

        public override bool ISP_SetReadOutProtection(bool RdProtectEn,out string retmsg)
        {
            retmsg = "";
            List<string> ScriptList = this.ISP_Scripts_SetReadOutProtection(RdProtectEn);
            bool Ret = this.ISP_ScriptList_Exe(ScriptList,out retmsg);
            if (!Ret)
            {
                retmsg = "读保护设置失败~";
                return Ret;
            }
            // The payload's first byte "00" means protection is on. The second byte is the
            // remaining rewrite count, so "0003" reports protection enabled with 3 rewrites left.
            bool IsRdProtected = (retmsg.Substring(0, 2) == "00");
            int WrProtectTimes = HexStr_2_Byte(retmsg.Substring(2, 2));
            if (IsRdProtected) { retmsg = "读保护配置成功，数据不可读出。剩余改写次数为：" + WrProtectTimes.ToString(); return Ret; }
            else { retmsg = "读保护关闭成功，数据可以读出。剩余改写次数为：" + WrProtectTimes.ToString(); return Ret; }
        }

    }
}
