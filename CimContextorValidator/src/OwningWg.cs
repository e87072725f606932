using System;
using System.Collections.Generic;
using CimContextor.Validator.Common;


namespace CimContextor.Validator
{
    /// <summary>
    /// Information and rules for working groups.
    /// </summary>
    public class OwningWg
    {
        // List of work-groups.
        public static OwningWg WG13 = new OwningWg("WG13", "IEC61970", Nature.CIM, "Base CIM");
        public static OwningWg WG14 = new OwningWg("WG14", "IEC61968", Nature.CIM, "DCIM");
        public static OwningWg WG16 = new OwningWg("WG16", "IEC62325", Nature.CIM, "CME");
        /// <summary>
        /// An empty top-package name keeps the OTHER groups out of GetReservedTopPackageNames and
        /// GetOwnerForTopPackage.
        /// </summary>
        public static OwningWg OTHER_CIM = new OwningWg("OTHER_CIM", "", Nature.CIM, "CIM extensions");
        public static OwningWg WG10 = new OwningWg("WG10", "WG10", Nature.IEC61850, "Substation automation");
        public static OwningWg WG17 = new OwningWg("WG17", "WG17", Nature.IEC61850, "DER");
        public static OwningWg WG18 = new OwningWg("WG18", "WG18", Nature.IEC61850, "Hydro power plants");
        public static OwningWg JWG25 = new OwningWg("JWG25", "JWG25", Nature.IEC61850, "Wind turbines");
        public static OwningWg WG19 = new OwningWg("WG19", "Mappings", Nature.IEC61850, "Mappings CIM-IEC61850");
        public static OwningWg OTHER_IEC61850 = new OwningWg("OTHER_IEC61850", "", Nature.IEC61850, "IEC61850 extensions");
        
        /// <summary>
        /// Order here sets the order of the default set in GetAllowedOtherEndOwners; the list of
        /// strings below has to be kept in step with it by hand.
        /// </summary>
        public static OwningWg[] workGrps = { WG13, WG14, WG16, OTHER_CIM, WG10, WG17, WG18, JWG25, WG19, OTHER_IEC61850 };

        private static string[] workGrpsStrings = { "WG13", "WG14", "WG16", "OTHER_CIM", "WG10", "WG17", "WG18", "JWG25", "WG19", "OTHER_IEC61850" };


        /// <summary>
        /// Convert all working groups to a list-string (e.g. "WG13, WG14, WG16, ...").
        /// </summary>
        public static string ToStringList()
        {
            string list = "";

            foreach (string s in workGrpsStrings)
            {
                // Puts a separator only between entries, giving "WG13, WG14, ...".
                if (!(list.Length>0)) list += s;
                else list += ", " + s;
            }

            return list;
        }


        /// <summary>
        /// Check if given working group matches a working group in the system. Return the working group object.
        /// </summary>
        /// <param name="name">name of working group</param>
        /// <returns>found working group</returns>
        public static OwningWg ValueOf(string name)
        {
            // Matching is case-sensitive, and unknown names give null, not an exception.
            switch (name)
            {
                case "WG13":        return WG13;
                case "WG14":        return WG14;
                case "WG16":        return WG16;
                case "OTHER_CIM":   return OTHER_CIM;
                case "WG10":        return WG10;
                case "WG17":        return WG17;
                case "WG18":        return WG18;
                case "JWG25":       return JWG25;
                case "WG19":        return WG19;
                case "OTHER_IEC61850":   return OTHER_IEC61850;
                default:            return null;
            }
        }



        // The name of the working group.
        private readonly string _name;

        // Top-package name? (e.g. WG13 => IEC61970).
        private readonly string _topPackageName;

        // IEC61850 or CIM?
        private readonly Nature _nature;

        // Application domain of the working group (e.g. IEC61850 => Substation Automation).
        private readonly string _appDomain;


        /// <summary>
        /// Constructor for working group object.
        /// </summary>
        /// <param name="name">name of working group (e.g. WG13)</param>
        /// <param name="topPackageName">top-package name (e.g. IEC61850)</param>
        /// <param name="nature">IEC61850 or CIM</param>
        /// <param name="appDomain">application domain (e.g. IEC61850 => Substation Automation)</param>
        private OwningWg(string name, string topPackageName, Nature nature, string appDomain)
        {
            _name = name;
            _topPackageName = topPackageName;
            _nature = nature;
            _appDomain = appDomain;
        }


        /// <summary>
        /// Getter for top-package name.
        /// </summary>
        public string GetTopPackageName()
        {
            return _topPackageName;
        }


        /// <summary>
        /// Getter for nature of working group.
        /// </summary>
        public Nature GetNature()
        {
            return _nature;
        }


        /// <summary>
        /// Getter for application domain.
        /// </summary>
        public string GetAppDomain()
        {
            return _appDomain;
        }


        /// <summary>
        /// Returns a list of known top-package names (like "IEC61970" or "WG10").
        /// </summary>
        public static List<string> GetReservedTopPackageNames()
        {
            List<string> reserved = new List<string>();

            foreach (OwningWg w in workGrps)
            {
                string topPackageName = w.GetTopPackageName();

                if (topPackageName.Length > 0)
                {
                    reserved.Add(topPackageName);
                }
            }
            
            return reserved;
        }


        /// <summary>
        /// Find the owner belonging to the given top-package name.
        /// </summary>
        public static OwningWg GetOwnerForTopPackage(string topPackageName)
        {
            // Throws if topPackageName is null; the OTHER groups are never returned, since their
            // empty top-package name is not matched here.
            if(topPackageName.Equals(WG13.GetTopPackageName()))
            {
                return WG13;
            }
            else if(topPackageName.Equals(WG14.GetTopPackageName()))
            { 
                return WG14;
            }
            else if(topPackageName.Equals(WG16.GetTopPackageName()))
            {
                return WG16;
            }
            else if(topPackageName.Equals(WG10.GetTopPackageName()))
            {
                return WG10;
            }
            else if(topPackageName.Equals(WG17.GetTopPackageName()))
            {
                return WG17;
            }
            else if(topPackageName.Equals(WG18.GetTopPackageName()))
            {
                return WG18;
            }
            else if(topPackageName.Equals(JWG25.GetTopPackageName()))
            {
                return JWG25;
            }
            else if(topPackageName.Equals(WG19.GetTopPackageName()))
            {
                return WG19;
            }

            // Return null if not found.
            return null;
        }


        /// <summary>
        /// Get a list of working groups which are allowed to use the current working group in an association.
        /// </summary>
        public HashSet<OwningWg> GetAllowedOtherEndOwners()
        {
            switch (_name)
            {
                case "WG13": return new HashSet<OwningWg>() { WG13 };
                case "WG14": return new HashSet<OwningWg>() { WG13, WG14 };
                case "WG16": return new HashSet<OwningWg>() { WG13, WG14, WG16 };
                case "OTHER_CIM": return new HashSet<OwningWg>() { WG13, WG14, WG16, OTHER_CIM };
                case "WG10": return new HashSet<OwningWg>() { WG10 };
                case "WG17": return new HashSet<OwningWg>() { WG10, WG17 };
                case "WG18": return new HashSet<OwningWg>() { WG10, WG18 };
                case "JWG25": return new HashSet<OwningWg>() { WG10, JWG25 };
                // WG19 (mappings) may link to both CIM and IEC61850 groups, but not to WG16 or
                // either OTHER group.
                case "WG19": return new HashSet<OwningWg>() { WG10, WG17, WG18, JWG25, WG19, WG13, WG14 };
                case "OTHER_IEC61850": return new HashSet<OwningWg>() { WG10, WG17, WG18, JWG25, WG19, OTHER_IEC61850 };
                // An unrecognised name allows every working group.
                default: return new HashSet<OwningWg>(workGrps);
            }
        }


        /// <summary>
        /// Determines the ownership of the association itself (between classes/packages) based on class ownership.<br></br>
        /// This first checks for the same work group, then all statically set combinations.<br></br>
        /// If still unresolved, OTHER_IEC61850 is returned.
        /// </summary>
        /// <returns> The determined association ownership WG </returns>
        public static OwningWg determineAssociationOwner(OwningWg oneEndOwner, OwningWg otherEndOwner)
        {
            // Guards.
            if (oneEndOwner == null || otherEndOwner == null)
            {
                // A null owner makes the association owner null instead of a default.
                return null;
            }

            // Same work group.
            if (oneEndOwner == otherEndOwner)
            {
                // Instances are singletons created once, so reference equality compares working
                // groups.
                return oneEndOwner;
            }

            // Strict CIM derivates.
            if (WG14.involvedIn(oneEndOwner, otherEndOwner) && WG13.involvedIn(oneEndOwner, otherEndOwner))
            {
                return WG14;
            }
            if (WG16.involvedIn(oneEndOwner, otherEndOwner) && (WG13.involvedIn(oneEndOwner, otherEndOwner) || WG14.involvedIn(oneEndOwner, otherEndOwner)))
            {
                return WG16;
            }
            if (OTHER_CIM.involvedIn(oneEndOwner, otherEndOwner) && (WG13.involvedIn(oneEndOwner, otherEndOwner) || WG14.involvedIn(oneEndOwner, otherEndOwner) || WG16.involvedIn(oneEndOwner, otherEndOwner)))
            {
                return OTHER_CIM;
            }

            // Strict IEC61850 derivates.
            if (WG17.involvedIn(oneEndOwner, otherEndOwner) && WG10.involvedIn(oneEndOwner, otherEndOwner))
            {
                return WG17;
            }
            if (WG18.involvedIn(oneEndOwner, otherEndOwner) && WG10.involvedIn(oneEndOwner, otherEndOwner))
            {
                return WG18;
            }
            if (JWG25.involvedIn(oneEndOwner, otherEndOwner) && WG10.involvedIn(oneEndOwner, otherEndOwner))
            {
                return JWG25;
            }
            if (WG19.involvedIn(oneEndOwner, otherEndOwner) && (WG13.involvedIn(oneEndOwner, otherEndOwner) || WG14.involvedIn(oneEndOwner, otherEndOwner) || WG10.involvedIn(oneEndOwner, otherEndOwner) || WG17.involvedIn(oneEndOwner, otherEndOwner) || WG18.involvedIn(oneEndOwner, otherEndOwner) || JWG25.involvedIn(oneEndOwner, otherEndOwner)))
            {
                return WG19;
            }

            // Default to OTHER_IEC61850.
            return OTHER_IEC61850;            
        }


        public bool involvedIn(OwningWg oneEnd, OwningWg otherEnd)
        {
            // True when this working group is at either end of the association.
            return this == oneEnd || this == otherEnd;
        }
    }
}
