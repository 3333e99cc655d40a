/*
 * Holds a security rule's fields as plain settable strings, with no validation or behavior of its
 * own.
 */
using System;

namespace DalneTec.Model.ModelObject.TuningModel
{
    public class SecurityRule
    {
        public string Index { set; get; }
        public string Source { set; get; }
        public string Destination { set; get; }
        public string Service { set; get; }
        public string Action { set; get; }
    }

}
