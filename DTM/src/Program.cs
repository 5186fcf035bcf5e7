/*
 * Starts the Windows Forms application with visual styles on and GDI-based text rendering as the
 * default. It then runs the message loop on FormMain until that form closes.
 */
using System;
using System.Windows.Forms;

using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;

using MeltaTec;
using System.Management;
using System.Xml.Serialization;


using EventAggregator;

namespace DTM
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This call must happen before any window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
           
            Application.Run(new FormMain());
        }
    }
}
