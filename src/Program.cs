/*
 * Enables visual styles, then runs the AutoCheck form on the message loop until that form closes;
 * log4net reads its setup from the config file.
 */
using System;
using System.Windows.Forms;

[assembly: log4net.Config.XmlConfigurator(Watch = false)]

namespace AutoCheck
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new AutoCheck());
        }
    }
}
