/*
 * Plain holder for one link monitor's settings, each kept as a string except the list of server
 * addresses, with no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalneTec.Model.Tuning
{
    public class LinkMonitor
    {
        public String MonitorName { get; set; }
        public String Interface { get; set; }
        public String Interval { get; set; }
        public String Protocol { get; set; }
        public String Failtime { get; set; }
        public List<String> ServerIP { get; set; }
        public LinkMonitor()
        {
        }
    }
}
