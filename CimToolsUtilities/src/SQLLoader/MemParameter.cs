/*
 * Data record for a parameter, linked to an operation by OperationID and ordered by Position, with
 * type and stereotype text.
 */
using System;

namespace CimToolsUtilities.SQLLoader
{
    public class MemParameter : MemObject
    {
        public String ParameterGUID { get; set; }
        public String Alias { get; set; }
        public Int64 OperationID { get; set; }
        public Int64 Position { get; set; }
        public String ClassifierID { get; set; }
        public String Type { get; set; }
        public String StereotypeEx { get; set; }
    }
}
