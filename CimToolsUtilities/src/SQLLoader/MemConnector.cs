/*
 * Connector between two elements, identified by ClientID and SupplierID, with one end object for
 * each side and its own tagged values.
 */
using System;
using System.Collections.Generic;

namespace CimToolsUtilities.SQLLoader {
	public class MemConnector: MemObject {
		public List<MemConnectorTag> TaggedValues = new List<MemConnectorTag>();


		public long ConnectorID { get; set; }

		public String ConnectorGUID { get; set; }

		/// <summary>
		/// These text fields start empty rather than null, unlike the GUID and the two end objects.
		/// </summary>
		public String Alias { get; set; } = string.Empty;

		public String Type { get; set; } = string.Empty;

		public String Stereotype { get; set; } = string.Empty;

		public String StereotypeEx { get; set; } = string.Empty;

		public UmlConnectorDirection Direction { get; set; }

		public long ClientID { get; set; }

		public long SupplierID { get; set; }

		public MemConnectorEnd SupplierEnd { get; set; }

		public MemConnectorEnd ClientEnd { get; set; }
	}
}
