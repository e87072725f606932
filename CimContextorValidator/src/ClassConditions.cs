/*
 * Each public method tests one numbered rule, CL001 to CL039, against a single MemElement and
 * returns true when the element passes or the rule does not apply. On failure a method writes a
 * text into message and a ResultCode carrying the rule number and a severity into resultCode, then
 * returns false. Passing checks leave both properties untouched, so they keep the last failure
 * until another check overwrites them and must be read right after a false result. Model facts
 * come from the two objects given to the constructor: the MemoryRepository for connectors,
 * elements and parents, and the ModelValidator for nature, owner and kind lookups and element
 * classifications. Many rules return early unless the element is a plain Class or sits in a
 * package whose nature is CIM or IEC61850.
 */
using CimContextor.Validator.Common;
using CimContextor.Validator.Error;
using CimContextor.Validator.Utilities;
using CimToolsUtilities.Log;
using CimToolsUtilities.SQLLoader;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CimContextor.Validator
{
    /// <summary>
    /// Domain-specific conditions for the UML class elements.
    /// </summary>
    public class ClassConditions
    {
        /// <summary>
        /// Used only for Debug traces; each check logs its rule number on entry, and a few log
        /// extra detail.
        /// </summary>
        private Logger _logger = new Logger();

        /// <summary>
        /// Queried directly by CL002, CL008, CL013, CL017 and CL039 for connectors, all elements
        /// and parent elements.
        /// </summary>
        private MemoryRepository memRepo;

        /// <summary>
        /// Supplies the per-package nature and owner dictionaries, the per-element CIM kind
        /// dictionary, and classification tests such as IsEnumeratedType, IsElemPrimitive and
        /// Is74LN that most checks branch on.
        /// </summary>
        private ModelValidator modelValidator;

        /// <summary>
        /// Set only by a failing check, with that rule's code, message and severity; a passing
        /// check does not reset it.
        /// </summary>
        public ResultCode resultCode { get; set; }

        /// <summary>
        /// Text of the last failure; the same string is also placed inside resultCode.
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// Exact, case-sensitive type string that several checks compare against; CL014 to CL016
        /// and CL020 compare with UmlTypes.ELEM_CLASS instead.
        /// </summary>
        public const string TYPE_CLASS = "Class";

        /// <summary>
        /// Keeps the repository and validator for the checks to query on each call.
        /// </summary>
        public ClassConditions(MemoryRepository memRepo, 
                               ModelValidator modelValidator)
        {
            this.memRepo = memRepo;
            this.modelValidator = modelValidator;
        }

        /// <summary>
        /// CL001. Elements of type "Class", elements for which IsInterface is true, and
        /// enumerations in any letter case pass at once. Other types pass when listed in
        /// ModelValidator.SKIPPED and their package nature is not CIM, or when listed in
        /// SKIPPED_ANYCASE whatever the nature; everything else fails with HIGH severity. So in a
        /// CIM package a type found in SKIPPED but not in SKIPPED_ANYCASE fails, while the same
        /// type in a non-CIM package passes.
        /// </summary>
        public bool CimClassesWithExpectedElementsOnly(MemElement elem)
        {
            _logger.Debug("Run CL001.");
            // Skip for execution - not applicable to CIM Classes.
            if (elem.Type.Equals(TYPE_CLASS) ||
                elem.IsInterface() ||
                elem.Type.ToLower().Equals("enumeration"))
            {
                return true;
            }
            _logger.Debug("element type = " + elem.Type);

            MemPackage pkg = elem.ContainingPackage;
            // Because of the short-circuit, the package nature dictionary is consulted only for
            // types found in SKIPPED.
            if (ModelValidator.SKIPPED.Contains(elem.Type)  &&
                modelValidator.GetPackageNatureDic()[pkg.PackageID] != Nature.CIM)
            {
                return true;
            }
            // condition for enumeration with lower case e by IEC61850 lang
            if (ModelValidator.SKIPPED_ANYCASE.Contains(elem.Type))
            {
                return true;
            }

            // Reached only when none of the three pass conditions held; the message carries the
            // raw type string.
            message = "Unexpected element '" + Util.GetQualifiedName(elem) +
                    "' with type '" + elem.Type + "'";
            resultCode = new ResultCode("CL001", message, Severity.HIGH);

            return false;
        }

        /// <summary>
        /// CL002. Every connector attached to the element must have a type listed in
        /// ModelValidator.SKIPPED_CONNECTORS. The first one that is not ends the scan with a
        /// failure naming that connector type, and an element without connectors passes.
        /// </summary>
        public bool ExpectedConnectorsOnly(MemElement elem)
        {
            _logger.Debug("Run CL002.");
            List<MemConnector> connectors = memRepo.GetConnectorsOfElement(elem.ElementID);
            foreach (MemConnector conn in connectors)
            {
                if (!ModelValidator.SKIPPED_CONNECTORS.Contains(conn.Type))
                {
                    message = "Invalid connector type '" + conn.Type + "' of element '" +
                       Util.GetQualifiedName(elem) + "'.";
                    resultCode = new ResultCode("CL002", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL003. Applies to enumerated types other than abbreviation enumerations, and fails on
        /// zero attributes (literals). An empty enumeration that is not an abbreviation or
        /// condition enumeration therefore also fails CL005 and CL006.
        /// </summary>
        public bool EnumClassesWithLiterals(MemElement elem)
        {
            _logger.Debug("Run CL003.");
            if (modelValidator.IsEnumeratedType(elem) &&
                !modelValidator.IsElemAbbreviationEnumeration(elem))
            {
                if (elem.Attributes.Count <= 0)
                {
                    message = "Enumeration '" + Util.GetQualifiedName(elem) + "' has no literals.";
                    resultCode = new ResultCode("CL003", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL004. Looks up the element's CimKind by element ID; only a COMP class is tested, and it
        /// fails when it has no attributes.
        /// </summary>
        public bool CimCompoundClassHasAttributes(MemElement elem)
        {
            _logger.Debug("Run CL004.");
            CimKind elemKind = modelValidator.GetElementCimKindDic()[elem.ElementID];
            if (elemKind == CimKind.COMP)
            {
                if (elem.Attributes.Count <= 0)
                {
                    message = "CIM compound class '" + Util.GetQualifiedName(elem) + "' has no attributes.";
                    resultCode = new ResultCode("CL004", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL005: an enumeration with fewer than 2 literals fails.
        /// </summary>
        public bool EnumClassWithMoreThanOneLiteral(MemElement elem)
        {
            // Abbreviation and condition enumerations are excluded. A qualifying enumeration with
            // one literal fails this MEDIUM check and the LOW CL006. With two literals it passes
            // here but still fails CL006, and with three or more it passes both.
            _logger.Debug("Run CL005.");

            if (modelValidator.IsEnumeratedType(elem) &&
                !modelValidator.IsElemAbbreviationEnumeration(elem) &&
                !modelValidator.IsElemConditionEnumeration(elem)
               )
            {
                if (elem.Attributes.Count < 2)
                {
                    message = "Enumeration class '" + Util.GetQualifiedName(elem) +
                                         "' has less than 2 literals.";
                    
                    resultCode = new ResultCode("CL005", message, Severity.MEDIUM);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL006: fails when there are fewer than 3 literals. Condition enumerations are not
        /// excluded here, unlike CL005 and CL007.
        /// </summary>
        public bool EnumClassWithMoreThanTwoLiterals(MemElement elem)
        {
            // Only abbreviation enumerations are skipped, so a condition enumeration with two
            // literals passes CL005 but fails here with LOW severity.
            _logger.Debug("Run CL006.");
            if (modelValidator.IsEnumeratedType(elem) &&
                !modelValidator.IsElemAbbreviationEnumeration(elem))
            {
                if (elem.Attributes.Count < 3)
                {
                    message = "Enumeration class '" + Util.GetQualifiedName(elem) +
                                         "' has less than 3 literals.";
                    resultCode = new ResultCode("CL006", message, Severity.LOW);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL007. For enumerations that are neither abbreviation nor condition enumerations, the
        /// name is lower-cased for the two substring tests but compared case-sensitively for the
        /// suffix. "PhaseKind" passes. "PhaseTypeKind" fails on "type" and "EnumerationKind" fails
        /// on "enum". "Phasekind" and "Phase" fail on the suffix.
        /// </summary>
        public bool EnumClassWithValidName(MemElement elem)
        {
            _logger.Debug("Run CL007.");
            // These locals feed both the test and the failure message, so changing one keeps the
            // text in step with the rule.
            string NAME_ERR_TYPE = "type";
            string NAME_ERR_ENUM = "enum";
            string NAME_CORRECT_END = "Kind";

            if (modelValidator.IsEnumeratedType(elem) &&
                !modelValidator.IsElemAbbreviationEnumeration(elem) &&
                !modelValidator.IsElemConditionEnumeration(elem)
                )
            {
                string name = elem.Name;
                if (name.ToLower().Contains(NAME_ERR_TYPE) ||
                    name.ToLower().Contains(NAME_ERR_ENUM) ||
                    !name.EndsWith(NAME_CORRECT_END))
                {

                    message = "Enumeration class " + Util.GetQualifiedName(elem) +
                        " with bad name: Name should not contain '" +
                        NAME_ERR_TYPE + "' and/or '" + NAME_ERR_ENUM + 
                        "', but should end with '" + NAME_CORRECT_END + "'.";
                    resultCode = new ResultCode("CL007", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL008. Scans every connector in the repository, not just the element's own, for a
        /// Generalization whose client and supplier are both this element. Each call therefore
        /// costs time in proportion to the total connector count.
        /// </summary>
        public bool ClassWithoutSelfInheritance(MemElement elem)
        {
            _logger.Debug("Run CL008.");
            List<MemConnector> connectors = memRepo.GetMemConnectors();
            foreach (MemConnector conn in connectors)
            {
                if (conn.Type.Equals("Generalization") &&
                    conn.ClientID == elem.ElementID && conn.SupplierID == elem.ElementID)
                {

                    message = "Element '" + Util.GetQualifiedName(elem) + "' has self-inheritance.";
                    resultCode = new ResultCode("CL008", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL009. A class the validator reports as primitive must carry no attributes; a single
        /// attribute is enough to fail.
        /// </summary>
        public bool CimPrimitiveClassWithoutAttributes(MemElement elem)
        {
            _logger.Debug("Run CL009.");
            if (modelValidator.IsElemPrimitive(elem))
            {
                if (elem.Attributes.Count > 0)
                {
                    message = "Element '" + Util.GetQualifiedName(elem) + "' is a primitive class and has attributes.";
                    resultCode = new ResultCode("CL009", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL010. Non-CIM elements pass, and so do non-primitive CIM elements. A CIM primitive
        /// passes only when the owner recorded for its containing package is OwningWg.WG13. The
        /// nature here comes from GetElementNature, not from the package nature dictionary used by
        /// most other checks.
        /// </summary>
        public bool CimPrimitiveClassWithValidOwner(MemElement elem)
        {
            _logger.Debug("Run CL010.");
            Nature nature = modelValidator.GetElementNature(elem);
            if (nature != Nature.CIM)
            {
                return true;
            }
            else if (modelValidator.IsElemPrimitive(elem))
            {
                if (modelValidator.GetPackageOwnerDic()[elem.ContainingPackage.PackageID] != OwningWg.WG13)
                {
                    message = "CIM element '" + Util.GetQualifiedName(elem) + "' is a primitive class with invliad owner.";
                    resultCode = new ResultCode("CL010", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL011. Puts the element's own and inherited attributes into one list and lets
        /// ModelValidator.CollectDuplicateNames group the names that occur more than once; any
        /// group at all fails.
        /// </summary>
        public bool ClassWithoutDuplicateInheritedAttributeNames(MemElement elem)
        {
            _logger.Debug("Run CL011.");
            List<MemAttribute> attrs = elem.GetInheretedAndOwnAttributes();
            Dictionary<string, List<MemAttribute>> attrNameDuplicates = ModelValidator.CollectDuplicateNames(attrs);
            if (attrNameDuplicates.Count <= 0)
            {
                return true;
            }
            else
            {
                // Joins the duplicate names with commas and no spaces, in the dictionary's
                // enumeration order; keys "a" then "b" give "a,b".
                string badNames = "";
                foreach (string name in attrNameDuplicates.Keys)
                {
                    if (badNames.Length <= 0)
                        badNames += name;
                    else
                        badNames += "," + name;
                }
                message = "Element '" + Util.GetQualifiedName(elem) + "' has duplicate inherited attributes: " + badNames;
                resultCode = new ResultCode("CL011", message, Severity.HIGH);
                return false;
            }
        }

        /// <summary>
        /// CL012. Gathers the opposite-side connector ends of the element and of every class from
        /// GetAllSuperClasses into one list. Role names are therefore compared across the whole
        /// inheritance chain rather than class by class. The names are joined as in CL011.
        /// </summary>
        public bool ClassWithoutDuplicateOwnOrInheritedAssociationEndNames(MemElement elem)
        {
            _logger.Debug("Run CL012.");
            List<MemConnectorEnd> otherSideEnds = elem.GetOtherSideConnectionEnds();
            List<MemElement> superClasses = elem.GetAllSuperClasses();
            foreach (MemElement superClass in superClasses)
            {
                // Appends to the list returned for the element itself, so the combined list holds
                // the element's ends first and then each superclass's ends in the order returned.
                otherSideEnds.AddRange(superClass.GetOtherSideConnectionEnds());
            }
            Dictionary<string, List<MemConnectorEnd>> assocEndRoleNameDuplicates = ModelValidator.CollectDuplicateNames(otherSideEnds);
            if (assocEndRoleNameDuplicates.Count <= 0)
            {
                return true;
            }
            else
            {
                string badNames = "";
                foreach (string name in assocEndRoleNameDuplicates.Keys)
                {
                    if (badNames.Length <= 0)
                        badNames += name;
                    else
                        badNames += "," + name;
                }
                message = "Element '" + Util.GetQualifiedName(elem) + "' has duplicate inherited association end role names: " + badNames;
                resultCode = new ResultCode("CL012", message, Severity.HIGH);
                return false;
            }
        }

        /// <summary>
        /// CL013. Same whole-repository scan as CL008, but looking for a Dependency connector whose
        /// client and supplier are both this element.
        /// </summary>
        public bool ClassWithoutSelfDependency(MemElement elem)
        {
            _logger.Debug("Run CL013.");
            List<MemConnector> connectors = memRepo.GetMemConnectors();
            foreach (MemConnector conn in connectors)
            {
                if (conn.Type.Equals("Dependency") &&
                    conn.ClientID == elem.ElementID && conn.SupplierID == elem.ElementID)
                {

                    message = "Elemet '" + Util.GetQualifiedName(elem) + "' has self-dependency.";
                    resultCode = new ResultCode("CL013", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL014. Only elements whose type equals UmlTypes.ELEM_CLASS are tested, and any such
        /// class with IsLeaf set fails.
        /// </summary>
        public bool ClassWithLeafPropNotSet(MemElement elem)
        {
            _logger.Debug("Run CL014.");
            if (elem.Type.Equals(UmlTypes.ELEM_CLASS) &&
                elem.IsLeaf == true
                )
            {
                message = "Class " + Util.GetQualifiedName(elem) + "  has 'IsLeaf' set!";
                resultCode = new ResultCode("CL014", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// CL015. Same pattern as CL014, applied to IsRoot.
        /// </summary>
        public bool ClassesWithRootPropNotSet(MemElement elem)
        {
            _logger.Debug("Run CL015.");
            if (elem.Type.Equals(UmlTypes.ELEM_CLASS) &&
                elem.IsRoot == true)
            {
                message = "Class " + Util.GetQualifiedName(elem) + "  has 'IsRoot' set!";
                resultCode = new ResultCode("CL015", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// CL016. A class passes when its persistence is null, empty or only whitespace. Any other
        /// value fails and is quoted in the message untrimmed.
        /// </summary>
        public bool ClassWithPersistentPropNotSet(MemElement elem)
        {
            _logger.Debug("Run CL016.");
            if (elem.Type.Equals(UmlTypes.ELEM_CLASS))
            {
                string persistentKind = elem.Persistence;
                if (persistentKind != null && persistentKind.Trim().Length > 0)
                {
                    message = "Class " + Util.GetQualifiedName(elem) + " has persistence '" + persistentKind + "'. Must be empty!";
                    resultCode = new ResultCode("CL016", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL017. Counts the parents the repository returns for the element ID: zero or one passes,
        /// two or more fail. This check uses memRepo.GetParentElements, whereas CL018 and CL024 use
        /// elem.GetSuperClasses.
        /// </summary>
        public bool ClassWithNoMultipleSuperclasses(MemElement elem)
        {
            _logger.Debug("Run CL017.");
            List<MemElement> superClasses = memRepo.GetParentElements(elem.ElementID);
            if (superClasses.Count > 1)
            {
                message = "Element " + Util.GetQualifiedName(elem) + " has more than one super class!";
                resultCode = new ResultCode("CL017", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// CL018: each superclass's package owner must be among the owners allowed for this
        /// element's owner. Any one disallowed superclass fails the check.
        /// </summary>
        public bool ClassWithSuperclassFromAllowedOwnerOnly(MemElement elem)
        {
            // The owner of the element's own package decides which owners its superclasses may
            // have. For example, if that owner's allowed set holds only WG13, a superclass in a
            // package with any other owner fails the check. All superclasses are examined before
            // the result is decided, but the message does not name the offending ones.
            _logger.Debug("Run CL018.");
            OwningWg elemPkgOwner = modelValidator.GetPackageOwnerDic()[elem.ContainingPackage.PackageID];
            HashSet<OwningWg> allowedOtherEndOwners = elemPkgOwner.GetAllowedOtherEndOwners();
            List<MemElement> invalidSuperClasses = new List<MemElement>();
            foreach (MemElement superClass in elem.GetSuperClasses())
            {
                OwningWg superClassOwner = modelValidator.GetPackageOwnerDic()[superClass.ContainingPackage.PackageID];
                if (!allowedOtherEndOwners.Contains(superClassOwner))
                {
                    invalidSuperClasses.Add(superClass);
                }
            }
            if (invalidSuperClasses.Count > 0)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' has super class from unallowed invalid owner.";
                resultCode = new ResultCode("CL018", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// CL019. Fails when the element's type string is exactly "Association"; message and result
        /// code are set only in that case.
        /// </summary>
        public bool ClassIsNotAssociationClass(MemElement elem)
        {
            _logger.Debug("Run CL019.");
            bool isAssocClass = elem.Type.Equals("Association");
            if (isAssocClass)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' is association class.";
                resultCode = new ResultCode("CL019", message, Severity.HIGH);
            }
            return !isAssocClass;
        }

        /// <summary>
        /// CL020: only a class with a non-blank stereotype is checked. The stereotype must appear
        /// in the built-in set of the element's nature.
        /// </summary>
        public bool ClassWithAllowedStereotypeOnly(MemElement elem)
        {
            // The built-in stereotype sets are fetched on every call, before the type test, even
            // when the element is then skipped. The blank test trims the stereotype, but the
            // membership test uses it untrimmed.
            _logger.Debug("Run CL020.");
            NorberelDictionary<Nature, HashSet<string>> natureBuiltInStereos = UmlStereotype.GetClassBuiltIns();
            if (elem.Type.Equals(UmlTypes.ELEM_CLASS) &&
                elem.Stereotype != null && elem.Stereotype.Trim().Length > 0)
            {
                // Picks the set for the element's nature and logs its entries before the
                // comparison, so the debug output shows what the stereotype was tested against.
                HashSet<string> builtInStereos = natureBuiltInStereos[modelValidator.GetElementNature(elem)];
                LogAllowedStereotypes(builtInStereos);
                if (!builtInStereos.Contains(elem.Stereotype))
                {
                    message = "Class " + Util.GetQualifiedName(elem) + " has ìnvalid stereotype '" + elem.Stereotype + "'!";
                    resultCode = new ResultCode("CL020", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes a header line and then one debug line per allowed stereotype; an empty set
        /// produces only the header.
        /// </summary>
        private void LogAllowedStereotypes(HashSet<string> allowedStereos)
        {
            _logger.Debug("Allowed stereotypes: ");
            foreach (string allowedStereo in allowedStereos)
            {
                _logger.Debug(allowedStereo);
            }

        }

        /// <summary>
        /// CL021. Non-CIM packages pass. In a CIM package, StereotypeEx is split at commas, and the
        /// check fails when any piece equals UmlStereotype.OLD_DATATYPE exactly; the pieces are not
        /// trimmed before the comparison. Severity is LOW.
        /// </summary>
        public bool CimClassWithNoOldDatatypeStereotype(MemElement elem)
        {
            _logger.Debug("Run CL021.");
            bool isValid = (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.CIM ||
                         !elem.StereotypeEx.Split(',').Contains(UmlStereotype.OLD_DATATYPE));
            if (!isValid)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' has invalid old stereotype " + UmlStereotype.OLD_DATATYPE;
                resultCode = new ResultCode("CL021", message, Severity.LOW);
            }
            return isValid;
        }

        /// <summary>
        /// CL022. Applies to CIM elements that are used as an attribute type. Connectors on the
        /// client side and on the supplier side are both counted when
        /// ConnectorConditions.IsAssocKind accepts them, so a single association on either side
        /// fails.
        /// </summary>
        public bool CimClassUsedForAttributesAndHasNoAssociations(MemElement elem)
        {
            _logger.Debug("Run CL022.");
            Nature elemNature = modelValidator.GetElementNature(elem);
            if (!(elemNature == Nature.CIM)) return true;
            
            if (elem.IsUsedAsAttribute)
            {
                int associationCount = 0;
                foreach (MemConnector conn in elem.ClientOfConnectors)
                {
                    if (ConnectorConditions.IsAssocKind(conn))
                    {
                        associationCount++;
                    }
                }
                foreach (MemConnector conn in elem.SupplierOfConnectors)
                {
                    if (ConnectorConditions.IsAssocKind(conn))
                    {
                        associationCount++;
                    }
                }
                if (associationCount > 0)
                {
                    message = "Element '" + Util.GetQualifiedName(elem) + "' is used for attributes but has associations.";
                    resultCode = new ResultCode("CL022", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL023. In a CIM package, a class used as an attribute type fails as soon as
        /// GetSubClasses returns any subclass.
        /// </summary>
        public bool CimClassUsedForAttributesAndHasNoSubclasses(MemElement elem)
        {
            _logger.Debug("Run CL023.");
            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.CIM) return true;
            
            if (elem.IsUsedAsAttribute)
            {
                if (elem.GetSubClasses().Count > 0)
                {
                    message = "Element '" + Util.GetQualifiedName(elem) + "' is used for attributes but has subclasses.";
                    resultCode = new ResultCode("CL023", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL024: a CIM class used as an attribute type has no superclasses.
        /// </summary>
        public bool CimClassUsedForAttributesAndHasNoSuperclasses(MemElement elem)
        {
            // Non-CIM packages pass. In a CIM package both conditions must hold to fail, so a
            // class with superclasses that is not used as an attribute passes.
            _logger.Debug("Run CL024.");
            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.CIM) return true;

            bool isValid = !(elem.IsUsedAsAttribute && elem.GetSuperClasses().Count > 0);
            if (!isValid)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' is used for attributes but as superclasses.";
                resultCode = new ResultCode("CL024", message, Severity.HIGH);
            }
            return isValid;

        }

        /// <summary>
        /// CL025. An element in a CIM package fails when IsAbstract reports true; non-CIM elements
        /// pass regardless.
        /// </summary>
        public bool CimClassIsNotAbstract(MemElement elem)
        {
            _logger.Debug("Run CL025.");
            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.CIM) return true;

            bool isValid = !elem.IsAbstract();
            if (!isValid)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' is against the rules abstract.";
                resultCode = new ResultCode("CL025", message, Severity.HIGH);
            }
            return isValid;
        }

        /// <summary>
        /// CL026. In a CIM package an element passes only when its operation list is empty.
        /// </summary>
        public bool CimClassesHasNoOperations(MemElement elem)
        {
            _logger.Debug("Run CL026.");
            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.CIM) return true;

            bool isValid = elem.Operations.Count <= 0;
            if (!isValid)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' has operations.";
                resultCode = new ResultCode("CL026", message, Severity.HIGH);
            }
            return isValid;

        }

        /// <summary>
        /// CL027. In a CIM package, fails when ModelValidator.CollectDependencyAfferentStructures
        /// returns anything for the element.
        /// </summary>
        public bool CimClassesHasNoExplicitDependencies(MemElement elem)
        {
            _logger.Debug("Run CL027.");
            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.CIM) return true;

            bool isValid = modelValidator.CollectDependencyAfferentStructures(elem).Count <= 0;
            if (!isValid)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' has explicit dependencies.";
                resultCode = new ResultCode("CL027", message, Severity.HIGH);
            }
            return isValid;
        }

        /// <summary>
        /// CL028. Fails on the first attribute whose classifier ID equals the element's own ID and
        /// names that attribute. No nature or type filter applies.
        /// </summary>
        public bool ClassWithoutNestingThroughAttribute(MemElement elem)
        {
            _logger.Debug("Run CL028.");
            foreach (MemAttribute attr in elem.Attributes)
            {
                if (attr.ClassifierID == elem.ElementID)
                {
                    message = "Element '" + Util.GetQualifiedName(elem) + "' is used as own attribute (nested thru attribute). Attribute: " + attr.Name;
                    resultCode = new ResultCode("CL028", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL029. Tests only Class elements in CIM packages that are not used as attribute types
        /// and are not namespace or version classes. Such a class fails when it has no connectors
        /// on either side and no subclasses or superclasses; a single item of any of these is
        /// enough to pass.
        /// </summary>
        public bool CimClassUsedInRelationships(MemElement elem)
        {
            _logger.Debug("Run CL029.");
            if (!elem.Type.Equals(TYPE_CLASS)) return true;

            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] == Nature.CIM)
            {
                if (!elem.IsUsedAsAttribute && !modelValidator.IsNamespaceClass(elem) && !modelValidator.IsVersionClass(elem))
                {
                    bool isOrphanClass = elem.ClientOfConnectors.Count <= 0 &&
                    elem.SupplierOfConnectors.Count <= 0 &&
                    elem.GetSubClasses().Count <= 0 &&
                    elem.GetSuperClasses().Count <= 0;

                    if (isOrphanClass)
                    {
                        message = "Element '" + Util.GetQualifiedName(elem) + "' is never used in any relationship.";
                        resultCode = new ResultCode("CL029", message, Severity.HIGH);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// CL030. For Class elements, every tagged value name must occur in the list
        /// GetPredefinedElemTagNames returns for this element, compared with exact ordinal string
        /// equality. The first name that is not found fails the check.
        /// </summary>
        public bool ClassWithAllowedTagNames(MemElement elem)
        {
            _logger.Debug("Run CL030.");
            if (!elem.Type.Equals(TYPE_CLASS)) return true;

            List<string> allowedTagNames = modelValidator.GetPredefinedElemTagNames(elem);
            foreach (MemTaggedValue tag in elem.TaggedValues)
            {
                if (!allowedTagNames.Contains(tag.Name))
                {
                    message = "Element '" + Util.GetQualifiedName(elem) + "' used invalid tagged value: " + tag.Name;
                    resultCode = new ResultCode("CL030", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL031. For Class elements whose CimKind is DT, each entry of CIMDATATYPE_MIN_SPEC names
        /// an attribute and the UmlKind its type must have. Attributes outside the spec are not
        /// examined.
        /// </summary>
        public bool CimDatatypeClassWithValidAttributes(MemElement elem)
        {
            _logger.Debug("Run CL031.");
            if (!elem.Type.Equals(TYPE_CLASS)) return true;

            CimKind elemKind = modelValidator.GetElementCimKindDic()[elem.ElementID];
            if (elemKind != CimKind.DT) return true;

            Dictionary<string, UmlKind> allAttrNames = modelValidator.CollectAttributeNamesWithTypeKind(elem);
            Dictionary<string, UmlKind> badSpecAttrs = new Dictionary<string, UmlKind>();
            // Each spec entry ends in one of three ways: found with the expected kind, which
            // records nothing; missing, recorded with a null kind; or found with another kind,
            // recorded with that kind. For example, with a spec of value and unit, an element that
            // has value with the right kind but no unit records only unit, and the check fails.
            foreach (var item in modelValidator.CIMDATATYPE_MIN_SPEC)
            {
                string specAttrName = item.Key;
                UmlKind specAttrTypeKind = item.Value;
                UmlKind attrTypeKind = null;
                if (allAttrNames.ContainsKey(specAttrName))
                {
                    attrTypeKind = allAttrNames[specAttrName];
                }
                else
                {
                    _logger.Debug("CL031: specAttrName '" + specAttrName + "' not found in allAttrNames.");
                }
                if (attrTypeKind == null)
                {
                    badSpecAttrs.Add(specAttrName, null);
                }
                else if (!attrTypeKind.Equals(specAttrTypeKind))
                {
                    badSpecAttrs.Add(specAttrName, attrTypeKind);
                }
            }
            // Only the number of recorded entries decides the result; the message does not list
            // them.
            if (badSpecAttrs.Count > 0)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' is CIM datatype but has invalid attributes.";
                resultCode = new ResultCode("CL031", message, Severity.HIGH);
            }
            return badSpecAttrs.Count <= 0;
        }

        /// <summary>
        /// CL032. Class names in CIM packages are matched with STRICT_REGEX and all other class
        /// names with STRICT_UNDERSCORE_DASH_REGEX; the check passes when Match succeeds.
        /// </summary>
        public bool ClassWithValidCharactersInName(MemElement elem)
        {
            _logger.Debug("Run CL032.");

            if (!elem.Type.Equals(TYPE_CLASS)) return true;

            Match nameMatch;
            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] == Nature.CIM)
            {
                nameMatch = ModelValidator.STRICT_REGEX.Match(elem.Name);
            }
            else
            {
                nameMatch = ModelValidator.STRICT_UNDERSCORE_DASH_REGEX.Match(elem.Name);
            }
            bool isValid = nameMatch.Success;
            if (!isValid)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' contains invalid character(s) in its name.";
                resultCode = new ResultCode("CL032", message, Severity.HIGH);
            }
            return isValid;
        }

        /// <summary>
        /// CL033. For CIM Class elements, passes when the first character of the name is upper-case
        /// as char.IsUpper defines it. A leading digit or underscore fails, and an empty name
        /// throws from the index.
        /// </summary>
        public bool CimClassNameStartingWithUpperCase(MemElement elem)
        {
            _logger.Debug("Run CL033.");
            if (!elem.Type.Equals(TYPE_CLASS)) return true;

            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.CIM) return true;

            bool isValid = char.IsUpper(elem.Name[0]);
            if (!isValid)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' starts with lower-case letter.";
                resultCode = new ResultCode("CL033", message, Severity.HIGH);
            }
            return isValid;
        }

        /// <summary>
        /// CL034: a name ending in "s" is treated as plural unless it ends with one of the singular
        /// exceptions of ModelValidator.LooksLikePlural. "Status" and "Bus" pass, "Breakers" fails.
        /// </summary>
        public bool CimClassNameIsSingular(MemElement elem)
        {
            // Filters to Class elements in CIM packages; the decision itself rests entirely on
            // ModelValidator.LooksLikePlural.
            _logger.Debug("Run CL034.");
            if (!elem.Type.Equals(TYPE_CLASS)) return true;

            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.CIM) return true;

            if (modelValidator.LooksLikePlural(elem.Name))
            {
                message = "Elemet '" + Util.GetQualifiedName(elem) + "' has a name in plural.";
                resultCode = new ResultCode("CL034", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// CL035. For non-abstract 74LN classes in IEC61850 packages, the expected package name is
        /// UML.PREF_LNGroup followed by the first letter of the class name, and the containing
        /// package name must equal it exactly. A class named "XCBR" must therefore sit in the
        /// package named UML.PREF_LNGroup plus "X". The name must be non-empty for the first-letter
        /// index.
        /// </summary>
        public bool Iec61850LNClassInCorrectGroup(MemElement elem)
        {
            _logger.Debug("Run CL035.");

            if (!elem.Type.Equals(TYPE_CLASS)) return true;

            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.IEC61850) return true;

            if (modelValidator.Is74LN(elem) && !elem.IsAbstract())
            {
                string startLetter = elem.Name[0] + "";
                string grouppkgExpectedName = UML.PREF_LNGroup + startLetter;
                
                if (!elem.ContainingPackage.Name.Equals(grouppkgExpectedName))
                {
                    message = "Element '" + Util.GetQualifiedName(elem) + "' is expected to be in package '" + grouppkgExpectedName + "'";
                    resultCode = new ResultCode("CL035", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL036: a non-abstract 74LN class name may be at most 4 characters long, all of them
        /// upper-case letters, except UML.LLN0.
        /// </summary>
        public bool Iec61850LNClassesCorrectlyFormedName(MemElement elem)
        {
            // The length test runs first, so a name over 4 characters fails even if it is
            // UML.LLN0. The character loop starts at index 1, so only characters after the first
            // must be upper-case, and a non-upper character is tolerated only when the whole name
            // equals UML.LLN0. "XCBR" passes, "Xcbr" fails on 'c', and "xCBR" passes the loop.
            _logger.Debug("Run CL036.");
            if (!elem.Type.Equals(TYPE_CLASS)) return true;

            if (modelValidator.GetPackageNatureDic()[elem.ContainingPackage.PackageID] != Nature.IEC61850) return true;

            string CONDITION = "CL036";
            if (modelValidator.Is74LN(elem) && !elem.IsAbstract())
            {
                if (elem.Name.Length > 4)
                {
                    message = "Element '" + Util.GetQualifiedName(elem) + "' is 74LN but has a name longer than 4 characters.";
                    resultCode = new ResultCode(CONDITION, message, Severity.HIGH);
                    return false;
                }
                for (int i = 1; i < elem.Name.Length; i++)
                {
                    if (!char.IsUpper(elem.Name[i]))
                    {
                        if (!elem.Name.Equals(UML.LLN0))
                        {
                            message = "Element '" + elem.Name + "' has a malformed name.";
                            resultCode = new ResultCode(CONDITION, message, Severity.HIGH);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// CL037. Literals are grouped by initial value. An enumeration with no codes at all, or
        /// with a code on every literal, passes. Otherwise the list stored under
        /// ModelValidator.NO_CODE decides: a null or non-empty list fails. The Dictionary indexer
        /// requires that key to be present when this point is reached.
        /// </summary>
        public bool EnumClassHasAllCodes(MemElement elem)
        {
            _logger.Debug("Run CL037.");
            if (!modelValidator.IsEnumeratedType(elem))
            {
                return true;//only for applicable elements
            }
            Dictionary<string, List<MemAttribute>> codesEntries = elem.FindAttributesPerInitialValue();
            if (modelValidator.HasNoCodes(codesEntries) ||
                modelValidator.HasOnlyNonEmptyCodes(codesEntries))
            {
                return true;//every one has a code
            }
            List<MemAttribute> noCodes = codesEntries[ModelValidator.NO_CODE];

            if (noCodes == null || noCodes.Count > 0)
            {
                message = "Element '" + Util.GetQualifiedName(elem) + "' is enumeration but literals are missing code.";
                resultCode = new ResultCode("CL037", message, Severity.HIGH);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// CL038. Duplicates are sought only when every literal carries a code. Each group of
        /// literals sharing a code must then hold exactly one literal, and blank-code groups are
        /// skipped. For example, literals a=1, b=1 and c=2 form groups "1" with two entries and "2"
        /// with one, so the check fails on "1".
        /// </summary>
        public bool EnumClassWithNoDuplicateCodes(MemElement elem)
        {
            _logger.Debug("Run CL038.");
            if (!modelValidator.IsEnumeratedType(elem))
            {
                return true;//only for applicable elements
            }
            Dictionary<string, List<MemAttribute>> codesEntries = elem.FindAttributesPerInitialValue();
            if (!modelValidator.HasOnlyNonEmptyCodes(codesEntries))
            {
                return true;//there must be initial value for all entries 
            }
            foreach (var item in codesEntries)
            {
                string codeKey = item.Key;
                List<MemAttribute> entries = item.Value;
                if (entries.Count == 1 || codeKey.Trim().Length <= 0)
                {
                    continue;
                }
                else
                {
                    message = "Element '" + Util.GetQualifiedName(elem) + "' is enumeration but with duplicate codes.";
                    resultCode = new ResultCode("CL038", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CL039. Compares the element's name with every other element in the repository, of any
        /// type and in any package, using exact case-sensitive equality; the ID test keeps the
        /// element from matching itself. Each match adds its package name to a comma-and-space
        /// list, so two matches in packages P1 and P2 give "P1, P2", and two matches in one package
        /// list that package twice.
        /// </summary>
        public bool NoClassWithSameName(MemElement elem)
        {
            _logger.Debug("Run CL039.");
            List<MemElement> elemsWithSameName = new List<MemElement>();
            foreach (MemElement item in memRepo.GetMemElements())
            {
                if ((item.ElementID != elem.ElementID) && item.Name.Equals(elem.Name))
                {
                    elemsWithSameName.Add(item);
                }
            }
            if (elemsWithSameName.Count > 0)
            {
                string pkgNames = "";
                foreach (MemElement item in elemsWithSameName)
                {
                    pkgNames += pkgNames.Length > 0 ? ", " + item.ContainingPackage.Name
                                                    : item.ContainingPackage.Name;
                }
                message = "Element '" + Util.GetQualifiedName(elem) + "' has duplicate(s) in package(s): " + pkgNames;
                resultCode = new ResultCode("CL039", message, Severity.HIGH);
                return false;
            }
            return true;
        }
    }
}
