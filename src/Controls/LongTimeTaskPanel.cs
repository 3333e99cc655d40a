/*
 * Shows a centered wait spinner with two status lines while a long conversion runs, and polls the
 * current conversion job to update them. The constructor creates a disabled Windows Forms timer,
 * and callers switch it on and off with StartTimer and StopTimer. On each tick the panel reads
 * either the native engine's report or the job's own info and progress. The timer ticks on the UI
 * thread, so the labels and spinner are written directly.
 */
using System;
using System.Windows.Forms;
using DalneTec.MessageProcessor;
using DalneTec.Model;

namespace DalneTec.Controls
{
    public partial class LongTimeTaskPanel : UserControl
    {
        #region Member
        protected Timer EngineStatusReportTimer { get; set; }
        #endregion

        #region Initialize
        public LongTimeTaskPanel()
        {
            InitializeComponent();
            InitializeTimer();
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Recenters on every resize using integer division; at the designer size 651×388, the
            // 100×72 spinner lands at left 275, top 158, and the labels sit 70 and 90 pixels below
            // their own centered top.
            this.circularProgress1.Left = (this.Width - this.circularProgress1.Width) / 2;
            this.circularProgress1.Top = (this.Height - this.circularProgress1.Height) / 2;

            this.labelX1.Left = (this.Width - this.labelX1.Width) / 2;
            this.labelX1.Top = (this.Height - this.labelX1.Height) / 2+70;

            this.labelX2.Left = (this.Width - this.labelX2.Width) / 2;
            this.labelX2.Top = (this.Height - this.labelX2.Height) / 2 + 90;
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // The spinner animates only while the panel is visible.
            this.circularProgress1.IsRunning = this.Visible;
        }
        public DevComponents.DotNetBar.LabelX getlabelX1()
        {
            return this.labelX1;
        }
        public DevComponents.DotNetBar.LabelX getlabelX2()
        {
            return this.labelX2;
        }
        #endregion

        private void InitializeTimer()
        {
            EngineStatusReportTimer = new System.Windows.Forms.Timer();
            EngineStatusReportTimer.Enabled = false;
            // Once started, polls every 100 ms.
            EngineStatusReportTimer.Interval = 100;
            EngineStatusReportTimer.Tick += new System.EventHandler(showEngineInfo);
        }
        private void showEngineInfo(object sender, System.EventArgs e)
        {
            bool isEngineRunning = ConverterManager.Instance.CurrentConvertJob.IsEngineRunning();
            if (isEngineRunning)
            {
                Engine_Info engineInfo = new Engine_Info();
                engineInfo = EngineWrapper.ConversionEngineInfo(engineInfo);
                // Only a zero result is treated as carrying a report; the ANSI text is copied into
                // the label before the native buffer is freed, so the pointer is not read after
                // release.
                if (engineInfo.ResultID == 0)
                {
                    labelX2.Text = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(engineInfo.ReportInfo);
                    EngineWrapper.ConversionEngineFreeMemory(engineInfo.ReportInfo);
                }
            }
            else
            {
                labelX2.Text = ConverterManager.Instance.CurrentConvertJob.GetConvertJobInfo();

                // The job is cast to ConvertJob to learn whether it reports a percentage; if it
                // does, the spinner shows e.g. "42%", otherwise the text is hidden and the spinner
                // keeps turning while visible.
                if (((ConvertJob)ConverterManager.Instance.CurrentConvertJob).ShowConversionProgress==true)
                {
                    circularProgress1.Value = ConverterManager.Instance.CurrentConvertJob.GetConversionProgress();
                    circularProgress1.ProgressText = circularProgress1.Value.ToString() + '%';
                    circularProgress1.ProgressTextVisible = true;
                }
                else
                {
                    circularProgress1.ProgressTextVisible = false;
                    circularProgress1.IsRunning = this.Visible;
                }
            }
        }
        public void StartTimer()
        {
            EngineStatusReportTimer.Start();
        }
        public void StopTimer()
        {
            EngineStatusReportTimer.Stop();
        }

    }
}
