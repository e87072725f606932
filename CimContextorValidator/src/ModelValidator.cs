/*
 * Classifies the packages, elements and attributes of a UML model held in a MemoryRepository, so
 * validation rules can ask what each item is. Initialize fills lookup tables in a fixed order:
 * package kinds, package and element nature (CIM or IEC61850), package owners, element kinds,
 * attribute kinds and abbreviation literals. Each step reads the tables filled before it. After
 * that, the public Is*, Get* and Determine* methods answer from these tables or by walking package
 * parents and superclasses. The class also keeps shared name lists, regexes, allowed-stereotype
 * and tag lists, and helpers that find duplicate names and descriptions and sort abbreviation
 * terms by length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;

using CimToolsUtilities.Log;
using CimToolsUtilities.SQLLoader;
using CimContextor.Validator.Common;
using CimContextor.Validator.Utilities;
using CimContextor.Validator.Configuration;


namespace CimContextor.Validator
{
    /// <summary>
    /// Holds all classification state for one repository. Every table is filled with
    /// Dictionary.Add, so Initialize must run once per instance: a second run throws on the first
    /// repeated key.
    /// </summary>
    public class ModelValidator
    {
        private MemoryRepository memoryRepository;
        private ValidatorConfig config;
        private Logger _logger = Logger.GetLogger();

        // Packages in scope are to be checked for consistency:
        public List<long> packageIDsInScope { get; set; } = new List<long>();

        /// <summary>
        /// Kind (MODEL, TOP or PACKAGE) per package ID. DefineKind fills it only for packages the
        /// config puts in scope, so lookups for other packages throw KeyNotFoundException.
        /// </summary>
        private Dictionary<long, PackageKind> packageKindDic = new Dictionary<long, PackageKind>();
        /// <summary>
        /// Nature per package ID for every package in the repository. It is CIM by default, and
        /// IEC61850 for each configured IEC61850 package and all of its descendants.
        /// </summary>
        private Dictionary<long, Nature> packageNatureDic = new Dictionary<long, Nature>();
        /// <summary>
        /// Nature per element ID, copied from the element's containing package. IsAssocEndMapping
        /// and GetElementNature read it.
        /// </summary>
        private Dictionary<long, Nature> elementNatureDic = new Dictionary<long, Nature>();
        /// <summary>
        /// Nature per attribute ID, taken from the owning element's package.
        /// </summary>
        private Dictionary<long, Nature> attributeNatureDic = new Dictionary<long, Nature>();
        /// <summary>
        /// Kind per attribute ID, filled by LoadAtributeKinds only for attributes whose owning
        /// element's top package is in scope. An attribute that is not here counts as a non-literal
        /// in AttributeIsLiteral.
        /// </summary>
        private Dictionary<long, AttributeKind> attributeKindDic = new Dictionary<long, AttributeKind>();

        /// <summary>
        /// Nature per operation (MethodID), taken from the owning element's package.
        /// </summary>
        private Dictionary<long, Nature> operationNatureDic = new Dictionary<long, Nature>();
        /// <summary>
        /// CIM kind per element ID. It holds every in-scope element (IEC61850 ones as CLASS), plus
        /// out-of-scope elements whose UML type is class or enumeration.
        /// </summary>
        private Dictionary<long, CimKind> elementCimKindDic = new Dictionary<long, CimKind>();
        /// <summary>
        /// IEC61850 kind per element ID, for in-scope elements only; CIM elements get
        /// UNKNOWN_61850. The IsElem* helpers built on it return false for any element that is not
        /// here.
        /// </summary>
        private Dictionary<long, Iec61850Kind> elementIec61850KindDic = new Dictionary<long, Iec61850Kind>();

        /// <summary>
        /// Owning working group per package ID, for the model package and every package below it.
        /// An entry can be null when SetDefaultOwner failed.
        /// </summary>
        private Dictionary<long, OwningWg> packageOwnerDic = new Dictionary<long, OwningWg>();

        /// <summary>
        /// Tag names allowed on attributes. GetPredefinedAttributeTagNames picks this list or
        /// CIM_ATTR_TAGS by attribute nature, and GetUnallowedAttributeTagNames reports any other
        /// tag name.
        /// </summary>
        public static List<string> IEC61850_ATTR_TAGS = new string[] { UML.TAG_moveAfter, UML.TAG_SCL_emptyValue, UML.TVN_nsuri, UML.TVN_nsprefix }.ToList();
        public static List<string> CIM_ATTR_TAGS = new string[] { UML.TVN_nsuri, UML.TVN_nsprefix }.ToList();
        public static List<string> CIM_PROFILE_ATTR_TAGS = new string[] { UML.TVN_nsuri, UML.TVN_nsprefix, UML.TVN_GUIDBasedOn }.ToList();
        public static string[] SKIPPED = new string[] { "Note", "Text", "State", "StateNode", "Process" };
        public static string[] SKIPPED_ANYCASE = new string[] { "StateMachine", "Boundary" };
        public static string[] SKIPPED_CONNECTORS = new string[] { "Aggregation", "Association", "Dependency", "Generalization", "Realization" };

        public static string[] ENUMS_CIM = new string[] { "enumeration", "Enumeration", "enumeration class" };
        public static string[] ENUMS_IEC61850 = new string[] { "enumeration", "Enumeration", "enumeration class" };
        public static string[] ENUMS_IEC61850_CODED = new string[] { "coded enumeration", "CodedEnum", "coded enumeration class" };
        public static string[] ENUMS_IEC61850_ABBR = new string[] { "abbr", "abbreviation enumeration", "Abbreviations", "abbreviation enumeration class" };
        public static string[] ENUMS_IEC61850_COND = new string[] { "cond", "presence condition enumeration", "PresenceConditions", "presence condition enumeration class" };

        public static string SUPER_PRIM_CDC = "PrimitiveCDC";
        public static string SUPER_COMP_CDC = "ComposedCDC";
        public static string SUPER_LN = "LN";
        public static List<string> SUPER_ENUM_LNS = new List<string>(new string[] { UML.ENS, UML.ENG, UML.ENC, UML.ERY });
        public static string TAG_FUNCTIONS = "Functions";
        public static string TAG_PRESENCE_CONDITIONS = "PresenceConditions";

        /// <summary>
        /// Accepts only ASCII letters and digits: "Ab1" matches, "Ab_1" and "Ab 1" do not. Because
        /// of the * quantifier, a zero-length string also matches.
        /// </summary>
        public static Regex STRICT_REGEX = new Regex(@"^[a-zA-Z0-9]*$");
        /// <summary>
        /// Like STRICT_REGEX, but also accepts underscore and dash, so "Ab_1-x" matches.
        /// </summary>
        public static Regex STRICT_UNDERSCORE_DASH_REGEX = new Regex(@"^[a-zA-Z0-9_-]*$");
        /// <summary>
        /// Also accepts space and comma, so "a, b_c-1" matches.
        /// </summary>
        public static Regex NUM_UNDERSCORE_DASH_SPACE_COMMA_REGEX = new Regex(@"^[a-zA-Z0-9 ,_-]*$");

        // only for IEC61850:
        private static List<string> IEC61850_TAGS = new string[] { UML.TVN_rsName, UML.TVN_ieeeRef, UML.TVN_iecRef, UML.TVN_cdcId, UML.TVN_oldName, UML.TVN_nsuri, UML.TVN_nsprefix }.ToList();
        /// <summary>
        /// Element tag names for CIM packages. GetPredefinedElemTagNames returns this list or
        /// IEC61850_TAGS as the same shared instance, so callers must not change the returned list.
        /// </summary>
        private static List<string> CIM_TAGS = new string[] { UML.TVN_nsuri, UML.TVN_nsprefix }.ToList();

        /// <summary>
        /// Key that the literals-per-code maps use for literals without a code. HasNoCodes and
        /// HasOnlyNonEmptyCodes test for this key.
        /// </summary>
        public static string NO_CODE = "";

        public static int DO_MAX_LENGTH = 12;

        /// <summary>
        /// Instance map despite its constant-style name. LoadCimDatatypeMinSpec fills it during
        /// Initialize: the value name maps to PRIM, and the unit and multiplier names map to ENUM.
        /// </summary>
        public Dictionary<string, UmlKind> CIMDATATYPE_MIN_SPEC = new Dictionary<string, UmlKind>();

        /// <summary>
        /// Literal name mapped to every abbreviation-enumeration literal with that name.
        /// LoadAbbreviatedAttributeTerms fills it, and AbbrLiteralsToTerms joins each list's notes
        /// into one term.
        /// </summary>
        private Dictionary<string, List<MemAttribute>> _abbrTerms = new Dictionary<string, List<MemAttribute>>();
        /// <summary>
        /// Cache for GetAbbreviatedTermsSortedPerDecreasingLength. It starts empty and is filled on
        /// first use.
        /// </summary>
        private Dictionary<string, string> _sortedAbbrTerms = new Dictionary<string, string>();

        /// <summary>
        /// Literals of in-scope abbreviation enumerations. Initialize computes it as its last step.
        /// </summary>
        private List<MemAttribute> allAbbrLiterals = new List<MemAttribute>();

        /// <summary>
        /// Connector tag names per nature. GetPredefinedConnectorTagNames returns them as shared
        /// instances.
        /// </summary>
        private static List<string> IEC61850_CONNECTOR_TAGS = new string[] { UML.TVN_nsuri, UML.TVN_nsprefix }.ToList();
        private static List<string> CIM_CONNECTOR_TAGS = new string[] { UML.TVN_nsuri, UML.TVN_nsprefix }.ToList();

        /// <summary>
        /// Only stores its arguments. Initialize must run before any query, since every lookup
        /// table starts empty.
        /// </summary>
        public ModelValidator(ValidatorConfig config, MemoryRepository memoryRepository)
        {
            this.config = config;
            this.memoryRepository = memoryRepository;
        }

        public ValidatorConfig GetConfig()
        {
            return config;
        }

        /**
        * Initialize all maps of element kinds per package.
        */
        public bool Initialize()
        {
            // The order of these calls matters. DefineKind needs nothing. DefineNature fills
            // packageNatureDic, which DefineOwner, DefineElementKind and DetermineAttributeKind
            // read. LoadAtributeKinds needs the element kinds. FindAbbreviationLiterals needs both
            // the attribute kinds and packageIDsInScope.
            try
            {
                // Package kinds are recorded only for packages the config puts in scope.
                foreach (var package in memoryRepository.GetPackages().Values)
                {
                    if (config.InScope(package)) {
                        DefineKind(package);
                    }
                }

                DefineNature();
                DefineOwner();
                DefineElementKind();
                LoadCimDatatypeMinSpec();

                // If an untyped attribute sits in a non-enumeration class, the method returns
                // false here. DeterminePackagesInScope and the abbreviation scan are then skipped,
                // and packageIDsInScope stays empty.
                if (!LoadAtributeKinds()) return false;

                // Must run before FindAbbreviationLiterals, which keeps only elements whose
                // containing package ID is in packageIDsInScope.
                DeterminePackagesInScope();
                allAbbrLiterals = FindAbbreviationLiterals(memoryRepository.GetMemElements());

                return true;
            }
            catch (Exception e)
            {
                // Any exception, such as a repeated key from a second Initialize, is logged and
                // shown in a message box. The tables stay partly filled and the method returns
                // false.
                string msg = e.Message + ":\n" + e.StackTrace;
                _logger.Error(msg);
                MessageBox.Show(msg);
            }
            return false;
        }

        /// <summary>
        /// Appends every in-scope package ID. A second call would add each ID again.
        /// </summary>
        private void DeterminePackagesInScope()
        {
            // Packages in scope are all packages except tags in config.
            foreach (var package in memoryRepository.GetPackages().Values)
            {
                if (config.InScope(package))
                {
                    packageIDsInScope.Add(package.PackageID);
                }
            }
        }

        public List<MemAttribute> GetAllAbbrLiterals()
        {
            return allAbbrLiterals;
        }

        /// <summary>
        /// Records attr under its name only when it is a literal of an IEC61850 abbreviation
        /// enumeration. Literals with the same name in different enumerations collect in one list.
        /// It reads attributeKindDic, so attr's kind must be stored before the call.
        /// </summary>
        private void LoadAbbreviatedAttributeTerms(MemElement parent, MemAttribute attr)
        {
            _logger.Debug("LoadAbbreviatedAttributeTerms - parent " + parent.Name + " IsElemAbbreviationEnumeration(parent) = " +IsElemAbbreviationEnumeration(parent));
            _logger.Debug("LoadAbbreviatedAttributeTerms - attribute " + attr.Name + " AttributeIsLiteral(attr) = " + AttributeIsLiteral(attr));
            if (AttributeIsLiteral(attr) && IsElemAbbreviationEnumeration(parent))
            {
                if (!_abbrTerms.ContainsKey(attr.Name))
                {
                    _abbrTerms.Add(attr.Name, new List<MemAttribute>());
                }
                _abbrTerms[attr.Name].Add(attr);
            }
            _logger.Debug("LoadAbbreviatedAttributeTerms - _abbrTerms.Count = " + _abbrTerms.Count);
        }

        /// <summary>
        /// Looks up the element's package nature. CIM selects CIM_TAGS, and any other nature
        /// selects IEC61850_TAGS. A package with no nature entry throws KeyNotFoundException.
        /// </summary>
        public List<string> GetPredefinedElemTagNames(MemElement elem)
        {
            Nature n = packageNatureDic[elem.ContainingPackage.PackageID];
            List<string> tagnames = (n == Nature.CIM) ? CIM_TAGS : IEC61850_TAGS;
            return tagnames;
        }

        /// <summary>
        /// True for plain, coded, abbreviation or presence-condition enumerations, each decided by
        /// the kind tables filled in DefineElementKind.
        /// </summary>
        public bool IsEnumeratedType(MemElement memElem)
        {
            return (IsElemEnumeration(memElem) || IsElemCodedEnum(memElem) || IsElemAbbreviationEnumeration(memElem) || IsElemConditionEnumeration(memElem));
        }

        public Dictionary<long, CimKind> GetElementCimKindDic()
        {
            return elementCimKindDic;
        }

        public Dictionary<long, Nature> GetPackageNatureDic()
        {
            return packageNatureDic;
        }

        public Dictionary<long, PackageKind> GetPackageKindDic()
        {
            return packageKindDic;
        }

        public Dictionary<long, OwningWg> GetPackageOwnerDic()
        {
            return packageOwnerDic;
        }

        public Dictionary<long, AttributeKind> GetAttributeKindDic()
        {
            return attributeKindDic;
        }

        public Dictionary<long, Iec61850Kind> GetElementIec61850KindDic()
        {
            return elementIec61850KindDic;
        }

        /// <summary>
        /// Classifies every attribute of every element whose top package is in scope and stores the
        /// result in attributeKindDic. It stops and returns false at the first attribute that gets
        /// no kind, after showing the owning class in a message box.
        /// </summary>
        private bool LoadAtributeKinds()
        {
            foreach (var elem in memoryRepository.GetMemElements())
            {
                // Scope is judged on the package directly below the model, not on the element's
                // own package. A subpackage therefore counts when its top package is in scope.
                MemPackage topPackage = GetTopPackage(elem.ContainingPackage);
                if (config.InScope(topPackage))
                {
                    // foreach attribute of elem:
                    foreach (var attr in elem.Attributes)
                    {
                        // check type
                        MemElement type = null;
                        // A positive ClassifierID means the attribute is typed by a model element.
                        // Zero or a negative value marks an untyped attribute, such as an
                        // enumeration literal, whose type stays null.
                        if (attr.ClassifierID > 0)
                        {
                            type = memoryRepository.GetMemElementById(attr.ClassifierID);
                        }
                        // Untyped attributes (literals) are classified too. Only an attribute whose
                        // classifier is missing is left out; it is reported as inconsistent.
                        if (type != null || attr.ClassifierID <= 0)
                        {
                            AttributeKind kind = DetermineAttributeKind(elem, type, attr);
                            // DetermineAttributeKind returns NONE for an untyped attribute whose
                            // class is not an enumerated type. The kind is also checked for null
                            // before any use.
                            if (kind == null || kind == AttributeKind.NONE)
                            {
                                MemPackage pkg = elem.ContainingPackage;
                                string msg = "On checking KIND of attr " + attr.Name + ": This is not an enum literal (containing class = " 
                                    + pkg.ContainingPackage.Name + "." + pkg.Name + "." + elem.Name + ")!";
                                MessageBox.Show(msg);
                                return false;
                            }
                            else
                            {
                                // Add throws if an attribute ID occurs twice. The kind must be
                                // stored before LoadAbbreviatedAttributeTerms, because that call
                                // reads it back through AttributeIsLiteral.
                                attributeKindDic.Add(attr.AttributeID, kind);
                                LoadAbbreviatedAttributeTerms(elem, attr);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Walks up the parents until the next parent is null or the model. For Model/A/B/C,
        /// GetTopPackage(C) returns A; a package with no parent is returned as is.
        /// </summary>
        private MemPackage GetTopPackage(MemPackage pkg)
        {
            MemPackage parent = pkg.ContainingPackage;
            if (parent == null || parent.IsModel()) return pkg;
            return GetTopPackage(parent);
        }


        /// <summary>
        /// Builds one term per abbreviation literal name by joining the notes of all literals with
        /// that name, in load order, separated by "/". Two literals named X with notes "P" and "Q"
        /// give X → "P/Q"; a single literal gives its notes unchanged.
        /// </summary>
        public Dictionary<string, string> AbbrLiteralsToTerms()
        {
            Dictionary<string, string> terms = new Dictionary<string, string>();
            foreach(var pair in _abbrTerms)
            {
                string str = pair.Key;
                List<MemAttribute> attrs = pair.Value;
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < attrs.Count; i++)
                {
                    MemAttribute attr = attrs[i];
                    sb.Append(attr.Notes);
                    if (i < attrs.Count - 1)
                    {
                        sb.Append("/");
                    }
                }
                terms.Add(str, sb.ToString());
            }
            return terms;
        }

        /// <summary>
        /// Uses Add, so a second call throws on the existing keys.
        /// </summary>
        private void LoadCimDatatypeMinSpec()
        {
            CIMDATATYPE_MIN_SPEC.Add(UML.CIM_DT_value, CimKind.PRIM);
            CIMDATATYPE_MIN_SPEC.Add(UML.CIM_DT_unit, CimKind.ENUM);
            CIMDATATYPE_MIN_SPEC.Add(UML.CIM_DT_multiplier, CimKind.ENUM);
        }

        /// <summary>
        /// Fills both element kind tables. An in-scope IEC61850 element gets its IEC61850 kind plus
        /// CimKind.CLASS. An in-scope CIM element gets its CIM kind plus UNKNOWN_61850. An
        /// out-of-scope element only gets a CIM entry, and only when its UML type is class or
        /// enumeration (case-insensitive).
        /// </summary>
        private void DefineElementKind()
        {
            foreach (MemElement e in memoryRepository.GetMemElements())
            {
                MemPackage containingPack = e.ContainingPackage;
                if (config.InScope(containingPack))
                {
                    // Throws if the containing package has no nature entry. DefineNature enters
                    // every package, so it must run first.
                    Nature nat = packageNatureDic[containingPack.PackageID];
                    if (nat == Nature.IEC61850)
                    {
                        Iec61850Kind iecKind = InitIec61850KindFromStereotypeOrPackage(e);
                        _logger.Debug("DefineElementKind - IEC61850: elem = " + e.Name + ", knind = " + iecKind.GetValue());
                        elementIec61850KindDic.Add(e.ElementID, iecKind);
                        elementCimKindDic.Add(e.ElementID, CimKind.CLASS);
                    }
                    else
                    {
                        elementCimKindDic.Add(e.ElementID, InitCimKind(e));
                        elementIec61850KindDic.Add(e.ElementID, Iec61850Kind.UNKNOWN_61850);
                    }
                } else
                {
                    // test for Classes & Enumerations outside of scope:
                    if (e.Type.ToLower().Equals("class")) elementCimKindDic.Add(e.ElementID, CimKind.CLASS);
                    else if (e.Type.ToLower().Equals("enumeration")) elementCimKindDic.Add(e.ElementID, CimKind.ENUM);
                }
            }
        }

        /// <summary>
        /// Returns the client of each connector of type exactly "Dependency" for which elem is the
        /// supplier, in connector order. A client that depends on elem twice is listed twice.
        /// </summary>
        public List<MemElement> CollectDependencyAfferentStructures(MemElement elem)
        {
            List<MemElement> connected = new List<MemElement>();
            foreach (var conn in elem.SupplierOfConnectors)
            {
                if (conn.Type.Equals("Dependency"))
                {
                    MemElement client = memoryRepository.GetMemElementById(conn.ClientID);
                    connected.Add(client);
                }
            }
            return connected;
        }

        /// <summary>
        /// Tests the lower-cased stereotype string by substring, in this order: primitive,
        /// datatype, enumeration or enum (or UML type enumeration), compound. The first match wins.
        /// An element with no stereotype at all is CLASS here, even when its UML type is
        /// enumeration; IsElemEnumeration still catches it through its own Type check.
        /// </summary>
        private CimKind InitCimKind(MemElement elem)
        {
            if (elem.StereotypeEx != null && elem.StereotypeEx.Length > 0)
            {
                string stereo = elem.StereotypeEx.ToLower();
                if (stereo.Contains("primitive"))
                {
                    return CimKind.PRIM;
                }
                else if (stereo.Contains("datatype"))
                {
                    return CimKind.DT;
                }
                // old version uses stereotype, new version (idealized) adds UML-Type enumeration
                else if (stereo.Contains("enumeration") || stereo.Contains("enum") || elem.Type.ToLower().Equals("enumeration"))
                {
                    // either: stereotype 'enumeration' or new: 'enum', or new: UML-type 'enumeration'
                    return CimKind.ENUM;
                }
                else if (stereo.Contains("compound"))
                {
                    return CimKind.COMP;
                }
            }
            return CimKind.CLASS;
        }


        /**
           * Test: is the package the Functions package or part of it?
           */
        public bool IsFunction(MemPackage containingPackage)
        {
            return IsInOrUnderPackage(containingPackage, TAG_FUNCTIONS);
        }

        /// <summary>
        /// True when the package itself is named packageName or has an ancestor with that name. A
        /// null name, for example when the config has no value, gives false.
        /// </summary>
        public bool IsInOrUnderPackage(MemPackage containingPackage, string packageName)
        {
            if (packageName == null) {
                return false;
            }
            else if (packageName.Equals(containingPackage.Name))
            {
                return true;
            }
            return IsUnderPackage(containingPackage, packageName);
        }

        /// <summary>
        /// Walks parents through the repository. For Functions/Sub/Leaf, IsUnderPackage(Leaf,
        /// "Functions") checks Sub and then recurses to Sub, whose parent is Functions, giving
        /// true. A package on the path that carries packageName itself stops the walk with false,
        /// and so does reaching a package without a parent.
        /// </summary>
        public bool IsUnderPackage(MemPackage memPack, string packageName)
        {
            MemPackage parent = memoryRepository.GetContainingPackage(memPack);
            if (packageName == null) {
                return false;
            }
            else if (parent == null) {
                return false;
            }
            else if (packageName.Equals(memPack.Name))
            {
                return false;
            }
            else if (packageName.Equals(parent.Name))
            {
                return true;
            }
            return IsUnderPackage(parent, packageName);
        }

        /// <summary>
        /// Decides an IEC61850 element's kind. The first rule that matches wins, so the order of
        /// the branches below decides the result. Interfaces come first, then anything in or under
        /// the Functions package, then elements carrying relevant stereotypes or UML type
        /// enumeration, and finally classes recognised by superclass name.
        /// </summary>
        private Iec61850Kind InitIec61850KindFromStereotypeOrPackage(MemElement elem)
        {
            bool isFunc = IsInOrUnderPackage(elem.ContainingPackage, TAG_FUNCTIONS);
            bool isInterface = elem.IsInterface();
            bool isEaEnum = IsElemEnumeration(elem);

            _logger.Debug("********** elem: " + elem.Name + " + Has61850StereotypesOtherThanInfDeprAdminStatistics(elem) = " 
                + Has61850StereotypesOtherThanInfDeprAdminStatistics(elem)+ ", steeoEx = " + elem.StereotypeEx + ", isEaEnum = " + isEaEnum);

            // String.Contains is a substring test on the comma-separated StereotypeEx, so any
            // stereotype whose text contains the constant matches. StereotypeEx is dereferenced
            // here and must not be null.
            if (isInterface || elem.StereotypeEx.Contains(UmlStereotype.EA_INTERFACE))
            {
                return Iec61850Kind.IF;
                
            } else if (isFunc) {
                return Iec61850Kind.FUNCTION;

            } else if (Has61850StereotypesOtherThanInfDeprAdminStatistics(elem) || isEaEnum) {
                // Among enumerations, packed is tested before abbreviation and condition. A
                // stereotype string that contains several of these yields the first one in this
                // order.
                if (elem.StereotypeEx.Contains(UmlStereotype.ENUMERATION) || isEaEnum)
                {
                    if (elem.StereotypeEx.Contains(UmlStereotype.PACKED))
                    {
                        return Iec61850Kind.PACKED_ENUM;
                    }
                    else if (elem.StereotypeEx.Contains(UmlStereotype.ABBR))
                    {
                        return Iec61850Kind.ABBR_ENUM;
                    }
                    else if (elem.StereotypeEx.Contains(UmlStereotype.COND))
                    {
                        return Iec61850Kind.COND_ENUM;
                    }
                    else
                    {
                        return Iec61850Kind.ENUM;
                    }
                }
                else if (elem.StereotypeEx.Contains(UmlStereotype.PACKED))
                {
                    return Iec61850Kind.PACKED_BASIC;
                } else if (elem.StereotypeEx.Contains(UmlStereotype.STRUCTURED))
                {
                    return Iec61850Kind.STRUCTURED;
                } else if (elem.StereotypeEx.Contains(UmlStereotype.BASIC))
                {
                    return Iec61850Kind.BASIC;
                } else
                {
                    return Iec61850Kind.UNKNOWN_61850;
                }
            }
            else
            {
                // this is for checks where superclass is needed in order to determine/validate object kind:
                if (elem.IsOrHasSuperclass(Iec61850Kind.PACKED_ENUM_DA.GetValue()))
                {
                    return Iec61850Kind.PACKED_ENUM_DA;
                }
                else if (elem.IsOrHasSuperclass(Iec61850Kind.ENUM_DA.GetValue()))
                {
                    return Iec61850Kind.ENUM_DA;
                }
                else if (elem.IsOrHasSuperclass(Iec61850Kind.PACKED_PRIM_DA.GetValue()))
                {
                    return Iec61850Kind.PACKED_PRIM_DA;
                }
                else if (elem.IsOrHasSuperclass(Iec61850Kind.PRIM_DA.GetValue()))
                {
                    return Iec61850Kind.PRIM_DA;
                }
                else if (elem.IsOrHasSuperclass(Iec61850Kind.COMP_DA.GetValue()))
                {
                    return Iec61850Kind.COMP_DA;
                }
                else if (DetermineIsSpecificFcda(elem, Iec61850Kind.CODED_ENUM_FCDA.GetValue()))
                {
                    return Iec61850Kind.CODED_ENUM_FCDA;
                }
                else if (DetermineIsSpecificFcda(elem, Iec61850Kind.ENUM_FCDA.GetValue()))
                {
                    return Iec61850Kind.ENUM_FCDA;
                }
                else if (DetermineIsSpecificFcda(elem, Iec61850Kind.PACKED_LIST_FCDA.GetValue()))
                {
                    return Iec61850Kind.PACKED_LIST_FCDA;
                }
                else if (DetermineIsSpecificFcda(elem, Iec61850Kind.COMP_FCDA.GetValue()))
                {
                    return Iec61850Kind.COMP_FCDA;
                }
                else if (elem.IsOrHasSuperclass(Iec61850Kind.FCDA.GetValue()))
                {
                    return Iec61850Kind.FCDA;
                }
                else if (DetermineIsEnumCdc(elem))
                {
                    return Iec61850Kind.ENUM_CDC;
                }
                else if (DetermineIsTransCdc(elem))
                {
                    return Iec61850Kind.TRANS_CDC;
                }
                else if (DetermineIsCtsCdc(elem))
                {
                    return Iec61850Kind.CTS_CDC;
                }
                else if (elem.IsOrHasSuperclass(Iec61850Kind.PRIM_CDC.GetValue()))
                {
                    return Iec61850Kind.PRIM_CDC;
                }
                else if (elem.IsOrHasSuperclass(Iec61850Kind.COMP_CDC.GetValue()))
                {
                    return Iec61850Kind.COMP_CDC;
                }
                else if (elem.IsOrHasSuperclass(Iec61850Kind.LN.GetValue()))
                {
                    return Iec61850Kind.LN;
                }
                else
                {
                    // Everything not matched above is OTHER_61850. The error log is written only
                    // for classes that are not Version or Namespace classes and not under the
                    // configured 7-2 top package; 7-2 classes get only a debug line.
                    _logger.Debug("InitIec61850KindFromStereotypeOrPackage() check for Version & Namespace classes.");
                    //Check for 'Version' & 'Namespace' (7-2) classes in order to allow subpackage tests;
                    if (!IsVersionClass(elem) && !IsNamespaceClass(elem))
                    {
                        if (!IsFrom72(elem))
                        {
                            // Only report here if non-7-2 
                            _logger.Error("unclassified 7-4/7-3 class: " + elem.Name);
                        }
                        else
                        {
                            _logger.Debug("unclassified 7-2 class: " + elem.Name);
                        }
                    }
                    return Iec61850Kind.OTHER_61850;
                }
            }
        }

        /// <summary>
        /// Looks up the package name from the config key and checks whether the element's package
        /// is that package or lies below it.
        /// </summary>
        public bool IsFrom72(MemElement elem)
        {
            return IsInOrUnderPackage(elem.ContainingPackage, config.Get(ValidatorConfig.IEC61850_72_TOP_PACKAGE));
        }

        /// <summary>
        /// Maps each typed attribute name to its type's kind, using the CIM table for CIM classes
        /// and the IEC61850 table for IEC61850 classes. Untyped attributes and attributes with a
        /// missing type are left out. Two attributes with the same name make Add throw, and so does
        /// a type with no entry in the chosen table; out-of-scope types have no IEC61850 entry.
        /// </summary>
        public Dictionary<string, UmlKind> CollectAttributeNamesWithTypeKind(MemElement elem)
        {
            Dictionary<string, UmlKind> attrNamesWithType = new Dictionary<string, UmlKind>();
            foreach (MemAttribute attr in elem.Attributes)
            {
                // check type
                if (attr.ClassifierID > 0)
                {
                    MemElement type = memoryRepository.GetMemElementById(attr.ClassifierID);
                    if (type != null)
                    {
                        Nature nat = packageNatureDic[elem.ContainingPackage.PackageID];
                        if (nat == Nature.CIM)
                        {
                            attrNamesWithType.Add(attr.Name, elementCimKindDic[type.ElementID]);
                        }
                        else if (nat == Nature.IEC61850)
                        {
                            attrNamesWithType.Add(attr.Name, elementIec61850KindDic[type.ElementID]);
                        }
                    }
                }
            }
            return attrNamesWithType;

        }

        /// <summary>
        /// True when the element name equals its package name plus the nature's version suffix. For
        /// a CIM package named P, the expected name is P followed by CIM_VERSION_CLASS_SUFFIX. A
        /// null element or name, or a package with no nature entry, is logged and gives false.
        /// </summary>
        public bool IsVersionClass(MemElement elem)
        {
            if (elem == null) {
                _logger.Error("Error in IsVersionClass(): element is null!");
                return false;
            }
            if (elem.Name == null)
            {
                _logger.Error("Error in IsVersionClass(): element's name is null!");
                return false;
            }
            string expectedName = "";
            try
            {
                Nature pkgNature = packageNatureDic[elem.ContainingPackage.PackageID];
                _logger.Debug("VersionClass Check: package = " + elem.ContainingPackage.Name + " class = " + elem.Name
                        + " nature = " + pkgNature);

                expectedName = GetExpectedVersionClassName(pkgNature, elem.ContainingPackage.Name);
                return elem.Name.Equals(expectedName);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message + "\n" + e.StackTrace + "\nExpected class name: " + expectedName + " for element: " + elem.Name);
            }
            return false;
        }

        private string GetExpectedVersionClassName(Nature nature, string name)
        {
            string suffix = (nature == Nature.CIM) ? UML.CIM_VERSION_CLASS_SUFFIX : UML.IEC61850_VERSION_CLASS_SUFFIX;
            _logger.Debug("Expect name '" + name + suffix + "'.");
            return name + suffix;
        }

        /// <summary>
        /// Unlike IsVersionClass, this does no null checks and does not catch exceptions. A package
        /// with no nature entry throws KeyNotFoundException.
        /// </summary>
        public bool IsNamespaceClass(MemElement elem)
        {
            Nature nat = packageNatureDic[elem.ContainingPackage.PackageID];
            return elem.Name.Equals(GetExpectedNamespaceClassName(nat, elem.ContainingPackage.Name));
        }

        /// <summary>
        /// Static so that callers can work out the expected name without an initialized validator.
        /// CIM packages use CIM_VERSION_CLASS_SUFFIX here, and other packages use
        /// IEC61850_NAMESPACE_CLASS_SUFFIX.
        /// </summary>
        public static string GetExpectedNamespaceClassName(Nature nature, string name)
        {
            string suffix = (nature == Nature.CIM) ? UML.CIM_VERSION_CLASS_SUFFIX : UML.IEC61850_NAMESPACE_CLASS_SUFFIX;
            return name + suffix;
        }

        /// <summary>
        /// Transient CDC: the name ends with SUFF_Transient and the element has the CDC superclass.
        /// Both conditions are needed.
        /// </summary>
        private bool DetermineIsTransCdc(MemElement elem)
        {
            return elem.Name.EndsWith(UML.SUFF_Transient) && elem.HasSuperclass(elem, UML.SUPER_CDC);
        }

        /// <summary>
        /// Removes the informative and deprecated tokens from StereotypeEx and checks whether
        /// anything is left. Even then, the result is false when the Stereotype string contains
        /// admin or statistics. A StereotypeEx that holds only informative and deprecated therefore
        /// gives false.
        /// </summary>
        private bool Has61850StereotypesOtherThanInfDeprAdminStatistics(MemElement elem)
        {
            List<string> toIgnore = new List<string>();
            toIgnore.Add(UmlStereotype.INFORMATIVE);
            toIgnore.Add(UmlStereotype.DEPRECATED);
            List<string> stereoExToks = GetTokensOtherThan(elem.StereotypeEx, toIgnore);
            return stereoExToks.Count > 0 && !(elem.Stereotype.Contains(UmlStereotype.ADMIN) || elem.Stereotype.Contains(UmlStereotype.STATISTICS));
        }


        /// <summary>
        /// Splits on commas without trimming, so a token must match an ignored name exactly, spaces
        /// included. A null, empty or whitespace-only string gives an empty list.
        /// </summary>
        private List<string> GetTokensOtherThan(string stereotypeEx, List<string> toIgnore)
        {
            List<string> filtered = new List<string>();
            if (stereotypeEx == null) return filtered;
            if (stereotypeEx != null && stereotypeEx.Trim().Length <= 0) {
                return filtered;
            }
            string[] stereoToks = stereotypeEx.Split(',');
            foreach (string stereoTok in stereoToks)
            {
                if (!toIgnore.Contains(stereoTok))
                {
                    filtered.Add(stereoTok);
                }
            }

            return filtered;
        }

        /// <summary>
        /// Requires the FCDA superclass first. It then matches when the element's own name, or the
        /// name of any superclass found by a full walk that includes informative ones, starts with
        /// the given kind name.
        /// </summary>
        private bool DetermineIsSpecificFcda(MemElement elem, String name)
        {
            if (!elem.IsOrHasSuperclass(Iec61850Kind.FCDA.GetValue()))
            {
                return false;
            }
            else if (elem.Name.StartsWith(name))
            {
                return true;
            }

            var supersFlattened = CollectElemNames(GetAllSuperclassesFlattened(elem, false));
            foreach (var superName in supersFlattened)
            {
                if (superName.StartsWith(name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first list of all ancestors, each superclass followed by its own ancestors. With
        /// skipInformative, an informative superclass is left out, but its ancestors are still
        /// visited. A superclass reached by two paths appears twice.
        /// </summary>
        private List<MemElement> GetAllSuperclassesFlattened(MemElement elem, bool skipInformative)
        {
            List<MemElement> supWithSupers = new List<MemElement>();
            foreach (MemElement sup in elem.GetSuperClasses())
            {
                if (!(IsInformative(sup) && skipInformative))
                {
                    supWithSupers.Add(sup);
                }
                supWithSupers.AddRange(GetAllSuperclassesFlattened(sup, skipInformative));
            }
            return supWithSupers;
        }


        /// <summary>
        /// An element without a containing package is not informative.
        /// </summary>
        public bool IsInformative(MemElement elem)
        {
            MemPackage containingPackage = elem.ContainingPackage;
            if (containingPackage != null)
            {
                return IsInformative(containingPackage);
            }
            return false;
        }

        /// <summary>
        /// A root package is never informative. Otherwise a package is informative when its name
        /// starts with INF_PREFIX or equals DetailedDiagrams, when any ancestor is informative, or
        /// when its name equals DOC_FORMAT_STRING filled with the parent's name. Parents are found
        /// through the repository.
        /// </summary>
        public bool IsInformative(MemPackage p)
        {
            string name = p.Name;
            MemPackage parent = memoryRepository.GetContainingPackage(p);
            if (parent == null)
            {
                return false;
            }

            if (name.StartsWith(UML.INF_PREFIX) || name.Equals(UML.DetailedDiagrams))
            {
                return true;
            }
            else if (IsInformative(parent))
            {
                return true;
            }
            else
            {
                return name.Equals(String.Format(UML.DOC_FORMAT_STRING, parent.Name));
            }
        }

        private List<string> CollectElemNames(List<MemElement> elemList)
        {
            List<string> names = new List<string>();
            foreach (var e in elemList)
            {
                names.Add(e.Name);
            }
            return names;
        }

        /// <summary>
        /// True when the element is, or derives from, any of the enumerated status, setting,
        /// control or related LN base names listed in SUPER_ENUM_LNS.
        /// </summary>
        private bool DetermineIsEnumCdc(MemElement elem)
        {
            foreach (var enumeration in SUPER_ENUM_LNS)
            {
                if (elem.IsOrHasSuperclass(enumeration))
                {
                    return true;
                }
            }
            return false;
        }

        private bool DetermineIsTransCdc(MemElement elem, string name)
        {
            return name.EndsWith(UML.SUFF_Transient) && elem.HasSuperclass(elem, UML.SUPER_CDC);
        }

        /// <summary>
        /// Tracking CDC: the element is, or derives from, the class named by UML.CTS.
        /// </summary>
        private bool DetermineIsCtsCdc(MemElement elem)
        {
            return elem.IsOrHasSuperclass(UML.CTS);
        }


        /// <summary>
        /// Sets every package to CIM first, then switches the configured IEC61850 packages, then
        /// all their descendants. Elements, attributes and operations then copy their package's
        /// nature. Every element's containing package must be in GetPackages, or the lookup below
        /// throws.
        /// </summary>
        private void DefineNature()
        {
            List<MemPackage> packageListIec61850 = config.GetAllIEC61850Packages();

            foreach (MemPackage p in memoryRepository.GetPackages().Values)
            {
                // Initialize Nature
                packageNatureDic.Add(p.PackageID, Nature.CIM);
                // Compares by PackageID rather than by reference, so the configured package
                // objects need not be the same instances as the repository's.
                foreach (MemPackage pack in packageListIec61850)
                {
                    if (p.PackageID == pack.PackageID)
                    {
                        //Not Initialized to default, but final result: IEC61850
                        packageNatureDic[p.PackageID] = Nature.IEC61850;
                    }
                }
            }

            // now propagate IEC determination recursively to children of IEC packages:
            foreach (MemPackage p in packageListIec61850)
            {
                // The recursion only ever sets IEC61850, so a descendant of a configured package
                // can never keep its CIM default.
                DefIec61850NatureRecursively(p, packageNatureDic);
            }

            List<MemElement> elementList = memoryRepository.GetMemElements();
            // Init element/attribute/method nature
            foreach (MemElement e in elementList)
            {
                // Initialize Nature
                Nature nat = packageNatureDic[e.ContainingPackage.PackageID];
                // Add throws if two elements share an ID. The same holds for attribute and
                // operation IDs below.
                elementNatureDic.Add(e.ElementID, nat);
                foreach (MemAttribute attr in e.Attributes)
                {
                    attributeNatureDic.Add(attr.AttributeID, nat);
                }
                foreach (MemOperation op in e.Operations)
                {
                    operationNatureDic.Add(op.MethodID, nat);
                }

            }
        }

        public Nature GetElementNature(MemElement elem)
        {
            return elementNatureDic[elem.ElementID];
        }

        public Nature GetAttributeNature(MemAttribute attr)
        {
            return attributeNatureDic[attr.AttributeID];
        }

        public Nature GetOperationNature(MemOperation op)
        {
            return operationNatureDic[op.MethodID];
        }

        /// <summary>
        /// Gives the model package its default owner by nature. Each top package gets the working
        /// group that OwningWg.GetOwnerForTopPackage returns for its name, or else the default by
        /// nature. Whatever a top package gets is copied to all its descendants, so ownership is
        /// settled only at top level.
        /// </summary>
        private void DefineOwner()
        {
            MemPackage pack = memoryRepository.modelPackage;
            SetDefaultOwner(pack.PackageID);

            foreach (var p in pack.Packages)
            {
                // add owner for top package (sub-namespace):
                OwningWg owner = OwningWg.GetOwnerForTopPackage(p.Name);
                // A null result means the name belongs to no known working group, so the package
                // falls back to the OTHER_CIM or OTHER_IEC61850 default.
                if (owner != null)
                {
                    packageOwnerDic.Add(p.PackageID, owner);
                    // add owner for all recursive children:
                    SetOwnerRecursively(p, owner);
                }
                else
                {
                    // collect rest of packages which are not once WG-owned in order to evaluate
                    // all elems which are not WG-owned via their nature:
                    OwningWg defOwner = SetDefaultOwner(p.PackageID);
                    // defOwner is null when SetDefaultOwner failed. Null is then stored for every
                    // descendant, and DetermineAssociationOwner returns null for connectors that
                    // touch them.
                    SetOwnerRecursively(p, defOwner);
                }
            }
        }

        /// <summary>
        /// Add throws if a package ID is reached twice.
        /// </summary>
        private void SetOwnerRecursively(MemPackage pkg, OwningWg owner)
        {
            foreach (var p in pkg.Packages)
            {
                packageOwnerDic.Add(p.PackageID, owner);
                SetOwnerRecursively(p, owner);
            }
        }

        /// <summary>
        /// Stores and returns OTHER_CIM for CIM packages and OTHER_IEC61850 for any other nature.
        /// If the nature lookup fails, or the package already has an owner, the error is logged and
        /// shown and the method returns null.
        /// </summary>
        private OwningWg SetDefaultOwner(long packageID)
        {
            try
            {
                Nature n = packageNatureDic[packageID];
                if (n == Nature.CIM)
                {
                    packageOwnerDic.Add(packageID, OwningWg.OTHER_CIM);
                    return OwningWg.OTHER_CIM;
                }
                else
                {
                    packageOwnerDic.Add(packageID, OwningWg.OTHER_IEC61850);
                    return OwningWg.OTHER_IEC61850;
                }
            }
            catch (Exception e)
            {
                string msg = e.Message + ":\n" + e.StackTrace;
                _logger.Error(msg);
                MemPackage mp = memoryRepository.GetPackages()[packageID];
                _logger.Error("Error on retrieving owner for package '" + mp.Name + "'!");
                MessageBox.Show(msg);
            }
            return null;
        }

        /// <summary>
        /// Overwrites the nature of every descendant, at any depth, with IEC61850. Entries for
        /// these packages must already exist.
        /// </summary>
        private void DefIec61850NatureRecursively(MemPackage mPack, Dictionary<long, Nature> packageNatures)
        {
            foreach (var p in mPack.Packages)
            {
                // Switch Nature and invoke recursively:
                packageNatures[p.PackageID] = Nature.IEC61850;
                DefIec61850NatureRecursively(p, packageNatures);
            }
        }

        /// <summary>
        /// The model package is MODEL, a direct child of a model is TOP, and anything else is
        /// PACKAGE, including a non-model package with no parent.
        /// </summary>
        private void DefineKind(MemPackage pack)
        {
            if (pack.IsModel())
            {
                packageKindDic.Add(pack.PackageID, PackageKind.MODEL);
            }
            else
            {
                MemPackage parentPack = memoryRepository.GetContainingPackage(pack);
                if (parentPack != null)
                {
                    if (parentPack.IsModel())
                    {
                        _logger.Debug("Is TOP? Package '" + pack.Name + "': containingPack = " + parentPack.Name);
                        packageKindDic.Add(pack.PackageID, PackageKind.TOP);
                        return;
                    }
                }
                packageKindDic.Add(pack.PackageID, PackageKind.PACKAGE);
            }

        }

        /// <summary>
        /// Superclass-name test, so it also works for elements that have no entry in the kind
        /// tables. IsFCDA applies the same test.
        /// </summary>
        public bool IsAnyFCDA(MemElement elem)
        {
            return elem.IsOrHasSuperclass(UML.SUPER_FCDA);
        }

        public bool IsFCDA(MemElement elem)
        {
            return elem.IsOrHasSuperclass(UML.SUPER_FCDA);
        }

        public bool IsAnyCDC(MemElement elem)
        {
            return elem.IsOrHasSuperclass(UML.SUPER_CDC);
        }

        /// <summary>
        /// An LN class counts here only when it is not in or under the configured meta-model
        /// package.
        /// </summary>
        public bool Is74LN(MemElement elem)
        {
            return IsElemAnyLN(elem) && !IsFromMetaModel(elem);
        }

        public bool IsFromMetaModel(MemElement elem)
        {
            return IsInOrUnderPackage(elem.ContainingPackage, config.Get(ValidatorConfig.IEC61850_META_MODEL_PACKAGE));
        }

        /// <summary>
        /// True only when the map has exactly one key and that key is NO_CODE, meaning no literal
        /// has a code. An empty map gives false.
        /// </summary>
        public bool HasNoCodes(Dictionary<string, List<MemAttribute>> literalsPerCode)
        {
            return literalsPerCode.ContainsKey(NO_CODE) && literalsPerCode.Count == 1;
        }

        /// <summary>
        /// True when no literal lacks a code. An empty map also gives true.
        /// </summary>
        public bool HasOnlyNonEmptyCodes(Dictionary<string, List<MemAttribute>> literalsPerCode)
        {
            return !literalsPerCode.ContainsKey(NO_CODE);
        }

        /**
         * Get objects whose names occur more than once, grouped per name.
         */
        public static Dictionary<string, List<T>> CollectDuplicateNames<T>(List<T> objs) where T : MemObject
        {
            // namesChecker keeps the first object seen for each name. When a name is seen again,
            // that first object and each later one go into the result list.
            Dictionary<string, List<T>> duplicateNames = new Dictionary<string, List<T>>();
            Dictionary<string, T> namesChecker = new Dictionary<string, T>();
            // Find duplicates
            foreach (T obj in objs)
            {
                // Null objects and blank names are skipped. Names are compared exactly, so "A" and
                // "a" are different names.
                if (obj == null || obj.Name == null || obj.Name.Trim().Length <= 0)
                {
                    // Missing names are found by other methods
                    continue;
                }
                string name = obj.Name;
                // For the names A, B, A, A the result is {A: [first A, second A, third A]}. B does
                // not appear.
                bool isDuplicate = namesChecker.ContainsKey(name);
                if (isDuplicate)
                {
                    if (!duplicateNames.ContainsKey(name))
                    {
                        // Add first occurence:
                        List<T> lList = new List<T>() { namesChecker[name] };
                        duplicateNames.Add(name, lList);
                    }
                    // Add all other occurences:
                    duplicateNames[name].Add(obj);
                }
                else
                {
                    namesChecker.Add(name, obj);
                }
            }
            return duplicateNames;
        }

        /**
         * Get literal descriptions that occur more than once & are not non-existing/zero-length.
         */
        public static List<List<T>> CollectDuplicateDescription<T>(List<T> objs) where T : MemObject
        {
            // Groups objects by trimmed notes and keeps only groups with two or more members. Each
            // new object is compared with the first member of every group, so the work grows with
            // the number of objects times the number of groups.
            List<List<T>> dupDescriptions = new List<List<T>>();
            foreach (T obj in objs)
            {
                // Skip literals which are not specified:
                if (obj == null || obj.Notes == null || obj.Notes.Trim().Length <= 0)
                {
                    // Missing descriptions are found by other methods
                    continue;
                }

                bool found = false;
                for (int i = 0; i < dupDescriptions.Count; i++)
                {
                    List<T> lList = dupDescriptions[i];
                    // Notes are trimmed on both sides, so "text " and "text" fall into one group.
                    // Groups have distinct first notes, so at most one group matches.
                    if (lList[0].Notes.Trim().Equals(obj.Notes.Trim()))
                    {
                        dupDescriptions[i].Add(obj);
                        found = true;
                    }
                }
                if (!found)
                {
                    dupDescriptions.Add(new List<T>() { obj });
                }
            }

            // Filter out all list with only one occurence:
            List<List<T>> filteredList = new List<List<T>>();
            foreach(var lList in dupDescriptions)
            {
                // Single-member groups are dropped. The notes "a", "b", "a" give one group holding
                // the two "a" objects.
                if (lList.Count > 1) filteredList.Add(lList);
            }

            return filteredList;
        }

        /// <summary>
        /// Classifies one attribute from its owning class and its type, reading the element kind
        /// tables. DefineElementKind must have run. The first matching branch decides the kind.
        /// </summary>
        private AttributeKind DetermineAttributeKind(MemElement containingClass, MemElement type, MemAttribute attr)
        {
            AttributeKind kind;
            bool isEnumType = IsEnumeratedType(containingClass);
            // A null type means an untyped attribute. It is a literal only inside an enumerated
            // class, and its kind follows the class: abbreviation, condition, coded
            // (PACKED_LITERAL) or plain. In a CIM enumeration the IEC61850 tests fail, so the
            // result is LITERAL.
            if (type == null)
            {
                // we have an enum literal
                if (!isEnumType)
                {
                    return AttributeKind.NONE;
                }

                if (IsElemAbbreviationEnumeration(containingClass))
                {
                    kind = AttributeKind.ABBR_LITERAL;
                }
                else if (IsElemConditionEnumeration(containingClass))
                {
                    kind = AttributeKind.COND_LITERAL;
                }
                else if (IsElemCodedEnum(containingClass))
                {
                    kind = AttributeKind.PACKED_LITERAL;
                }
                else
                {
                    kind = AttributeKind.LITERAL;
                }
            }
            else
            {
                // The branch follows the nature of the class that owns the attribute, not of the
                // type. A CIM class with an IEC61850-typed attribute is tested with the CIM rules
                // only.
                if (packageNatureDic[containingClass.ContainingPackage.PackageID] == Nature.CIM)
                {
                    if (IsElemPrimitive(type))
                    {
                        kind = AttributeKind.PRIM;
                    }
                    else if (IsElemDatatype(type))
                    {
                        kind = AttributeKind.DT;
                    }
                    else if (IsElemCompound(type))
                    {
                        kind = AttributeKind.COMP;
                    }
                    else if (IsEnumeratedType(type))
                    {
                        kind = AttributeKind.ENUMCIM;
                    }
                    else
                    {
                        // A CIM attribute whose type fits no CIM kind is still accepted as
                        // ATTRIBUTE, with a warning, rather than failing LoadAtributeKinds.
                        _logger.Warn("Unclassified CIM attribute in: " + Util.GetQualifiedName(containingClass) + "." + attr.Name);
                        kind = AttributeKind.ATTRIBUTE;
                    }
                }
                else
                {
                    // Tested in order: interface, basic, structured, packed list, enumeration and
                    // coded enumeration, then the DA kinds, then the FCDA kinds, then the
                    // tracking, enumerated and transient CDC kinds, then any CDC. Within each
                    // group, the specific kinds come before the generic superclass test
                    // (IsElemAnyDA, IsAnyFCDA, IsElemAnyCDC), which would otherwise match first.
                    if (type.IsInterface())
                    {
                        kind =  AttributeKind.IF;
                    }
                    else if (IsElemBasic(type))
                    {
                        kind = AttributeKind.BASIC;
                    }
                    else if (IsElemStructured(type))
                    {
                        kind = AttributeKind.STRUCTURED;
                    }
                    else if (IsElemPackedList(type))
                    {
                        kind = AttributeKind.PACKED_BASIC;
                    }
                    else if (IsElemEnumeration(type))
                    {
                        kind = AttributeKind.ENUM61850;
                    }
                    else if (IsElemCodedEnum(type))
                    {
                        kind = AttributeKind.PACKED_ENUM;
                    }

                    else if (IsElemCodedEnumDA(type))
                    {
                        kind = AttributeKind.PACKED_ENUM_DA;
                    }
                    else if (IsElemEnumDA(type))
                    {
                        kind = AttributeKind.ENUM_DA;
                    }
                    else if (IsElemPackedListDA(type))
                    {
                        kind = AttributeKind.PACKED_PRIM_DA;
                    }
                    else if (IsElemPrimitiveDA(type))
                    {
                        kind = AttributeKind.PRIM_DA;
                    }
                    else if (IsElemComposedDA(type))
                    {
                        kind = AttributeKind.COMP_DA;
                    }
                    else if (IsElemAnyDA(type))
                    {
                        kind = AttributeKind.DA;
                    }

                    else if (IsElemCodedEnumFCDA(type))
                    {
                        kind = AttributeKind.PACKED_ENUM_FCDA;
                    }
                    else if (IsElemEnumFCDA(type))
                    {
                        kind = AttributeKind.ENUM_FCDA;
                    }
                    else if (IsElemPackedListFCDA(type))
                    {
                        kind = AttributeKind.PACKED_LIST_FCDA;
                    }
                    else if (IsElemComposedFCDA(type))
                    {
                        kind = AttributeKind.COMP_FCDA;
                    }
                    else if (IsAnyFCDA(type))
                    {
                        kind = AttributeKind.FCDA;
                    }

                    else if (IsElemTrackingDerivedCDC(type))
                    {
                        kind = AttributeKind.CTS_DO;
                    }
                    else if (IsElemEnumCDC(type))
                    {
                        kind = AttributeKind.ENUM_DO;
                    }
                    else if (IsElemTransientCDC(type))
                    {
                        kind = AttributeKind.TRANS_DO;
                    }

                    else if (IsElemAnyCDC(type) && !IsFromMetaModel(type))
                    {
                        // A CDC-typed attribute of an LN class is a data object (DO). Inside any
                        // other class, such as a CDC, it is a sub data object (SDO). CDCs from the
                        // meta-model package are left to the fallback below.
                        kind = IsElemAnyLN(containingClass) ? AttributeKind.DO : AttributeKind.SDO;

                    }
                    else
                    {
                        // Unclassified IEC61850 attributes become ATTRIBUTE. As with classes, the
                        // error log is written only outside the configured 7-2 package.
                        if (!IsFrom72(containingClass))
                        {
                            // Only report here if non-7-2 
                            _logger.Error("unclassified 7-4/7-3 attribute in : " + containingClass.Name + "." + attr.Name);
                        }
                        else
                        {
                            _logger.Debug("unclassified 7-2 attribute: " + containingClass.Name + "." + attr.Name);
                        }
                        kind = AttributeKind.ATTRIBUTE;
                    }
                }
            }
            return kind;
        }

        /// <summary>
        /// True for CIM elements whose kind is datatype, enumeration, primitive or compound. An
        /// enumeration is also recognised by its UML type.
        /// </summary>
        public bool IsUsedAsTypeForCimAttributes(MemElement elem)
        {
            return (GetElementNature(elem) == Nature.CIM)
                && (IsElemDatatype(elem) || IsElemEnumeration(elem) || IsElemPrimitive(elem) || IsElemCompound(elem));
        }


        /// <summary>
        /// Same rules as IsInformative(MemPackage), but it walks the package's own
        /// ContainingPackage property instead of asking the repository.
        /// </summary>
        public bool DeterminePackageIsInformative(MemPackage p)
        {
            string name = p.Name;
            MemPackage parent = p.ContainingPackage;
            if (parent == null)
            {
                return false;
            }

            if (name.StartsWith(UML.INF_PREFIX) || name.Equals(UML.DetailedDiagrams))
            {
                return true;
            }
            else if (DeterminePackageIsInformative(parent))
            {
                return true;
            }
            else
            {
                return IsDocDiagramPackage(p);
            }
        }

        /// <summary>
        /// A package whose name is DOC_FORMAT_STRING filled with its parent's name counts as a
        /// documentation diagram package. A package without a parent never does.
        /// </summary>
        private bool IsDocDiagramPackage(MemPackage pack)
        {
            MemPackage parent = pack.ContainingPackage;
            if (parent == null) return false;
            return pack.Name.Equals(String.Format(UML.DOC_FORMAT_STRING, parent.Name));
        }

        public bool DetermineElementIsInformative(MemElement elem)
        {
            return DeterminePackageIsInformative(elem.ContainingPackage);
        }

        /// <summary>
        /// Literals are never informative. Other attributes inherit the informative status of their
        /// owning element's package. An owner that cannot be found gives false.
        /// </summary>
        public bool DetermineAttributeIsInformative(MemAttribute attr)
        {
            if (!AttributeIsLiteral(attr))
            {
                MemElement containg = memoryRepository.GetMemElementById(attr.ParentID);
                if (containg != null && DetermineElementIsInformative(containg))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each tag name not in the predefined list for the attribute's nature is returned, once
        /// per tag. Two unknown tags with the same name appear twice.
        /// </summary>
        public List<string> GetUnallowedAttributeTagNames(MemAttribute attr)
        {
            // Create set of all tagged values for this attribute:
            List<MemAttributeTag> attrTags = attr.TaggedValues;
            List<string> unallowedTags = new List<string>();
            List<string> predefTags = GetPredefinedAttributeTagNames(attr);
            // Test if all tags from attribute tags are predefined:
            foreach (MemAttributeTag tag in attrTags)
            {
                if (!predefTags.Contains(tag.Name)) unallowedTags.Add(tag.Name);
            }
            return unallowedTags;
        }


        public List<string> GetPredefinedAttributeTagNames(MemAttribute attr)
        {
            List<string> tags = (GetAttributeNature(attr) == Nature.CIM) ? CIM_ATTR_TAGS : IEC61850_ATTR_TAGS;
            return tags;
        }

        /// <summary>
        /// Lower-cases the token and treats any word ending in "s" as plural unless it ends with an
        /// excluded suffix. "Breakers" gives true. "Status", "Class" (via "ss") and "Bias" give
        /// false. A null or empty token gives false.
        /// </summary>
        public bool LooksLikePlural(string token)
        {
            string[] exclusionSuffixes = new string[] { "ss", "ous", "ius", "status", "bus", "basis", "alias", "dynamics", "series", "gas", "francis", "axis", "rans", "diagnosis", "bias" };

            if (token == null || token.Length <= 0)
            {
                return false;
            }
            string lowerToken = token.ToLower();

            if (lowerToken.EndsWith("s"))
            {
                foreach (string excl in exclusionSuffixes)
                {
                    if (lowerToken.EndsWith(excl))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A connector is an end mapping when the natures stored under its two end IDs differ.
        /// </summary>
        public bool IsAssocEndMapping(MemConnector conn)
        {
            Nature clientNature = elementNatureDic[conn.ClientEnd.ConnectorEndID];
            Nature supplierNature = elementNatureDic[conn.SupplierEnd.ConnectorEndID];
            return clientNature != supplierNature;
        }

        public Nature GetAssocNature(MemConnector conn)
        {
            // Mixed-nature connectors count as IEC61850. Otherwise the nature of both ends, which
            // is the same, is returned.
            return IsAssocEndMapping(conn) ? Nature.IEC61850 : elementNatureDic[conn.ClientEnd.ConnectorEndID];
        }

        public bool IsAtLeastOneConnectorEndPublic(MemConnector conn)
        {
            return (conn.ClientEnd.Visibility == UmlVisibility.PUBLIC || conn.SupplierEnd.Visibility == UmlVisibility.PUBLIC);
        }

        /// <summary>
        /// True when the connector has no direction but at least one end has navigability set, so
        /// direction and navigability disagree.
        /// </summary>
        public bool IsConnectorDirectionMismatchForEnds(MemConnector conn)
        {
            return (conn.Direction == UmlConnectorDirection.UNSPECIFIED)
            && ((conn.ClientEnd.Navigable != UmlConnectorNavigability.UNSPECIFIED) || (conn.SupplierEnd.Navigable != UmlConnectorNavigability.UNSPECIFIED));
        }

        /// <summary>
        /// Each call builds a new list, so callers may change it. A nature other than CIM or
        /// IEC61850 gives an empty list. The other GetAllowed* methods below work the same way.
        /// </summary>
        public List<string> GetAllowedOperationStereotypes(Nature nature)
        {
            List<string> stereos = new List<string>();
            if (nature == Nature.CIM)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
                stereos.Add(UmlStereotype.EVENT);
            }
            else if (nature == Nature.IEC61850)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
                stereos.Add(UmlStereotype.EVENT);
            }
            return stereos;
        }


        public List<string> GetAllowedOperationParameterStereotypes(Nature operationNature)
        {
            return GetAllowedOperationStereotypes(operationNature);
        }

        /// <summary>
        /// CIM dependencies may also carry import and isBasedOn stereotypes. IEC61850 dependencies
        /// may only be deprecated.
        /// </summary>
        public List<string> GetAllowedDependencyStereotypes(Nature nature)
        {
            List<string> stereos = new List<string>();
            if (nature == Nature.CIM)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.IMPORT);
                stereos.Add(UmlStereotype.ISBASEDON);
            }
            else if (nature == Nature.IEC61850)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
            }
            return stereos;
        }

        public List<string> GetAllowedAssociationStereotypes(Nature nature)
        {
            List<string> stereos = new List<string>();
            if (nature == Nature.CIM)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
            }
            else if (nature == Nature.IEC61850)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
            }
            return stereos;
        }


        public List<string> GetAllowedConnectorEndStereotypes(Nature nature)
        {
            List<string> stereos = new List<string>();
            if (nature == Nature.CIM)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
            }
            else if (nature == Nature.IEC61850)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
            }
            return stereos;
        }


        public List<string> GetAllowedPackageStereotypes(Nature nature)
        {
            List<string> stereos = new List<string>();
            if (nature == Nature.CIM)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
            }
            else if (nature == Nature.IEC61850)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
            }
            return stereos;
        }


        public List<string> GetAllowedDiagramStereotypes(Nature nature)
        {
            List<string> stereos = new List<string>();
            if (nature == Nature.CIM)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
            }
            else if (nature == Nature.IEC61850)
            {
                stereos.Add(UmlStereotype.DEPRECATED);
                stereos.Add(UmlStereotype.INFORMATIVE);
            }
            return stereos;
        }


        /// <summary>
        /// Returns the shared static list for the nature, which callers must not change.
        /// </summary>
        public List<string> GetPredefinedConnectorTagNames(Nature nature)
        {
            List<string> predefTags = (nature == Nature.CIM) ? CIM_CONNECTOR_TAGS : IEC61850_CONNECTOR_TAGS;
            return predefTags;
        }

        /// <summary>
        /// Reads each end's owner from its element's package and lets OwningWg decide between the
        /// two owners. A missing package entry throws. A null owner, left by a failed
        /// SetDefaultOwner, gives null.
        /// </summary>
        public OwningWg DetermineAssociationOwner(MemConnector conn)
        {
            MemElement client = memoryRepository.GetMemElementById(conn.ClientID);
            MemElement supplier = memoryRepository.GetMemElementById(conn.SupplierID);

            OwningWg ownerClient = GetPackageOwnerDic()[client.ContainingPackage.PackageID];
            OwningWg ownerSupplier = GetPackageOwnerDic()[supplier.ContainingPackage.PackageID];

            if (ownerClient == null || ownerSupplier == null) {
                _logger.Debug("getOwner() called before both ends initialised - returning null.");
                return null;
            }

            return OwningWg.determineAssociationOwner(ownerClient, ownerSupplier);
        }

        /// <summary>
        /// Walks up until the parent is the model. pack must not be the model itself and must lie
        /// below a model, since a null parent on the way throws.
        /// </summary>
        public MemPackage GetModel(MemPackage pack)
        {
            MemPackage parent = pack.ContainingPackage;
            if (parent.IsModel()) return parent;
            return GetModel(parent);
        }

        /// <summary>
        /// A diagram inside an element takes that element's nature. Otherwise a diagram inside a
        /// package takes the package's nature. With neither ID positive, the result is null.
        /// </summary>
        public Nature GetDiagramNaure(MemDiagram diag)
        {
            if (diag.ParentID > 0)
            {
                //Is this really a MemElement and no MemPackage?
                MemElement parent = memoryRepository.GetMemElementById(diag.ParentID);
                return GetElementNature(parent);
            } else if (diag.PackageID > 0)
            {
                return GetPackageNatureDic()[diag.PackageID];
            }
            return null;
        }

        // Abbreviations:
        // Collect all literal lists for abbreviations.

        public Dictionary<string, string> GetAbbreviatedTermsSortedPerDecreasingLength()
        {
            // Built on first call and cached. If there are no abbreviation terms at all, the cache
            // stays empty and the sort is redone on each call.
            if (_sortedAbbrTerms == null || _sortedAbbrTerms.Count == 0)
            {
                _sortedAbbrTerms = SortByDecreasingLength(AbbrLiteralsToTerms());
            }
            return _sortedAbbrTerms;
        }

        /**
         * Instead of using TreeSet<K, V>, we sort the map here:
         */
        public Dictionary<string, string> SortByDecreasingLength(Dictionary<string, string> items)
        {
            // Returns a new dictionary whose keys were added from the longest to the shortest.
            // Keys "Ab", "Abc" and "A" are added as "Abc", "Ab", "A". Array.Sort is not stable, so
            // the order among keys of equal length is not fixed.
            if (items.Count <= 0) return new Dictionary<string, string>();
            String[] keyList = items.Keys.ToArray<String>();
            Array.Sort(keyList, CompareLengths);
            Dictionary<string, string> sorted = new Dictionary<string, string>();
            foreach (String key in keyList)
            {
                sorted.Add(key, items[key]);
            }
            return sorted;
        }

        /// <summary>
        /// Returns -1 when s1 is longer, so longer strings sort first. Equal lengths give 0.
        /// </summary>
        private int CompareLengths(String s1, String s2)
        {
            int s1Length = s1.Length;
            int s2Length = s2.Length;
            return s1Length > s2Length ? -1 : (s1Length == s2Length) ? 0 : 1;
        }

        /// <summary>
        /// Decomposes attribute names only for 7-4 LN classes; for any other class the result is
        /// null. When no sorted terms are passed in, fresh unsorted terms from AbbrLiteralsToTerms
        /// are used instead.
        /// </summary>
        public NameDecomposition GetNameDecomposition(MemAttribute attr, MemElement containingClass, Dictionary<string, string> sortedAbbrTerms)
        {
            NameDecomposition nmDec = null;

            if (Is74LN(containingClass) && nmDec == null)
            {
                // LLN & PTRC case
                Dictionary<string, string> terms = sortedAbbrTerms != null ? sortedAbbrTerms : AbbrLiteralsToTerms();
                _logger.Debug("containingClass = " + containingClass.Name + " terms.Count = " + terms.Count);
                nmDec = new NameDecomposition(attr.Name, new NorberelDictionary<string, string>(terms));
            }

            return nmDec;
        }

        /// <summary>
        /// Keeps the literals of abbreviation enumerations whose own package is in
        /// packageIDsInScope. DeterminePackagesInScope and LoadAtributeKinds must have run, or
        /// nothing is found.
        /// </summary>
        public List<MemAttribute> FindAbbreviationLiterals(List<MemElement> elements)
        {
            List<MemAttribute> literals = new List<MemAttribute>();
            foreach (var elem in elements)
            {
                // Use all packages in scope (no dynamic limit) for abbr analysis:
                if (packageIDsInScope.Contains(elem.ContainingPackage.PackageID))
                {
                    // FindEnumLiterals depends on attributeKindDic. Attributes outside the loaded
                    // scope have no kind and are never returned.
                    foreach (var attr in FindEnumLiterals(elem.Attributes))
                    {
                        if (IsElemAbbreviationEnumeration(elem))
                        {
                            literals.Add(attr);
                        }
                    }
                }
            }
            return literals;
        }

        public List<MemAttribute> FindEnumLiterals(List<MemAttribute> attributes)
        {
            List<MemAttribute> literals = new List<MemAttribute>();
            foreach (var attr in attributes)
            {
                if (AttributeIsLiteral(attr))
                {
                    literals.Add(attr);
                }
            }
            return literals;
        }

        /// <summary>
        /// An attribute counts as a literal when its stored kind is one of the four literal kinds.
        /// Attributes without an entry give false.
        /// </summary>
        public bool AttributeIsLiteral(MemAttribute attr)
        {
            return attributeKindDic.ContainsKey(attr.AttributeID) && (attributeKindDic[attr.AttributeID] == AttributeKind.LITERAL
                || attributeKindDic[attr.AttributeID] == AttributeKind.ABBR_LITERAL || attributeKindDic[attr.AttributeID] == AttributeKind.COND_LITERAL
                || attributeKindDic[attr.AttributeID] == AttributeKind.PACKED_LITERAL);
        }

        //
        // least common check functions. 
        //
        public bool IsElemTransientCDC(MemElement elem)
        {
            // Each IsElem* helper that uses a kind table returns false for elements without an
            // entry. Out-of-scope elements have no IEC61850 kind, so every IEC61850 test fails for
            // them.
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.TRANS_CDC;
            return false;
        }

        public bool IsElemTrackingDerivedCDC(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.CTS_CDC;
            return false;
        }

        public bool IsElemAnyLN(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.LN;
            return false;
        }

        /// <summary>
        /// An element is an enumeration when any of three tests holds: CIM kind ENUM, IEC61850 kind
        /// ENUM, or UML type "enumeration" in any case. The last test also covers elements that
        /// have no table entry.
        /// </summary>
        public bool IsElemEnumeration(MemElement elem)
        {
            try { 
                if (elementCimKindDic.ContainsKey(elem.ElementID) && elementCimKindDic[elem.ElementID] == CimKind.ENUM) return true;
                if (elementIec61850KindDic.ContainsKey(elem.ElementID) && elementIec61850KindDic[elem.ElementID] == Iec61850Kind.ENUM) return true;
                // Throws if Type is null. The catch below logs the error, shows it in a message
                // box and returns false.
                if (elem.Type.ToLower().Equals("enumeration")) return true;
                return false;
            }
            catch (Exception ex) {
                string msg = ex.Message + ":\nelement: " + elem.Name + "\n" + ex.StackTrace;
                _logger.Error(msg);
                MessageBox.Show(msg);
            }
            return false;
        }

        public bool IsElemCodedEnum(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.PACKED_ENUM;
            return false;
        }

        public bool IsElemAbbreviationEnumeration(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.ABBR_ENUM;
            return false;
        }

        public bool IsElemConditionEnumeration(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.COND_ENUM;
            return false;
        }

        public bool IsElemPrimitive(MemElement elem)
        {
            if (elementCimKindDic.ContainsKey(elem.ElementID))
                return elementCimKindDic[elem.ElementID] == CimKind.PRIM;
            return false;
        }

        public bool IsElemDatatype(MemElement elem)
        {
            if (elementCimKindDic.ContainsKey(elem.ElementID))
                return elementCimKindDic[elem.ElementID] == CimKind.DT;
            return false;
        }

        public bool IsElemCompound(MemElement elem)
        {
            if (elementCimKindDic.ContainsKey(elem.ElementID))
                return elementCimKindDic[elem.ElementID] == CimKind.COMP;
            return false;
        }

        public bool IsElemPackedList(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.PACKED_BASIC;
            return false;
        }

        public bool IsElemBasic(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.BASIC;
            return false;
        }

        public bool IsElemStructured(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.STRUCTURED;
            return false;
        }

        public bool IsElemCodedEnumDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.PACKED_ENUM_DA;
            return false;
        }

        public bool IsElemEnumDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.ENUM_DA;
            return false;
        }

        public bool IsElemPackedListDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.PACKED_PRIM_DA;
            return false;
        }

        public bool IsElemPrimitiveDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.PRIM_DA;
            return false;
        }

        public bool IsElemComposedDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.COMP_DA;
            return false;
        }

        public bool IsElemCodedEnumFCDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.CODED_ENUM_FCDA;
            return false;
        }

        public bool IsElemEnumFCDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.ENUM_FCDA;
            return false;
        }

        public bool IsElemPackedListFCDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.PACKED_LIST_FCDA;
            return false;
        }

        public bool IsElemComposedFCDA(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.COMP_FCDA;
            return false;
        }

        public bool IsElemEnumCDC(MemElement elem)
        {
            if (elementIec61850KindDic.ContainsKey(elem.ElementID))
                return elementIec61850KindDic[elem.ElementID] == Iec61850Kind.ENUM_CDC;
            return false;
        }

        /// <summary>
        /// Superclass-name test rather than a table lookup, so it works for any element, whether in
        /// scope or not.
        /// </summary>
        public bool IsElemAnyDA(MemElement elem)
        {
            return elem.IsOrHasSuperclass(UML.SUPER_DA);
        }

        public bool IsElemAnyFCDA(MemElement elem)
        {
            return elem.IsOrHasSuperclass(UML.SUPER_FCDA);
        }

        public bool IsElemFCDA(MemElement elem)
        {
            return elem.IsOrHasSuperclass(UML.SUPER_FCDA);
        }

        /// <summary>
        /// Superclass-name test used by DetermineAttributeKind for the generic CDC case, after the
        /// specific CDC kinds have been tested.
        /// </summary>
        public bool IsElemAnyCDC(MemElement elem)
        {
            return elem.IsOrHasSuperclass(UML.SUPER_CDC);
        }
    }
}
