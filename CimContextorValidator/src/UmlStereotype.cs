/*
 * Models stereotype tokens as a set of strings and answers questions about them: whether the set
 * is empty, holds a token, holds any of several, or lies inside an allowed set. It also keeps, per
 * kind of UML element, which stereotype names are built in for each model nature, CIM or IEC
 * 61850. Each table is handed out through a getter that rebuilds the outer dictionary. Tokens are
 * compared with the default string comparer, so case matters: "Primitive" and "primitive" are
 * different tokens.
 */
using CimContextor.Validator.Utilities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CimContextor.Validator
{
    public class UmlStereotype
    {
        /// <summary>
        /// Starts empty; readonly fixes the set object, not its contents.
        /// </summary>
        private readonly HashSet<string> _tokens = new HashSet<string>();

        /// <summary>
        /// ENUMERATION ("enumeration") goes into the class tables and ENUM ("enum") into the
        /// attribute tables; they are distinct tokens.
        /// </summary>
        public static readonly string ENUMERATION = "enumeration";
        public static readonly string ENUM = "enum";
        public static readonly string DEPRECATED = "deprecated";
        public static readonly string INFORMATIVE = "informative";
        public static readonly string IMPORT = "import";
        /// <summary>
        /// These values start with a capital letter, unlike most of the values above, and only
        /// match with that exact case.
        /// </summary>
        public static readonly string PRIMITIVE = "Primitive";
        public static readonly string OLD_DATATYPE = "Datatype";
        public static readonly string CIMDATATYPE = "CIMDatatype";
        public static readonly string COMPOUND = "Compound";
        public static readonly string ISBASEDON = "IsBasedOn";
        public static readonly string EA_INTERFACE = "interface";
        public static readonly string PACKED = "packed";
        public static readonly string BASIC = "basic";
        public static readonly string STRUCTURED = "structured";
        public static readonly string ADMIN = "admin";
        public static readonly string STATISTICS = "statistics";
        public static readonly string COND = "cond";
        public static readonly string ABBR = "abbr";
        public static readonly string EVENT = "event";

        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> PACKAGE_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, INFORMATIVE} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED, INFORMATIVE} }
        };

        /// <summary>
        /// The two natures share only deprecated, informative and enumeration here; every other
        /// name in each set belongs to one nature only.
        /// </summary>
        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> CLASS_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, INFORMATIVE, ENUMERATION, PRIMITIVE, OLD_DATATYPE, CIMDATATYPE, COMPOUND} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED, INFORMATIVE, ENUMERATION, EA_INTERFACE, PACKED, BASIC, STRUCTURED, ADMIN, STATISTICS, COND, ABBR} }
        };

        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> ATTR_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, INFORMATIVE, ENUM} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED, INFORMATIVE, ENUM} }
        };

        /// <summary>
        /// Associations, association ends, diagrams and operation parameters have the same two
        /// built-ins for both natures, but each kind has its own table and getter.
        /// </summary>
        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> ASSOC_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, INFORMATIVE} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED, INFORMATIVE} }
        };

        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> ASSOC_END_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, INFORMATIVE} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED, INFORMATIVE} }
        };

        /// <summary>
        /// Unlike the other tables, IEC 61850 dependencies allow only deprecated, not informative,
        /// while CIM dependencies add import and IsBasedOn.
        /// </summary>
        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> DEPS_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, IMPORT, ISBASEDON} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED} }
        };

        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> DIAG_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, INFORMATIVE} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED, INFORMATIVE} }
        };

        /// <summary>
        /// Operations are the only element kind whose built-ins include event.
        /// </summary>
        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> OPER_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, INFORMATIVE, EVENT} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED, INFORMATIVE, EVENT} }
        };

        private static readonly NorberelDictionary<Common.Nature, HashSet<string>> OPER_PAR_BUILT_INS = new NorberelDictionary<Common.Nature, HashSet<string>>() {
            { Common.Nature.CIM, new HashSet<string>() {DEPRECATED, INFORMATIVE} },
            { Common.Nature.IEC61850, new HashSet<string>() {DEPRECATED, INFORMATIVE} }
        };

        public static NorberelDictionary<Common.Nature, HashSet<string>> GetClassBuiltIns()
        {
            return GetBuiltIns(UmlStereotype.CLASS_BUILT_INS);
        }

        public static NorberelDictionary<Common.Nature, HashSet<string>> GetAttributeBuiltIns()
        {
            return GetBuiltIns(UmlStereotype.ATTR_BUILT_INS);
        }

        public static NorberelDictionary<Common.Nature, HashSet<string>> GetAssociationBuiltIns()
        {
            return GetBuiltIns(UmlStereotype.ASSOC_BUILT_INS);
        }

        public static NorberelDictionary<Common.Nature, HashSet<string>> GetAssociationEndBuiltIns()
        {
            return GetBuiltIns(UmlStereotype.ASSOC_END_BUILT_INS);
        }

        public static NorberelDictionary<Common.Nature, HashSet<string>> GetDependencyBuiltIns()
        {
            return GetBuiltIns(UmlStereotype.DEPS_BUILT_INS);
        }

        public static NorberelDictionary<Common.Nature, HashSet<string>> GetDiagramBuiltIns()
        {
            return GetBuiltIns(UmlStereotype.DIAG_BUILT_INS);
        }

        public static NorberelDictionary<Common.Nature, HashSet<string>> GetOperationBuiltIns()
        {
            return GetBuiltIns(UmlStereotype.OPER_BUILT_INS);
        }

        public static NorberelDictionary<Common.Nature, HashSet<string>> GetOperationParameterBuiltIns()
        {
            return GetBuiltIns(UmlStereotype.OPER_PAR_BUILT_INS);
        }

        /// <summary>
        /// Builds a new outer dictionary by walking Common.Nature.values and looking each nature up
        /// in the given table. Callers therefore get one entry per listed nature, and adding or
        /// removing entries on the result leaves the static table as it was.
        /// </summary>
        private static NorberelDictionary<Common.Nature, HashSet<string>> GetBuiltIns(NorberelDictionary<Common.Nature, HashSet<string>> builtins)
        {
            NorberelDictionary<Common.Nature, HashSet<string>> resBuiltIns = new NorberelDictionary<Common.Nature, HashSet<string>>();

            foreach (Common.Nature nature in Common.Nature.values)
            {
                resBuiltIns.Add(nature, builtins[nature]);
            }

            return resBuiltIns;
        }

        public bool IsEmpty()
        {
            return !_tokens.Any();
        }

        public bool Contains(string token)
        {
            return _tokens.Contains(token);
        }

        /// <summary>
        /// Returns at the first hit; an empty collection gives false.
        /// </summary>
        public bool ContainsAnyOf(Collection<string> tokens)
        {
            foreach (string token in tokens)
            {
                if (_tokens.Contains(token))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when no token lies outside the given set, so an empty token set always counts as a
        /// member. Example: the tokens {deprecated, Primitive} pass against the CIM class built-ins
        /// but fail against the IEC 61850 ones, where Primitive is left over.
        /// </summary>
        public bool MemberOf(HashSet<string> tokens)
        {
            return !(GetTokensOtherThan(tokens).Any());
        }

        public HashSet<string> GetTokensOtherThan(HashSet<string> tokens)
        {
            // Works on a copy so that ExceptWith doesn't strip tokens from this instance; a null
            // argument makes ExceptWith throw ArgumentNullException.
            HashSet<string> otherTokens = new HashSet<string>(_tokens);
            otherTokens.ExceptWith(tokens);

            return otherTokens;
        }
    }
}
