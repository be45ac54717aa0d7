/*
 * Starts the Windows Forms application with visual styles and runs Form_Main as the main window
 * until it closes.
 */
using System;
using System.Windows.Forms;

namespace VeldeNex
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {

            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new Form_Main());

        }
    }

}
