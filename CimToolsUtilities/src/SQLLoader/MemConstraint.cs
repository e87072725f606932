/*
 * Constraint on a model element, linked to its owner through ParentID.
 */
using System;

namespace CimToolsUtilities.SQLLoader {
	public class MemConstraint: MemObject {
		public String Type { get; set; }

		public long ParentID { get; set; }
	}
}
