/*
 * Diagram record holding its identifiers, its owning package and parent, and its type, orientation
 * and stereotype.
 */
using System;

namespace CimToolsUtilities.SQLLoader {
	public class MemDiagram: MemObject {
		public long DiagramID { get; set; }

		public String DiagramGUID { get; set; }

		public long PackageID { get; set; }

		public long ParentID { get; set; }

		public String Type { get; set; }

		public String Orientation { get; set; }

		public String Stereotype { get; set; }
	}
}
