/*
 * Enumerations naming NAT rule shapes per vendor: source rules, dynamic or static where that is
 * split, destination rules, and rules translating both sides, with SonicWALL also having an
 * identical-rule case.
 */
using DalneTec.Utils;

namespace DalneTec.Model
{
    #region StoneSoft NAT micro help
    public enum StoneSoftNATHelper
    {
        StoneSoftSourceDynamicRule,
        StoneSoftSourceStaticRule,
        StoneSoftDestinationRule,
        StoneSoftDoubleRule
    }
    #endregion

    #region Sonicwall NAT micro help
    public enum SonicWALLNATHelper
    {
        SonicWALLIdenticalRule,
        SonicWALLDoubleRule,
        SonicWALLSourceRule,
        SonicWALLDestinationRule
    }
    #endregion

    #region PAN NAT micro help
    public enum PaloAltoNATHelper
    {
        PaloAltoSourceDynamicRule,
        PaloAltoSourceStaticRule,
        PaloAltoDestinationRule,
        PaloAltoDoubleRule
    }
    #endregion

}
