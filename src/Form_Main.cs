using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace VeldeNex
{
    public partial class Form_Main : Form
    {
        // The chips in table order; comboBox_Chip shows them at the same indexes.
        List<GarlatixMcu> McuList;
        GarlatixMcu Mcu;

        public Form_Main()
        {
            InitializeComponent();

            McuList = McuTable.Analysis();
            foreach (GarlatixMcu item in McuList)
            {
                if (string.IsNullOrEmpty(item.ModuleName)) comboBox_Chip.Items.Add(item.BusinessName);
                else comboBox_Chip.Items.Add(item.BusinessName + "  " + item.ModuleName);
            }
            if (comboBox_Chip.Items.Count > 0) comboBox_Chip.SelectedIndex = 0;
        }

        void Log(string Msg)
        {
            textBox_Log.AppendText(Msg + Environment.NewLine);
        }

        private void comboBox_Chip_SelectedIndexChanged(object sender, EventArgs e)
        {
            Mcu = McuList[comboBox_Chip.SelectedIndex];
            Log("チップ: " + Mcu.BusinessName + " (" + Mcu.GarlatixName + ")");
            foreach (string Tip in Mcu.ConnectTips) Log("  " + Tip);

            comboBox_Baud.Items.Clear();
            comboBox_Baud.Items.AddRange(Mcu.UartBauds.Split(','));
            comboBox_Baud.SelectedIndex = 0;
            comboBox_ReadOut.Items.Clear();
            comboBox_ReadOut.Items.AddRange(Mcu.ReadOutOption.Split(','));
            comboBox_ReadOut.SelectedIndex = 0;
        }

        private void button_Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog Dlg = new OpenFileDialog();
            if (Dlg.ShowDialog() != DialogResult.OK) return;
            textBox_File.Text = Dlg.FileName;
            LoadFile(Dlg.FileName);
        }

        /// <summary>
        /// Loads a firmware file by its kind and logs what it holds; null when it can't be used.
        /// </summary>
        internal List<string> LoadFile(string FileName)
        {
            Dictionary<string, string> DC_ProgInfo = new Dictionary<string, string>();
            List<string> ZoneList;
            string Ext = Path.GetExtension(FileName).ToLower();
            if (Ext == ".xxx")
            {
                List<string> EeZoneList = new List<string>();
                List<string> OtpZoneList = new List<string>();
                ZoneList = HdHexFile.xxxFile_Convert2List(FileName, ref DC_ProgInfo, ref EeZoneList, ref OtpZoneList);
                if (ZoneList != null)
                {
                    ZoneList.AddRange(EeZoneList);
                    ZoneList.AddRange(OtpZoneList);
                }
            }
            else if (Ext == ".txt")
                ZoneList = HdHexFile.EeOtpFile_Convert2List(FileName, Mcu.Ee_PageSize);
            else
                ZoneList = HdHexFile.DftFile_Convert2List(FileName, ref DC_ProgInfo);

            if (ZoneList == null)
            {
                Log("ファイルを読み込めませんでした: " + FileName);
                return null;
            }
            Log("ファイル: " + FileName + "  ゾーン数: " + ZoneList.Count);
            foreach (KeyValuePair<string, string> Info in DC_ProgInfo) Log("  " + Info.Key + " = " + Info.Value);
            return ZoneList;
        }
    }
}
