/*
 * Plain holder for one SOS NAT zone and its member names.
 */
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class SOSNatZone
    {
        public string Name;
        public List<string> MemberList;

        public SOSNatZone()
        { }
    }

}
