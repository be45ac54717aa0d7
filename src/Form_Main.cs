/*
 * The main window of a chip programmer that talks to a writer through a PC/SC reader. The
 * constructor fills the chip list from McuTable.Analysis and the writer list from the reader
 * names. Choosing a chip sets the shared Mcu field and refills the baud and read-out choices, and
 * every button handler then works through that Mcu. The connect handler is the only one that opens
 * the reader, runs any RamCode stage, sets the ISP baud and checks the chip name. Programming goes
 * LoadFile, then ISP_Scripts_ProgramAndVerify, then RunScripts; reading runs ReadMemory and saves
 * the hex text; every outcome is written through Log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace VeldeNex
{
    public partial class Form_Main : Form
    {
        // The chips in table order; comboBox_Chip shows them at the same indexes.
        List<GarlatixMcu> McuList;
        /// <summary>
        /// The chosen chip. Only comboBox_Chip_SelectedIndexChanged sets it; every button handler
        /// and the .txt branch of LoadFile read it.
        /// </summary>
        GarlatixMcu Mcu;

        public Form_Main()
        {
            InitializeComponent();

            // Items are added in list order, so combo index i always names McuList[i]; the
            // selection handler relies on this.
            McuList = McuTable.Analysis();
            foreach (GarlatixMcu item in McuList)
            {
                // A module name follows after two spaces, so business name "HC32L110C4UA-SFN20"
                // with module "[1] 22S:" shows as "HC32L110C4UA-SFN20  [1] 22S:".
                if (string.IsNullOrEmpty(item.ModuleName)) comboBox_Chip.Items.Add(item.BusinessName);
                else comboBox_Chip.Items.Add(item.BusinessName + "  " + item.ModuleName);
            }
            // Setting the index fires SelectedIndexChanged, which sets Mcu and fills the baud and
            // read-out lists; with an empty table nothing is selected.
            if (comboBox_Chip.Items.Count > 0) comboBox_Chip.SelectedIndex = 0;

            string[] Writers = HdPcsc.ListPcscReaderNames();
            // A null reader list leaves the writer box empty and nothing is selected.
            if (Writers != null) comboBox_Writer.Items.AddRange(Writers);
            if (comboBox_Writer.Items.Count > 0) comboBox_Writer.SelectedIndex = 0;
        }

        void Log(string Msg)
        {
            textBox_Log.AppendText(Msg + Environment.NewLine);
        }

        private void comboBox_Chip_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected index is used directly as the McuList index.
            Mcu = McuList[comboBox_Chip.SelectedIndex];
            Log("チップ: " + Mcu.BusinessName + " (" + Mcu.GarlatixName + ")");
            foreach (string Tip in Mcu.ConnectTips) Log("  " + Tip);

            comboBox_Baud.Items.Clear();
            // UartBauds and ReadOutOption are comma-separated text; each piece becomes one item
            // and the first is selected, so a list "0,1" gives two read-out items with "0" chosen.
            comboBox_Baud.Items.AddRange(Mcu.UartBauds.Split(','));
            comboBox_Baud.SelectedIndex = 0;
            comboBox_ReadOut.Items.Clear();
            comboBox_ReadOut.Items.AddRange(Mcu.ReadOutOption.Split(','));
            comboBox_ReadOut.SelectedIndex = 0;
        }

        private void button_Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog Dlg = new OpenFileDialog();
            // Cancelling leaves the text box and the log unchanged.
            if (Dlg.ShowDialog() != DialogResult.OK) return;
            textBox_File.Text = Dlg.FileName;
            // The zone list is discarded here; this call only logs the file's contents, and
            // button_Program_Click reloads from the text box.
            LoadFile(Dlg.FileName);
        }

        /// <summary>
        /// Loads a firmware file by its kind and logs what it holds; null when it can't be used.
        /// </summary>
        internal List<string> LoadFile(string FileName)
        {
            // Only the .xxx and default converters fill this; on the .txt path it stays empty and
            // nothing is logged after the zone count.
            Dictionary<string, string> DC_ProgInfo = new Dictionary<string, string>();
            List<string> ZoneList;
            // Lower-casing makes ".XXX" and ".xxx" take the same branch.
            string Ext = Path.GetExtension(FileName).ToLower();
            if (Ext == ".xxx")
            {
                List<string> EeZoneList = new List<string>();
                List<string> OtpZoneList = new List<string>();
                ZoneList = HdHexFile.xxxFile_Convert2List(FileName, ref DC_ProgInfo, ref EeZoneList, ref OtpZoneList);
                if (ZoneList != null)
                {
                    // Flash zones come first, then EEPROM, then OTP.
                    ZoneList.AddRange(EeZoneList);
                    ZoneList.AddRange(OtpZoneList);
                }
            }
            else if (Ext == ".txt")
                ZoneList = HdHexFile.EeOtpFile_Convert2List(FileName, Mcu.Ee_PageSize);
            else
                ZoneList = HdHexFile.DftFile_Convert2List(FileName, ref DC_ProgInfo);

            // Each converter signals a refused file with null; the caller gets null after one log
            // line.
            if (ZoneList == null)
            {
                Log("ファイルを読み込めませんでした: " + FileName);
                return null;
            }
            Log("ファイル: " + FileName + "  ゾーン数: " + ZoneList.Count);
            // Fields are logged as "key = value", which is how "Version\t= 1.02" shows as "Version
            // = 1.02".
            foreach (KeyValuePair<string, string> Info in DC_ProgInfo) Log("  " + Info.Key + " = " + Info.Value);
            return ZoneList;
        }

        /// <summary>
        /// Runs the scripts one by one and stops at the first failure.
        /// </summary>
        bool RunScripts(List<string> ScriptList)
        {
            foreach (string Script in ScriptList)
            {
                // Scripts after the first failure are never sent.
                if (!Mcu.ISP_Script_Exe(Script)) return false;
            }
            return true;
        }

        private void button_Connect_Click(object sender, EventArgs e)
        {
            HdPcsc.ConnectPcscReader(comboBox_Writer.Text);
            // An empty ATR means the reader could not be reached, and nothing else is tried.
            string Atr = HdPcsc.insert();
            Log("ライター: " + HdPcsc.CurrentReaderName + "  ATR: " + Atr);
            if (Atr == "")
            {
                Log("ライターに接続できませんでした。");
                return;
            }
            // Only chips with a RamCode name go through the pre-ISP stage; each step runs only
            // when the one before succeeded, and PreMsg is logged even when the stage fails.
            if (!string.IsNullOrEmpty(Mcu.RamCodeName))
            {
                bool PreOk = Mcu.PreISP_ConnectAndPps(out string PreMsg);
                if (PreMsg != "") Log(PreMsg);
                if (PreOk) PreOk = Mcu.PreISP_ScriptList_Exe(Mcu.PreISP_Scripts_DownLoadRamcodeAndRun(Mcu.RamCodeName));
                if (!PreOk)
                {
                    Log("RamCode を実行できませんでした。");
                    return;
                }
            }
            // The baud is the selected item's text parsed as a decimal number.
            if (!Mcu.ISP_ConnectAndPps(int.Parse(comboBox_Baud.Text)))
            {
                Log("チップと通信できませんでした。");
                return;
            }
            // The chip name must first be read and then compared with BusinessName; either failure
            // ends the connection steps.
            if (!RunScripts(Mcu.ISP_Scripts_GetChipName()))
            {
                Log("チップ名を読み出せませんでした。");
                return;
            }
            if (!RunScripts(Mcu.ISP_Scripts_CheckChipName(Mcu.BusinessName)))
            {
                Log("チップ名が一致しません。接続されたチップは " + Mcu.BusinessName + " ではありません。");
                return;
            }
            string ChipName = Mcu.ISP_GetBusinessName();
            if (ChipName != "") Log("チップ名: " + ChipName);
            Log("接続しました: " + Mcu.BusinessName);
        }

        private void button_Erase_Click(object sender, EventArgs e)
        {
            // EEPROM is erased only after a successful flash erase and only on chips with Ee_Size
            // above zero.
            bool Ok = Mcu.ISP_Flash_ChipErase();
            if (Ok && Mcu.Ee_Size > 0) Ok = Mcu.ISP_Ee_ChipErase();
            Log(Ok ? "消去しました。" : "消去に失敗しました。");
        }

        private void button_BlankCheck_Click(object sender, EventArgs e)
        {
            Log(Mcu.ISP_Flash_BlankCheck() ? "ブランクチェック: ブランクです。" : "ブランクチェック: ブランクではありません。");
        }

        private void button_Program_Click(object sender, EventArgs e)
        {
            // The file is read again from the text box on each press, so changes made after
            // browsing are used.
            List<string> ZoneList = LoadFile(textBox_File.Text);
            if (ZoneList == null) return;
            List<string> ScriptList = Mcu.ISP_Scripts_ProgramAndVerify(ZoneList);
            // A null script list ends here without sending anything to the chip.
            if (ScriptList == null)
            {
                Log("ファイルのアドレスがチップのフラッシュ、EEPROM、OTP の範囲外です。");
                return;
            }
            Log(RunScripts(ScriptList) ? "書き込みとベリファイが完了しました。" : "書き込みに失敗しました。");
        }

        private void button_Read_Click(object sender, EventArgs e)
        {
            SaveFileDialog Dlg = new SaveFileDialog();
            Dlg.Filter = "HEX ファイル|*.hex";
            if (Dlg.ShowDialog() != DialogResult.OK) return;
            ReadChip(Dlg.FileName);
        }

        /// <summary>
        /// Reads the flash into FileName, and the EEPROM, where the chip has one, into the .txt
        /// file beside it.
        /// </summary>
        internal void ReadChip(string FileName)
        {
            // Flash_Size counts kilobytes while Ee_Size counts bytes: a Flash_Size of 64 reads
            // 65536 bytes.
            string Data = ReadMemory(Mcu.Flash_StartAddr, Mcu.Flash_Size * 1024);
            if (Data == null)
            {
                Log("フラッシュの読み出しに失敗しました。");
                return;
            }
            HdHexFile.HexFile_Default_Save(FileName, Mcu.Flash_StartAddr, Data);
            Log("フラッシュを読み出しました: " + FileName);
            // If the EEPROM read fails, the flash file written above stays on disk.
            if (Mcu.Ee_Size > 0)
            {
                Data = ReadMemory(Mcu.Ee_StartAddr, Mcu.Ee_Size);
                if (Data == null)
                {
                    Log("EEPROM の読み出しに失敗しました。");
                    return;
                }
                // The EEPROM file takes the chosen name with its extension swapped, so "dump.hex"
                // gives "dump.txt".
                string EeFileName = Path.ChangeExtension(FileName, ".txt");
                HdHexFile.EeOtpFile_Save(EeFileName, Mcu.Ee_StartAddr, Data);
                Log("EEPROM を読み出しました: " + EeFileName);
            }
        }

        string ReadMemory(uint StartAddr, int ByteCnt)
        {
            StringBuilder Data = new StringBuilder();
            // The replies of the read scripts are joined in order as hex text; any failed script
            // drops all data read so far and gives null.
            foreach (string Script in Mcu.ISP_Scripts_ReadMemory(StartAddr, ByteCnt))
            {
                if (!Mcu.ISP_Script_Exe(Script, out string RetData)) return null;
                Data.Append(RetData);
            }
            return Data.ToString();
        }

        private void button_ReadOut_Click(object sender, EventArgs e)
        {
            int Level = int.Parse(comboBox_ReadOut.Text);
            string Msg;
            // With more than two choices the level goes as a number; with two, only "1" passes
            // true, so a "0,1" list sends false for "0".
            if (comboBox_ReadOut.Items.Count > 2) Mcu.ISP_SetReadOutProtection(Level, out Msg);
            else Mcu.ISP_SetReadOutProtection(Level == 1, out Msg);
            Log(Msg);
        }

        private void button_Exit_Click(object sender, EventArgs e)
        {
            // The reader is ejected whether or not leaving ISP succeeded.
            Log(Mcu.ISP_ExitIsp() ? "ISP を終了しました。" : "ISP の終了に失敗しました。");
            HdPcsc.eject();
        }

        private void Form_Main_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The reader is released whenever the window closes, connected or not.
            HdPcsc.DisConnectPcscReader();
        }
    }
}
