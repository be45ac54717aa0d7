using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VeldeNex;
using Xunit;

/// <summary>
/// The ISP jobs of Form_Main, run as a user would against the writer stand-in in stubs/.
/// </summary>
public class WriterJobTests
{
    const string L008Chip = "HC32L072PATA-LQFP100";
    const string L005Chip = "HC32L110C4UA-SFN20";

    /// <summary>
    /// Opens the window for Chip, puts NameInChip in the stand-in chip's name field (the L005
    /// and L006 families read it from its second byte, so their field starts with 00) and
    /// clicks Connect.
    /// </summary>
    static Form_Main Connect(string Chip, string NameInChip = null)
    {
        string Lead = Chip.StartsWith("HC32L110") ? "00" : "";
        NameInChip = NameInChip ?? Chip.Split('-')[0];
        // The chip name goes in as hex of its ASCII bytes with a 00 after it to end it; the
        // variable is process-wide, so each Connect overwrites the one left by the test before.
        Environment.SetEnvironmentVariable("STANDIN_CHIP_NAME",
            Lead + HdStr.ByteArray2HexStr(Encoding.ASCII.GetBytes(NameInChip), -1) + "00");
        Form_Main Form = TestUi.Open(Chip);
        Click(Form, "button_Connect");
        return Form;
    }

    static void Click(Form Form, string Button)
    {
        TestUi.Get<Button>(Form, Button).PerformClick();
    }

    static string LastLine(Form Form)
    {
        // TrimEnd drops the final newline so Last is not an empty string, and Trim removes the
        // carriage return left by splitting CRLF text on '\n'.
        return TestUi.Log(Form).TrimEnd().Split('\n').Last().Trim();
    }

    static void Program(Form Form, string HexFile)
    {
        TestUi.Get<TextBox>(Form, "textBox_File").Text = HexFile;
        Click(Form, "button_Program");
    }

    static string HexFile(uint StartAddr, string Data)
    {
        string FileName = TestUi.TempFile(".hex");
        HdHexFile.HexFile_Default_Save(FileName, StartAddr, Data);
        return FileName;
    }

    [Theory]
    [InlineData(L008Chip)]
    [InlineData(L005Chip)]
    public void Connect_ChecksTheChipName(string Chip)
    {
        using (Form_Main Form = Connect(Chip))
        {
            Assert.Contains("Stand-in Writer 0  ATR: 3B021450", TestUi.Log(Form));
            Assert.Equal("接続しました: " + Chip, LastLine(Form));
        }
    }

    [Fact]
    public void Connect_RefusesAnotherChip()
    {
        using (Form_Main Form = Connect(L008Chip, "HC32F002"))
            Assert.StartsWith("チップ名が一致しません。", LastLine(Form));
    }

    [Fact]
    public void Connect_WithoutThePcscService_FindsNoWriter()
    {
        // Tests that touch environment variables rely on parallel runs being switched off for the
        // assembly, and the finally block clears this one so later tests find the service again.
        Environment.SetEnvironmentVariable("STANDIN_NO_SERVICE", "1");
        try
        {
            using (Form_Main Form = TestUi.Open(L008Chip))
            {
                Assert.Empty(TestUi.Get<ComboBox>(Form, "comboBox_Writer").Items);
                Click(Form, "button_Connect");
                Assert.Contains("ライター:   ATR: ", TestUi.Log(Form));
                Assert.Equal("ライターに接続できませんでした。", LastLine(Form));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("STANDIN_NO_SERVICE", null);
        }
    }

    [Theory]
    [InlineData(L008Chip)]
    [InlineData(L005Chip)]
    public void EraseAndBlankCheck(string Chip)
    {
        using (Form_Main Form = Connect(Chip))
        {
            // Eight bytes are written at 0x200 first, so the first blank check has something to
            // find before Erase clears it.
            Program(Form, HexFile(0x200, "0102030405060708"));
            Click(Form, "button_BlankCheck");
            Assert.Equal("ブランクチェック: ブランクではありません。", LastLine(Form));
            Click(Form, "button_Erase");
            Assert.Equal("消去しました。", LastLine(Form));
            Click(Form, "button_BlankCheck");
            Assert.Equal("ブランクチェック: ブランクです。", LastLine(Form));
        }
    }

    [Theory]
    [InlineData(L008Chip)]
    [InlineData(L005Chip)]
    public void ProgramAHexFile_ThenReadItBackToAnEqualFile(string Chip)
    {
        using (Form_Main Form = Connect(Chip))
        {
            // The seed is the size, so each chip gets the same bytes on every run and a failure
            // can be repeated.
            int Size = Chip == L008Chip ? 128 * 1024 : 16 * 1024;
            byte[] Image = new byte[Size];
            new Random(Size).NextBytes(Image);
            string Written = HexFile(0, HdStr.ByteArray2HexStr(Image, -1));
            // Erasing first means the program job writes onto blank flash.
            Click(Form, "button_Erase");
            Program(Form, Written);
            Assert.Equal("書き込みとベリファイが完了しました。", LastLine(Form));

            string ReadBack = TestUi.TempFile(".hex");
            Form.ReadChip(ReadBack);
            // The files are compared as text, so this only passes if ReadChip writes the same hex
            // layout that HexFile_Default_Save wrote.
            Assert.Equal(File.ReadAllText(Written), File.ReadAllText(ReadBack));
        }
    }

    [Fact]
    public void Program_RefusesAFileOutsideTheFlash()
    {
        using (Form_Main Form = Connect(L008Chip))
        {
            // 0x20000 is the first address after the 128 KiB image that the L008 test above
            // programs from 0.
            Program(Form, HexFile(0x20000, "01020304"));
            Assert.Equal("ファイルのアドレスがチップのフラッシュ、EEPROM、OTP の範囲外です。", LastLine(Form));
        }
    }

    [Theory]
    [InlineData(L008Chip, "1", "读保护配置成功", "读保护关闭成功")]
    [InlineData("HC32L031F8UA-QFN32", "2", "当前读保护等级为02，数据不可读出。", "当前读保护等级为00，数据可以读出。")]
    public void ReadOutProtection_OnAndOff(string Chip, string Level, string OnMsg, string OffMsg)
    {
        using (Form_Main Form = Connect(Chip))
        {
            ComboBox Levels = TestUi.Get<ComboBox>(Form, "comboBox_ReadOut");
            Levels.SelectedItem = Level;
            Click(Form, "button_ReadOut");
            Assert.StartsWith(OnMsg, LastLine(Form));
            Levels.SelectedItem = "0";
            Click(Form, "button_ReadOut");
            Assert.StartsWith(OffMsg, LastLine(Form));
        }
    }

    [Fact]
    public void ReadOutProtection_L005_OnThenOff_EndsUnprotected()
    {
        using (Form_Main Form = Connect(L005Chip))
        {
            ComboBox Levels = TestUi.Get<ComboBox>(Form, "comboBox_ReadOut");
            Levels.SelectedItem = "1";
            Click(Form, "button_ReadOut");
            // The protection state is checked through a fresh Mcu_L005 rather than through the log
            // text.
            Assert.True(new Mcu_L005().ISP_GetReadOutProtection(true));
            Levels.SelectedItem = "0";
            Click(Form, "button_ReadOut");
            Assert.False(new Mcu_L005().ISP_GetReadOutProtection(true));
        }
    }

    [Theory]
    [InlineData(L008Chip)]
    [InlineData(L005Chip)]
    public void Exit_LeavesIspAndReleasesTheChip(string Chip)
    {
        using (Form_Main Form = Connect(Chip))
        {
            Click(Form, "button_Exit");
            Assert.Equal("ISP を終了しました。", LastLine(Form));
            // Once ISP has ended, Erase must fail.
            Click(Form, "button_Erase");
            Assert.Equal("消去に失敗しました。", LastLine(Form));
        }
    }

    [Fact]
    public void L008Scripts_SplitTheUnalignedHead_AndRebaseEvery64K()
    {
        Mcu_L008 Mcu = new Mcu_L008(L008Chip, 128, 16, 0);
        // The address 0x102 is not on a 4-byte boundary, so 2 bytes go first at offset 0x0102
        // (sent low byte first as 0201), and the other 5 follow at 0x0104 (0401), after a base
        // frame of 0.
        Assert.Equal(new[] {
                Mcu.IspFrame_Build("27 00000000"),
                Mcu.IspFrame_Build("28 0201 AABB"),
                Mcu.IspFrame_Build("28 0401 CCDDEEFF11") },
            Mcu.ISP_Scripts_ProgramAndVerify(new List<string> { "00000102AABBCCDDEEFF11" }));
        // Data from 0xFFFE crosses 64 KiB: AABB goes at offset FFFE, then base 0x10000 is sent low
        // byte first as 00000100, and CCDD goes at offset 0 from that base.
        Assert.Equal(new[] {
                Mcu.IspFrame_Build("27 00000000"),
                Mcu.IspFrame_Build("28 FEFF AABB"),
                Mcu.IspFrame_Build("27 00000100"),
                Mcu.IspFrame_Build("28 0000 CCDD") },
            Mcu.ISP_Scripts_ProgramAndVerify(new List<string> { "0000FFFEAABBCCDD" }));

        // Reading 0x10090 bytes from 0x1000: base 0x1000, then 512 reads of 0x80 cover the first
        // 64 KiB (Reads[1] to Reads[512]). Reads[513] rebases to 0x11000, Reads[514] reads 0x80 at
        // offset 0, and the last 0x10 bytes come from offset 0x80.
        List<string> Reads = Mcu.ISP_Scripts_ReadMemory(0x1000, 0x10090);
        Assert.Equal(Mcu.IspFrame_Build("27 00100000"), Reads[0]);
        Assert.Equal(Mcu.IspFrame_Build("27 00100100"), Reads[513]);
        Assert.Equal(Mcu.IspFrame_Build("29 0000 80"), Reads[514]);
        Assert.Equal(Mcu.IspFrame_Build("29 8000 10"), Reads.Last());
    }

    [Fact]
    public void L005Scripts_ReadTheLastByteOfAnUnevenCount()
    {
        Mcu_L005 Mcu = new Mcu_L005(L005Chip, 16, 2, 0);
        // 129 bytes are 128 plus 1, and the single leftover byte still gets a full 128-byte frame
        // at 0x180.
        Assert.Equal(new[] { Mcu.IspFrame_Build(5, 0x100, "", 128), Mcu.IspFrame_Build(5, 0x180, "", 128) },
            Mcu.ISP_Scripts_ReadMemory(0x100, 129));
    }

    [Fact]
    public void Pps_SwitchesTheWriterToTheRoundedRate()
    {
        List<string> Scripts = new Mcu_L008(L008Chip, 128, 16, 0).ISP_Scripts_ConnectAndPps(115200);
        // 24,000,000 / 8 = 3,000,000, and dividing by 26 gives 115,384.6, the nearest rate to
        // 115200 with a whole divisor.
        Assert.Equal(new Mcu_L008().IspFrame_Build("11 1A00"), Scripts[3]);   // 24 MHz / 8 / 26
        Assert.Equal("F1B9C20100", Scripts[4]);                              // 115385, low byte first
    }
}
