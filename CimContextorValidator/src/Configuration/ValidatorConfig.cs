/*
 * Holds the validator's settings as name/value strings, stored in the notes of a configuration
 * element fetched through ConfigurationManager, one "name=value" entry per line.
 * LoadValidatorConfiguration must be called first. It sets the repository and element that later
 * writes use, and either parses the notes or, when they are empty, writes default values.
 * SetConfigItems, AddOrUpdateValues and Set each rewrite all items to the element at once.
 * CheckParamValuesForExistence resolves package-valued settings into static MemPackage lists
 * shared by every instance, which GetAllIEC61850Packages and InScope then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using EA;
using CimToolsUtilities.SQLLoader;
using CimContextor.Configuration;

namespace CimContextor.Validator.Configuration
{
    public class ValidatorConfig
    {
        /// <summary>
        /// Name of the element holding the settings inside ConfigurationManager.CONFIG_PACKAGE.
        /// </summary>
        public static readonly string CONFIG_ELEMENT = "Validator";
        /// <summary>
        /// Written between entries, since the notes are stored as HTML; LoadConfiguration reads the
        /// entries back by splitting on newlines.
        /// </summary>
        private const string LINEBREAK = "<BR/>";
        /// <summary>
        /// ClearValues gives parameters whose names end in this suffix the value "false" instead of
        /// an empty value.
        /// </summary>
        private const string ON_SUFFIX = ".on";
        public static string LOG_DIR = "log_dir";
        public static string NATURE_IEC61850 = "nature.iec61850";
        public static string IEC61850_72_PACKAGE = "iec61850.packages72";
        public static string IEC61850_73_PACKAGES = "iec61850.packages73";
        public static string IEC61850_74_PACKAGES = "iec61850.packages74";
        public static string IEC61850_META_MODEL_PACKAGE = "iec61850.packageMetaModel";
        public static string IEC61850_72_TOP_PACKAGE = "iec61850.package72Top";
        public static string IEC61850_PACKAGES_LN = "iec61850.packagesLn";
        public static string IEC61850_PACKAGES_CDC = "iec61850.packagesCdc";
        public static string IEC61850_PACKAGES_DA = "iec61850.packagesDa";
        public static string IEC61850_PACKAGES_BASIC = "iec61850.packagesBasic";
        public static string IEC61850_PACKAGE_PRES_COND = "iec61850.packagePresCond";
        public static string IEC61850_PACKAGE_FC = "iec61850.packageFC";
        public static string IEC61850_PACKAGE_TRG_OP = "iec61850.packageTrgOp";
        public static string IEC61850_PACKAGES_DO_ABBR = "iec61850.packagesDoAbbr";
        public static string IEC61850_PACKAGE_LN_MAPS = "iec61850.packageLnMaps";
        public static string IEC61850_PACKAGES_ENUMS_XML = "iec61850.packagesEnumsXml";


        public static string PACKAGES_ON = "packages.on";
        public static string CLASSES_ON = "classes.on";
        public static string ASSOCIATIONS_ON = "associations.on";
        public static string ATTRIBUTES_ON = "attributes.on";
        public static string OPERATIONS_ON = "operations.on";
        public static string DEPENDENCIES_ON = "dependencies.on";
        public static string DIAGRAMS_ON = "diagrams.on";

        public static string SCOPE = "scope";
        public static string DB_PROJ_SRC = "db.projectSource";
        public static string DB_DRIVER = "db.driver";
        public static string DB_CERTIFICATE_HANDLING = "db.certificateHandling";

        /// <summary>
        /// These are the parameter names that SetConfigItems keeps and ClearValues writes, in this
        /// order. LOG_DIR and the DB_ names are not listed, so SetConfigItems drops them, while Set
        /// and AddOrUpdateValues still accept them.
        /// </summary>
        private string[] defaultParams = { NATURE_IEC61850, IEC61850_72_PACKAGE,
                IEC61850_73_PACKAGES, IEC61850_74_PACKAGES, IEC61850_META_MODEL_PACKAGE, IEC61850_72_TOP_PACKAGE,
                IEC61850_PACKAGES_LN, IEC61850_PACKAGES_CDC, IEC61850_PACKAGES_DA, IEC61850_PACKAGES_BASIC,
                IEC61850_PACKAGE_PRES_COND, IEC61850_PACKAGE_FC,  IEC61850_PACKAGE_TRG_OP,
                IEC61850_PACKAGES_DO_ABBR, IEC61850_PACKAGE_LN_MAPS, IEC61850_PACKAGES_ENUMS_XML,
                PACKAGES_ON, CLASSES_ON, ATTRIBUTES_ON, OPERATIONS_ON, DEPENDENCIES_ON, ASSOCIATIONS_ON,
                DIAGRAMS_ON, SCOPE };
        /// <summary>
        /// Keyed by the exact parameter name; LoadConfiguration and SetConfigItems replace it as a
        /// whole.
        /// </summary>
        private Dictionary<string, string> configItems = new Dictionary<string, string>();
        /// <summary>
        /// Null until LoadValidatorConfiguration or UpdateStore fetches it.
        /// </summary>
        private EA.Element configElement { get; set; } = null;
        
        private EA.Repository repo = null;
        private ConfigurationManager configManager { get; set; } = null;
        // IEC 61850
        public static List<MemPackage> NATURE_IEC61850_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_72_PACKAGE_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_73_PACKAGES_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_74_PACKAGES_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_META_MODEL_PACKAGE_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_72_TOP_PACKAGE_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGES_LN_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGES_CDC_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGES_DA_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGES_BASIC_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGE_PRES_COND_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGE_FC_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGE_TRG_OP_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGES_DO_ABBR_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGE_LN_MAPS_VALUES = new List<MemPackage>();
        public static List<MemPackage> IEC61850_PACKAGES_ENUMS_XML_VALUES = new List<MemPackage>();
        // Scope
        public static List<MemPackage> SCOPE_VALUES = new List<MemPackage>();

        /// <summary>
        /// Maps each package-valued parameter to its result list. The lists are the same objects as
        /// the matching _VALUES fields, so filling them here also fills those fields, and being
        /// static they are shared by all instances.
        /// </summary>
        public static Dictionary<string, List<MemPackage>> packageParamValues = new Dictionary<string, List<MemPackage>>
        {
            { NATURE_IEC61850, NATURE_IEC61850_VALUES },
            { IEC61850_72_PACKAGE, IEC61850_72_PACKAGE_VALUES },
            { IEC61850_73_PACKAGES, IEC61850_73_PACKAGES_VALUES },
            { IEC61850_74_PACKAGES, IEC61850_74_PACKAGES_VALUES },
            { IEC61850_META_MODEL_PACKAGE, IEC61850_META_MODEL_PACKAGE_VALUES },
            { IEC61850_72_TOP_PACKAGE, IEC61850_72_TOP_PACKAGE_VALUES },
            { IEC61850_PACKAGES_LN, IEC61850_PACKAGES_LN_VALUES },
            { IEC61850_PACKAGES_CDC, IEC61850_PACKAGES_CDC_VALUES },
            { IEC61850_PACKAGES_DA, IEC61850_PACKAGES_DA_VALUES },
            { IEC61850_PACKAGES_BASIC, IEC61850_PACKAGES_BASIC_VALUES },
            { IEC61850_PACKAGE_PRES_COND, IEC61850_PACKAGE_PRES_COND_VALUES },
            { IEC61850_PACKAGE_FC, IEC61850_PACKAGE_FC_VALUES },
            { IEC61850_PACKAGE_TRG_OP, IEC61850_PACKAGE_TRG_OP_VALUES },
            { IEC61850_PACKAGES_DO_ABBR, IEC61850_PACKAGES_DO_ABBR_VALUES },
            { IEC61850_PACKAGE_LN_MAPS, IEC61850_PACKAGE_LN_MAPS_VALUES },
            { IEC61850_PACKAGES_ENUMS_XML, IEC61850_PACKAGES_ENUMS_XML_VALUES },
            { SCOPE, SCOPE_VALUES }
            };

        /*
         *  ValidatorConfig
         *  Class Constructor
         */
        public ValidatorConfig()
        {
        }

        /*
         *  LoadValidatorConfiguration
         *  First, loads Validator configuration
         */
        public void LoadValidatorConfiguration(EA.Repository repository)
        {
            // Repository
            repo = repository;

            // Any failure, such as a repeated parameter name in the notes, is shown in a message
            // box and not rethrown, so the caller carries on with whatever was set so far.
            try
            {
                // Get configuration stuff
                configManager = ConfigurationManager.GetConfigurationManager(repo);
                this.configElement = configManager.GetConfigElement(ConfigurationManager.CONFIG_PACKAGE,
                    CONFIG_ELEMENT);
                LoadConfiguration(configElement);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ":\n" + ex.StackTrace);
            }
        }

        /*
         *  Returns all IEC 61850 packages
         */
        public List<MemPackage> GetAllIEC61850Packages()
        {
            List<MemPackage> ret = new List<MemPackage>();

            foreach (KeyValuePair<string, List<MemPackage>> entry in packageParamValues)
            {
                // Selects lists by key name. Every key except "scope" contains "iec61850", so the
                // result is every resolved package except the scope ones. A package named in two
                // settings appears twice.
                if (entry.Key.ToLower().Contains("iec61850") &&
                    entry.Value.Count > 0)
                {
                    ret.AddRange(entry.Value);
                }
            }

            return ret;
        }

        public Dictionary<string, string> GetConfigItems()
        {
            // Returns the live dictionary, not a copy; changes made through it reach the element
            // only at the next write.
            return configItems;
        }

        public void SetConfigItems(Dictionary<string, string> items)
        {
            // Only known parameter names survive, and each known name missing from items is added
            // with an empty value. E.g. items scope=P1 and foo=x give scope=P1, foo is dropped,
            // and every other default name is set empty.
            Dictionary<string, string> normItems = new Dictionary<string, string>();
            List<string> restParams = new List<string>(defaultParams);
            foreach (KeyValuePair<string, string> entry in items)
            {
                if (defaultParams.Contains(entry.Key))
                {
                    normItems.Add(entry.Key, entry.Value);
                    // remove entry
                    restParams.Remove(entry.Key);
                }
            }
            foreach (string rest in restParams)
            {
                normItems.Add(rest, "");
            }
            this.configItems = normItems;
            // update store right now
            this.UpdateStore();
        }

        /// <summary>
        /// Resets every known parameter, ".on" names to "false" and the rest to empty, and writes
        /// them straight to the element. It needs configElement and repo set, as they are after
        /// LoadValidatorConfiguration.
        /// </summary>
        public void ClearValues()
        {
            configItems.Clear();
            StringBuilder sb = new StringBuilder();

            foreach (string param in defaultParams)
            {
                if (param.EndsWith(ON_SUFFIX))
                {
                    sb.Append(param + "=" + "false" + LINEBREAK);
                    configItems.Add(param, "false");
                }
                else
                {
                    sb.Append(param + "=" + "" + LINEBREAK);
                    configItems.Add(param, "");
                }
            }
            this.configElement.Notes = repo.GetFieldFromFormat("HTML", sb.ToString());
            this.configElement.Update();
        }

        /*
         *  Gets Validator Configuration and parameters if empty
         */
        private void LoadConfiguration(EA.Element configElem)
        {
            Dictionary<string, string> items = new Dictionary<string, string>();
            string notes = configElem.Notes;

            // Each non-blank line is split on "=", and only the text between the first and second
            // "=" is kept as the value. A repeated name makes Add throw.
            if (notes != null && notes.Length > 0)
            {
                string[] lines = notes.Split('\n');

                foreach (string line in lines)
                {
                    if (line.Trim() != String.Empty)
                    {
                        string[] confParam = line.Split('=');

                        string param = confParam[0].Trim();
                        string value = confParam[1].Trim();

                        items.Add(param, value);
                    }
                }
                // The settings are replaced only when the notes had content.
                configItems = items;
            }
            else if (notes == null || notes == String.Empty)
            {
                // Empty notes: the defaults are written to the element and become the settings.
                this.ClearValues();
            }
        }

        /// <summary>
        /// Resolves every comma-separated package name in the package-valued settings to a model
        /// package and returns the first name that cannot be found, or null when all are found.
        /// The lists are emptied first, so each run holds only its own packages; lists filled
        /// before the failing name keep what was added.
        /// </summary>
        public string CheckParamValuesForExistence(MemoryRepository memRepo)
        {
            foreach (List<MemPackage> packages in packageParamValues.Values)
            {
                packages.Clear();
            }
            foreach (KeyValuePair<string, string> entry in configItems)
            {
                // check if param is valid
                if (entry.Value != String.Empty && packageParamValues.ContainsKey(entry.Key))
                {
                    // Only non-empty values of package-valued keys are resolved; "P1, P2" becomes
                    // the names P1 and P2.
                    List<string> packNames = GetCommaSeparatedValues(entry.Value);
                    foreach (string pkg in packNames)
                    {
                        MemPackage memPkg = GetMemPackage(memRepo, pkg);
                        if (memPkg == null)
                        {
                            // The missing name is both shown and returned; lists for settings not
                            // yet reached stay empty.
                            MessageBox.Show("ERROR: Package '" + pkg + "' not found!");
                            return pkg;
                        }
                        packageParamValues[entry.Key].Add(memPkg);
                    }
                }
            }

            // no errors
            return null;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. With two packages of the same name, the
        /// first in GetPackages().Values order wins.
        /// </summary>
        private MemPackage GetMemPackage(MemoryRepository memRepo, string pkgName)
        {
            foreach (MemPackage pk in memRepo.GetPackages().Values)
            {
                if (pk.Name.Equals(pkgName))
                    return pk;
            }

            return null;
        }

        /// <summary>
        /// Replaces the element notes with every item written as "name=value" plus LINEBREAK,
        /// converted from HTML. If the element is missing it is fetched first. If that fails, the
        /// message is shown and nothing is written, while configItems keeps the change.
        /// </summary>
        private void UpdateStore()
        {
            if (configElement == null)
            {
                try
                {
                    configManager = ConfigurationManager.GetConfigurationManager(repo);
                    this.configElement = configManager.GetConfigElement(ConfigurationManager.CONFIG_PACKAGE,
                        CONFIG_ELEMENT);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error on creating configuration element for update of configuration: \n" + ex.Message);
                    return;
                }
            }
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<string, string> entry in configItems)
                {
                    sb.Append(entry.Key + "=" + entry.Value + LINEBREAK);
                }
                this.configElement.Notes = repo.GetFieldFromFormat("HTML", sb.ToString());
                this.configElement.Update();
        }

        /*
         * Adds or updates new configuration parameter
         */
        public void AddOrUpdateValues(string param, string value)
        {
            // Trims both name and value and stores a null value as empty, unlike Set, which stores
            // both as given.
            param = param.Trim();
            if (value == null)
                value = String.Empty;
            value = value.Trim();

            if (configItems.ContainsKey(param))
            {
                // update
                configItems[param] = value;
            }
            else
            {
                // create
                configItems.Add(param, value);
            }
            // update store right now
            this.UpdateStore();
        }

        public static List<string> GetCommaSeparatedValues(string str)
        {
            List<string> retVals = new List<string>();
            // Null or empty input gives an empty list. Otherwise each comma-separated part is
            // trimmed, so "A, B" gives "A" and "B".
            if (str != null && str.Length > 0)
            {
                string[] values = str.Split(',');
                foreach (string s in values)
                {
                    retVals.Add(s.Trim());
                }
            }
            return retVals;
        }

        public string Get(string paramName)
        {
            // Looks up the trimmed name. Null means the name is unknown, while a known but unset
            // parameter gives an empty string.
            paramName = paramName.Trim();

            if (configItems.ContainsKey(paramName))
            {
                return configItems[paramName];
            }
            else
                return null;
        }

        public void Set(string paramName, string value)
        {
            // Stores the value untrimmed under the name exactly as given, then writes all items to
            // the element.
            if (configItems.ContainsKey(paramName))
            {
                configItems[paramName] = value;
            }
            else
                configItems.Add(paramName, value);
            // update store right now
            this.UpdateStore();
        }

        public bool IsSet(string paramName)
        {
            string val = Get(paramName);

            // Only a value equal to "true" in any letter case counts: "TRUE" gives true, while
            // "yes", "1", empty or unknown give false.
            if (val != null && val != String.Empty)
            {
                return val.ToLower().Equals("true");
            }
            else
                return false;
        }

        public bool InScope(MemPackage pack)
        {
            // With no scope packages resolved, every package is in scope.
            if (SCOPE_VALUES.Count > 0)
            {
                foreach (MemPackage scopePackage in SCOPE_VALUES)
                {
                    // A package is in scope when it has the PackageID of a scope package, or when
                    // IsUnderPackageContained on that scope package reports it.
                    if (scopePackage.PackageID == pack.PackageID)
                        return true;
                    if (scopePackage.IsUnderPackageContained(pack.PackageID))
                        return true;
                }
                return false;
            }
            else
                return true;
        }
    }
}
