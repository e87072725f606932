// Stand-in for the modelling tool's interop types (namespace EA): only the members the add-in
// calls. It holds one model in memory. Its one stored element, the add-in's settings element,
// keeps its notes in a plain settings file of key=value lines: an element that is added reads
// its notes from that file, and Update writes them back.
using System.IO;

namespace EA
{
    public class Repository
    {
        public string ConnectionString { get; set; }
        public string SettingsFile { get; }
        public Collection Models { get; }

        public Repository(string connectionString, string settingsFile)
        {
            ConnectionString = connectionString;
            SettingsFile = settingsFile;
            Models = new Collection(this);
            Models.AddNew("Model", "Package");
        }

        /// <summary>
        /// Turns text in the given format into the plain text the tool stores; only HTML line
        /// breaks are known here.
        /// </summary>
        public string GetFieldFromFormat(string format, string text)
        {
            return format == "HTML" ? text.Replace("<BR/>", "\n") : text;
        }
    }

    public class Package
    {
        public string Name { get; set; }
        public Collection Packages { get; }
        public Collection Elements { get; }

        internal Package(Repository repository, string name)
        {
            Name = name;
            Packages = new Collection(repository);
            Elements = new Collection(repository);
        }

        public bool Update()
        {
            return true;
        }
    }

    public class Element
    {
        private readonly Repository repository;

        public string Name { get; set; }
        public string Notes { get; set; }
        public Collection Attributes { get; }

        internal Element(Repository repository, string name)
        {
            this.repository = repository;
            Name = name;
            Attributes = new Collection(repository);
            Notes = File.Exists(repository.SettingsFile) ? File.ReadAllText(repository.SettingsFile) : "";
        }

        public bool Update()
        {
            File.WriteAllText(repository.SettingsFile, Notes);
            return true;
        }
    }

    public class Attribute
    {
        public string Name { get; set; }
    }
}
