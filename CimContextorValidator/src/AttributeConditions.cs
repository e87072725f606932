using CimContextor.Validator.Common;
using CimContextor.Validator.Error;
using CimContextor.Validator.Utilities;
using CimToolsUtilities.Log;
using CimToolsUtilities.SQLLoader;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CimContextor.Validator
{
    /// <summary>
    /// Domain-specific conditions for the UML attributes, enumeration literals included.
    /// </summary>
    public class AttributeConditions
    {
        private Logger _logger = new Logger();

        private MemoryRepository memRepo;

        private ModelValidator modelValidator;

        public ResultCode resultCode { get; set; }

        public string message { get; set; }

        private static HashSet<AttributeKind> DO_KINDS = new HashSet<AttributeKind> { AttributeKind.DO, AttributeKind.SDO, AttributeKind.ENUM_DO, AttributeKind.TRANS_DO, AttributeKind.CTS_DO };
        private static HashSet<AttributeKind> DA_KINDS = new HashSet<AttributeKind> { AttributeKind.DA, AttributeKind.PRIM_DA, AttributeKind.PACKED_PRIM_DA, AttributeKind.ENUM_DA,
            AttributeKind.PACKED_ENUM_DA, AttributeKind.COMP_DA, AttributeKind.FCDA, AttributeKind.ENUM_FCDA, AttributeKind.PACKED_ENUM_FCDA,
            AttributeKind.PACKED_LIST_FCDA, AttributeKind.COMP_FCDA };
        private static HashSet<AttributeKind> FCDA_KINDS = new HashSet<AttributeKind> { AttributeKind.FCDA, AttributeKind.ENUM_FCDA, AttributeKind.PACKED_ENUM_FCDA,
            AttributeKind.PACKED_LIST_FCDA, AttributeKind.COMP_FCDA };

        /// <summary>
        /// Each check returns true when the attribute passes or the rule does not apply. On failure
        /// it sets message and resultCode and returns false, so these two properties describe only
        /// the last failure seen.
        /// </summary>
        public AttributeConditions(MemoryRepository memRepo,
                                   ModelValidator modelValidator)
        {
            this.memRepo = memRepo;
            this.modelValidator = modelValidator;
        }

        private string FullName(MemAttribute attr, MemElement elem)
        {
            return Util.GetQualifiedName(elem) + "." + attr.Name;
        }

        /// <summary>
        /// The attribute's stereotypes: the comma-separated extended list, or the plain stereotype
        /// when that list is empty.
        /// </summary>
        private List<string> GetStereotypes(MemAttribute attr)
        {
            string stereos = Util.HasContent(attr.StereotypeEx) ? attr.StereotypeEx : attr.Stereotype;
            return Util.SplitCommaSeparatedTokens(stereos);
        }

        /// <summary>
        /// Null for an attribute that was not classified (out of scope or with a dangling type).
        /// </summary>
        private AttributeKind GetKind(MemAttribute attr)
        {
            AttributeKind kind;
            modelValidator.GetAttributeKindDic().TryGetValue(attr.AttributeID, out kind);
            return kind;
        }

        private MemElement GetTypeElement(MemAttribute attr)
        {
            return attr.ClassifierID > 0 ? memRepo.GetMemElementById(attr.ClassifierID) : null;
        }

        /// <summary>
        /// AT001: every enumeration literal carries the 'enum' stereotype.
        /// </summary>
        public bool EnumLiteralsWithEnumStereotype(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT001.");
            if (modelValidator.AttributeIsLiteral(attr) && !GetStereotypes(attr).Contains(UmlStereotype.ENUM))
            {
                message = "Literal '" + FullName(attr, elem) + "' has no stereotype '" + UmlStereotype.ENUM + "'.";
                resultCode = new ResultCode("AT001", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT002: an attribute other than a literal has one of the standard multiplicities
        /// [0..1], [1..1], [0..*] or [1..*].
        /// </summary>
        public bool AttributesWithValidMultiplicity(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT002.");
            if (modelValidator.AttributeIsLiteral(attr)) return true;

            if (attr.Multiplicity.IsCustom())
            {
                message = "Attribute '" + FullName(attr, elem) + "' has invalid multiplicity " + attr.Multiplicity + ".";
                resultCode = new ResultCode("AT002", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT003: a CIM attribute other than a literal has a lower bound of 0.
        /// </summary>
        public bool CimAttributesAreOptional(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT003.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM || modelValidator.AttributeIsLiteral(attr)) return true;

            if (!attr.Multiplicity.IsOptional())
            {
                message = "CIM attribute '" + FullName(attr, elem) + "' is not optional: " + attr.Multiplicity + ".";
                resultCode = new ResultCode("AT003", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT004: a CIM attribute is public.
        /// </summary>
        public bool CimAttributesArePublic(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT004.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM) return true;

            if (attr.Visibility == null || !attr.Visibility.ToLower().Equals("public"))
            {
                message = "CIM attribute '" + FullName(attr, elem) + "' is not public: " + attr.Visibility + ".";
                resultCode = new ResultCode("AT004", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT005: a static attribute is also const.
        /// </summary>
        public bool AttributesThatAreStaticAndAreConst(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT005.");
            if (attr.IsStatic && !attr.IsConst)
            {
                message = "Attribute '" + FullName(attr, elem) + "' is static but not const.";
                resultCode = new ResultCode("AT005", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT006: a CIM attribute that is neither static nor const, and is no literal, has no
        /// initial value; only constants carry one.
        /// </summary>
        public bool CimAttributesThatAreNotStaticNonConstWithoutInitVal(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT006.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM || modelValidator.AttributeIsLiteral(attr)) return true;

            if (!attr.IsStatic && !attr.IsConst && Util.HasContent(attr.Default))
            {
                message = "CIM attribute '" + FullName(attr, elem) + "' is neither static nor const but has initial value '" + attr.Default + "'.";
                resultCode = new ResultCode("AT006", message, Severity.MEDIUM);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT007: a const attribute is also static.
        /// </summary>
        public bool AttributesAreConstAndStatic(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT007.");
            if (attr.IsConst && !attr.IsStatic)
            {
                message = "Attribute '" + FullName(attr, elem) + "' is const but not static.";
                resultCode = new ResultCode("AT007", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT008: every stereotype of the attribute is a built-in of the attribute's nature.
        /// </summary>
        public bool AttributesWithAllowedStereotype(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT008.");
            HashSet<string> builtInStereos = UmlStereotype.GetAttributeBuiltIns()[modelValidator.GetAttributeNature(attr)];
            foreach (string stereo in GetStereotypes(attr))
            {
                if (!builtInStereos.Contains(stereo))
                {
                    message = "Attribute '" + FullName(attr, elem) + "' has invalid stereotype '" + stereo + "'.";
                    resultCode = new ResultCode("AT008", message, Severity.HIGH);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// AT009: an attribute with the 'enum' stereotype belongs to an enumerated class.
        /// </summary>
        public bool AttributesThatAreEnumsAndInEnumeratedClass(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT009.");
            if (GetStereotypes(attr).Contains(UmlStereotype.ENUM) && !modelValidator.IsEnumeratedType(elem))
            {
                message = "Attribute '" + FullName(attr, elem) + "' has stereotype '" + UmlStereotype.ENUM + "' but its class is no enumeration.";
                resultCode = new ResultCode("AT009", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT010: a CIM attribute is typed by a primitive, datatype, compound or enumeration; a
        /// plain class as type calls for an association instead.
        /// </summary>
        public bool CimAttributesThatShouldNotBeReplacedByAssociation(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT010.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM) return true;

            MemElement type = GetTypeElement(attr);
            if (type != null && !modelValidator.IsUsedAsTypeForCimAttributes(type))
            {
                message = "CIM attribute '" + FullName(attr, elem) + "' has class '" + type.Name + "' as type and should be an association.";
                resultCode = new ResultCode("AT010", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT011: a normative attribute has no informative type.
        /// </summary>
        public bool AttributesWhoseTypeIsNotInformative(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT011.");
            MemElement type = GetTypeElement(attr);
            if (type != null && !modelValidator.DetermineAttributeIsInformative(attr) && modelValidator.DetermineElementIsInformative(type))
            {
                message = "Normative attribute '" + FullName(attr, elem) + "' has informative type '" + type.Name + "'.";
                resultCode = new ResultCode("AT011", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT012: every tagged value of the attribute is predefined for its nature.
        /// </summary>
        public bool AttributesWithAllowedTagNames(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT012.");
            List<string> unallowedTags = modelValidator.GetUnallowedAttributeTagNames(attr);
            if (unallowedTags.Count > 0)
            {
                string tags = "";
                foreach (string tag in unallowedTags)
                {
                    tags += tags.Length > 0 ? "," + tag : tag;
                }
                message = "Attribute '" + FullName(attr, elem) + "' has invalid tagged values: " + tags;
                resultCode = new ResultCode("AT012", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT013: the 'moveAfter' tag of an IEC 61850 attribute names an attribute of the same
        /// class, own or inherited.
        /// </summary>
        public bool Iec61850AttributesWithExistingSibling(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT013.");
            if (modelValidator.GetAttributeNature(attr) != Nature.IEC61850) return true;

            Dictionary<string, string> tags = attr.GetTaggedValues();
            if (tags.ContainsKey(UML.TAG_moveAfter) && memRepo.GetSiblingToMoveAfter(attr) == null)
            {
                message = "Attribute '" + FullName(attr, elem) + "' has tag '" + UML.TAG_moveAfter + "' with no sibling '" + tags[UML.TAG_moveAfter] + "'.";
                resultCode = new ResultCode("AT013", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT014: a CIM attribute name does not contain 'flag'; a boolean's name says what is true.
        /// </summary>
        public bool CimAttributesWithoutFlagInName(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT014.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM) return true;

            if (attr.Name.ToLower().Contains("flag"))
            {
                message = "CIM attribute '" + FullName(attr, elem) + "' has 'flag' in its name.";
                resultCode = new ResultCode("AT014", message, Severity.MEDIUM);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT015: a CIM attribute name holds letters and digits only.
        /// </summary>
        public bool CimAttributesWithValidCharactersInName(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT015.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM) return true;

            return NameMatches(attr, elem, ModelValidator.STRICT_REGEX, "AT015");
        }

        /// <summary>
        /// AT016: an IEC 61850 attribute name holds letters, digits, '_' and '-' only.
        /// </summary>
        public bool Iec61850AttributesWithValidCharactersInName(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT016.");
            if (modelValidator.GetAttributeNature(attr) != Nature.IEC61850) return true;

            return NameMatches(attr, elem, ModelValidator.STRICT_UNDERSCORE_DASH_REGEX, "AT016");
        }

        private bool NameMatches(MemAttribute attr, MemElement elem, Regex regex, string code)
        {
            if (!regex.Match(attr.Name).Success)
            {
                message = "Attribute '" + FullName(attr, elem) + "' contains invalid character(s) in its name.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT017: the name of a data object is at most DO_MAX_LENGTH characters long.
        /// </summary>
        public bool Iec61850DOAttributesWithCorrectFullName(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT017.");
            if (!DO_KINDS.Contains(GetKind(attr))) return true;

            if (attr.Name.Length > ModelValidator.DO_MAX_LENGTH)
            {
                message = "Data object '" + FullName(attr, elem) + "' has a name longer than " + ModelValidator.DO_MAX_LENGTH + " characters.";
                resultCode = new ResultCode("AT017", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT018: an FCDA attribute with many values gives its index range with the constraints
        /// 'minIdx' and 'maxIdx'.
        /// </summary>
        public bool Iec61850FCDAAttributesWithConstraint(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT018.");
            if (!FCDA_KINDS.Contains(GetKind(attr)) || !attr.Multiplicity.IsMultivalue()) return true;

            Dictionary<string, string> constraints = attr.GetConstraintValues();
            if (!constraints.ContainsKey(UML.CONSTR_TXT_minIdx) || !constraints.ContainsKey(UML.CONSTR_TXT_maxIdx))
            {
                message = "FCDA attribute '" + FullName(attr, elem) + "' with multiplicity " + attr.Multiplicity + " lacks the constraints '"
                    + UML.CONSTR_TXT_minIdx + "' and '" + UML.CONSTR_TXT_maxIdx + "'.";
                resultCode = new ResultCode("AT018", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT019: the initial value of an attribute typed by an enumeration is a literal of that
        /// enumeration.
        /// </summary>
        public bool AttributesWithExistingEnumLiteralAsInitValue(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT019.");
            MemElement type = GetTypeElement(attr);
            if (type == null || !modelValidator.IsEnumeratedType(type) || !Util.HasContent(attr.Default)) return true;

            if (memRepo.FindAttributes(type, attr.Default.Trim(), MemoryRepository.InheritedKind.all).Count <= 0)
            {
                message = "Attribute '" + FullName(attr, elem) + "' has initial value '" + attr.Default + "', which is no literal of '" + type.Name + "'.";
                resultCode = new ResultCode("AT019", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT020: the name of a data object of a 7-4 logical node is made of known abbreviations.
        /// Names with the IEEE, P_ or S_ prefix are left out.
        /// </summary>
        public bool Iec61850DOAttributesWithNameAbbreviation(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT020.");
            if (!DO_KINDS.Contains(GetKind(attr))) return true;
            if (attr.Name.StartsWith(UML.PREF_DOName_Ieee) || attr.Name.StartsWith(UML.PREF_P_) || attr.Name.StartsWith(UML.PREF_S_)) return true;

            Dictionary<string, string> sortedTerms = modelValidator.GetAbbreviatedTermsSortedPerDecreasingLength();
            // Without abbreviations in scope there is nothing to decompose against.
            if (sortedTerms.Count <= 0) return true;

            NameDecomposition nmDec = modelValidator.GetNameDecomposition(attr, elem, sortedTerms);
            if (nmDec != null && !nmDec.IsMatched())
            {
                string unknown = "";
                foreach (NorberelDictionary<string, string> term in nmDec.GetDecomposedTerms())
                {
                    if (!NameDecomposition.IsUnknown(term)) continue;
                    foreach (string key in term.Keys)
                    {
                        unknown += unknown.Length > 0 ? "," + key : key;
                    }
                }
                message = "Data object '" + FullName(attr, elem) + "' has unknown abbreviation(s) in its name: " + unknown;
                resultCode = new ResultCode("AT020", message, Severity.MEDIUM);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT021: a CIM attribute name starts with a lower-case letter, except the literals of the
        /// enumerations in UML.IGNORE_CASE_ENUMS.
        /// </summary>
        public bool CimAttributesNameStartingWithLowerCase(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT021.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM) return true;
            if (modelValidator.AttributeIsLiteral(attr) && UML.IGNORE_CASE_ENUMS.Contains(elem.Name)) return true;

            if (attr.Name.Length > 0 && !char.IsLower(attr.Name[0]))
            {
                message = "CIM attribute '" + FullName(attr, elem) + "' does not start with a lower-case letter.";
                resultCode = new ResultCode("AT021", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT022: a CIM attribute name other than a literal is singular.
        /// </summary>
        public bool CimAttributesNameIsSingular(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT022.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM || modelValidator.AttributeIsLiteral(attr)) return true;

            if (modelValidator.LooksLikePlural(attr.Name))
            {
                message = "CIM attribute '" + FullName(attr, elem) + "' has a name in plural.";
                resultCode = new ResultCode("AT022", message, Severity.MEDIUM);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT023: a CIM attribute name does not repeat its class name at its start, in any case.
        /// </summary>
        public bool CimAttributesNameDoesNotStartWithClassName(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT023.");
            if (modelValidator.GetAttributeNature(attr) != Nature.CIM) return true;

            if (attr.Name.ToLower().StartsWith(elem.Name.ToLower()))
            {
                message = "CIM attribute '" + FullName(attr, elem) + "' starts with its class name.";
                resultCode = new ResultCode("AT023", message, Severity.MEDIUM);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT024: an abbreviation literal starts with an upper-case letter, except those in
        /// UML.IGNORE_CASE_ABBREVS.
        /// </summary>
        public bool Iec61850AbbreviationLiteralsNameStartingWithUpperCase(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT024.");
            if (GetKind(attr) != AttributeKind.ABBR_LITERAL || UML.IGNORE_CASE_ABBREVS.Contains(attr.Name)) return true;

            if (attr.Name.Length > 0 && !char.IsUpper(attr.Name[0]))
            {
                message = "Abbreviation literal '" + FullName(attr, elem) + "' does not start with an upper-case letter.";
                resultCode = new ResultCode("AT024", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT025: a data object name starts with an upper-case letter. A data attribute of a
        /// common data class starts with a lower-case one, except those in UML.IGNORE_CASE_DAS, so
        /// the case tells the two apart.
        /// </summary>
        public bool Iec61850DOAttributesNameStartingWithUpperCase(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT025.");
            AttributeKind kind = GetKind(attr);
            if (attr.Name.Length <= 0) return true;

            if (DO_KINDS.Contains(kind) && !char.IsUpper(attr.Name[0]))
            {
                message = "Data object '" + FullName(attr, elem) + "' does not start with an upper-case letter.";
                resultCode = new ResultCode("AT025", message, Severity.HIGH);
                return false;
            }
            if (DA_KINDS.Contains(kind) && modelValidator.IsElemAnyCDC(elem) && char.IsUpper(attr.Name[0]) && !UML.IGNORE_CASE_DAS.Contains(attr.Name))
            {
                message = "Data attribute '" + FullName(attr, elem) + "' starts with an upper-case letter like a data object.";
                resultCode = new ResultCode("AT025", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT026: the owner of the attribute type's package is among the owners allowed for the
        /// owner of the class's package.
        /// </summary>
        public bool AttributesWithTypeFromAllowedOwner(MemAttribute attr, MemElement elem)
        {
            _logger.Debug("Run AT026.");
            MemElement type = GetTypeElement(attr);
            if (type == null) return true;

            OwningWg elemPkgOwner = modelValidator.GetPackageOwnerDic()[elem.ContainingPackage.PackageID];
            OwningWg typeOwner = modelValidator.GetPackageOwnerDic()[type.ContainingPackage.PackageID];
            if (!elemPkgOwner.GetAllowedOtherEndOwners().Contains(typeOwner))
            {
                message = "Attribute '" + FullName(attr, elem) + "' has type '" + type.Name + "' from unallowed owner " + typeOwner.GetTopPackageName() + ".";
                resultCode = new ResultCode("AT026", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT027: no two abbreviation literals in scope share a name.
        /// </summary>
        public bool Iec61850DOAbbreviationLiteralsHasUniqueName()
        {
            _logger.Debug("Run AT027.");
            Dictionary<string, List<MemAttribute>> duplicates = ModelValidator.CollectDuplicateNames(modelValidator.GetAllAbbrLiterals());
            if (duplicates.Count > 0)
            {
                string names = "";
                foreach (string name in duplicates.Keys)
                {
                    names += names.Length > 0 ? "," + name : name;
                }
                message = "Abbreviation literals with duplicate names: " + names;
                resultCode = new ResultCode("AT027", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT028: no two abbreviation literals in scope share a description.
        /// </summary>
        public bool Iec61850DOAbbreviationLiteralsUniqueDescription()
        {
            _logger.Debug("Run AT028.");
            List<List<MemAttribute>> duplicates = ModelValidator.CollectDuplicateDescription(modelValidator.GetAllAbbrLiterals());
            if (duplicates.Count > 0)
            {
                string dups = "";
                foreach (List<MemAttribute> dup in duplicates)
                {
                    string names = "";
                    foreach (MemAttribute literal in dup)
                    {
                        names += names.Length > 0 ? "," + literal.Name : literal.Name;
                    }
                    dups += dups.Length > 0 ? "; " + names : names;
                }
                message = "Abbreviation literals with duplicate descriptions: " + dups;
                resultCode = new ResultCode("AT028", message, Severity.MEDIUM);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT029: every abbreviation literal in scope is used in the name of some data object.
        /// </summary>
        public bool Iec61850DOAbbreviationLiteralsUsedInDOName()
        {
            _logger.Debug("Run AT029.");
            List<MemAttribute> dataObjects = CollectDataObjects();
            string unused = "";
            foreach (MemAttribute literal in modelValidator.GetAllAbbrLiterals())
            {
                bool used = false;
                foreach (MemAttribute dataObject in dataObjects)
                {
                    if (dataObject.Name.Contains(literal.Name))
                    {
                        used = true;
                        break;
                    }
                }
                if (!used) unused += unused.Length > 0 ? "," + literal.Name : literal.Name;
            }
            if (unused.Length > 0)
            {
                message = "Abbreviation literals used in no data object name: " + unused;
                resultCode = new ResultCode("AT029", message, Severity.LOW);
                return false;
            }
            return true;
        }

        /// <summary>
        /// AT030: data objects of the same name have the same type wherever they are used.
        /// </summary>
        public bool Iec61850DOAttributesWithSameNameAndIdenticalType()
        {
            _logger.Debug("Run AT030.");
            List<MemAttribute> dataObjects = CollectDataObjects();
            List<string> names = new List<string>();
            string badNames = "";
            foreach (MemAttribute dataObject in dataObjects)
            {
                // Each name is checked once, at its first data object, against all the others.
                if (names.Contains(dataObject.Name)) continue;
                names.Add(dataObject.Name);
                foreach (MemAttribute other in dataObjects)
                {
                    if (other.Name == dataObject.Name && other.ClassifierID != dataObject.ClassifierID)
                    {
                        badNames += badNames.Length > 0 ? "," + dataObject.Name : dataObject.Name;
                        break;
                    }
                }
            }
            if (badNames.Length > 0)
            {
                message = "Data objects with the same name but different types: " + badNames;
                resultCode = new ResultCode("AT030", message, Severity.HIGH);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The data objects of the classes in scope.
        /// </summary>
        private List<MemAttribute> CollectDataObjects()
        {
            List<MemAttribute> dataObjects = new List<MemAttribute>();
            foreach (MemElement elem in memRepo.GetMemElements())
            {
                if (!modelValidator.packageIDsInScope.Contains(elem.ContainingPackage.PackageID)) continue;
                foreach (MemAttribute attr in elem.Attributes)
                {
                    if (DO_KINDS.Contains(GetKind(attr))) dataObjects.Add(attr);
                }
            }
            return dataObjects;
        }
    }
}
