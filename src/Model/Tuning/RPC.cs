/*
 * Two plain data holders, each with a Selected flag: AppCtrlRPC names a group and lists its
 * entries as strings, and AppCtrlRPCEntry holds one entry's name, protocol, type, value and Term
 * flag.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DalneTec.View;

namespace DalneTec.Model.Tuning
{
    public class AppCtrlRPC
    {
        public String RPCName { get; set; }
        public bool Selected { get; set; }
        public List<String> RPCEntries { get; set; }

        public AppCtrlRPC()
        {
        }
    }

    public class AppCtrlRPCEntry
    {
        public String Name { get; set; }
        public String Protocol { get; set; }
        public String Type { get; set; }
        public String Value { get; set; }
        public Boolean Term { get; set; }

        public bool Selected { get; set; }

        public AppCtrlRPCEntry()
        {
        }
    }

}
