/*
 * Defines a fixed set of working-group owners, each with a name, a reserved top-level package
 * name, a Nature and an application-domain label, and answers ownership questions about a model
 * from them. Callers look up an owner by its name with ValueOf or by a top package name with
 * GetOwnerForTopPackage. They then use GetAllowedOtherEndOwners to see which owners the other end
 * of a relationship may belong to, and DetermineAssociationOwner to pick the owner of an
 * association between two ends. The constructor is private, so the ten static instances are the
 * only ones, and owners are compared by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CimContextor.Validator.Common
{
    public class OwningWg
    {
        /// <summary>
        /// The second argument is the reserved top-level package name. The two OTHER_ owners get an
        /// empty one, so no package is reserved for them and GetOwnerForTopPackage never returns
        /// them.
        /// </summary>
        public static OwningWg WG13 = new OwningWg("WG13", "IEC61970", Nature.CIM, "Base CIM");
        public static OwningWg WG14 = new OwningWg("WG14", "IEC61968", Nature.CIM, "DCIM");
        public static OwningWg WG16 = new OwningWg("WG16", "IEC62325", Nature.CIM, "CME");
        public static OwningWg OTHER_CIM = new OwningWg("OTHER_CIM", "", Nature.CIM, "CIM extensions");
        public static OwningWg WG10 = new OwningWg("WG10", "WG10", Nature.IEC61850, "Substation automation");
        public static OwningWg WG17 = new OwningWg("WG17", "WG17", Nature.IEC61850, "DER");
        public static OwningWg WG18 = new OwningWg("WG18", "WG18", Nature.IEC61850, "Hydro power plants");
        public static OwningWg JWG25 = new OwningWg("JWG25", "JWG25", Nature.IEC61850, "Wind turbines");
        public static OwningWg WG19 = new OwningWg("WG19", "Mappings", Nature.IEC61850, "Mappings CIM-IEC61850");
        public static OwningWg OTHER_IEC61850 = new OwningWg("OTHER_IEC61850", "", Nature.IEC61850, "IEC61850 extensions");

        /// <summary>
        /// Order matters: GetReservedTopPackageNames lists names in this order, and the default
        /// case of GetAllowedOtherEndOwners copies this array.
        /// </summary>
        public static OwningWg[] workGrps = new OwningWg[]{ WG13, WG14, WG16, OTHER_CIM,
            WG10, WG17, WG18, JWG25, WG19, OTHER_IEC61850};

        /// <summary>
        /// Empty for OTHER_CIM and OTHER_IEC61850, which is how GetReservedTopPackageNames skips
        /// them.
        /// </summary>
        private readonly string _topPackageName; // = Working group
        private readonly Nature _nature; // = (CIM, IEC_61850);
        // group owning the associated UML Package
        private readonly string _appDomain; // = application domain
        private readonly string _name;

        /// <summary>
        /// Holds the same names in the same order as workGrps but is kept separately. These strings
        /// must match the names passed to the constructors and the cases that ValueOf and
        /// GetAllowedOtherEndOwners switch on.
        /// </summary>
        private static string[] workGrpsStrings = new string[]{ "WG13", "WG14", "WG16", "OTHER_CIM",
            "WG10", "WG17", "WG18", "JWG25", "WG19", "OTHER_IEC61850" };

        /// <summary>
        /// Joins the names with ", " and no trailing separator, e.g. "WG13, WG14, ...,
        /// OTHER_IEC61850". The length check puts a separator only before the second and later
        /// names.
        /// </summary>
        public static string ToStringList()
        {
            string listString = "";

            foreach (string s in workGrpsStrings)
            {
                if (listString.Length > 0) listString += ", " + s;
                else listString += s;
            }
            return listString;
        }

        /// <summary>
        /// Exact, case-sensitive match on the owner name. "wg13", an unknown name or a null name
        /// all reach the default case and give null.
        /// </summary>
        public static OwningWg ValueOf(string name)
        {
            switch (name)
            {
                case "WG13":
                    return WG13;
                case "WG14":
                    return WG14;
                case "WG16":
                    return WG16;
                case "OTHER_CIM":
                    return OTHER_CIM;
                case "WG10":
                    return WG10;
                case "WG17":
                    return WG17;
                case "WG18":
                    return WG18;
                case "JWG25":
                    return JWG25;
                case "WG19":
                    return WG19;
                case "OTHER_IEC61850":
                    return OTHER_IEC61850;
                default:
                    return null;
            }
        }

        private OwningWg(string name, string topPackageName, Nature nature, string appDomain)
        {
            this._name = name;
            this._topPackageName = topPackageName;
            this._nature = nature;
            this._appDomain = appDomain;

        }

        public string GetTopPackageName()
        {
            return _topPackageName;
        }

        public Nature GetNature()
        {
            return _nature;
        }

        public string GetAppDomain()
        {
            return _appDomain;
        }

        // ---------- static methods -----------

        /*
         * Some top level packages are reserved for working groups. Such packages
         * can contain data, association tasks only from per working group defined UML packages. 
         */
        public static List<string> GetReservedTopPackageNames()
        {
            // Owners with an empty top package name are skipped, so the result holds eight names
            // in workGrps order: IEC61970, IEC61968, IEC62325, WG10, WG17, WG18, JWG25 and
            // Mappings.
            List<string> names = new List<string>();

            foreach (OwningWg wg in workGrps)
            {
                if (wg.GetTopPackageName().Length > 0)
                {
                    names.Add(wg.GetTopPackageName());
                }
            }

            return names;
        }

        /*
         * Some top level packages are owned by certain working groups.
         * Thus we check here the name of the toplevel package.
         */
        public static OwningWg GetOwnerForTopPackage(string topPackageName)
        {
            // Compares exactly and case-sensitively against each reserved name in turn.
            // topPackageName must not be null, since Equals is called on it. "Mappings" gives
            // WG19; any name that is not reserved, including an empty one, falls through to null.
            if (topPackageName.Equals(WG13.GetTopPackageName()))
            {
                return WG13;
            }
            else if (topPackageName.Equals(WG14.GetTopPackageName()))
            {
                return WG14;
            }
            else if (topPackageName.Equals(WG16.GetTopPackageName()))
            {
                return WG16;
            }
            else if (topPackageName.Equals(WG10.GetTopPackageName()))
            {
                return WG10;
            }
            else if (topPackageName.Equals(WG17.GetTopPackageName()))
            {
                return WG17;
            }
            else if (topPackageName.Equals(WG18.GetTopPackageName()))
            {
                return WG18;
            }
            else if (topPackageName.Equals(JWG25.GetTopPackageName()))
            {
                return JWG25;
            }
            else if (topPackageName.Equals(WG19.GetTopPackageName()))
            {
                return WG19;
            }
            else
            {
                // is owned by: OTHER_CIM, OTHER_IEC61850
                return null;
            }
        }

        /// <summary>
        /// Returns the owners allowed at the other end of a relationship from an element of this
        /// owner. Each CIM group gets itself and the CIM groups listed before it (WG16 gets WG13,
        /// WG14 and WG16). WG10 gets only itself, while WG17, WG18 and JWG25 get WG10 and
        /// themselves. WG19 also gets WG13 and WG14, and each OTHER_ owner gets its whole family. A
        /// new set is built on each call.
        /// </summary>
        public HashSet<OwningWg> GetAllowedOtherEndOwners()
        {
            switch (_name)
            {
                case "WG13":
                    return new HashSet<OwningWg> { WG13 };
                case "WG14":
                    return new HashSet<OwningWg> { WG13, WG14 };
                case "WG16":
                    return new HashSet<OwningWg> { WG13, WG14, WG16 };
                case "OTHER_CIM":
                    return new HashSet<OwningWg> { WG13, WG14, WG16, OTHER_CIM };

                case "WG10":
                    return new HashSet<OwningWg> { WG10 };
                case "WG17":
                    return new HashSet<OwningWg> { WG10, WG17 };
                case "WG18":
                    return new HashSet<OwningWg> { WG10, WG18 };
                case "JWG25":
                    return new HashSet<OwningWg> { WG10, JWG25 };
                case "WG19":
                    return new HashSet<OwningWg> { WG10, WG17, WG18, JWG25, WG19, WG13, WG14 };
                case "OTHER_IEC61850":
                    return new HashSet<OwningWg> { WG10, WG17, WG18, JWG25, WG19, OTHER_IEC61850 };

                default:
                    // Reached only for a name outside the ten cases; returns every owner.
                    return new HashSet<OwningWg>(workGrps);
            }
        }

        /// <summary>
        /// Tests rules in order and the first match wins; since InvolvedIn checks both ends,
        /// swapping the arguments gives the same result. Examples: WG13 and WG14 give WG14; WG14
        /// and WG16 fail the WG14 rule because WG13 is absent, then give WG16; WG13 and WG19 give
        /// WG19. A pair matching no rule, such as WG13 with WG10 or WG13 with OTHER_IEC61850, gives
        /// OTHER_IEC61850.
        /// </summary>
        public static OwningWg DetermineAssociationOwner(OwningWg oneEndOwner,
                OwningWg otherEndOwner)
        {
            // With either owner unknown no owner is decided and null is returned.
            if (oneEndOwner == null || otherEndOwner == null)
            {
                return null;
            }
            else if (oneEndOwner == otherEndOwner)
            {
                // When one group owns both ends it owns the association, e.g. WG10 with WG10 gives
                // WG10, which no later rule returns.
                return oneEndOwner;
            }
            else if (WG14.InvolvedIn(oneEndOwner, otherEndOwner) &&
                    WG13.InvolvedIn(oneEndOwner, otherEndOwner))
            {
                // In the CIM rules the association goes to the group furthest from the base: WG14
                // over WG13, WG16 over WG13 or WG14, and OTHER_CIM over any of the three.
                return WG14;
            }
            else if (WG16.InvolvedIn(oneEndOwner, otherEndOwner) &&
                    (WG13.InvolvedIn(oneEndOwner, otherEndOwner) ||
                            WG14.InvolvedIn(oneEndOwner, otherEndOwner)))
            {
                return WG16;
            }
            else if (OTHER_CIM.InvolvedIn(oneEndOwner, otherEndOwner) &&
                    (WG13.InvolvedIn(oneEndOwner, otherEndOwner) ||
                            WG14.InvolvedIn(oneEndOwner, otherEndOwner) ||
                            WG16.InvolvedIn(oneEndOwner, otherEndOwner)))
            {
                return OTHER_CIM;
            }
            else if (WG17.InvolvedIn(oneEndOwner, otherEndOwner) &&
                    WG10.InvolvedIn(oneEndOwner, otherEndOwner))
            {
                // WG17, WG18 and JWG25 each own an association with WG10. A pair of two of them,
                // such as WG17 with WG18, matches none of these rules and reaches the final
                // return.
                return WG17;
            }
            else if (WG18.InvolvedIn(oneEndOwner, otherEndOwner) &&
                    WG10.InvolvedIn(oneEndOwner, otherEndOwner))
            {
                return WG18;
            }
            else if (JWG25.InvolvedIn(oneEndOwner, otherEndOwner) &&
                    WG10.InvolvedIn(oneEndOwner, otherEndOwner))
            {
                return JWG25;
            }
            else if (WG19.InvolvedIn(oneEndOwner, otherEndOwner) &&
                    (WG13.InvolvedIn(oneEndOwner, otherEndOwner) ||
                    WG14.InvolvedIn(oneEndOwner, otherEndOwner) ||
                    WG10.InvolvedIn(oneEndOwner, otherEndOwner) ||
                    WG17.InvolvedIn(oneEndOwner, otherEndOwner) ||
                    WG18.InvolvedIn(oneEndOwner, otherEndOwner) ||
                    JWG25.InvolvedIn(oneEndOwner, otherEndOwner)))
            {
                // WG19 owns an association with WG13, WG14 or any named IEC61850 group, but not
                // with WG16 or OTHER_CIM, which fall through to OTHER_IEC61850.
                return WG19;
            }
            else return OTHER_IEC61850;
        }

        /// <summary>
        /// True when this instance is either end, compared by reference. With one instance per
        /// owner, this equals comparing names.
        /// </summary>
        public bool InvolvedIn(OwningWg oneEnd, OwningWg otherEnd)
        {
            return this == oneEnd || this == otherEnd;
        }
    }
}
