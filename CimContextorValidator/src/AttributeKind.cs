/*
 * Each field below is a shared, read-only-by-convention instance, and because the constructor is
 * private these fields are the only AttributeKind objects there can be. Each kind carries four
 * strings: an internal value, a display label, a tag and a description. The attribute checks
 * elsewhere test membership of these instances in sets of kinds, such as the data object, data
 * attribute and FCDA groups.
 */
namespace CimContextor.Validator {
    /// <summary>
    /// Fixed set of attribute kinds, derived from the attribute's type and its containing class.
    /// NONE marks an attribute that could not be classified.
    /// </summary>
    public class AttributeKind : UmlKind {
        private string _value;
        private string _label;
        private string _tag;
        private string _desc;
        /// <summary>
        /// Private, so no code outside this class can add a kind. The four strings are stored
        /// exactly as passed, with no null or uniqueness checks.
        /// </summary>
        private AttributeKind(string value, string label, string tag, string desc) {
            _value = value;
            _label = label;
            _tag = tag;
            _desc = desc;
        }

        /// <summary>
        /// Values differ between all kinds declared here, so GetValue can tell any two apart.
        /// Labels do not: ENUMCIM and ENUM61850 both return "enumeration". Every kind's tag is
        /// "Attribute".
        /// </summary>
        public string GetValue() { return _value; }
        public string GetLabel() { return _label; }
        public string GetTag() { return _tag; }
        public string GetDesc() { return _desc; }

        /// <summary>
        /// NONE belongs to none of the data object, data attribute or FCDA groups used by the
        /// attribute checks, so those checks pass an unclassified attribute.
        /// </summary>
        public static AttributeKind NONE = new AttributeKind("none", "none", "Attribute", "unclassified attribute");
        public static AttributeKind ATTRIBUTE = new AttributeKind("attribute", "attribute", "Attribute", "attribute of any other type");
        /// <summary>
        /// Literal kinds: the abbreviation literal kind is the one the upper-case and uniqueness
        /// checks on abbreviation literals select.
        /// </summary>
        public static AttributeKind LITERAL = new AttributeKind("literal", "literal", "Attribute", "enumeration literal");
        public static AttributeKind ABBR_LITERAL = new AttributeKind("abbreviation literal", "abbreviation literal", "Attribute", "literal of an abbreviation enumeration");
        public static AttributeKind COND_LITERAL = new AttributeKind("condition literal", "condition literal", "Attribute", "literal of a presence condition enumeration");
        public static AttributeKind PACKED_LITERAL = new AttributeKind("packed literal", "coded literal", "Attribute", "literal of a coded enumeration");
        // CIM
        public static AttributeKind PRIM = new AttributeKind("primitive", "primitive", "Attribute", "attribute of a CIM primitive type");
        public static AttributeKind DT = new AttributeKind("datatype", "datatype", "Attribute", "attribute of a CIM datatype");
        public static AttributeKind COMP = new AttributeKind("compound", "compound", "Attribute", "attribute of a CIM compound type");
        public static AttributeKind ENUMCIM = new AttributeKind("CIM enumeration", "enumeration", "Attribute", "attribute of a CIM enumeration");
        // IEC 61850
        public static AttributeKind IF = new AttributeKind("interface", "interface", "Attribute", "attribute of an interface type");
        public static AttributeKind BASIC = new AttributeKind("basic", "basic", "Attribute", "attribute of a basic type");
        public static AttributeKind STRUCTURED = new AttributeKind("structured", "structured", "Attribute", "attribute of a structured type");
        /// <summary>
        /// For the packed kinds, value and label differ: "packed enumeration" shows as "coded
        /// enumeration".
        /// </summary>
        public static AttributeKind PACKED_BASIC = new AttributeKind("packed basic", "packed list", "Attribute", "attribute of a packed basic type");
        public static AttributeKind ENUM61850 = new AttributeKind("IEC61850 enumeration", "enumeration", "Attribute", "attribute of an IEC 61850 enumeration");
        public static AttributeKind PACKED_ENUM = new AttributeKind("packed enumeration", "coded enumeration", "Attribute", "attribute of a coded enumeration");
        /// <summary>
        /// The eleven kinds from here down to FCDA form the data attribute group. The last five,
        /// from PACKED_ENUM_FCDA to FCDA, also form the FCDA group, which the index-constraint
        /// check uses.
        /// </summary>
        public static AttributeKind PACKED_ENUM_DA = new AttributeKind("packed enum DA", "packed enum DA", "Attribute", "coded enumerated data attribute");
        public static AttributeKind ENUM_DA = new AttributeKind("enum DA", "enum DA", "Attribute", "enumerated data attribute");
        public static AttributeKind PACKED_PRIM_DA = new AttributeKind("packed primitive DA", "packed primitive DA", "Attribute", "packed primitive data attribute");
        public static AttributeKind PRIM_DA = new AttributeKind("primitive DA", "primitive DA", "Attribute", "primitive data attribute");
        public static AttributeKind COMP_DA = new AttributeKind("composed DA", "composed DA", "Attribute", "composed data attribute");
        public static AttributeKind DA = new AttributeKind("DA", "DA", "Attribute", "data attribute");
        public static AttributeKind PACKED_ENUM_FCDA = new AttributeKind("packed enum FCDA", "coded enum FCDA", "Attribute", "coded enumerated FCDA");
        public static AttributeKind ENUM_FCDA = new AttributeKind("enum FCDA", "enum FCDA", "Attribute", "enumerated FCDA");
        public static AttributeKind PACKED_LIST_FCDA = new AttributeKind("packed list FCDA", "packed list FCDA", "Attribute", "packed list FCDA");
        public static AttributeKind COMP_FCDA = new AttributeKind("composed FCDA", "composed FCDA", "Attribute", "composed FCDA");
        public static AttributeKind FCDA = new AttributeKind("FCDA", "FCDA", "Attribute", "functionally constrained data attribute");
        /// <summary>
        /// These five kinds, down to SDO, form the data object group that the name length,
        /// abbreviation and upper-case checks select.
        /// </summary>
        public static AttributeKind CTS_DO = new AttributeKind("CTS DO", "tracking DO", "Attribute", "service tracking data object");
        public static AttributeKind ENUM_DO = new AttributeKind("enum DO", "enum DO", "Attribute", "enumerated data object");
        public static AttributeKind TRANS_DO = new AttributeKind("transient DO", "transient DO", "Attribute", "transient data object");
        public static AttributeKind DO = new AttributeKind("DO", "DO", "Attribute", "data object of a logical node");
        public static AttributeKind SDO = new AttributeKind("SDO", "SDO", "Attribute", "sub data object of a data object");
    }
}
