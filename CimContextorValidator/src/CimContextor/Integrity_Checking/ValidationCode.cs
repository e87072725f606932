using System;
using System.Linq;

namespace CimContextor.Integrity_Checking
{
    public static class ValidationCode
    {
        /// <summary>
        /// These are static readonly rather than const, so other assemblies read the value at run
        /// time instead of compiling a copy into their own code.
        /// </summary>
        public static readonly string E001 = "E001"; // Set's English name is empty
        public static readonly string E002 = "E002"; // Set's English Definition is empty
        public static readonly string E003 = "E003"; // Profile is missing required norm: EA_GUID    
        public static readonly string E004 = "E004"; // A package has a package/sub-package with the same English name
        public static readonly string E005 = "E005"; // A package in a CIM data set doesn't have the right sub-package types
        public static readonly string E006 = "E006"; // Class has stereotype, but no CIMVersion
        public static readonly string E007 = "E007"; // Element is not the start of an association or any kind of connector

        /// <summary>
        /// E008 and E004 both describe a package and a sub-package sharing an English name; they
        /// are still separate codes and each must keep its own string.
        /// </summary>
        public static readonly string E008 = "E008"; // A package with a subpackage of the same English name, E-A does not allow this
        public static readonly string E009 = "E009"; // The Enumerations package is placed in the wrong position within a data set
        public static readonly string E010 = "E010"; // A class with the same English name and stereotype exists in two packages with the same CIMVersion.
        public static readonly string E011 = "E011"; // A class with stereotype and CIMVersion does not have required sub-package
        /// <summary>
        /// E012 carries no description here, so its meaning rests only on the check that reports
        /// it.
        /// </summary>
        public static readonly string E012 = "E012";
        public static readonly string E013 = "E013"; // An abstract class in a CIM class package has a base class specified
        public static readonly string E014 = "E014"; // Attribute isn't in the Group 2 subpackage of the Parent class
        public static readonly string E015 = "E015"; // Attribute has non-MND (mandatory) cardinality and doesn't have a default value
        public static readonly string E016 = "E016"; // A stereotype is used multiple times for the UML element
        public static readonly string E017 = "E017"; // Package has multiple versions of a stereotype when it can only have one
        public static readonly string E018 = "E018"; // A Package names that says "by ErrorCode" as opposed to "by ErrorCodeSymbol"
        public static readonly string E019 = "E019"; // Duplicate Short Names in PackageImplementation Package
        public static readonly string E020 = "E020"; // Missing Package in PackageImplementation Package
        /// <summary>
        /// Warning codes restart at 001, so a number is unique only together with its letter
        /// prefix.
        /// </summary>
        public static readonly string W001 = "W001"; // Redundant Dependency
        public static readonly string W002 = "W002"; // Inherited relation refers to an attribute, method, package or a CIM class that is rolled up with another CIM class (Possibly caused by CIMVersion tags)
        public static readonly string W003 = "W003"; // Domain has an array of enumerations, rather than explicitly setting the value to EnumerationClass
        /// <summary>
        /// W004 likewise has no description beside it.
        /// </summary>
        public static readonly string W004 = "W004";
        public static readonly string W005 = "W005"; // Domain is missing a base type
        public static readonly string W006 = "W006"; // Domain has Base Type of "None"
        public static readonly string W007 = "W007"; // Using multiple namespace select, this domain already exists in that namespace (Levenshtein distance)
        public static readonly string W008 = "W008"; // A class has a class dependency to the Real domain, better practice is not to have that.
        public static readonly string W009 = "W009"; // In a Data Profile, there is a normative dependency whose supplier isn't cim18
        public static readonly string W010 = "W010"; // A stereotype or CIM version tagged values is missing from a package in a data set.

        public static readonly string I001 = "I001"; // A class is missing a diagram (A boundary class is acceptable).
        public static readonly string I002 = "I002"; // A class has no attributes
        public static readonly string I003 = "I003"; // Package contains a CIM class that is not used in the data set (via associations and inheritance).
        public static readonly string I004 = "I004"; // Package contains a CIM class whose CIMVersion tag value != the package's CIMVersion tag value (unless the class has other versions elsewhere in the package).
        public static readonly string I005 = "I005"; // A package and one of its subpackages are included among selected packages.    
    }

    /// <summary>
    /// The levels are plain strings, not an enum, so any comparison against them is case-sensitive
    /// and must use these exact values.
    /// </summary>
    public static class Severity
    {
        public static readonly string INFO = "INFO";
        public static readonly string WARNING = "WARNING";
        public static readonly string ERROR = "ERROR";
    }
}
