/*
 * Maps cardinality text onto five shared instances. Because the constructor is private, callers
 * get only these objects and can compare results by reference.
 */
using System;
using System.Linq;

namespace CimToolsUtilities.SQLLoader
{
    public class UmlCardinality 
    {
        private string _value = "";

        public static UmlCardinality ZERO = new UmlCardinality("0");
        public static UmlCardinality ONE = new UmlCardinality("1");
        public static UmlCardinality OPTIONAL_ONE = new UmlCardinality("0..1");
        public static UmlCardinality MANY = new UmlCardinality("*");
        public static UmlCardinality UNDEFINED = new UmlCardinality("");

        private UmlCardinality (string value)
        {
           _value = value;
        }

        /// <summary>
        /// Checks run in order. "0..1" starts with 0 and ends with 1, giving OPTIONAL_ONE. "0..*"
        /// and "1..*" give MANY, and so does any other non-empty text, such as "2". Null or empty
        /// text gives UNDEFINED.
        /// </summary>
        public static UmlCardinality Parse(String value)
        {
            if (value == null || value.Length <= 0) return UmlCardinality.UNDEFINED;
            if (value.Equals("0")) return UmlCardinality.ZERO;
            if (value.Equals("1")) return UmlCardinality.ONE;
            if (value.StartsWith("0") && value.EndsWith("1")) return UmlCardinality.OPTIONAL_ONE;
            if (value.Contains("*") || value.ToLower().Contains("n")) return UmlCardinality.MANY;
            if (value.Length > 0) return UmlCardinality.MANY;
            return UmlCardinality.UNDEFINED;
        }
    }
}
