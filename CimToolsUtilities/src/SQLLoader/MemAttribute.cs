/*
 * Holds one attribute of a model element, read from a database row. It carries its tagged values
 * and constraints as lists, and the two getters below turn those lists into dictionaries keyed by
 * name.
 */
using System;
using System.Collections.Generic;

namespace CimToolsUtilities.SQLLoader {
	public class MemAttribute : MemObject {
		public List<MemAttributeTag> TaggedValues = new List<MemAttributeTag>();
		public List<MemAttributeConstraint> Constraints = new List<MemAttributeConstraint>();

		public String AttributeGUID { get; set; }
		public long AttributeID { get; set; }

		public String Alias { get; set; }

		public String Visibility { get; set; }

		public long Pos { get; set; }

		public bool IsConst { get; set; }

		public bool IsStatic { get; set; }

		public String LowerBound { get; set; }

		public String UpperBound { get; set; }

		public String Default { get; set; }

		public long ClassifierID { get; set; }

		public String Type { get; set; }

		public long ParentID { get; set; }

		public String Stereotype { get; set; }

		public String StereotypeEx { get; set; }

		public bool IsCollection { get; set; }

		public bool IsDerived { get; set; }

		public UmlMultiplicity Multiplicity { get; set; }

		/// <summary>
		/// Maps each tag's Name to its Value in list order. Dictionary.Add throws ArgumentException
		/// when two tags share a name, so duplicate tag names make this call fail instead of
		/// keeping one value.
		/// </summary>
		public Dictionary<String, String> GetTaggedValues() {
			Dictionary<String, String> result = new Dictionary<string, string>();

			foreach ( MemAttributeTag tag in TaggedValues ) {
				result.Add( tag.Name, tag.Value );
			}

			return result;
		}

		/// <summary>
		/// Does the same for constraints, using Name as the key and Notes as the value, and fails
		/// the same way on duplicate names.
		/// </summary>
		public Dictionary<String, String> GetConstraintValues() {
			Dictionary<String, String> result = new Dictionary<string, string>();

			foreach ( MemAttributeConstraint cstr in Constraints ) {
				result.Add( cstr.Name, cstr.Notes );
			}

			return result;
		}
	}
}
