/*
 * Adds an nIndex sort key to BaseFWObject that Newtonsoft.Json skips, so the index is set in code
 * rather than loaded.
 */
using System;
using DevComponents.DotNetBar.SuperGrid;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public abstract class ListBaseFWObject : BaseFWObject
    {
        //for sorting
        [JsonIgnore]
        public int nIndex { get; set; }

        protected ListBaseFWObject() { }
    }
}
