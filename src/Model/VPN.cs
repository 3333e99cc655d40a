/*
 * Holds one VPN entry as eight strings, including Priority and Dynamic, which are stored as text
 * rather than as numbers or flags, so any parsing is up to the reader.
 */
namespace DalneTec.Model
{
    public class VPN
    {

        public string Name
        {
            get;
            set;
        }
     
        public string Priority
        {
            get;
            set;
        }
        public string Dynamic
        {
            get;
            set;
        }
        public string Peer
        {
            get;
            set;
        }
        public string TransformSet
        {
            get;
            set;
        }
        public string MatchAddress
        {
            get;
            set;
        }
        public  string Interface
        {
            get;
            set;
        }
        public string ISAKMPMethod
        {
            get;
            set;
        }
    }
}
