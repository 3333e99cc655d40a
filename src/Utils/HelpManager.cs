/*
 * Opens help pages with the shell's default handler. The address comes from a format template
 * whose {0} slot gets either nothing or a "#cshid=" fragment carrying the page alias. A single
 * shared instance is created eagerly in a static readonly field.
 */
using System;
using System.Diagnostics;

namespace DalneTec.Utils
{
    public sealed class HelpManager
    {
        private static readonly HelpManager _instance = new HelpManager();
        private static string _mainURL = "http://help.example/fconverter/5-3-0/index.htm{0}";

        public static HelpManager Instance
        {
            get { return _instance; }
        }

        public void ShowHelp()
        {
            OpenExplorer(String.Format(_mainURL, ""));
        }

        public void ShowHelp(string pageAlias)
        {
            if (!String.IsNullOrEmpty(pageAlias))
            {
                // For example, alias "Export" appends "#cshid=Export"; a null or empty alias opens
                // the main index instead.
                OpenExplorer(String.Format(_mainURL, "#cshid=" + pageAlias));
            }
            else
                OpenExplorer(String.Format(_mainURL, ""));
        }

        public void OpenExplorer(string strURL)
        {
            Process helpProcess = new Process();
            // Shell execution lets a URL open in the default browser rather than being started as
            // an executable.
            helpProcess.StartInfo.UseShellExecute = true;
            helpProcess.StartInfo.FileName = strURL;
            helpProcess.Start();
        }
    }
}
