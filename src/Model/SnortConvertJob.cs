/*
 * Marks a plain ConvertJob as a Snort job by returning Vendors.Snort; everything else comes from
 * the base job.
 */
using System.Windows.Forms;
using DalneTec.Controls;
using Newtonsoft.Json;

namespace DalneTec.Model
{
    class SnortConvertJob : ConvertJob
    {
        public override Vendors CurrentVendor
        {
            get { return Vendors.Snort; }
        }

        public SnortConvertJob() : base()
        {
            
        }
    }
}
