/*
 * Exposes each image the forms use as a static Bitmap property. Every property routes through
 * Blank, so all of them are identical in size and content and differ only in name.
 */
using System.Drawing;

namespace DalneTec.Properties
{
    /// <summary>
    /// The program's images. The art is not in the source, so each name returns a blank
    /// placeholder; a new bitmap per read, as a generated resource class would give.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// new Bitmap(16, 16) uses 32-bit ARGB with all pixels zero, so each image is fully
        /// transparent and 16 by 16.
        /// </summary>
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        /// <summary>
        /// Every getter allocates a new GDI+ bitmap on each read, so two reads never return the
        /// same object. Whoever keeps one owns it and disposes it, and reading once and reusing the
        /// result avoids repeated allocation.
        /// </summary>
        internal static Bitmap ico_warning { get { return Blank(); } }
        internal static Bitmap ico_erro { get { return Blank(); } }
        internal static Bitmap ico_info { get { return Blank(); } }
        internal static Bitmap logo_cisco { get { return Blank(); } }
        internal static Bitmap logo_point { get { return Blank(); } }
        internal static Bitmap logo_al { get { return Blank(); } }
        internal static Bitmap logo_juniper1 { get { return Blank(); } }
        internal static Bitmap logo_mcafee { get { return Blank(); } }
        internal static Bitmap logo_sonicwall { get { return Blank(); } }
        internal static Bitmap logo_pan { get { return Blank(); } }
        internal static Bitmap logo_activate { get { return Blank(); } }
        internal static Bitmap logo_forward { get { return Blank(); } }
        internal static Bitmap logo_tipping { get { return Blank(); } }
        internal static Bitmap about_img { get { return Blank(); } }
        internal static Bitmap icon_home { get { return Blank(); } }
        internal static Bitmap icon_home_c { get { return Blank(); } }
        internal static Bitmap icon_help { get { return Blank(); } }
        internal static Bitmap icon_help_c { get { return Blank(); } }
        internal static Bitmap icon_exit { get { return Blank(); } }
        internal static Bitmap icon_exit_c { get { return Blank(); } }
        internal static Bitmap buy { get { return Blank(); } }
        internal static Bitmap renew_ico { get { return Blank(); } }
        internal static Bitmap arrow { get { return Blank(); } }
        internal static Bitmap arrow_up { get { return Blank(); } }
        internal static Bitmap arrow_down { get { return Blank(); } }
        internal static Bitmap icon_truck { get { return Blank(); } }
        internal static Bitmap icon_export { get { return Blank(); } }
        internal static Bitmap icon_import { get { return Blank(); } }
    }
}
