/*
 * Holds the fixed names the validator works with for CIM and IEC 61850 models: DA, FCDA and CDC
 * names, tag and constraint keys, attribute names, prefixes, suffixes and name sets tied to
 * first-letter case. Every member is a static field on a class that can't be instantiated, so
 * callers read them as UML.Name. The fields are neither const nor readonly, so a write anywhere
 * changes the value for every later reader.
 */
using System.Collections.Generic;

namespace CimContextor.Validator
{
    /// <summary>
    /// CIM UML language elements.
    /// </summary>
    public class UML
    {
        /// <summary>
        /// SUPER_DA holds the same text as DA further down, but they are separate fields, so
        /// changing one leaves the other as it was.
        /// </summary>
        public static string SUPER_PACKED_ENUM_DA = "PackedEnumDA";
        public static string SUPER_ENUM_DA = "EnumDA";
        public static string SUPER_PACKED_PRIM_DA = "PackedPrimitiveDA";
        public static string SUPER_PRIM_DA = "PrimitiveDA";
        public static string SUPER_COMP_DA = "ComposedDA";
        public static string SUPER_DA = "DA";

        public static string SUPER_PACKED_ENUM_FCDA = "PackedEnumFCDA";
        public static string SUPER_ENUM_FCDA = "EnumFCDA";
        /// <summary>
        /// Holds "PackedListFCDA", not "PackedFCDA", so search for it by value rather than by field
        /// name.
        /// </summary>
        public static string SUPER_PACKED_FCDA = "PackedListFCDA";
        public static string SUPER_COMPOSED_FCDA = "ComposedFCDA";
        public static string SUPER_FCDA = "FCDA";

        public static string SUPER_CDC = "CDC";

        /// <summary>
        /// Each of these strings equals its own field name.
        /// </summary>
        public static string CDCDescription = "CDCDescription";
        public static string CDCStatusInfo = "CDCStatusInfo";
        public static string CDCAnalogueInfo = "CDCAnalogueInfo";
        public static string CDCControl = "CDCControl";
        public static string CDCStatusSet = "CDCStatusSet";
        public static string CDCAnalogueSet = "CDCAnalogueSet";
        public static string CDCServiceTracking = "CDCServiceTracking";
        public static string ENS = "ENS";
        public static string ENC = "ENC";
        public static string ENG = "ENG";
        public static string ERY = "ERY";
        public static string SPS = "SPS";
        public static string ACT = "ACT";
        public static string SPC = "SPC";
        public static string CTS = "CTS";
        public static string BasePrimitiveCDC = "BasePrimitiveCDC";

        /// <summary>
        /// Twelve names, each "FCDA_" followed by a two-letter code.
        /// </summary>
        public static string FCDA_ST = "FCDA_ST";
        public static string FCDA_MX = "FCDA_MX";
        public static string FCDA_OR = "FCDA_OR";
        public static string FCDA_SV = "FCDA_SV";
        public static string FCDA_BL = "FCDA_BL";
        public static string FCDA_SP = "FCDA_SP";
        public static string FCDA_SE = "FCDA_SE";
        public static string FCDA_SG = "FCDA_SG";
        public static string FCDA_CF = "FCDA_CF";
        public static string FCDA_DC = "FCDA_DC";
        public static string FCDA_EX = "FCDA_EX";
        public static string FCDA_SR = "FCDA_SR";

        public static string DA = "DA";

        /// <summary>
        /// The "scl:" part with its colon belongs to the value itself.
        /// </summary>
        public static string TAG_SCL_emptyValue = "scl:emptyValue";
        public static string TAG_moveAfter = "moveAfter";

        public static string CONSTR_TXT_minIdx = "minIdx";
        public static string CONSTR_TXT_maxIdx = "maxIdx";

        public static string TVN_rsName = "rsName";
        public static string TVN_ieeeRef = "ieeeRef";
        public static string TVN_iecRef = "iecRef";
        public static string TVN_datId = "datId";
        public static string TVN_cdcId = "cdcId";

        public static string TVN_oldName = "oldName";
        public static string StatisticsLN = "StatisticsLN";

        /// <summary>
        /// Ends in the digit zero.
        /// </summary>
        public static string LLN0 = "LLN0";

        public static string ClcMth = "ClcMth";
        public static string ClcSrc = "ClcSrc";

        /// <summary>
        /// Single capital letters, except PC_na, which is the lowercase "na".
        /// </summary>
        public static string PC_M = "M";
        public static string PC_O = "O";
        public static string PC_F = "F";
        public static string PC_na = "na";

        /// <summary>
        /// DataAttributes with dataObject names with lowercased first letter
        /// </summary>
        public static HashSet<string> IGNORE_CASE_DAS = new HashSet<string>(
            new string[] { "T", "Test", "Check", "SIUnit", "Oper", "SBO", "SBOw", "Cancel" });

        /// <summary>
        /// Like the other two name sets, this one uses the default string comparer, so lookups are
        /// case-sensitive: "ppm" is found, "PPM" is not.
        /// </summary>
        public static HashSet<string> IGNORE_CASE_ABBREVS = new HashSet<string>(
            new string[] { "ppm" });

        public static string PREF_LNGroup = "LNGroup";
        public static string PREF_DOName_Ieee = "Ieee";
        public static string PREF_P_ = "P_";
        public static string PREF_S_ = "S_";

        /// <summary>
        /// There are two version suffixes: "UMLVersion" here for IEC 61850, and "CIMVersion"
        /// further down for CIM.
        /// </summary>
        public static string SUFF_Transient = "Transient";
        public static string IEC61850_NAMESPACE_CLASS_SUFFIX = "Namespace";
        public static string IEC61850_VERSION_CLASS_SUFFIX = "UMLVersion";

        public static string ATTR_id = "id";
        public static string ATTR_revision = "revision";

        public static string ATTR_tissuesApplied = "tissuesApplied";
        public static string ATTR_val = "val";

        /// <summary>
        /// Starts with an underscore and is all lowercase, unlike SUFF_Transient.
        /// </summary>
        public static string SUFF_CONTROL = "_control";
        public static string ATTR_ctlVal = "ctlVal";

        public static string ATTR_attr = "attr";

        /// <summary>
        /// Keeps the class from being instantiated.
        /// </summary>
        private UML() {}

        public static string CIM_DT_value = "value";
        public static string CIM_DT_unit = "unit";
        public static string CIM_DT_multiplier = "multiplier";

        public static string TVN_GUIDBasedOn = "GUIDBasedOn";

        /// <summary>
        /// Enums with enumeration names with lowercased first letters
        /// </summary>
        public static HashSet<string> IGNORE_CASE_ENUMS = new HashSet<string>(
            new string[] { "UnitSymbol", "UnitMultiplier", "Currency", "PhaseCode", "PhaseShuntConnectionKind",
                "SinglePhaseKind", "WindingConnection" });

        public static string CIM_VERSION_CLASS_SUFFIX = "CIMVersion";

        public static string ATTR_version = "version";
        public static string ATTR_date = "date";

        public static string TVN_nsuri = "nsuri";
        public static string TVN_nsprefix = "nsprefix";

        public static string CLASS_abstract = "abstract";
        public static string TVN_throws = "throws";

        public static string INF_PREFIX = "Inf";

        /// <summary>
        /// Name of a package's documentation package; {0} is the package's name.
        /// </summary>
        public static string DOC_FORMAT_STRING = "Doc{0}";

        public static string DetailedDiagrams = "DetailedDiagrams";
    }
}
