using System;
using System.Drawing.Imaging;
using System.Collections.Concurrent;
using ChameleonCSharpWrapper;
using System.Windows.Forms;

namespace Prj_ChameleonCSharpDemo
{
    /// <summary>
    /// Entry point only: configures the application and runs the main form on the UI thread until
    /// it closes.
    /// </summary>
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();
            // Blocks until the main form closes; STAThread above is required for Windows Forms
            // dialogs and controls.
            Application.Run(new MainForm());
        }

    }
}
