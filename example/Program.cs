using System;
using System.Windows.Forms;

using EnvDTE80;

namespace ExtBrowser
{
    /// <summary>
    /// Does Visual Studio's part for an add-in: hands the dialog a DTE with a few Tools Options
    /// pages and an active document, then prints that document once the dialog closes.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            StandInDte dte = new StandInDte("object o = <selection>;\n");
            dte.Select(11, 11);
            dte.AddPage("Environment", "General", "WindowMenuContainsNItems", "ShowStatusBar");
            dte.AddPage("TextEditor", "CSharp", "TabSize", "IndentSize", "InsertTabs");

            using (LateBoundDlg dialog = new LateBoundDlg(dte))
            {
                dialog.ShowDialog();
            }
            Console.Write(dte.DocumentText);
        }
    }
}
