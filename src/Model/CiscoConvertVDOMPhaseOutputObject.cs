/*
 * Extends the VDOM-phase result with Cisco data: an admin context name and string-keyed
 * security-context and context-interface maps.
 */
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class CiscoConvertVDOMPhaseOutputObject: ConvertVDOMPhaseOutputObject
    {
        public string AdminContext { get; set; }
        public Dictionary<string, CiscoSecurityContextInfo> SecurityContext { get; set; }
        public Dictionary<string, CiscoContextInterface> ContextInterface { get; set; }
    }
}
