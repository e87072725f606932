/*
 * Tagged value on an operation: a name and value pair linked by MethodID.
 */
using System;

namespace CimToolsUtilities.SQLLoader {
	public class MemOperationTag: MemObject {
		public long MethodID { get; set; }

		public String TagGUID { get; set; }

		public long TagID { get; set; }

		public String Value { get; set; }
	}
}
