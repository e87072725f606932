/*
 * Operation of a model element, linked to its owner by ParentID, with return type details,
 * modifiers, tagged values and an ordered parameter list.
 */
using System;
using System.Collections.Generic;

namespace CimToolsUtilities.SQLLoader {
	public class MemOperation: MemObject {
		private List<MemParameter> parameters = new List<MemParameter>();
		public List<MemOperationTag> TaggedValues = new List<MemOperationTag>();

		public long ParentID { get; set; }

		public long MethodID { get; set; }

		public String MethodGUID { get; set; }

		public String Alias { get; set; }

		public String Visibility { get; set; }

		public long Pos { get; set; }

		public String ReturnType { get; set; }

		public bool ReturnIsArray { get; set; }

		public String ClassifierID { get; set; }

		public bool IsStatic { get; set; }

		public bool Abstract { get; set; }

		public bool IsLeaf { get; set; }

		public String StereotypeEx { get; set; }

		/// <summary>
		/// Returns the live private list, not a copy, so callers add parameters by changing the
		/// returned list.
		/// </summary>
		public List<MemParameter> GetParameters() {
			return parameters;
		}
	}
}
