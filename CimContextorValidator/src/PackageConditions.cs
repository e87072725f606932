/*
 * Holds the package-level rules. Each public check returns true when the package passes. On
 * failure it stores a message, plus a ResultCode with its PK code and HIGH severity, in the two
 * public properties and returns false. Natures, kinds, allowed stereotypes and configuration come
 * from the ModelValidator; packages, elements and connectors come from the MemoryRepository.
 * Nothing resets resultCode or message on success, so a caller must read them right after a
 * failing call.
 */
using CimContextor.Validator.Common;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Error;
using CimToolsUtilities.Log;
using CimToolsUtilities.SQLLoader;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CimContextor.Validator {
    public class PackageConditions {
        private MemoryRepository memRepo;
        private ModelValidator modelValidator;

        public ResultCode resultCode { get; set; }
        public string message { get; set; }

        private Logger _logger = Logger.GetLogger();

        public PackageConditions(MemoryRepository memRepo, ModelValidator modelValidator) {
            this.memRepo = memRepo;
            this.modelValidator = modelValidator;
        }

        /// <summary>
        /// Both package natures allow only the namespace URI and prefix tags. IEC61850_TAGS and
        /// CIM_TAGS refer to this same list object, so adding a tag to one adds it to all three.
        /// </summary>
        private static List<string> ANY_TAGS = new string[]{
                UML.TVN_nsuri, UML.TVN_nsprefix
            }.ToList<string>();
        private static List<string> IEC61850_TAGS = ANY_TAGS;
        private static List<string> CIM_TAGS = ANY_TAGS;

        /// <summary>
        /// Writes each package's parent ID and name to the debug log.
        /// </summary>
        private void LogParentIDs() {
            foreach (MemPackage pkg in memRepo.GetPackages().Values) {
                _logger.Debug(pkg.ParentID.ToString() + " - " + pkg.Name);
            }
        }

        /// <summary>
        /// Model packages and packages without an element always pass. Otherwise every connector in
        /// the repository is scanned. The first one whose client and supplier are both the
        /// package's own element, and whose Type is exactly "Dependency", fails the check.
        /// </summary>
        public bool PackageWithNoSelfDependency(MemPackage pkg) {
            if (pkg.IsModel() == false && pkg.Element != null) {
                foreach (MemConnector conn in memRepo.GetMemConnectors()) {
                    if (conn.ClientID == pkg.Element.ElementID && conn.SupplierID == pkg.Element.ElementID) {
                        _logger.Debug("Connector type = " + conn.Type);
                        if (conn.Type.Equals("Dependency")) {
                            message = "Package " + pkg.Name + " has self-dependency.";
                            resultCode = new ResultCode("PK001", message, Severity.HIGH);
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        
        public bool PackageWithAllowedStereotypes(MemPackage pkg) {
            // The nature lookup runs before the model test, so every package passed in needs an
            // entry in the nature map.
            Nature pkgNature = modelValidator.GetPackageNatureDic()[pkg.PackageID];
            System.Collections.Generic.List<string> allowedStereotypes = modelValidator.GetAllowedPackageStereotypes(pkgNature);
            MemElement pkgElem = pkg.Element;
            if (pkg.IsModel() == false && pkgElem != null) {
                // Entries are split on commas but not trimmed before the Contains test, so "a, b"
                // yields " b" with a leading space. Blank entries are ignored: an empty
                // StereotypeEx splits into one empty string, which the Trim test skips, so the
                // package passes.
                string[] includeStereotypes = pkgElem.StereotypeEx.Split(',');
                
                if (includeStereotypes == null || includeStereotypes.Length == 0) return true;
                foreach (string mstereo in includeStereotypes) {
                    // The first stereotype that is not in the allowed list for the package's
                    // nature fails the check; later ones are not reported.
                    if (!allowedStereotypes.Contains(mstereo) && mstereo != null && mstereo.Trim().Length > 0) {
                        message = "Package " + pkg.Name + " has invalid stereotypes: '" + mstereo + "'.";
                        resultCode = new ResultCode("PK002", message, Severity.HIGH);
                        return false;
                    }
                }
            }
            return true;
        }

        public bool TopLevelPackageWithVersionClass(MemPackage pkg) {
            // Only packages whose kind is TOP are checked; every other kind passes.
            if (modelValidator.GetPackageKindDic()[pkg.PackageID] == PackageKind.TOP) {
                _logger.Debug("Is top level package: " + pkg.PackageID.ToString() + " name = " + pkg.Name);
                foreach (MemElement elem in pkg.Elements) {
                    _logger.Debug("top level package version class check - elem: " + elem.Name);
                    // Passes as soon as one non-package element counts as a version class for the
                    // ModelValidator. If none does, including when Elements is empty, PK003 is
                    // set.
                    if (!elem.Type.Equals("Package") && modelValidator.IsVersionClass(elem)) {
                        return true;
                    }
                }
                message = "Package " + pkg.Name + " is a top level package without version class.";
                resultCode = new ResultCode("PK003", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        public bool IEC61850Package73WithAliasTitle(MemPackage pkg) {
            bool is73 = false;
            Nature pkgNature = modelValidator.GetPackageNatureDic()[pkg.PackageID];
            _logger.Debug("Package " + pkg.Name + "'s nature = " + pkgNature);
            // Only IEC61850 packages can be flagged. For any other nature, is73 stays false and
            // the check passes.
            if (pkgNature == Nature.IEC61850) {
                string csPackages73 = modelValidator.GetConfig().Get(ValidatorConfig.IEC61850_73_PACKAGES);
                List<string> packages73 = ValidatorConfig.GetCommaSeparatedValues(csPackages73);
                //also get the 74 packages, becausesome packages muste have titles whther they are 73 or 74
                string csPackages74 = modelValidator.GetConfig().Get(ValidatorConfig.IEC61850_74_PACKAGES);
                // Packages named in the 74 list are added so that they also require the alias
                // title.
                packages73.AddRange(ValidatorConfig.GetCommaSeparatedValues(csPackages74));

                // The loop does not stop at the first match; is73 ends up true when
                // IsInOrUnderPackage matches any of the listed names.
                foreach (string parentName in packages73) {
                    _logger.Debug("parentName: " + parentName);
                    if (modelValidator.IsInOrUnderPackage(pkg, parentName)) {
                        _logger.Debug("package " + pkg.Name + " is Iec61850_73.");
                        is73 = true;
                    }
                }
            }
            // Informative packages are exempt; for any other flagged package, a null or empty
            // alias fails.
            if (is73 && !modelValidator.IsInformative(pkg) && (pkg.Alias() == null || pkg.Alias().Length <= 0)) {
                message = "Package " + pkg.Name + " should have alias as title.";
                resultCode = new ResultCode("PK004", message, Severity.HIGH);
                return false;
            }

            return true;
        }


        public bool PackageWithAllowedTags(MemPackage pkg) {
            string resultCodeCode = "PK005";
            Nature pkgNature = modelValidator.GetPackageNatureDic()[pkg.PackageID];
            MemElement elem = pkg.Element;
            // A package without an element is logged as a warning and passes.
            if (elem == null) {
                _logger.Warn("No package element for package '" + pkg.Name + "' found!");
                return true;
            }
            // CIM and IEC61850 packages are checked against the same tag list, and packages of any
            // other nature pass. The first tag name not in the list fails the check, and the
            // message does not name it.
            if (pkgNature == Nature.CIM) {
                foreach (MemTaggedValue tagged in elem.TaggedValues) {
                    if (!CIM_TAGS.Contains(tagged.Name)) {
                        message = "CIM Package " + pkg.Name + " has invalid tag names.";
                        resultCode = new ResultCode(resultCodeCode, message, Severity.HIGH);
                        return false;
                    }
                }
            } else if (pkgNature == Nature.IEC61850) {
                foreach (MemTaggedValue tagged in elem.TaggedValues) {
                    if (!IEC61850_TAGS.Contains(tagged.Name)) {
                        message = "IEC61850 Package " + pkg.Name + " has invalid tag names.";
                        resultCode = new ResultCode(resultCodeCode, message, Severity.HIGH);
                        return false;
                    }
                }
            }
            return true;
        }

        public bool PackageWithValidCharactersInName(MemPackage pkg) {
            Match match;
            // CIM packages use STRICT_REGEX; packages of every other nature use
            // STRICT_UNDERSCORE_DASH_REGEX.
            if (modelValidator.GetPackageNatureDic()[pkg.PackageID] == Nature.CIM) {
                match = ModelValidator.STRICT_REGEX.Match(pkg.Name);
            } else {
                match = ModelValidator.STRICT_UNDERSCORE_DASH_REGEX.Match(pkg.Name);
            }
            bool ok = match.Success;
            if (!ok) {
                message = "Package " + pkg.Name + " has invalid characters in its name.";
                resultCode = new ResultCode("PK006", message, Severity.HIGH);
            }
            return ok;
        }

        /// <summary>
        /// Checks every package in the repository, not only those in scope. Names are compared
        /// case-sensitively, and each repeat is listed once more. For example, names A, B, A, A
        /// give the duplicates A, A and the message text "A, A".
        /// </summary>
        public bool PackageNamesAreUnique() {
            List<string> names = new List<string>();
            List<string> duplicates = new List<string>();
            List<MemPackage> packList = new List<MemPackage>(memRepo.GetPackages().Values);
            foreach (MemPackage pack in packList) {
                if (!names.Contains(pack.Name)) names.Add(pack.Name);
                else duplicates.Add(pack.Name);
            }
            if (duplicates.Count > 0) {
                string dups = "";
                foreach (string dup in duplicates) {
                    // Prefixes ", " from the second name on, so the list has no leading separator.
                    dups += dups.Length > 0 ? ", " + dup : dup;
                }
                message = "The following packages are not unique: " + dups;
                resultCode = new ResultCode("PK007", message, Severity.HIGH);
                return false;
            }

            return true;
        }


    }
}
