/*
 * Defines a closed set of IEC 61850 element kinds, each made of a value, a label, a tag naming a
 * UML element type, and a description. The constructor is private, so the static instances are the
 * only ones, and callers can compare them by reference. Most kinds carry the Class tag; the
 * enumeration kinds carry Enumeration, and IF alone carries Interface.
 */
namespace CimContextor.Validator {
    /// <summary>
    /// Fixed set of IEC 61850 element kinds. For the kinds found through a superclass, the value is
    /// the name of that class in the IEC 61850 meta-model.
    /// </summary>
    public class Iec61850Kind : UmlKind {
        /// <summary>
        /// For the DA, FCDA, primitive and composed CDC, and LN kinds this holds a superclass-name
        /// constant from UML or ModelValidator; for the rest it holds a fixed word.
        /// </summary>
        private string _value;
        /// <summary>
        /// Differs from the value for several kinds, so the two are not interchangeable.
        /// </summary>
        private string _label;
        /// <summary>
        /// One of Class, Enumeration or Interface in the instances below.
        /// </summary>
        private string _tag;
        private string _desc;
        private Iec61850Kind(string value, string label, string tag, string desc) {
            _value = value;
            _label = label;
            _tag = tag;
            _desc = desc;
        }

        public string GetValue() { return _value; }
        public string GetLabel() { return _label; }
        public string GetTag() { return _tag; }
        public string GetDesc() { return _desc; }

        /// <summary>
        /// The only kind tagged Interface.
        /// </summary>
        public static Iec61850Kind IF = new Iec61850Kind("interface", "interface", "Interface", "interface");
        public static Iec61850Kind FUNCTION = new Iec61850Kind("function", "function", "Class", "class in the Functions package");
        public static Iec61850Kind ENUM = new Iec61850Kind("enumeration", "enumeration", "Enumeration", "enumeration");
        /// <summary>
        /// Packed and coded name the same kind here: the value says packed, while the label and
        /// description say coded.
        /// </summary>
        public static Iec61850Kind PACKED_ENUM = new Iec61850Kind("packed enumeration", "coded enumeration", "Enumeration", "coded (packed) enumeration");
        public static Iec61850Kind ABBR_ENUM = new Iec61850Kind("abbreviation enumeration", "abbreviation enumeration", "Enumeration", "enumeration of name abbreviations");
        public static Iec61850Kind COND_ENUM = new Iec61850Kind("condition enumeration", "presence condition enumeration", "Enumeration", "enumeration of presence conditions");
        /// <summary>
        /// Value 'packed basic' but label 'packed list', the same wording as PACKED_LIST_FCDA's
        /// label.
        /// </summary>
        public static Iec61850Kind PACKED_BASIC = new Iec61850Kind("packed basic", "packed list", "Class", "packed basic type");
        public static Iec61850Kind STRUCTURED = new Iec61850Kind("structured", "structured", "Class", "structured type");
        public static Iec61850Kind BASIC = new Iec61850Kind("basic", "basic", "Class", "basic type");
        /// <summary>
        /// UNKNOWN_61850 is for elements outside IEC 61850, while OTHER_61850 below is for IEC
        /// 61850 classes left unclassified.
        /// </summary>
        public static Iec61850Kind UNKNOWN_61850 = new Iec61850Kind("unknown", "unknown", "Class", "not an IEC 61850 element");
        /// <summary>
        /// These ten values come from UML constants, not fixed strings, so changing such a constant
        /// changes the kind's value too.
        /// </summary>
        public static Iec61850Kind PACKED_ENUM_DA = new Iec61850Kind(UML.SUPER_PACKED_ENUM_DA, "packed enum DA", "Class", "coded enumerated data attribute");
        public static Iec61850Kind ENUM_DA = new Iec61850Kind(UML.SUPER_ENUM_DA, "enum DA", "Class", "enumerated data attribute");
        public static Iec61850Kind PACKED_PRIM_DA = new Iec61850Kind(UML.SUPER_PACKED_PRIM_DA, "packed primitive DA", "Class", "packed primitive data attribute");
        public static Iec61850Kind PRIM_DA = new Iec61850Kind(UML.SUPER_PRIM_DA, "primitive DA", "Class", "primitive data attribute");
        public static Iec61850Kind COMP_DA = new Iec61850Kind(UML.SUPER_COMP_DA, "composed DA", "Class", "composed data attribute");
        public static Iec61850Kind CODED_ENUM_FCDA = new Iec61850Kind(UML.SUPER_PACKED_ENUM_FCDA, "coded enum FCDA", "Class", "coded enumerated FCDA");
        public static Iec61850Kind ENUM_FCDA = new Iec61850Kind(UML.SUPER_ENUM_FCDA, "enum FCDA", "Class", "enumerated FCDA");
        public static Iec61850Kind PACKED_LIST_FCDA = new Iec61850Kind(UML.SUPER_PACKED_FCDA, "packed list FCDA", "Class", "packed list FCDA");
        public static Iec61850Kind COMP_FCDA = new Iec61850Kind(UML.SUPER_COMPOSED_FCDA, "composed FCDA", "Class", "composed FCDA");
        public static Iec61850Kind FCDA = new Iec61850Kind(UML.SUPER_FCDA, "FCDA", "Class", "functionally constrained data attribute");
        /// <summary>
        /// These three CDC kinds have plain string values, unlike the primitive and composed CDC
        /// and LN kinds after them, whose values come from ModelValidator.
        /// </summary>
        public static Iec61850Kind ENUM_CDC = new Iec61850Kind("enum CDC", "enum CDC", "Class", "enumerated common data class");
        public static Iec61850Kind TRANS_CDC = new Iec61850Kind("transient CDC", "transient CDC", "Class", "transient common data class");
        /// <summary>
        /// Value 'CTS CDC', labelled 'tracking CDC'.
        /// </summary>
        public static Iec61850Kind CTS_CDC = new Iec61850Kind("CTS CDC", "tracking CDC", "Class", "service tracking common data class");
        public static Iec61850Kind PRIM_CDC = new Iec61850Kind(ModelValidator.SUPER_PRIM_CDC, "primitive CDC", "Class", "primitive common data class");
        public static Iec61850Kind COMP_CDC = new Iec61850Kind(ModelValidator.SUPER_COMP_CDC, "composed CDC", "Class", "composed common data class");
        public static Iec61850Kind LN = new Iec61850Kind(ModelValidator.SUPER_LN, "LN", "Class", "logical node");
        public static Iec61850Kind OTHER_61850 = new Iec61850Kind("other", "other", "Class", "unclassified IEC 61850 class");
    }
}
