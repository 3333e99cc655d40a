/*
 * Shows conversion reports as tabs. Each Create method passes a title and URI to AddReportTab,
 * which turns the URI into a local path, reads the file as plain text through ReadReport, and adds
 * a read-only text box with a link that opens the file. ReadReport follows frame links relative to
 * the report's folder, and StripTags turns markup into text with line breaks and tabs.
 * ClearAllReportTabs resets the tabs and UpdateView selects the first one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Utils;
using DalneTec.View;

namespace DalneTec.Controls
{
    /// <summary>
    /// Report page: one tab per report file that ResultPresenter names. A tab shows the report's
    /// text (the frames of a frameset page one after the other) and can open the page in the
    /// system browser. Back returns to the page the report was opened from.
    /// </summary>
    public class ResultPanel : UserControl, IResultView
    {
        private readonly SlidePanels _from;
        private TabControl tabReports;

        public ResultPanel(SlidePanels from)
        {
            _from = from;
            tabReports = new TabControl { Dock = DockStyle.Fill };
            var btnBack = new Button { Text = "Back", Width = 100 };
            var btnOutput = new Button { Text = "Output Folder", Width = 100 };
            // _from is the page the wizard came from, so Back returns there rather than to a fixed
            // step.
            btnBack.Click += (s, e) => WindowManager.MainWindow.BackToWizardForm(_from);
            // Opens the current job's output folder through the shell, after the same separator
            // normalising used for report files.
            btnOutput.Click += (s, e) => Process.Start(LocalPath(ConverterManager.Instance.CurrentConvertJob.OutputDir));
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            bar.Controls.AddRange(new Control[] { btnOutput, btnBack });
            Controls.Add(tabReports);
            Controls.Add(bar);
            Font = new Font("Arial", 9F);
            Name = "ResultPanel";
            Size = new Size(750, 417);
        }

        public void CreateLORNELIOReport(string strReport, string strReportURI)
        {
            AddReportTab(strReport, strReportURI);
        }

        public void CreateFMGRObjects(string strObjects, string strObjectsURI)
        {
            AddReportTab(strObjects, strObjectsURI);
        }

        public void CreateFMGRPolicyPackage(List<string> PolicyPackage, List<string> PolicyPackageURI)
        {
            // The two lists are read in step by index, so the URI list must be at least as long as
            // the title list.
            for (int i = 0; i < PolicyPackage.Count; i++)
                AddReportTab(PolicyPackage[i], PolicyPackageURI[i]);
        }

        public void CreateUnconverted(string strUnconverted, string strUnconvertedURI)
        {
            AddReportTab(strUnconverted, strUnconvertedURI);
        }

        public void ClearAllReportTabs()
        {
            tabReports.TabPages.Clear();
        }

        public void UpdateView()
        {
            if (tabReports.TabPages.Count > 0)
                tabReports.SelectedIndex = 0;
        }

        private void AddReportTab(string title, string uri)
        {
            string path = LocalPath(uri);
            // The Tag keeps the resolved path of this tab's report.
            var page = new TabPage(title) { Tag = path };
            var txt = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = ReadReport(path) };
            var btnOpen = new LinkLabel { Text = path, Dock = DockStyle.Top, Height = 24 };
            btnOpen.LinkClicked += (s, e) => Process.Start(path);
            page.Controls.Add(txt);
            // The link is added after the Fill text box so that docking gives it the top strip and
            // the text box the rest.
            page.Controls.Add(btnOpen);
            tabReports.TabPages.Add(page);
        }

        /// <summary>
        /// The report text with tags removed; a frameset page gives the text of its frames.
        /// </summary>
        internal static string ReadReport(string path)
        {
            // A missing file yields a message in place of the report text, so the tab is still
            // added.
            if (!File.Exists(path))
                return "Report not found: " + path;
            string html = File.ReadAllText(path);
            // Only frame tags whose first attribute is a double-quoted src match; a page with none
            // is read as an ordinary report.
            MatchCollection frames = Regex.Matches(html, "<frame\\s+src=\"([^\"]+)\"", RegexOptions.IgnoreCase);
            if (frames.Count == 0)
                return StripTags(html);
            string text = "";
            foreach (Match frame in frames)
            {
                // A frame link is resolved against the report's folder after its slashes are
                // normalised; a report at out/index.html with src "pages/a.html" reads
                // out/pages/a.html. Frames whose file is missing are skipped, so the result can be
                // empty.
                string framePath = Path.Combine(Path.GetDirectoryName(path), LocalPath(frame.Groups[1].Value));
                if (File.Exists(framePath))
                    text += StripTags(File.ReadAllText(framePath)) + Environment.NewLine;
            }
            return text;
        }

        private static string StripTags(string html)
        {
            // Script and style blocks are removed with their content first, since the later tag
            // pass would leave their code as text; the backreference ends each block at its own
            // closing tag.
            string text = Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // Block ends become line breaks and cell ends become tabs before the remaining tags
            // are deleted, so table rows read as tab-separated lines.
            text = Regex.Replace(text, "<br\\s*/?>|</p>|</tr>|</div>|</h\\d>", Environment.NewLine, RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "</td>|</th>", "\t", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", "");
            // A browser also reads "&nbsp" without its semicolon, as the generated pages write it.
            return System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "&nbsp(?!;)", "&nbsp;")).Trim();
        }

        private static string LocalPath(string path)
        {
            // Both slash kinds become the platform separator, so URIs written with either form
            // open as files.
            return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
