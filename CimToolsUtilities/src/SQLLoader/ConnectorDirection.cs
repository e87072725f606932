/*
 * Four constant display strings for a connector's direction, used to compare against stored
 * direction text.
 */
using System;

namespace CimToolsUtilities.SQLLoader {
	public class ConnectorDirection {
		public const String UNSPECIFIED = "Unspecified";
		public const String BI_DIRECTIONAL = "Bi-Directional";
		public const String SOURCE_DESTINATION = "Source -> Destination";
		public const String DESTINATION_SOURCE = "Destination -> Source";
	}
}
