// Stand-in for the modelling tool's collection type (namespace EA): items in the order added.
using System.Collections;
using System.Collections.Generic;

namespace EA
{
    public class Collection : IEnumerable
    {
        private readonly Repository repository;
        private readonly List<object> items = new List<object>();

        internal Collection(Repository repository)
        {
            this.repository = repository;
        }

        public object GetAt(short index)
        {
            return items[index];
        }

        /// <summary>
        /// A type of "Package" adds a package, any other type an element.
        /// </summary>
        public object AddNew(string name, string type)
        {
            object item = type == "Package" ? new Package(repository, name) : (object)new Element(repository, name);
            items.Add(item);
            return item;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
