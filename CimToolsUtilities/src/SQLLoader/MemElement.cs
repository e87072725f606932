/*
 * Holds one model element together with its attributes, operations, constraints, tagged values and
 * the connectors it joins on either side. Superclass and subclass links are appended from outside
 * through the Set methods. The inheritance queries walk the superclass lists recursively and
 * depth-first, and attribute lookup by name and grouping by default value read these lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CimToolsUtilities.SQLLoader {
	public class MemElement: MemObject {
		/// <summary>
		/// Group key used for attributes whose Default is null.
		/// </summary>
		private const String NO_CODE = "";

		public List<MemTaggedValue> TaggedValues = new List<MemTaggedValue>();

		public List<MemAttribute> Attributes = new List<MemAttribute>();
		public List<MemOperation> Operations = new List<MemOperation>(); /*! List of all Operations */
		public List<MemConstraint> Constraints = new List<MemConstraint>();
		public List<MemConnector> SupplierOfConnectors = new List<MemConnector>();
		public List<MemConnector> ClientOfConnectors = new List<MemConnector>();

		/// <summary>
		/// Holds direct parents only; every inheritance walk starts from this list.
		/// </summary>
		private List<MemElement> superClasses = new List<MemElement>();
		private List<MemElement> subClasses = new List<MemElement>();



		public String ElementGUID { get; set; }
		public long ElementID { get; set; }

		public String Alias { get; set; }

		public long PackageID { get; set; }

		public String PDATA1 { get; set; }

		public String Stereotype { get; set; }

		public String Visibility { get; set; }

		public long ClassifierID { get; set; }

		public String ClassifierGUID { get; set; }

		public long Pos { get; set; }

		public String Type { get; set; }

		public String Abstract { get; set; }

		public bool IsLeaf { get; set; }

		public bool IsRoot { get; set; }

		public long ParentID { get; set; }

		public String Multiplicity { get; set; }

		public String Persistence { get; set; }

		public long Subtype { get; set; }

		public MemPackage ContainingPackage { get; set; }

		public String StereotypeEx { get; set; }

		public bool IsUsedAsAttribute { get; set; }

		/// <summary>
		/// Puts own attributes first, then inherited ones depth-first: for A extends B extends C,
		/// the result is A's, then B's, then C's attributes.
		/// </summary>
		public List<MemAttribute> GetInheretedAndOwnAttributes() {
			List<MemAttribute> result = new List<MemAttribute>();

			result.AddRange( Attributes );
			result.AddRange( GetSuperClassAttributes( this ) );

			return result;
		}

		public List<MemAttribute> GetInheretedAttributes() {
			List<MemAttribute> result = new List<MemAttribute>();

			result.AddRange( GetSuperClassAttributes( this ) );

			return result;
		}

		/// <summary>
		/// Each direct superclass adds its attributes and then its ancestors' before the next
		/// superclass is visited, so a class reached by two paths appears twice.
		/// </summary>
		public List<MemAttribute> GetSuperClassAttributes( MemElement elem ) {
			List<MemAttribute> result = new List<MemAttribute>();

			foreach ( MemElement supclass in elem.GetSuperClasses() ) {
				// A superclass with elem's own ElementID ends the walk at this level and returns
				// what earlier superclasses gave; later entries in the list are skipped.
				if ( supclass.ElementID == elem.ElementID ) { 
					return result;
				}

				result.AddRange( supclass.Attributes );
				result.AddRange( GetSuperClassAttributes( supclass ) );
			}


			return result;
		}

		/// <summary>
		/// Collects the far end of every connector: client ends where this element is the supplier,
		/// then supplier ends where it is the client.
		/// </summary>
		public List<MemConnectorEnd> GetOtherSideConnectionEnds() {
			List<MemConnectorEnd> result = new List<MemConnectorEnd>();

			foreach ( MemConnector con in SupplierOfConnectors ) {
				result.Add( con.ClientEnd );
			}

			foreach ( MemConnector con in ClientOfConnectors ) {
				result.Add( con.SupplierEnd );
			}

			return result;
		}

		public List<MemElement> GetAllSuperClasses() {
			return GetNextSuperClasses( this );
		}

		/// <summary>
		/// Each direct superclass is followed by its own ancestors, with the same self-link stop as
		/// GetSuperClassAttributes.
		/// </summary>
		private  List<MemElement> GetNextSuperClasses( MemElement elem ) {
			List<MemElement> result = new List<MemElement>();

			foreach ( MemElement supclass in elem.GetSuperClasses() ) {
				if ( supclass.ElementID == elem.ElementID )
					return result;

				result.Add( supclass );
				result.AddRange( GetNextSuperClasses( supclass ) );
			}

			return result;
		}

		/// <summary>
		/// Only text that trims to "1" counts, so " 1 " is abstract while null or "0" is not.
		/// </summary>
		public bool IsAbstract() {
			return Abstract != null && Abstract.Length > 0 && Abstract.Trim().Equals( "1" );
		}

		public List<MemElement> GetSuperClasses() {
			return superClasses;
		}

		/// <summary>
		/// Appends rather than replaces, so a second call duplicates the parents.
		/// </summary>
		public void SetSuperClasses( List<MemElement> superClassesList ) {
			superClasses.AddRange( superClassesList );
		}

		public List<MemElement> GetSubClasses() {
			return subClasses;
		}

		public void SetSubClasses( List<MemElement> subClassesList ) {
			subClasses.AddRange( subClassesList );
		}

		/// <summary>
		/// Uses a case-sensitive ordinal match against this element's Name or any ancestor's Name;
		/// name must not be null.
		/// </summary>
		public bool IsOrHasSuperclass( String name ) {
			return name.Equals( Name ) || HasSuperclass( this, name );
		}

		/// <summary>
		/// Checks each direct superclass's Name, then recurses into that superclass, and returns on
		/// the first match.
		/// </summary>
		public bool HasSuperclass( MemElement elem, String supName ) {
			foreach ( MemElement supclass in elem.GetSuperClasses() ) {
				if ( supclass.Name.Equals( supName ) ) {
					return true;
				} else if ( HasSuperclass( supclass, supName ) ) {
					return true;
				}
			}

			return false;
		}

		public bool IsInterface() {
			return Type.Equals( "Interface" );
		}

		/// <summary>
		/// Groups own attributes by Default, keeping list order: Defaults "0", null, "0" give {"0":
		/// [first, third], NO_CODE: [second]}.
		/// </summary>
		public Dictionary<String, List<MemAttribute>> FindAttributesPerInitialValue() {
			Dictionary<String, List<MemAttribute>> result = new Dictionary<String, List<MemAttribute>>();

			foreach ( MemAttribute attr in Attributes ) {
				String init = attr.Default;
				// Dictionary rejects null keys, which is why null Defaults are mapped to NO_CODE.
				if ( init == null )
					init = NO_CODE;

				if ( !result.ContainsKey( init ) ) {
					result.Add( init, new List<MemAttribute>() );
				}

				result[init].Add( attr );
			}

			return result;
		}

		public List<MemAttribute> FindAttributes( String attrName ) {
			return FindAttributes( attrName, MemoryRepository.InheritedKind.own );
		}

		/// <summary>
		/// Returns exact Name matches; with all, own matches come before inherited ones, and a name
		/// redeclared up the hierarchy yields several entries.
		/// </summary>
		public List<MemAttribute> FindAttributes( String attrName, MemoryRepository.InheritedKind inh ) {
			List<MemAttribute> result = new List<MemAttribute>();

			if ( inh == MemoryRepository.InheritedKind.own || inh == MemoryRepository.InheritedKind.all ) {
				foreach ( MemAttribute attr in Attributes ) {
					if ( attrName.Equals( attr.Name ) ) {
						result.Add( attr );
					}
				}
			}

			if ( inh == MemoryRepository.InheritedKind.inherited || inh == MemoryRepository.InheritedKind.all ) {
				foreach ( MemAttribute attr in GetInheretedAttributes() ) {
					if ( attrName.Equals( attr.Name ) ) {
						result.Add( attr );
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Includes scalar fields only, as comma-separated Name = value pairs, and no lists.
		/// </summary>
		public override string ToString() {
			StringBuilder result = new StringBuilder();

			result.Append( "ElementGUID = " + ElementGUID )
					.Append( ",ElementID = " + ElementID )
					.Append( ",Name = " + Name )
					.Append( ",Alias = " + Alias )
					.Append( ",Notes = " + Notes )
					.Append( ",PackageID = " + PackageID )
					.Append( ",PDATA1 = " + PDATA1 )
					.Append( ",Stereotype = " + Stereotype )
					.Append( ",Visibility = " + Visibility )
					.Append( ",ClassifierID = " + ClassifierID )
					.Append( ",ClassifierGUID = " + ClassifierGUID )
					.Append( ",Pos = " + Pos )
					.Append( ",Type = " + Type )
					.Append( ",Abstract = " + Abstract )
					.Append( ",IsLeaf = " + IsLeaf )
					.Append( ",IsRoot = " + IsRoot )
					.Append( ",ParentID = " + ParentID )
					.Append( ",Multiplicity = " + Multiplicity )
					.Append( ",Persistence = " + Persistence )
					.Append( ",Subtype = " + Subtype );

			return result.ToString();
		}
	}
}
