namespace CimContextor.Configuration
{
    /// <summary>
    /// Finds the add-in's configuration elements in the open model: one package directly under the
    /// first model, holding one element per configuration.
    /// </summary>
    public class ConfigurationManager
    {
        public static readonly string CONFIG_PACKAGE = "ValidatorConfiguration";

        private EA.Repository repo;

        private ConfigurationManager(EA.Repository repo)
        {
            this.repo = repo;
        }

        public static ConfigurationManager GetConfigurationManager(EA.Repository repo)
        {
            return new ConfigurationManager(repo);
        }

        /// <summary>
        /// Returns the named element of the named package, creating the package or the element
        /// when it is missing.
        /// </summary>
        public EA.Element GetConfigElement(string packageName, string elementName)
        {
            EA.Package model = (EA.Package)repo.Models.GetAt(0);
            EA.Package configPackage = null;
            foreach (EA.Package pkg in model.Packages)
            {
                if (pkg.Name.Equals(packageName)) configPackage = pkg;
            }
            if (configPackage == null)
            {
                configPackage = (EA.Package)model.Packages.AddNew(packageName, "Package");
                configPackage.Update();
            }
            foreach (EA.Element elem in configPackage.Elements)
            {
                if (elem.Name.Equals(elementName)) return elem;
            }
            EA.Element configElement = (EA.Element)configPackage.Elements.AddNew(elementName, "Class");
            configElement.Update();
            return configElement;
        }
    }
}
