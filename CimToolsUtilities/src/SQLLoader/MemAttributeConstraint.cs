/*
 * Constraint attached to an attribute and linked back to it through AttributeID.
 */
using System;

namespace CimToolsUtilities.SQLLoader {
	public class MemAttributeConstraint : MemObject {
		public String Type { get; set; }

		public long AttributeID { get; set; }
	}
}
