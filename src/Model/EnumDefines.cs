/*
 * Enumerations and integer constants shared across the model: vendor and model identifiers, wizard
 * step sequences, NAT and policy classifications, log levels and node markers. Most members rely
 * on implicit numbering from zero, so each member's integer value is its position in the list.
 * Code that stores, compares or casts these as integers depends on that order staying fixed.
 */
namespace DalneTec.Model
{
    /// <summary>
    /// Values are explicit, so reordering these lines keeps each vendor's number.
    /// </summary>
    public enum Vendors
    {
        Cisco = 0,
        Juniper = 1,
        Checkpoint = 2,
        Sonicwall = 3,
        Lucent = 4,
        Snort = 5,
        Garleto = 6,
        PAN = 7,
        McAfee = 8,
        TippingPoint = 9
    }

    /// <summary>
    /// Numbering is implicit from SmartCenter = 0, so inserting a model shifts the number of every
    /// later one.
    /// </summary>
    public enum VendorModels
    {
        SmartCenter = 0, Provider1, IOS, IOSXR, PIX, ASA, NEXUS, FWSM, ScreenOS, JunOS, JunosMX, SonicOS, LucentBrick, PAN, LORNELIOConvert, Sidewinder, SidewinderV8, StoneSoft, TPS
    }

    /// <summary>
    /// Same names as in VendorModels but different numbers: ScreenOS is 0 here and 8 there, so
    /// casting between the two enums does not keep the name.
    /// </summary>
    public enum JuniperSeries
    {
        ScreenOS = 0, JunOS, JunosMX
    }

    public enum CheckpointWorkaroundDayMonth { Donot, FOS }

    public enum GaldaviaOSVersion { OS52, OS54, OS56 }

    public enum SnortEditSteps
    {
        Start = 0,
        Rule,
        Result
    }
    /// <summary>
    /// Members count up from Start = 0 in wizard order, so step arithmetic or comparisons follow
    /// this list.
    /// </summary>
    public enum EditSteps
    {
        Start = 0,
        Source,
        Option,
        Partition,
        InterfaceMapping,
        VInterfaceMapping,
        ParseRoute,
        Route,
        VPN,
        AdditionalRule,
        Status
    }
    public enum P1EditSteps
    {
        Start = 0,
        MDSSource,
        MDSSelection,
        GlobalPolicySelection,
        DomainSource,
        DomainPolicySelection,
        FirewallSelection,
        InterfaceMapping,
        VInterfaceMapping,
        Route,
        VPN,
        Status
    }
    public enum ViewPolicyType { Policy = 0, NATPolicy }
    /// <summary>
    /// Welcome is 0 and each later panel is one higher, in declared order.
    /// </summary>
    public enum SlidePanels
    {
        Welcome = 0,
        MainWizard,
        CPWizard,
        SnortWizard,
        Tuning,
        Report
    }
    public enum GlobalLocationType
    {
        Header,
        Middle,
        Footer
    }
    public enum ConvertOperationStatus
    {
        Succeed,
        Failed,
        Failed_SHOW,
        Failed_HIDE,
        Failed_SHOWLOG,
        Limited
    }

    public enum ConversionMode
    {
        Single = 0,
        Batch
    }

    public enum GaldaviaModels
    {
        FMGR,
        LORNELIO
    }

    public enum PolicyIPvType
    {
        Policy4,
        Policy6,
        Policy46,
        Policy64
    }
    /// <summary>
    /// Starts at 1, so severity rises with the value: Debug is 1 and Fatal is 6.
    /// </summary>
    public enum ConversionLogLevel
    {
        Debug = 1,
        Trace,
        Info,
        Warning,
        Error,
        Fatal
    }

    public enum PolicyNATType
    {
        NONAT,
        SRCNATIF,
        SRCNATPOOL,
        DSTNATVIP,
        BOTHNAT
    }
    /// <summary>
    /// Members are grouped by vendor with UnDefined last; the numbering is implicit and follows
    /// this order.
    /// </summary>
    public enum NATType
    {
        CiscoPIXSource,
        CiscoPIXNatExemption,
        CiscoPIXDestination,
        CiscoPIXStatic,

        CiscoASADynamic,
        CiscoASAStatic,
        CiscoASATwice,

        CiscoIOSStatic,
        CiscoIOSDynamic,

        CheckpointHideHost,
        CheckpointStaticHost,
        CheckpointHideNetwork,
        CheckpointStaticNetwork,
        CheckpointHideRange,
        CheckpointStaticRange,
        CheckpointRule,

        JunosSource,
        JunosDestination,
        JunosStatic,

        SOSMIP,
        SonicwallRule,
        PaloaltoRule,
        StoneSoftRule,

        UnDefined
    }

    public enum RuleActionType
    {
        Add,
        Modify,
        Delete
    }

    public enum PolicyField
    {
        InterfaceFrom,
        InterfaceTo,
        AddressSource,
        AddressDestination,
        Service,
        Schedule,
        IPPool
    }

    public enum SNATType
    {
        Interface,
        IPPool,
        Central,
        Non,
    }

    /// <summary>
    /// FROMTO's value 3 equals FROM | TO (1 | 2), and NOFROMTO is 0.
    /// </summary>
    public enum FromToInterface
    {
        NOFROMTO=0,
        FROM = 1,
        TO = 2,
        FROMTO = 3
    }

    /// <summary>
    /// Node type
    /// </summary>
    public enum LORNELIONodeType
    {
        FGTNODE_TYPE_LEAF = 1,     //叶节点
        FGTNODE_TYPE_BRANCH = 2    //分支节点
    }

    /// <summary>
    /// node operation(add-update-delete)
    /// </summary>
    public enum LORNELIONodeModify
    {
        FGTNODE_MODBY_NONE = 0,   //没被操作过
        FGTNODE_MODBY_MAPPING = 1,//被接口map操作了
        FGTNODE_MODBY_RULE = 2,   //被策略操作了
    }

    /// <summary>
    /// VDOM status
    /// </summary>
    public enum LORNELIOVdomStatus
    {
        FGTVDOM_STATUS_OTHER = 0,   //VDOM 之外
        FGTVDOM_STATUS_CONFIG = 1,  //VDOM 处于配置中
        FGTVDOM_STATUS_EDIT = 2,    //VDOM 处于编辑中
    }

    /// <summary>
    /// Values of FGTNODE.nNodeType: Neither is a lookup that found nothing, Field a single line and
    /// Root a section with children; TypeConfig is the key of a "config" section.
    /// </summary>
    public static class LORNELIOConstants
    {
        public const int Neither = 0;
        public const int Field = 1;
        public const int Root = 2;
        public const string TypeConfig = "config";
    }

    public enum ScopeType
    {
        Global,
        Local
    }
}
