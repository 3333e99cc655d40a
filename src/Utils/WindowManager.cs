/*
 * Shows toast notifications through the DotNetBar ToastNotification class with a fixed font and
 * per-level icon and duration. Font and back color are static settings on ToastNotification, so
 * each call sets them before showing. The string-only overloads show on the static MainWindow,
 * which must be set before they are called.
 */
using DevComponents.DotNetBar;
using System.Drawing;

namespace DalneTec.Utils
{
    public class WindowManager
    {
        /// <summary>
        /// Static and shared, so every string-only notification goes to the same window.
        /// </summary>
        internal static MainWindow MainWindow { get; set; }
        internal static void ShowNotificationWarning(string msg) {
            ToastNotification.ToastFont = new Font("Segoe UI Symbol", 10);
            ToastNotification.ToastBackColor = Color.FromArgb(58, 58, 58);
            ToastNotification.Show(MainWindow, msg, Properties.Resources.ico_warning, 3000,
                eToastGlowColor.None, eToastPosition.MiddleCenter);
        }
        /// <summary>
        /// Sets only the font, so the back color is whatever an earlier call left.
        /// </summary>
        internal static void ShowNotificationWarning(System.Windows.Forms.Control control, string msg)
        {
            ToastNotification.ToastFont = new Font("Segoe UI Symbol", 10);
            ToastNotification.Show(control, msg, Properties.Resources.ico_warning, 3000,
                eToastGlowColor.None, eToastPosition.MiddleCenter);
        }
        internal static void ShowNotificationError(string msg) {
            ToastNotification.ToastFont = new Font("Segoe UI Symbol", 10);
            ToastNotification.ToastBackColor = Color.FromArgb(58, 58, 58);
            // Errors stay for 5000 ms, against 3000 for warnings and 2000 for info.
            ToastNotification.Show(MainWindow, msg, Properties.Resources.ico_erro, 5000,
                eToastGlowColor.None, eToastPosition.MiddleCenter);
        }
        internal static void ShowNotificationInfo(string msg) {
            ToastNotification.ToastFont = new Font("Segoe UI Symbol", 10);
            ToastNotification.ToastBackColor = Color.FromArgb(58, 58, 58);
            ToastNotification.Show(MainWindow, msg, Properties.Resources.ico_info, 2000,
                eToastGlowColor.None, eToastPosition.MiddleCenter);
        }
    }
}
