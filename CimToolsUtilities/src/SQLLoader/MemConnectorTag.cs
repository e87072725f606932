/*
 * Name and value tag on a connector, linked by ConnectorID; its TaggedValues list stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace CimToolsUtilities.SQLLoader {
	public class MemConnectorTag : MemObject {
		public String TagGUID { get; set; }

		public long ConnectorID { get; set; }

		public long TagID { get; set; }

		public String Value { get; set; }

		public List<MemAttributeTag> TaggedValues { get; set; }
	}
}
