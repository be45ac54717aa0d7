/*
 * xUnit tests that drive Form_Main through the TestUi helpers. They open the window, check the
 * chip list and the per-chip choices, then feed temporary .hex, .txt and .xxx files to LoadFile
 * and compare the returned zones and the logged fields. Bad files must come back null with exactly
 * one message box. The last test pins known CRC-16 and SHA-256 results of the hash helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VeldeNex;
using Xunit;

public class FileJobTests
{
    [Fact]
    public void Start_ListsEveryFamilyAndTheNamedModules()
    {
        // Disposing the form at the end of the block closes it, which also releases the reader.
        using (Form_Main Form = TestUi.Open())
        {
            ComboBox Chips = TestUi.Get<ComboBox>(Form, "comboBox_Chip");
            string All = string.Join("\n", Chips.Items.Cast<object>());
            foreach (string Family in new[] { "HC32F005", "HC32L136", "HC32L072", "HC32L196", "HC32L031", "HC32F002" })
                Assert.Contains(Family, All);
            Assert.Contains("HC32L110C4UA-SFN20  [1] 22S:", All);
            Assert.Contains("HC32L110C6UA-SFN20  [2] 22SR2:", All);
            Assert.Contains("HC32L110C6UA-SFN20  [3] 22L:", All);

            // FindString picks the first item that starts with the text; setting the index runs
            // the selection handler, which logs the tips and refills both lists.
            Chips.SelectedIndex = Chips.FindString("HC32L072");
            Assert.Contains("Chip.SWDIO", TestUi.Log(Form));
            Assert.Equal("3000000", TestUi.Get<ComboBox>(Form, "comboBox_Baud").Items[8]);
            Assert.Equal(2, TestUi.Get<ComboBox>(Form, "comboBox_ReadOut").Items.Count);
        }
    }

    [Fact]
    public void HexFile_LoadSaveLoad_GivesSameZones()
    {
        // The extended address record sets the base 0x10000; the records at 0x0000 and 0x0010
        // touch and join into one zone, while the one at 0x0200 starts a second.
        string HexName = TestUi.TempFile(".hex",
            ":020000040001F9",
            ":10000000000102030405060708090A0B0C0D0E0F78",
            ":0800100010111213141516174C",
            ":08020000A0A1A2A3A4A5A6A7DA",
            ":00000001FF");
        using (Form_Main Form = TestUi.Open())
        {
            List<string> Zones = Form.LoadFile(HexName);
            // Each zone is an eight-digit address followed by its data.
            Assert.Equal(new[] { "00010000000102030405060708090A0B0C0D0E0F1011121314151617", "00010200A0A1A2A3A4A5A6A7" }, Zones);
            // The last data byte sits at 0x10200 + 7 = 0x10207.
            Assert.Contains("FlashFile_MaxAddr = 00010207", TestUi.Log(Form));

            string SavedName = TestUi.TempFile(".hex");
            // Substring(8) drops the address so only data is saved; loading the saved file must
            // give the first zone back.
            HdHexFile.HexFile_Default_Save(SavedName, 0x10000, Zones[0].Substring(8));
            Assert.Equal(new[] { Zones[0] }, Form.LoadFile(SavedName));
        }
    }

    [Theory]
    [InlineData(".hex", ":10000000000102030405060708090A0B0C0D0E0F77")]   // bad line checksum
    [InlineData(".hex", ":1000000000010203040506070809ZZ0B0C0D0E0F78")]   // not hex
    [InlineData(".txt", "00000000 112233445")]                             // odd EE/OTP line
    [InlineData(".txt", "00000000 11223344 // ok", "40200000 112233")]      // not whole 4-byte pages
    [InlineData(".txt", "00000000 11")]                                    // shorter than address + data
    public void BadFile_IsRefusedWithAMessage(string Ext, params string[] Lines)
    {
        // HC32L031 is selected first because the .txt branch uses the chip's EEPROM page size.
        using (Form_Main Form = TestUi.Open("HC32L031"))
        {
            int Boxes = TestUi.BoxesClosed;
            TestUi.CloseNextBox();
            Assert.Null(Form.LoadFile(TestUi.TempFile(Ext, Lines)));
            // Each refused file is expected to raise exactly one message box, which CloseNextBox
            // dismisses.
            Assert.Equal(Boxes + 1, TestUi.BoxesClosed);
        }
    }

    [Fact]
    public void XxxFile_FieldsAndEeOtpLines_AndEncryptedLineRefusedWithoutKey()
    {
        string[] Lines = {
            "FlashFile_AuthCode_Check = True",
            "Version\t= 1.02",
            "Prog_Ee = 40200000 11223344",
            "Prog_Otp1 = 00100860 AABBCCDD",
            "// no field here" };
        using (Form_Main Form = TestUi.Open())
        {
            // Only the Prog_Ee and Prog_Otp1 lines make zones, EEPROM before OTP; the other lines
            // are fields or are skipped.
            Assert.Equal(new[] { "4020000011223344", "00100860AABBCCDD" }, Form.LoadFile(TestUi.TempFile(".xxx", Lines)));
            string Log = TestUi.Log(Form);
            Assert.Contains("FlashFile_AuthCode_Check = True", Log);
            Assert.Contains("Version = 1.02", Log);
            Assert.Contains("ゾーン数: 2", Log);

            TestUi.CloseNextBox();
            // Adding one colon line to otherwise valid content makes the whole file refused.
            List<string> Encrypted = Form.LoadFile(TestUi.TempFile(".xxx", Lines.Concat(new[] { ":0123456789ABCDEF0123456789ABCDEF" }).ToArray()));
            Assert.Null(Encrypted);
            Assert.Equal("HEX ファイルに不正な文字が含まれている", HdHexFile.HexFile_ErrorMsg);
        }
    }

    [Fact]
    public void Crc16AndDigest_KnownValues()
    {
        string Data = "313233343536373839";   // "123456789"
        Assert.Equal("6E90", HdHash.CRC16_Calc(Data));
        // Spaces and tabs are ignored, and the last four digits are checked against the CRC of the
        // rest.
        Assert.True(HdHash.CRC16_Check("31 32 33\t343536373839 6E90"));
        // Lower-case CRC digits do not match, so the comparison is case-sensitive.
        Assert.False(HdHash.CRC16_Check(Data + "6e90"));
        Assert.False(HdHash.CRC16_Check(Data + "6E91"));
        Assert.False(HdHash.CRC16_Check("006E90"));
        // Comma and space separators are ignored; the digest is of the three bytes 61 62 63.
        Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", HdHash.SHA256_Calc("61,62 63"));
    }
}
