using System;
using System.IO;
using System.Windows.Forms;
using VeldeNex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens Form_Main as a user sees it and closes the message boxes that a job shows.
/// </summary>
static class TestUi
{
    public static Form_Main Open(string ChipText = null)
    {
        Form_Main Form = new Form_Main();
        Form.Show();
        Application.DoEvents();
        if (ChipText != null)
        {
            ComboBox Chips = Get<ComboBox>(Form, "comboBox_Chip");
            Chips.SelectedIndex = Chips.FindString(ChipText);
        }
        return Form;
    }

    public static T Get<T>(Form Form, string Name) where T : Control
    {
        return (T)Form.Controls.Find(Name, true)[0];
    }

    public static string Log(Form Form)
    {
        return Get<TextBox>(Form, "textBox_Log").Text;
    }

    public static int BoxesClosed;

    /// <summary>
    /// Starts a timer that closes the next message box and counts it in BoxesClosed.
    /// </summary>
    public static Timer CloseNextBox()
    {
        Timer Tm = new Timer { Interval = 200 };
        Tm.Tick += (s, e) =>
        {
            foreach (Form F in Application.OpenForms)
            {
                if (F is Form_Main) continue;
                Tm.Stop();
                BoxesClosed++;
                F.Close();
                return;
            }
        };
        Tm.Start();
        return Tm;
    }

    public static string TempFile(string Ext, params string[] Lines)
    {
        string FileName = Path.Combine(Path.GetTempPath(), "veldenex_" + Guid.NewGuid().ToString("N") + Ext);
        File.WriteAllLines(FileName, Lines);
        return FileName;
    }
}
