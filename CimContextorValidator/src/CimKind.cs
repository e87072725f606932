namespace CimContextor.Validator {
    /// <summary>
    /// Fixed set of CIM element kinds. The constructor is private, so only the static instances
    /// below exist, and instances can be compared by reference.
    /// </summary>
    public class CimKind : UmlKind {
        private string _value;
        private string _label;
        private string _tag;
        private string _desc;
        private CimKind(string value, string label, string tag, string desc) {
            _value = value;
            _label = label;
            _tag = tag;
            _desc = desc;
        }

        public string GetValue() { return _value; }
        public string GetLabel() { return _label; }
        public string GetTag() { return _tag; }
        public string GetDesc() { return _desc; }

        public static CimKind CLASS = new CimKind("class", "class", "Class", "CIM class");
        public static CimKind PRIM = new CimKind("primitive", "primitive", "Class", "CIM primitive type");
        public static CimKind DT = new CimKind("datatype", "datatype", "Class", "CIM datatype (value, unit, multiplier)");
        public static CimKind COMP = new CimKind("compound", "compound", "Class", "CIM compound type");
        public static CimKind ENUM = new CimKind("enumeration", "enumeration", "Enumeration", "CIM enumeration");
    }
}
