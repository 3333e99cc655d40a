/*
 * Holds a named community list: a name plus its community string entries.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace DalneTec.Model.Tuning
{
    public class CommunityList
    {
        [DefaultValue("")]
        public string Name;
        public List<string> Community;
    }
}
