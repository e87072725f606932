/*
 * Base record: Name and Notes, both initialized empty, not null.
 */
using System;

namespace CimToolsUtilities.SQLLoader {
	public class MemObject {

		public String Name { get; set; } = string.Empty;

		public String Notes { get; set; } = string.Empty;
	}
}
