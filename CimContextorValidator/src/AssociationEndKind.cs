/*
 * Defines a closed set of four association-end kinds, each holding a value, label, tag and
 * description. findForValue maps a stored value string to its kind by exact, case-sensitive
 * comparison and falls back to OTHER.
 */
namespace CimContextor.Validator
{
    public class AssociationEndKind : UmlKind
    {
        public static AssociationEndKind COMPOS = new AssociationEndKind("composition", "composition", "AssociationEnd", "composition");
        public static AssociationEndKind AGGREG = new AssociationEndKind("aggregation", "aggregation", "AssociationEnd", "aggregation");
        public static AssociationEndKind ASSOC = new AssociationEndKind("association", "association", "AssociationEnd", "simple association");
        public static AssociationEndKind OTHER = new AssociationEndKind("other", "other association", "AssociationEnd", "other association");
        private string _value;
        private string _label;
        private string _tag;
        private string _desc;


        /// <summary>
        /// This is the search order for findForValue. Static initializers run in textual order, so
        /// the four instances above already exist when this array is filled.
        /// </summary>
        public static AssociationEndKind[] associationEndKinds = {COMPOS, AGGREG, ASSOC, OTHER };

        public static AssociationEndKind findForValue(string value)
        {
            foreach (AssociationEndKind i in associationEndKinds)
            {
                if (i.GetValue().Equals(value))
                {
                    return i;
                }
            }

            // Unmatched or null values, for example "shared", land here and give OTHER. OTHER's
            // own value "other" also matches inside the loop.
            return OTHER;
        }
        private AssociationEndKind(string value, string label, string tag, string desc)
        {
            _value = value;
            _label = label;
            _tag = tag;
            _desc = desc;
        }

        public string GetValue()
        {
            return _value;
        }

        public string GetLabel()
        {
            return _label;
        }

        public string GetTag()
        {
            return _tag;
        }

        public string GetDesc() {
            return _desc;
        }
    }
}
