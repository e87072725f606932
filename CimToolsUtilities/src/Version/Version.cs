/*
 * Exposes the library's version string as a static read-only field.
 */
using System;

namespace CimToolsUtilities.Version {
	public class Version {
		public static readonly String VERSION = "1.0.0";
	}
}
