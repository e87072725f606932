/*
 * Defines the fixed set of package kinds as objects, each carrying a value, label, tag and
 * description. The private constructor means the four static instances are the only ones available
 * outside this class, so callers compare kinds against them.
 */
namespace CimContextor.Validator {
    public class PackageKind : UmlKind{
        private string _value;
        private string _label;
        private string _tag;
        private string _desc;
        private PackageKind(string value, string label, string tag, string desc) {
            _value = value;
            _label = label;
            _tag = tag;
            _desc = desc;
        }

        public string GetValue() { return _value; }
        public string GetLabel() { return _label; }
        public string GetTag() { return _tag; }
        public string GetDesc() { return _desc; }

        public static PackageKind MODEL = new PackageKind("model", "model package", "Package", "model package (with nature)");
        public static PackageKind NULL_MODEL = new PackageKind("null model", "null model package", "Package", "model package (for invalid classes)");
        public static PackageKind TOP = new PackageKind("top", "top package", "Package", "top package (per WG)");
        public static PackageKind PACKAGE = new PackageKind("package", "package", "Package", "sub-package (any below top)");
        /// <summary>
        /// Static fields initialise in textual order, so this array must stay below the four kinds.
        /// Moved above them, it would hold nulls.
        /// </summary>
        public static PackageKind[] packageKinds = new PackageKind[] {
        MODEL, NULL_MODEL, TOP, PACKAGE
    };
    }
}
