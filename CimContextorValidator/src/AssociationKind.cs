/*
 * Defines four association kinds keyed by short upper-case codes such as "COMPOS", each carrying a
 * list of four descriptive strings. findForValue maps a code back to its instance, returning OTHER
 * for anything unrecognized. Values returns all four in a fixed order.
 */
using System.Collections.Generic;
using System.Linq;

namespace CimContextor.Validator
{
    public class AssociationKind: UmlKind
    {
        public static AssociationKind COMPOS = new AssociationKind("COMPOS", new string[] { "composition", "composition", "AssociationEnd", "composition" });
        public static AssociationKind AGGREG = new AssociationKind("AGGREG", new string[] { "aggregation", "aggregation", "AssociationEnd", "aggregation" });
        public static AssociationKind ASSOC = new AssociationKind("ASSOC", new string[] { "association", "association", "AssociationEnd", "simple association" });
        public static AssociationKind OTHER = new AssociationKind("OTHER", new string[] { "other", "other association", "AssociationEnd", "other association" });
        private string _value;
        private string _label;
        private string _tag;
        private string _desc;
        /// <summary>
        /// Holds the string array given to the two-argument constructor: the value, label, tag and
        /// description text also used by the matching end kind.
        /// </summary>
        private List<string> _types = new List<string>();

        private AssociationKind(string val, string[] types)
        {
            _value = val;
            // Only _value and _types are set here, so GetLabel, GetTag and GetDesc return null for
            // the four instances.
            _types = types.ToList();
        }

        public static AssociationKind findForValue(string value)
        {
            switch (value)
            {
                case "COMPOS": return COMPOS;
                case "AGGREG": return AGGREG;
                case "ASSOC": return ASSOC;
                case "OTHER": return OTHER;
                // Matching is exact and case-sensitive, so "compos" or null also yields OTHER.
                default: return OTHER;
            }
        }

        public static AssociationKind[] Values()
        {
            // A new array is built on each call, so changing it does not alter what other callers
            // receive.
            return new[] { COMPOS, AGGREG, ASSOC, OTHER };
        }
        private AssociationKind(string value, string label, string tag, string desc)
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

        public string GetDesc()
        {
            return _desc;
        }
    }
}
