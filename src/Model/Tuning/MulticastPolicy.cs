/*
 * Serializable model of a multicast firewall policy: one source interface, one destination
 * interface, source and destination address lists, and optional string settings. Its helpers test
 * whether an interface or address name is referenced and rename every occurrence in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DalneTec.Model.Tuning
{
    [Serializable()]
    public class MulticastPolicy
    {
        public MulticastPolicy()
        {

        }

        /// <summary>
        /// The name, interfaces and address lists carry no DefaultValue, so XmlSerializer writes
        /// them whenever they are set.
        /// </summary>
        public string strName { get; set; }
        public string strSrcIntf { get; set; }
        public string strDstIntf { get; set; }
        public List<string> listSrcAddr { get; set; }
        public List<string> listDstAddr { get; set; }

        // member not required include in serialized
        [System.ComponentModel.DefaultValue("")]
        public string strOrigName { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string strAction { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string strStatus { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string strLogTraffic { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string strProtocol { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string strStartPort { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string strEndPort { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string strComment { get; set; }
        [System.ComponentModel.DefaultValue("")]
        public string strAutoGenComment { get; set; }

        /// <summary>
        /// Replaces every matching entry, not just the first; a null list is skipped.
        /// </summary>
        private void ReplaceList(List<string> strList, string oldName, string newName)
        {
            if (strList != null)
            {
                for (int i = 0; i < strList.Count; i++)
                {
                    if (strList[i] == oldName)
                    {
                        strList[i] = newName;
                    }
                }
            }
        }

        /// <summary>
        /// Both interfaces must be set, since Equals is called on each. Any exception is logged and
        /// rethrown.
        /// </summary>
        public bool HasReferencedInterface(string name)
        {
            try
            {
                if (strSrcIntf.Equals(name) || strDstIntf.Equals(name))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Reference interface failed: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Both interfaces must be set here as well, and each one is renamed independently.
        /// </summary>
        public void ReplaceReferencedInterface(string oldName, string newName)
        {
            if (strSrcIntf.Equals(oldName))
            {
                strSrcIntf = newName;
            }
            if (strDstIntf.Equals(oldName))
            {
                strDstIntf = newName;
            }
        }

        /// <summary>
        /// A null list counts as not referencing the name.
        /// </summary>
        public bool HasReferenceAddress(string name)
        {
            if (listSrcAddr != null && listSrcAddr.Contains(name))
            {
                return true;
            }
            if (listDstAddr != null && listDstAddr.Contains(name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Renames the address wherever it appears in either list.
        /// </summary>
        public void ReplaceReferenceAddress(string oldName, string newName)
        {
            ReplaceList(listSrcAddr, oldName, newName);
            ReplaceList(listDstAddr, oldName, newName);
        }
    }
}
