/*
 * Central table of compile-time strings and numbers shared across the model: configuration key
 * names, user-facing message texts, domain names, starting IDs for several policy kinds,
 * per-object length limits, and a few writable build details. The const members are copied into
 * each caller when it is built, so changing one needs every assembly that reads it to be rebuilt.
 * The static fields at the end are read at run time instead, and any code can reassign them.
 */
using System;

namespace DalneTec.Model
{
    public static class Constants
    {
        /// <summary>
        /// Same text as VDOM_ROOT but a separate constant, so editing one leaves the other
        /// unchanged.
        /// </summary>
        public const string DEFAULT_POLICYPACKAGE = "root";

        public const string VDOM_ROOT = "root";

        /// <summary>
        /// The CONF_ members are bare key strings whose text often differs from the identifier,
        /// such as CONF_UPDATE_URI holding "UpdateDescriptionFile" or
        /// CONF_CP_CONVERT_COMM_FOR_SERVICE ending in "ForSrv", so search by the text when tracing
        /// a key.
        /// </summary>
        public const string CONF_RESULT_SUMMARY_FILE = "ResultSummaryFile";

        public const string CONF_ENGINE_NAME = "EngineName";

        public const string CONF_OUTPUT_DIR = "OutputDir";

        public const string CONF_PHASE1_OUT_FILE = "Phase1OutputFile";
        
        public const string CONF_RESOLVED_INPUT_FILE = "ResolvedInputFile";

        public const string CONF_INTERFACE_FILE = "InterfaceFile";

        public const string CONF_RESULT_REPORT_FILE = "ResultReportFile";

        public const string CONF_RESULT_ORIG_FILE = "ResultOrigFile";

        public const string CONF_RESULT_GALDAVIA_FILE = "ResultGaldaviaFile";

        public const string CONF_UPDATE_URI = "UpdateDescriptionFile";

        public const string CONF_DOWNLOAD_PATH = "DownloadPath";

        public const string CONF_AUTO_UPDATE = "AutoUpdate";

        public const string CONF_LATEST_VERSION = "LatestVersion";

        public const string CONF_LAST_UPDATE = "LastUpdate";

        public const string CONF_FT_FORTIOS_VER = "GaldaviaOSVer";

        public const string CONF_FT_MAP_OBJ_TO_ITF = "MapObj2Itf";

        public const string CONF_FT_IGNORE_POLICY = "IgnorePolicy";

        public const string CONF_FT_OUTPUT_OBJ_BY_RULE = "OutputObjByRule";

        public const string CONF_FT_DISCARD_UNUSED = "DiscardUnused";

        public const string CONF_FT_CONVERT_GROUP_POLICY = "ConvertGroupPolicy";

        /// <summary>
        /// This flag key and the ...Value key that follows are two distinct strings, so a switch
        /// and its value are looked up separately.
        /// </summary>
        public const string CONF_CP_CONVERT_DAY_IN_MONTH = "CPConvertDayInMonth";
        
        public const string CONF_CP_CONVERT_DAY_IN_MONTH_VALUE = "CPConvertDayInMonthValue";

        public const string CONF_CP_CONVERT_COMM_FOR_NO = "CPConvertCommForNO";

        public const string CONF_CP_CONVERT_COMM_FOR_SERVICE = "CPConvertCommForSrv";

        public const string CONF_CP_CONVERT_COMM_FOR_RULE = "CPConvertCommForRule";

        public const string CONF_LICENSE_FILE_PATH = "LicenseFilePath";

        public const string CONF_LICENSE_FILE_NAME = "LicenseFileName";
        
        public const string CONF_USE_PROXY = "UseProxy";

        public const string CONF_PROXY = "Proxy";

        public const string MUTEX_NAME = "DalneTec";

        public const string APP_TITLE = "BranoRex";

        /// <summary>
        /// The \n sequences are real line breaks inside the string, so the text shows on several
        /// lines.
        /// </summary>
        public const string MESSAGE_ERROR_ENGINE = "Unsupported configuration file format.\nFor assistance please contact\nfeedback@converter.example.";

        public const string MESSAGE_ERROR_LUCENT_PARTITION = "Please select at least one partition.";

        public const string MESSAGE_WARNING_MISSING_INTERFACE = "Please assign all interfaces.";

        public const string MESSAGE_WARNING_MISSING_ROUTE = "Please complete route item.";

        public const string MESSAGE_WARNING_ROUTE_MISSMATCH = "Route file name should be the same as firewall name for batch mode conversion.";

        public const string MESSAGE_WARNING_MISSING_VPN = "Please complete all fields marked with \"?\".";

        public const string MESSAGE_WARNING_INVALID_FILE = "Please provide a valid input file path.";

        public const string MESSAGE_WARNING_MISSING_SELECTION = "Please select at least one domain.";

        public const string MESSAGE_WARNING_INVALID_UPDATESITE = "Please enter a valid software update site.";

        public const string MESSAGE_WARNING_DEFAULTROUTE = "Default route cannot be deleted.";

        public const string MESSAGE_INFO_WAIT = "Feature not yet available.";

        public const string MESSAGE_INFO_MISSING_FILE = "Oops! Files are missing, please update or reinstall the software.";

        /// <summary>
        /// Each \n here is followed by a space, so the second and third lines begin with one
        /// leading space.
        /// </summary>
        public const string MESSAGE_WARNING_OBJTOINFT = "When objects are translated, a reverse-look-up will take place and map address objects to relevant interfaces.\n Policies are verified when they are loaded on GaldaviaOS, and GaldaviaOS will reject the policy if there is any inconsistency.\n Some policies may be lost when loading the converted config on GaldaviaGate. Please use this function carefully!";

        /// <summary>
        /// The 128 is typed into the literal and not taken from any length constant below, so
        /// changing a limit leaves this text as it is.
        /// </summary>
        public const string MESSAGE_ERROR_PK_LEN_EXCEEDED = "Object name cannot exceed 128 characters.";

        public const string MESSAGE_ERROR_PK = "Duplicate entry exists.";

        public const string MESSAGE_ERROR_FK_GROUP = "Referenced by group.";

        public const string MESSAGE_ERROR_FK_POLICY = "Referenced by policy.";

        public const string MESSAGE_ERROR_LICENSE_FORMAT = "Unable to load license file, please try again or contact feedback@converter.example.";

        public const string MESSAGE_ERROR_LICENSE_ACTIVATE = "Activation failed, please try again or contact feedback@converter.example.";

        public const string MESSAGE_ERROR_LICENSE_HWID = "Unable to determine machine code, please contact feedback@converter.example for license activation.";

        public const string MESSAGE_ERROR_LIMITED = "Trial Version: Unsupported feature.";

        /// <summary>
        /// The word Global in these texts is written independently of GLOBALDOMAIN, so renaming
        /// that constant does not change them.
        /// </summary>
        public const string MESSAGE_ERROR_GLOABL_OBJ_EDIT = "Please edit global objects in [Global] ADOM.";

        public const string MESSAGE_ERROR_GLOABL_POLICY_DELETE = "Unable to delete global policy in local ADOM.";

        public const string MESSAGE_ERROR_GLOABL_POLICY_EDIT = "Unable to edit global policy in local ADOM.";

        public const string MESSAGE_ERROR_GLOABL_POLICY_REORDER = "Unable to reorder global policy in local ADOM.";

        public const string MESSAGE_ERROR_GLOABL_POLICY_REORDER_GP = "Unable to move local policy to global policy section.";
        
        public const string MESSAGE_WARNING_EMPTY_VALUE = "Value can not be empty. Setting value to \"any\".";

        public const string MESSAGE_ERROR_ADDTIONALRULE_LOCATE = "Invalid rule. Please locate to the \"Set\" command";

        public const string MESSAGE_ERROR_ADDTIONALRULE_SET_DUPILICATE = "Invalid rule, entry already exist";

        public const string MESSAGE_ERROR_ADDTIONALRULE_SET_NONEXIST = "Invalid rule, entry doesn't exist";

        public const string MESSAGE_ERROR_ADDTIONALRULE_ACTION = "Please select one Action(Add/Modify/Delete) for rule";

        public const string MESSAGE_ERROR_NO_FW = "Please select at least one firewall.";
        
        public const string CPSMARTCENTERDOMAIN = "SmartCenter";

        public const string GLOBALDOMAIN = "Global";

        /// <summary>
        /// Start values for three ID ranges: the NAT start lies 90000 above this one and the VPN
        /// start 100000 above NAT. They are uint, so mixing them with int arithmetic needs an
        /// explicit conversion.
        /// </summary>
        public const uint PolicyStartID = 10000;

        public const uint NATPolicyStartID = 100000;

        public const uint VPNPolicyStartID = 200000;

        /// <summary>
        /// The footer start is exactly 1000000 above the header start; both are below int.MaxValue,
        /// so they still fit an int after a cast.
        /// </summary>
        public const uint GlobalHeaderStartID = 1073741825;

        public const uint GlobalFooterStartID = 1074741825;

        /// <summary>
        /// One limit per object kind; many kinds share 63 or 35, but each is its own constant, so
        /// changing one kind does not carry over to the others.
        /// </summary>
        public const int GALDAVIA_ADDR_BOOK_NAME_LEN = 63;

        public const int GALDAVIA_OS5_SERVICE_BOOK_NAME_LEN = 63;

        public const int GALDAVIA_OS5_SERVICE_GROUP_NAME_LEN = 35;

        public const int GALDAVIA_IPPOOL_NAME_LEN = 35;

        public const int GALDAVIA_VIP_NAME_LEN = 63;

        public const int GALDAVIA_VPN_P1_NAME_LEN = 35;

        public const int GALDAVIA_VPN_P2_NAME_LEN = 35;

        public const int GALDAVIA_OS5_POLICY_COMMENT_LEN = 1023;

        public const int GALDAVIA_OS5_ADDR_BOOK_COMMENT_LEN = 255;

        public const int GALDAVIA_OS5_INTERFACE_NAME_LEN = 35;

        public const int GALDAVIA_OS5_ZONE_NAME_LEN = 35;

        public const int GALDAVIA_OS5_SCHEDULE_ONETIME_NAME_LEN = 63;

        public const int GALDAVIA_OS5_SCHEDULE_GROUP_NAME_LEN = 63;

        public const int GALDAVIA_OS5_SCHEDULE_RECUR_NAME_LEN = 63;

        public const int MaxLenOfFWPadding = 1;

        /// <summary>
        /// Holds one element rather than none, so Length is 1; it is not readonly, so any code can
        /// replace the array or its element.
        /// </summary>
        public static String[] InterfaceList = { "" };

        /// <summary>
        /// Plain static strings, not const, so they are read at run time; BuildNumber keeps its
        /// leading zeros because it is text.
        /// </summary>
        public static String Version = "5.0.0";

        public static String BuildNumber = "0001";

        public static DateTime BuildDate = new DateTime(2013, 05, 16);
    }
}
