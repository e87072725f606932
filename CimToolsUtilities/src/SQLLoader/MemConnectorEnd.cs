/*
 * One end of a connector, with its role and end settings, linked to the connector by ConnectorID.
 */
using System;

namespace CimToolsUtilities.SQLLoader {
	public class MemConnectorEnd : MemObject {
		public long ConnectorID { get; set; }

		public long ConnectorEndID { get; set; }

        /// <summary>
        /// Role stores nothing itself; it reads and writes the inherited Name property.
        /// </summary>
        public String Role { get { return base.Name; } set { base.Name = value; } }

        public String RoleNote { get; set; } = string.Empty;

        public String Stereotype { get; set; } = string.Empty;

		public long Aggregation { get; set; }

		public UmlCardinality Cardinality { get; set; }

		public UmlConnectorNavigability Navigable { get; set; }
		public UmlVisibility Visibility { get; set; }

		public String Name() {
			return Role;
		}
	}
}
