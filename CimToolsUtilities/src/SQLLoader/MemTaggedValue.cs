/*
 * Data record for one tagged value, tied to its owner by ElementID and holding its text in Value.
 */
using System;

namespace CimToolsUtilities.SQLLoader
{
    public class MemTaggedValue : MemObject
    {
    
        public string PropertyGUID { get; set; }
        public Int64 PropertyID { get; set; }
        public Int64 ElementID { get; set; }
        public string Value { get; set; }

    }
}
