/*
 * Holds a branch's height, its child nodes and the node owning it.
 */
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class FGTOBJECT
    {
        public int height;
        public List<FGTNODE> listChild { get; set; }
        public FGTNODE associateNode;
    }
}
