using System;
using System.Collections.Generic;

namespace CimToolsUtilities.SQLLoader
{
    /// <summary>
    /// In-memory package node. It links to its parent through ContainingPackage and holds its child
    /// diagrams, elements and packages.
    /// </summary>
    public class MemPackage : MemObject
    {
        public String  PackageGUID { get; set; }
        public Int64 PackageID { get; set; }
        public Int64 ParentID { get; set; }
        public Int64 TreePos { get; set; }
        
        public MemPackage ContainingPackage { get; set; }
        public List<MemDiagram> Diagrams = new List<MemDiagram>();
        public List<MemElement> Elements = new List<MemElement>();
        public List<MemPackage> Packages = new List<MemPackage>();

        public MemElement Element { get; set; }

        /// <summary>
        /// Returns an empty string rather than null when no element is attached to the package.
        /// </summary>
        public string Alias()
        {
            if (Element == null)
                return "";
                return Element.Alias;
        }

        /// <summary>
        /// A package whose ParentID is 0 has no parent and is treated as a model root.
        /// </summary>
        public Boolean IsModel ()
        {
            return this.ParentID == 0;
        }

        /// <summary>
        /// Searches child packages depth-first, at any depth. The package itself is never matched,
        /// only its descendants.
        /// </summary>
        public Boolean IsUnderPackageContained(Int64 targetPackageID)
        {
            Boolean ret = false;

            foreach (MemPackage pkg in Packages)
            {
                if (pkg.PackageID == targetPackageID)
                    return true;

                // Returns on the first hit, so the remaining siblings are not searched.
                ret = pkg.IsUnderPackageContained(targetPackageID);
                if (ret)
                    return true;
            }
            return ret;
        }

        /// <summary>
        /// Requires target.ContainingPackage to be set. True when the target sits directly in this
        /// package or anywhere below it.
        /// </summary>
        public Boolean IsInOrUnderPackageContained(MemElement target)
        {
            // this pkg is in/under a pkg contained in newpkg
            MemPackage targetPkg = target.ContainingPackage;
            // if it is in the same pkg as the new pkg then true
            if (targetPkg.PackageID == this.PackageID) return true;
            // if this pkg is under a pkg of the target, then true
            return IsUnderPackageContained(targetPkg.PackageID);
        }


    }
}
