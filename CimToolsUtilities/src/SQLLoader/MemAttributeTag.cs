/*
 * Tagged value on an attribute: a name and value pair linked by AttributeID.
 */
using System;

namespace CimToolsUtilities.SQLLoader {
	public class MemAttributeTag : MemObject {
		public String TagGUID { get; set; }

		public long AttributeID { get; set; }

		public long TagID { get; set; }

		public String Value { get; set; }
	}
}
