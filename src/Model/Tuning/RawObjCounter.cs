/*
 * Pairs an object name with an integer count.
 */
namespace DalneTec.Model.Tuning
{
    public class RawObjCounter
    {
        public string ObjName { get; set; }
        public int ObjCounter { get; set; }
    }
}
