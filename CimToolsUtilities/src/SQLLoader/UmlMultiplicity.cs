/*
 * Represents a UML multiplicity as lower and upper bound strings. Four shared instances cover the
 * standard forms, and any other bound pair becomes a new custom instance. ParseFromString splits
 * text on dots and hands the parts to ParseBounds, which picks a shared instance or builds a
 * custom one. GetBounds and ToString turn the bounds back into text.
 */
using System;
using System.Text.RegularExpressions;

namespace CimToolsUtilities.SQLLoader
{
    public class UmlMultiplicity
    {
        private string _lower;
        private string _upper;
        private Boolean _isCustom;

        public static UmlMultiplicity ONE = new UmlMultiplicity("1", "1", false);
        public static UmlMultiplicity ONE_TO_MANY = new UmlMultiplicity("1", "*", false);
        public static UmlMultiplicity OPT_ONE = new UmlMultiplicity("0", "1", false);
        public static UmlMultiplicity OPT_MANY = new UmlMultiplicity("0", "*", false);
        public static UmlMultiplicity EMPTY = new UmlMultiplicity("", "", true);

        private UmlMultiplicity (String lower, String upper, Boolean IsCustom)
        {
            this._lower = lower;
            this._upper = upper;
            this._isCustom = IsCustom;
        }

        public String GetLower()
        {
            return _lower;
        }

        public String GetUpper()
        {
            return _upper;
        }

        public Boolean IsCustom()
        {
            return _isCustom;
        }

        /// <summary>
        /// True when the lower bound is "0" or blank, so EMPTY also counts as optional.
        /// </summary>
        public Boolean IsOptional()
        {
            return GetLower().Trim().Equals("0") || (GetLower().Trim().Length <= 0);
        }

        /// <summary>
        /// True for any non-blank upper bound other than "1", such as "*" or "5". EMPTY is not
        /// multivalue.
        /// </summary>
        public Boolean IsMultivalue ()
        {
            string upper = GetUpper().Trim();
            return !upper.Equals("1") && (upper.Length > 0);
        }     


        /// <summary>
        /// Null bounds become empty strings first. Lower "1" with upper empty or "1" gives ONE,
        /// "1".."*" gives ONE_TO_MANY, "0".."1" gives OPT_ONE and "0".."*" gives OPT_MANY. Both
        /// bounds empty give EMPTY. Anything else, such as "1".."5" or "".."3", falls through to a
        /// new custom instance.
        /// </summary>
        public static UmlMultiplicity ParseBounds(string lower, string upper)
        {
            string l = (lower == null ? "" : lower);
            string u = (upper == null ? "" : upper);
            if ("1".Equals(l))
            {
                if ("".Equals(u) || "1".Equals(u)) { return UmlMultiplicity.ONE; }
                else if ("*".Equals(u)) { return UmlMultiplicity.ONE_TO_MANY; }
            }
            else if ("0".Equals(l))
            {
                if ("1".Equals(u)) { return UmlMultiplicity.OPT_ONE; }
                else if ("*".Equals(u)) { return UmlMultiplicity.OPT_MANY; }
            }
            else if ((l.Length <= 0) && !(u.Length > 0))
            {
                return UmlMultiplicity.EMPTY;
            }

            return new UmlMultiplicity(l, u, true);
        }

        /// <summary>
        /// A bare "*" maps to OPT_MANY, that is 0..*, not 1..*. Null or empty text gives EMPTY.
        /// </summary>
        public static UmlMultiplicity ParseFromString(string mult)
        {
            if ("".Equals(mult) || mult == null)
            {
                return EMPTY;
            }
            // check simple cases
            if ("1".Equals(mult))
            {
                return ONE;
            }
            else if ("*".Equals(mult))
            {
                return OPT_MANY;
            }
            else
            {
                // Any run of dots separates the bounds, so "1..*" gives ["1","*"], and "1..."
                // gives ["1",""], which ParseBounds turns into ONE. Three or more parts, as in
                // "1..2..3", leave both bounds empty and yield EMPTY.
                string[] boundaries = Regex.Split(mult, "\\.+");
                string upper = "";
                string lower = "";
                if (boundaries.Length == 2)
                {
                    lower = boundaries[0];
                    upper = boundaries[1];
                }
                else if (boundaries.Length == 1)
                {
                    lower = boundaries[0];
                }
                return ParseBounds(lower, upper);
            }

        }


        /// <summary>
        /// A blank bound prints as "?". EMPTY gives "?..?" and a custom ("2","") gives "2..?". ONE
        /// gives "1..1", since its upper bound "1" is not blank. ToString then wraps the result, as
        /// in "[0..*]".
        /// </summary>
        public string GetBounds()
        {
            string s = (GetLower().Length <= 0) ? "?" : GetLower();
            string i = ((this == UmlMultiplicity.ONE) && (GetUpper().Length <= 0)) ?
                        "" :
                        ((GetUpper().Length <= 0) ? "..?" : ".." + GetUpper());
            return s + i;
        }

        public override string ToString()
        {
            return "[" + this.GetBounds() + "]";
        }
    }
}
