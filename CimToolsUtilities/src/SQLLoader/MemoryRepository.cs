/*
 * Reads a UML model from a relational table set (t_package, t_object, t_connector and related
 * tables) into in-memory dictionaries and lists keyed by database ID, then links the objects into
 * owner lists, a package tree and generalization relations. A caller sets the source with
 * SetConnectionString, may attach a BackgroundWorker for progress, and calls Load. Load runs the
 * table loaders in a fixed order because later loaders look up objects filed by earlier ones:
 * packages before elements, elements before attributes and operations, operations before
 * parameters. Progress and step text sit in fields that Load updates after each step, and Stop or
 * AbortLoading set a flag that Load checks between steps. An error on a row is shown in a
 * MessageBox and stops that loader, while Load goes on with the next step. After loading, public
 * getters expose the collections, lookups by GUID, inheritance queries and the moveAfter sibling
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms; // for MessageBox
using CimToolsUtilities.Log;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;
using System.ComponentModel;
using System.IO;
using CimToolsUtilities.ProgressBar;

namespace CimToolsUtilities.SQLLoader
{
    /// <summary>
    /// Holds one loaded model at a time. Load clears every collection before filling it again, so
    /// collections handed out by reference (the inconsistent-item dictionaries,
    /// GetMemElementsDictionary, GetPackages, GetDiagrams, GetParameters, GetMemConnectorEnds) are
    /// the same objects the next Load empties and refills.
    /// </summary>
    public class MemoryRepository
    {

        /// <summary>
        /// Takes its logger from Logger.GetLogger; the constructor sets a file and the DEBUG level
        /// only when it is given a file name.
        /// </summary>
        private Logger _logger = Logger.GetLogger();

        /// <summary>
        /// Used by FindAttributes to choose what is searched: the element's own attributes, the
        /// attributes reached through its superclasses, or both.
        /// </summary>
        public enum InheritedKind { own, inherited, all }

        // key = ID of element
        private Dictionary<long, MemElement> memElements = new Dictionary<long, MemElement>();
        // key = ID of method
        private Dictionary<long, MemOperation> memOperations = new Dictionary<long, MemOperation>();
        // key = ID of attr
        private Dictionary<long, MemAttribute> memAttributes = new Dictionary<long, MemAttribute>();
        /// <summary>
        /// Attributes whose ClassifierID is above zero but names no loaded element. They are also
        /// kept in memAttributes, and their Name has been rewritten to a
        /// package::element::attribute form by LoadAttributes.
        /// </summary>
        private Dictionary<long, MemAttribute> memAttributesInconsistent = new Dictionary<long, MemAttribute>();
        // key = ID of connector
        private Dictionary<long, MemConnector> memConnectors = new Dictionary<long, MemConnector>();
        /// <summary>
        /// Two ends per connector, appended source first, then destination. They are not keyed, so
        /// finding the ends of one connector means scanning by ConnectorID.
        /// </summary>
        private List<MemConnectorEnd> memConnectorEnds = new List<MemConnectorEnd>();
        // list of diagrams
        private List<MemDiagram> memDiagrams = new List<MemDiagram>();
        // list of parameters
        private List<MemParameter> memParameters = new List<MemParameter>();
        // key = ID of package
        private Dictionary<long, MemPackage> memPackages = new Dictionary<long, MemPackage>();
        // key = ID of tagged value
        private Dictionary<long, MemTaggedValue> memTaggedValues = new Dictionary<long, MemTaggedValue>();
        /// <summary>
        /// Tagged values whose Object_ID names no loaded element. They are also kept in
        /// memTaggedValues, so this is a subset of that dictionary and not a separate store.
        /// </summary>
        private Dictionary<long, MemTaggedValue> memTaggedValuesInconsistent = new Dictionary<long, MemTaggedValue>();
        // key = ID of attribute tag
        private Dictionary<long, MemAttributeTag> memAttributeTags = new Dictionary<long, MemAttributeTag>();
        // key = ID of connector tag
        private Dictionary<long, MemConnectorTag> memConnectorTags = new Dictionary<long, MemConnectorTag>();
        // key = ID of operation tag
        private Dictionary<long, MemOperationTag> memOperationTags = new Dictionary<long, MemOperationTag>();
        // list of constraints
        private List<MemConstraint> memConstraints = new List<MemConstraint>();
        // key = ID of stereotype extended
        private Dictionary<string, MemStereotypeEx> memStereotypeExs = new Dictionary<string, MemStereotypeEx>();
        // list of attribute constraints
        private List<MemAttributeConstraint> memAttributeConstraints = new List<MemAttributeConstraint>();

        // key = GUID, value = ID
        private Dictionary<string, long> elementIdsByGuid = new Dictionary<string, long>();
        /// <summary>
        /// Filled by LoadAttributes right after memAttributes, so an attribute with a duplicate
        /// GUID is in memAttributes but missing from this index.
        /// </summary>
        private Dictionary<string, long> attributeIdsByGuid = new Dictionary<string, long>();
        /// <summary>
        /// Filled by LoadOperations only after the owner element is found and the operation is
        /// added to memOperations.
        /// </summary>
        private Dictionary<string, long> operationIdsByGuid = new Dictionary<string, long>();
        /// <summary>
        /// Filled last in LoadConnectors, after the connector and both of its ends are stored.
        /// </summary>
        private Dictionary<string, long> connectorIdsByGuid = new Dictionary<string, long>();

        /// <summary>
        /// Maps a parent package ID to the IDs of its child packages in the order LoadPackages
        /// reads them. Top-level packages are grouped under key 0.
        /// </summary>
        private Dictionary<long, List<long>> packageIdsByParentId = new Dictionary<long, List<long>>();

        /// <summary>
        /// Set by Stop and AbortLoading, read by Load before each step, and reset to false in
        /// Load's finally block.
        /// </summary>
        private bool abortLoading = false;
        /// <summary>
        /// Percentage of the last step Load reached, from 0 up to 100; it is changed only by
        /// SetProgressPerStep.
        /// </summary>
        private int progress = 0;
        private string progressText = string.Empty;

        public IWorkLoader workLoader { get; set; } = null;


        // TAGS
        private const string TAG_moveAfter = "moveAfter";

        // Connection members
        private string _connString = string.Empty;
        /// <summary>
        /// Chooses between the two reading paths in Load: the quoting of the Constraint column and
        /// the way IsLeaf and IsRoot are read.
        /// </summary>
        private bool _isLocalFile = true;
        /// <summary>
        /// Optional. When it is set, each step calls ReportProgress, which BackgroundWorker allows
        /// only when WorkerReportsProgress is true; otherwise it throws InvalidOperationException.
        /// </summary>
        BackgroundWorker _bgWorker;
        /// <summary>
        /// The package with ParentID 0 that LoadPackages read last. LoadElements uses it as the
        /// containing package of package elements whose ParentID is 0. Clear does not reset it.
        /// </summary>
        public MemPackage modelPackage { get; set; }
        /// <summary>
        /// is empty unless we are reading from MSSQL
        /// or MySQL, in which case it is " (double quotes)
        /// </summary>
        private string quotes = "";
        /// <summary>
        /// Used by all of Load() to connect
        /// the database
        /// </summary>
        private NorberelDbConnection dbConnection = null;



        /// <summary>
        /// Initialize the repository and optionally write a log file.
        /// </summary>
        /// <param name="logFilename">If not null, name of logging file.
        ///     If null, no logging file will be produced.</param>
        public MemoryRepository(string logFilename)
        {
            // With a null name the logger is left as GetLogger returned it.
            if (logFilename != null)
            {
                // With this set, the Debug call that each step of Load makes is written to the
                // given file.
                _logger.Configure(logFilename, 0, true);
                _logger.SetLevel(Log.Logger.Level.DEBUG);
            }
        }


        /// <summary>
        /// Empties every model collection and GUID index. It leaves modelPackage, progress,
        /// progressText and the abort flag as they are.
        /// </summary>
        private void Clear()
        {
            memElements.Clear();
            memOperations.Clear();
            memAttributes.Clear();
            memAttributesInconsistent.Clear();
            memConnectors.Clear();
            memConnectorEnds.Clear();
            memDiagrams.Clear();
            memParameters.Clear();
            memPackages.Clear();
            memTaggedValues.Clear();
            memTaggedValuesInconsistent.Clear();
            memAttributeTags.Clear();
            memConnectorTags.Clear();
            memOperationTags.Clear();
            memConstraints.Clear();
            memStereotypeExs.Clear();
            memAttributeConstraints.Clear();

            elementIdsByGuid.Clear();
            attributeIdsByGuid.Clear();
            operationIdsByGuid.Clear();
            connectorIdsByGuid.Clear();

            packageIdsByParentId.Clear();
        }


        public void SetBackgroundWorker(BackgroundWorker worker)
        {
            // Load reports through this worker on each step, so set it before Load starts.
            _bgWorker = worker;
        }


        public void Stop()
        {
            // Load sees the flag only at its next check between steps, so the loader that is
            // running completes its whole table first.
            AbortLoading();
            _logger.Debug("Aborted");
        }


        public int GetProgress()
        {
            // Returns the stored percentage without locking; it is meant to be polled while Load
            // runs.
            return progress;
        }


        public void SetProgressText(string text)
        {
            // Overwritten by the next step of Load.
            progressText = text;
        }


        public string GetProgressText()
        {
            return progressText;
        }


        public void AbortLoading()
        {
            // If no load is running, the flag stays set and the next Load returns false before its
            // first step.
            abortLoading = true;
        }


		/// <summary>
		/// Can also be a connection string. If local file, 
		/// exclude  any preceding \\.
		/// </summary>
		/// <param name="localFile">If true, there is a local .qea file.
		/// If false, then we are dealing with a MySQL database.</param>
		/// <param name="connString">If this is a local file,
		/// then it will be the filesystem path.
		/// Otherwise, it will be a database connection string.</param>
        public void SetConnectionString(bool localFile, string connString)
        {
            // Takes effect only on the next call to Load, which builds a new connection from these
            // values.
            _connString = connString;
            _isLocalFile = localFile;
        }


        public Dictionary<long, MemAttribute> GetInconsistentAttributes()
        {
            // Returns the live dictionary and not a copy; the next Load clears it.
            return memAttributesInconsistent;
        }


        public Dictionary<long, MemTaggedValue> GetInconsistentTaggedValues()
        {
            // Returns the live dictionary, a subset of what GetMemTaggedValues lists.
            return memTaggedValuesInconsistent;
        }


        /// <summary>
        /// Returns true only when every step runs to the end. It returns false when the connection
        /// does not open, when an abort is seen, or when an exception reaches the catch block. A
        /// loader that stops early on a bad row still lets Load return true.
        /// </summary>
        public bool Load()
        {
            _logger.Debug("isLocal file: " + _isLocalFile + ", connString: " + _connString);

			// Only the Constraint columns in LoadConstraints and LoadAttributeConstraints use this
			// quote character.
			if (_isLocalFile)
			{
				quotes = "";
			}
			else
			{
				quotes = "\"";
			}
            try
            {
                // Created inside the try, so a driver that refuses the connection string is
                // reported like any other failure to connect.
                dbConnection = new NorberelDbConnection(_isLocalFile, _connString);
                dbConnection.Open();
                // Covers a driver that returns from Open without throwing but does not reach the
                // Open state; the finally block still closes the connection.
                if (dbConnection.GetState() != ConnectionState.Open)
                {
                    MessageBox.Show("ERROR: Could not open DB connection!");
                    return false;
                }
                // Clearing only after the connection is open means that a failed connection keeps
                // the previously loaded model.
                Clear();

                if (abortLoading) return false;
                _logger.Debug("Start loading stereotypes");
                // Progress rises by 6 for each of sixteen steps, from 6 to 96, and jumps to 100
                // when the last step is done.
                SetProgressPerStep(6, "Loading stereotypes.");
                LoadStereotypeExs(dbConnection);
                if (abortLoading) return false;
                SetProgressPerStep(12, "Loading packages.");
                // Packages load first because LoadElements and LoadDiagrams reject a row whose
                // Package_ID is not already in memPackages.
                LoadPackages(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(18, "Setting containing packages.");
                // Needs every package loaded, since a parent may come after its child in the
                // table.
                SetContainingPackages();

                if (abortLoading) return false;
                SetProgressPerStep(24, "Loading connectors.");
                // Connectors load before elements because LoadElements fills each element's
                // supplier and client connector lists from memConnectors.
                LoadConnectors(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(30, "Loading elements.");
                // Elements must exist before attributes, operations, constraints and tagged
                // values, which all look up their owner in memElements.
                LoadElements(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(36, "Loading attributes.");
                LoadAttributes(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(42, "Loading operations.");
                // Operations must exist before parameters and operation tags, which look up
                // memOperations.
                LoadOperations(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(48, "Loading parameters.");
                LoadParameters(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(54, "Loading diagrams.");
                LoadDiagrams(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(60, "Loading tagged values.");
                LoadTaggedValues(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(66, "Loading attribute tags.");
                LoadAttributeTags(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(72, "Loading connector tags.");
                LoadConnectorTags(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(78, "Loading operations tags.");
                LoadOperationTags(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(84, "Loading constraints.");
                LoadConstraints(dbConnection);
                // Runs right after LoadConstraints with no abort check between the two, and it
                // needs memAttributes from the attribute step.
                LoadAttributeConstraints(dbConnection);

                if (abortLoading) return false;
                SetProgressPerStep(90, "Building package tree.");
                // Linking packages into their parents' Packages lists is done only after all
                // loaders have finished.
                BuildPackageTree();

                if (abortLoading) return false;
                SetProgressPerStep(96, "Determining super and sub elements.");
                // Last, because it needs all connectors and all elements in place.
                DeterminSuperSubElements();
                SetProgressPerStep(100, "Finished.");
                return true;
            }
            catch (Exception e)
            {
                // Shows the message and stack trace, then falls through to the finally block and
                // the final return false.
                MessageBox.Show(e.Message + ":\n" + e.StackTrace);
            }
            finally
            {
                // Runs on every exit path, including the early returns for an abort.
                if (dbConnection != null)
                    dbConnection.Close();
                // A Stop ends the load it interrupts, or the next one when none runs.
                abortLoading = false;
            }
            // Reached only after the catch block; every other path returns inside the try.
            return false;
        }


        private void SetProgressPerStep(int step, string text)
        {
            // Each step is logged, stored for GetProgress and GetProgressText, and sent to the
            // BackgroundWorker if one is set.
            _logger.Debug(text);
            progress = step;
            progressText = text;
            if (_bgWorker != null)
                _bgWorker.ReportProgress(step);
        }


        private void SetContainingPackages()
        {
            // A package whose ParentID is negative or names no loaded package gets a null
            // ContainingPackage; LoadPackages files the top-level package under ParentID 0.
            foreach (MemPackage pckg in memPackages.Values)
            {
                pckg.ContainingPackage = GetContainingPackage(pckg);
                // Extra debug output is written only for a package named DiagramTests that has a
                // container. Name cannot be null here, because LoadPackages trims it and a null
                // name stops that loader.
                if (pckg.Name.Equals("DiagramTests") && pckg.ContainingPackage != null)
					    _logger.Debug(String.Format("MEMREPO: parentID = {0} ContainingPkg = {1}", pckg.ParentID, pckg.ContainingPackage.Name));
            }
        }


        // -------------------------------------------------------------------
        // fill up ElementIDsOfSubClasses and ElementIDsOfSuperClasses in elements
        // -------------------------------------------------------------------
        private void DeterminSuperSubElements()
        {
            // iterate over all elements and view connectors
            foreach (MemElement e0 in memElements.Values)
            {
                // The lists are built afresh for each element, so each run replaces the earlier
                // super- and subclass lists. The nested loop costs elements times connectors.
                List<MemElement> parents = new List<MemElement>();
                List<MemElement> children = new List<MemElement>();

                long id = e0.ElementID;
                foreach (MemConnector conn in memConnectors.Values)
                {
                    // Only generalization connectors count, with the client as child and the
                    // supplier as parent. For example, a generalization with client 5 and supplier
                    // 2 gives element 5 the parent 2 and element 2 the child 5. If the other end
                    // is not a loaded element, the indexer throws KeyNotFoundException, which
                    // reaches Load's catch block, and Load returns false.
                    if (conn.Type.Equals(UmlTypes.CONN_GENERALIZATION))
                    {
                        if (conn.ClientID == id)
                        {
                            //    client(child)
                            //	client ------	 supplier(parent)
                            parents.Add(memElements[conn.SupplierID]);
                        }
                        else if (conn.SupplierID == id)
                        {
                            //    client(child)
                            //	supplier ------ client(parent)
                            children.Add(memElements[conn.ClientID]);
                        }
                    }
                }
                // Sub- and superclasses are stored on the element, and GetInheritedAttributes
                // reads them back through GetSuperClasses.
                e0.SetSubClasses(children);
                e0.SetSuperClasses(parents);
            }
        }


        private string ReadString(NorberelDbReader reader, int pos)
        {
            // A database NULL becomes null, so callers that trim or parse the result must deal
            // with null themselves.
            return reader.IsDBNull(pos) ? null : reader.GetString(pos);
        }


        private int ReadInt16(NorberelDbReader reader, int pos)
        {
            // A NULL becomes -1, which cannot be told apart from a stored -1.
            return reader.IsDBNull(pos) ? -1 : reader.GetInt16(pos);
        }


        private int ReadInt32(NorberelDbReader reader, int pos)
        {
            // A NULL becomes -1. Callers that test for "greater than zero" therefore read NULL as
            // false or as no reference.
            return reader.IsDBNull(pos) ? -1 : reader.GetInt32(pos);
        }


        private long ReadInt64(NorberelDbReader reader, int pos)
        {
            // A NULL becomes -1, the same as in the 32-bit reader.
            return reader.IsDBNull(pos) ? -1 : reader.GetInt64(pos);
        }


        private bool ReadBool(NorberelDbReader reader, int pos)
        {
            // A NULL becomes false.
            return reader.IsDBNull(pos) ? false : reader.GetBoolean(pos);
        }


        private void LoadStereotypeExs(NorberelDbConnection dbConnection)
        {
            // Each row holds a Client (the GUID of the object it describes), a Description holding
            // the stereotype text, and a Type. Only rows named Stereotypes are read.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("Client, ")             //0
                .Append("Description,")         //1
                .Append("Type") //2
                .Append(" from t_xref").Append(" where Name = 'Stereotypes'")
                .ToString();

            // Fills memStereotypeExs, keyed by GUID, which each later loader checks to set
            // StereotypeEx or to fall back to an empty string.
            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    string currentClient = "";
                    try
                    {
                        // Read an ID from the first position (0-based) 
                        string client = ReadString(reader, 0);
                        string stereotypeEx = ReadString(reader, 1);
                        // GetType keeps only the first word of the Type column. A NULL Type throws
                        // inside Split, the catch block below shows it, and the loader stops.
                        string type = GetType(ReadString(reader, 2));

                        // Several rows for the same client are merged into one object through
                        // repeated ParseStereotypes calls. A null client makes ContainsKey throw
                        // ArgumentNullException, which the catch block handles.
                        if (memStereotypeExs.ContainsKey(client))
                        {
                            memStereotypeExs[client].ParseStereotypes(stereotypeEx, type);
                        }
                        else
                        {
                            MemStereotypeEx memStereotypeEx = new MemStereotypeEx();

                            memStereotypeEx.Client = client;
                            memStereotypeEx.ParseStereotypes(stereotypeEx, type);

                            memStereotypeExs.Add(memStereotypeEx.Client, memStereotypeEx);
                        }
                    }
                    catch (Exception e)
                    {
                        // The message box is followed by a return, so the remaining stereotype
                        // rows are not read.
                        MessageBox.Show(e.Message + ":\nClient: " + currentClient + "\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private string GetType(string stereoExType)
        {
            // Splits on single spaces and trims the first token. For example, "element property"
            // gives "element", and an empty string gives an empty string.
            string[] split = stereoExType.Split(' ');
            return split[0].Trim();
        }


        private void LoadElements(NorberelDbConnection dbConnection)
        {
            string sql = new StringBuilder()
                .Append("select ")
                .Append("ea_guid, ")            // 0
                .Append("Object_ID, ")          // 1
                .Append("Name, ")               // 2
                .Append("Note, ")               // 3
                .Append("Alias, ")              // 4
                .Append("Package_ID, ")         // 5
                .Append("PDATA1, ")             // 6
                .Append("Stereotype, ")         // 7
                .Append("Visibility, ")         // 8
                .Append("Classifier, ")         // 9
                .Append("Classifier_guid, ")    // 10
                .Append("TPos, ")               // 11
                .Append("Object_Type, ")        // 12
                .Append("Abstract, ")           // 13
                .Append("IsLeaf, ")             // 14
                .Append("IsRoot, ")             // 15
                .Append("ParentID, ")           // 16
                .Append("Multiplicity, ")       // 17
                .Append("Persistence, ")        // 18
                .Append("NType")                // 19
                .Append(" from t_object")
                .ToString();

            // Connectors must already be in memConnectors, because each element collects its
            // connectors here.
            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // new MemElement
                        MemElement elem = new MemElement();
                        // set values
                        elem.ElementGUID = ReadString(reader, 0);
                        // IDs are read as 32-bit values and widened to long for the dictionary
                        // keys.
                        elem.ElementID = ReadInt32(reader, 1);
                        elem.Name = ReadString(reader, 2);
                        elem.Notes = ReadString(reader, 3);
                        elem.Alias = ReadString(reader, 4);
                        elem.PackageID = ReadInt32(reader, 5);
                        elem.PDATA1 = ReadString(reader, 6);
                        elem.Stereotype = ReadString(reader, 7);
                        elem.Visibility = ReadString(reader, 8);
                        elem.ClassifierID = ReadInt32(reader, 9);
                        elem.ClassifierGUID = ReadString(reader, 10);
                        elem.Pos = ReadInt32(reader, 11);
                        elem.Type = ReadString(reader, 12);
                        elem.Abstract = ReadString(reader, 13);
                        // Assumption: isLeaf means "has no sub-element" aka "is not superelement of other element"
                        // Assumption: isRoot means "has no super-element" aka "is not subclass of other element"
                        if (_isLocalFile)
                        {
                            // A local file is read with GetBoolean on these columns.
                            elem.IsLeaf = ReadBool(reader, 14);
                            elem.IsRoot = ReadBool(reader, 15);
                        }
                        // For MySQL
                        else
                        {
                            // Here the columns are read as integers, with nonzero meaning true.
                            // The IsDBNull check comes first because ReadInt32 maps NULL to -1,
                            // which ConvertToBool would turn into true.
                            elem.IsLeaf = !reader.IsDBNull(14) && ConvertToBool(ReadInt32(reader, 14));
                            elem.IsRoot = !reader.IsDBNull(15) && ConvertToBool(ReadInt32(reader, 15));
                        }
                        elem.ParentID = ReadInt32(reader, 16);
                        elem.Multiplicity = ReadString(reader, 17);
                        elem.Persistence = ReadString(reader, 18);
                        elem.Subtype = ReadInt32(reader, 19);

                        // The stereotype lookup is by GUID; an element without an entry gets an
                        // empty string and not null.
                        if (memStereotypeExs.ContainsKey(elem.ElementGUID))
                        {
                            elem.StereotypeEx = memStereotypeExs[elem.ElementGUID].StereotypeEx;
                        }
                        else elem.StereotypeEx = "";

                        // what connector references this element and with what kind
                        foreach (MemConnector conn in memConnectors.Values)
                        {
                            if (conn.SupplierID == elem.ElementID)
                            {
                                elem.SupplierOfConnectors.Add(conn);
                            }
                            else if (conn.ClientID == elem.ElementID)
                            {
                                elem.ClientOfConnectors.Add(conn);
                            }
                        }
                        // A duplicate Object_ID throws ArgumentException here before the GUID is
                        // indexed; the catch block shows it, and the loader stops.
                        memElements.Add(elem.ElementID, elem);
                        elementIdsByGuid.Add(elem.ElementGUID, elem.ElementID);

                        // put element into a package, if it is a 'Package' than PDATA1 contains package ID
                        if (!memPackages.ContainsKey(elem.PackageID))
                        {
                            // The element is already in memElements and elementIdsByGuid, but it
                            // is in no package, and the elements after it are not loaded.
                            MessageBox.Show("Error on loading element into package: ID " + elem.PackageID + " is invalid!");
                            return;
                        }
                        // A NULL Object_Type makes Equals throw, which stops the loader.
                        if (elem.Type.Equals("Package"))
                        {
                            // For a package element, PDATA1 holds the ID of the package it stands
                            // for. For example, " 12 " parses to 12, while a NULL or non-numeric
                            // value throws.
                            long PDATA1 = long.Parse(elem.PDATA1.Trim());
                            // The indexer throws KeyNotFoundException when no package has that ID,
                            // so the null test below only guards against a stored null.
                            MemPackage memPkg = memPackages[PDATA1];
                            // The element is linked to its package only when it sits in that
                            // package's parent. Package elements are not added to any package's
                            // Elements list.
                            if (memPkg != null && memPkg.ParentID == elem.PackageID)
                            {
                                memPackages[PDATA1].Element = elem;
                                // Here ParentID is the element's own t_object ParentID. A value of
                                // 0 means the model package, and any other value must be a loaded
                                // package ID, or the indexer throws.
                                if (elem.ParentID == 0L)
                                    elem.ContainingPackage = modelPackage;
                                else
                                    elem.ContainingPackage = memPackages[elem.ParentID];
                            }
                            else
                            {
                                _logger.Error("MemElement '" + elem.ElementID + "' is of type Package, but is not assoc. to any package!");
                            }
                        }
                        else
                        {
                            // Every element that is not a package is placed both ways: it points
                            // to its package, and the package lists it.
                            elem.ContainingPackage = memPackages[elem.PackageID];
                            memPackages[elem.PackageID].Elements.Add(elem);
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private bool ConvertToBool(Int64 value)
        {
            // Any nonzero value is true, including the -1 that stands for NULL, so callers check
            // IsDBNull first.
            if (value == 0)
                return false;
            else
                return true;
        }


        private List<MemAttribute> AttributesUsingMeAsType(MemElement elem)
        {
            // Linear scan over all attributes. It collects those whose ClassifierID equals this
            // element's ID, that is, the attributes typed by this element.
            List<MemAttribute> list = new List<MemAttribute>();

            foreach (MemAttribute attr in memAttributes.Values)
            {
                if (attr.ClassifierID == elem.ElementID)
                {	// yes, this element is referenced as type by attribute: attr
                    list.Add(attr);
                }
            }
            return list;
        }


        private void LoadOperations(NorberelDbConnection dbConnection)
        {
            // Each operation is attached to its owner through Object_ID, so the elements must
            // already be loaded.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("Object_ID, ")          // 0
                .Append("OperationID, ")        // 1
                .Append("ea_guid, ")            // 2
                .Append("Name, ")               // 3
                .Append("Style, ")              // 4
                .Append("Notes, ")              // 5
                .Append("Scope, ")              // 6
                .Append("Pos, ")                // 7
                .Append("Type, ")               // 8
                .Append("ReturnArray, ")        // 9
                .Append("Classifier, ")         // 10
                .Append("IsStatic, ")           // 11
                .Append("Abstract, ")           // 12
                .Append("IsLeaf")               // 13
                .Append(" from t_operation")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // new MemElement
                        MemOperation opr = new MemOperation();
                        // set values
                        opr.ParentID = ReadInt32(reader, 0);
                        opr.MethodID = ReadInt32(reader, 1);
                        opr.MethodGUID = ReadString(reader, 2);
                        opr.Name = ReadString(reader, 3);
                        opr.Alias = ReadString(reader, 4); //style
                        opr.Notes = ReadString(reader, 5);
                        opr.Visibility = ReadString(reader, 6); //scope
                        opr.Pos = ReadInt32(reader, 7);
                        opr.ReturnType = ReadString(reader, 8); //Type
                        opr.ReturnIsArray = ReadBool(reader, 9);
                        opr.ClassifierID = ReadString(reader, 10);
                        opr.IsStatic = ReadBool(reader, 11);
                        opr.Abstract = ReadBool(reader, 12);

                        // The flag is read the same way as IsLeaf on elements: a boolean for a
                        // local file, and otherwise an integer with NULL treated as false.
                        if (_isLocalFile)
                        {
                            opr.IsLeaf = ReadBool(reader, 13);
                        }
                        // For MySQL
                        else
                        {
                            opr.IsLeaf = !reader.IsDBNull(13) && ConvertToBool(ReadInt32(reader, 13));
                        }
                        if (memStereotypeExs.ContainsKey(opr.MethodGUID))
                        {
                            opr.StereotypeEx = memStereotypeExs[opr.MethodGUID].StereotypeEx;
                        }
                        else opr.StereotypeEx = "";

                        // The owner lookup runs before any indexing. An operation whose Object_ID
                        // names no loaded element throws KeyNotFoundException, is left out of
                        // memOperations, and stops the loader.
                        memElements[opr.ParentID].Operations.Add(opr);
                        memOperations.Add(opr.MethodID, opr);
                        // A duplicate GUID throws after the operation has been added to its owner
                        // and to memOperations.
                        operationIdsByGuid.Add(opr.MethodGUID, opr.MethodID);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadAttributes(NorberelDbConnection dbConnection)
        {
            // The Default column is written in double quotes for every source, while the
            // Constraint column in the constraint loaders uses the quotes field.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("Object_ID, ")          // 0
                .Append("ID, ")                 // 1
                .Append("ea_guid, ")            // 2
                .Append("Name, ")               // 3
                .Append("Style, ")              // 4
                .Append("Notes, ")              // 5
                .Append("Scope, ")              // 6
                .Append("Pos, ")                // 7
                .Append("Type, ")               // 8
                .Append("LowerBound, ")         // 9
                .Append("UpperBound, ")         // 10
                .Append("Classifier, ")         // 11
                .Append("IsStatic, ")           // 12
                .Append("Const, ")              // 13
                .Append("\"Default\", ")        // 14 ?? caution, special char
                .Append("Stereotype, ")         // 15
                .Append("IsCollection, ")       // 16
                .Append("Derived")              // 17
                .Append(" from t_attribute")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // new MemAttribute
                        MemAttribute attr = new MemAttribute();
                        // set values
                        attr.ParentID = ReadInt32(reader, 0);
                        attr.AttributeID = ReadInt32(reader, 1);
                        attr.AttributeGUID = ReadString(reader, 2);
                        attr.Name = ReadString(reader, 3);
                        attr.Alias = ReadString(reader, 4); //style
                        attr.Notes = ReadString(reader, 5);
                        attr.Visibility = ReadString(reader, 6); //scope
                        attr.Pos = ReadInt32(reader, 7);
                        attr.Type = ReadString(reader, 8); //Type
                        attr.LowerBound = ReadString(reader, 9);
                        attr.UpperBound = ReadString(reader, 10);
                        var clId = ReadString(reader, 11);
                        // The Classifier column is text. Null, empty or blank gives -1, and
                        // otherwise it is parsed as an integer. For example, "42" gives 42, " "
                        // gives -1, and "abc" throws FormatException, which stops the loader.
                        attr.ClassifierID = !String.IsNullOrEmpty(clId) && clId.Trim().Length > 0 ? int.Parse(clId) : -1;
                        // These flag columns are read as integers, and only values above zero
                        // count as true, so NULL (read as -1) is false.
                        long isStatic = ReadInt32(reader, 12);
                        attr.IsStatic = (isStatic > 0) ? true : false;
                        long isConst = ReadInt32(reader, 13);
                        attr.IsConst = (isConst > 0) ? true : false;
                        attr.Default = ReadString(reader, 14); //"Default" discussion on reserved words ???
                        attr.Stereotype = ReadString(reader, 15);
                        long isCollection = ReadInt32(reader, 16);
                        attr.IsCollection = (isCollection > 0) ? true : false;
                        string derivedStr = ReadString(reader, 17);
                        // Derived comes back as text. For example, "1" gives true, while null or
                        // "" gives false, and non-numeric text throws.
                        long isDerived = (derivedStr != null && derivedStr.Length > 0) ? long.Parse(derivedStr) : 0;
                        attr.IsDerived = (isDerived > 0) ? true : false;

                        // The multiplicity is built from the two bound strings just read, which
                        // may be null.
                        attr.Multiplicity = UmlMultiplicity.ParseBounds(attr.LowerBound, attr.UpperBound);

                        if (memStereotypeExs.ContainsKey(attr.AttributeGUID))
                        {
                            attr.StereotypeEx = memStereotypeExs[attr.AttributeGUID].StereotypeEx;
                        }
                        else attr.StereotypeEx = "";

                        // The attribute is indexed before its owner is checked. An attribute whose
                        // owner is missing stays in memAttributes and attributeIdsByGuid, and
                        // loading of the remaining attributes stops.
                        memAttributes.Add(attr.AttributeID, attr);
                        attributeIdsByGuid.Add(attr.AttributeGUID, attr.AttributeID);

                        if (!memElements.ContainsKey(attr.ParentID))
                        {
                            MessageBox.Show("Error on loading attribute: ID " + attr.ParentID + " is invalid!");
                            return;
                        }
                        memElements[attr.ParentID].Attributes.Add(attr);

                        // Zero or -1 means the attribute has no element type to check.
                        if (attr.ClassifierID > 0)
                        {
                            if (!memElements.ContainsKey(attr.ClassifierID))
                            {
                                MemElement elem = memElements[attr.ParentID];
                                if (elem != null)
                                {
                                    MemPackage pkg = elem.ContainingPackage;
                                    if (pkg != null)
                                    {
                                        // Qualifies the name for reporting. For example, attribute
                                        // "name" on element "Asset" in package "Core" becomes
                                        // "Core::Asset::name", and this renamed object is the one
                                        // kept in memAttributes as well.
                                        attr.Name = pkg.Name + "::" + elem.Name + "::" + attr.Name;
                                    }
                                }
                                memAttributesInconsistent.Add(attr.AttributeID, attr);
                            }
                            else
                            {
                                // Marks the element used as this attribute's type.
                                memElements[attr.ClassifierID].IsUsedAsAttribute = true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadConnectors(NorberelDbConnection dbConnection)
        {
            // No element exists yet when this runs, so the connector ends are stored as raw object
            // IDs without checking them.
            string sql = new StringBuilder()
                .Append("select ").Append("Connector_ID, ") // 0
                .Append("ea_guid, ")                        // 1
                .Append("Name, ")                           // 2
                .Append("StyleEx, ")                        // 3
                .Append("Notes, ")                          // 4
                .Append("Connector_Type, ")                 // 5
                .Append("Direction, ")                      // 6
                .Append("Start_Object_ID, ")                // 7
                .Append("End_Object_ID, ")                  // 8
                .Append("SourceRole, ")                     // 9
                .Append("DestRole, ")                       // 10
                .Append("SourceStyle, ")                    // 11
                .Append("DestStyle, ")                      // 12
                .Append("SourceAccess, ")                   // 13
                .Append("DestAccess, ")                     // 14
                .Append("SourceStereotype, ")               // 15
                .Append("DestStereotype, ")                 // 16
                .Append("SourceRoleNote, ")                 // 17
                .Append("DestRoleNote, ")                   // 18
                .Append("SourceIsAggregate, ")              // 19
                .Append("DestIsAggregate, ")                // 20
                .Append("SourceCard, ")                     // 21
                .Append("DestCard, ")                       // 22
                .Append("Stereotype")                       // 23
                .Append(" from t_connector")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // new MemConnector
                        MemConnector conn = new MemConnector();
                        // new MemConnectorEnd
                        MemConnectorEnd sourceEnd = new MemConnectorEnd();
                        MemConnectorEnd destEnd = new MemConnectorEnd();
                        // set values
                        conn.ConnectorID = ReadInt32(reader, 0);
                        conn.ConnectorGUID = ReadString(reader, 1);
                        conn.Name = ReadString(reader, 2);
                        conn.Alias = ReadString(reader, 3); //StyleEx
                        conn.Notes = ReadString(reader, 4);
                        conn.Type = ReadString(reader, 5); //Connector_Type
                        string direction = ReadString(reader, 6);
                        conn.Direction = GetConnDirection(direction);
                        // The start object becomes the client and the end object the supplier.
                        // DeterminSuperSubElements and GetParentElements read a generalization as
                        // going from the client child to the supplier parent.
                        conn.ClientID = ReadInt32(reader, 7);
                        conn.SupplierID = ReadInt32(reader, 8);
                        conn.Stereotype = ReadString(reader, 23);

                        // Each end records its connector and the object at its side: the source
                        // end holds the client ID and the destination end holds the supplier ID.
                        sourceEnd.ConnectorID = conn.ConnectorID;
                        destEnd.ConnectorID = conn.ConnectorID;
                        sourceEnd.ConnectorEndID = conn.ClientID;
                        destEnd.ConnectorEndID = conn.SupplierID;
                        sourceEnd.Role = ReadString(reader, 9);
                        destEnd.Role = ReadString(reader, 10);

                        string sourceNavigable = ReadString(reader, 11);
                        // The style strings are searched for a Navigable= entry by GetNavigable.
                        sourceEnd.Navigable = GetNavigable(sourceNavigable);
                        string destNavigable = ReadString(reader, 12);
                        destEnd.Navigable = GetNavigable(destNavigable);

                        string sourceVis = ReadString(reader, 13);
                        sourceEnd.Visibility = GetVisibility(sourceVis);
                        string destVis = ReadString(reader, 14);
                        destEnd.Visibility = GetVisibility(destVis);

                        sourceEnd.Stereotype = ReadString(reader, 15);
                        destEnd.Stereotype = ReadString(reader, 16);
                        sourceEnd.RoleNote = ReadString(reader, 17);
                        destEnd.RoleNote = ReadString(reader, 18);
                        // A NULL aggregation value becomes -1.
                        sourceEnd.Aggregation = ReadInt32(reader, 19);
                        destEnd.Aggregation = ReadInt32(reader, 20);
                        string sourceCard = ReadString(reader, 21);
                        sourceEnd.Cardinality = UmlCardinality.Parse(sourceCard);
                        string destCard = ReadString(reader, 22);
                        destEnd.Cardinality = UmlCardinality.Parse(destCard);

                        if (memStereotypeExs.ContainsKey(conn.ConnectorGUID))
                        {
                            conn.StereotypeEx = memStereotypeExs[conn.ConnectorGUID].StereotypeEx;
                        }
                        else conn.StereotypeEx = "";

                        // The destination end is the supplier end and the source end is the client
                        // end, matching the IDs set above.
                        conn.SupplierEnd = destEnd;
                        conn.ClientEnd = sourceEnd;

                        // A duplicate connector ID throws before the ends are stored. A duplicate
                        // GUID throws after the connector and both ends are already stored.
                        memConnectors.Add(conn.ConnectorID, conn);
                        memConnectorEnds.Add(sourceEnd);
                        memConnectorEnds.Add(destEnd);
                        connectorIdsByGuid.Add(conn.ConnectorGUID, conn.ConnectorID);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private UmlVisibility GetVisibility(string vis)
        {
            // Matching ignores case through ToLower. For example, "Public" gives PUBLIC, while
            // null or any other word gives UNKNOWN.
            if (vis == null)
                return UmlVisibility.UNKNOWN;
            vis = vis.ToLower();
            if (vis.Equals("public"))
                return UmlVisibility.PUBLIC;
            else if (vis.Equals("private"))
                return UmlVisibility.PRIVATE;
            else if (vis.Equals("package"))
                return UmlVisibility.PACKAGE;
            else if (vis.Equals("protected"))
                return UmlVisibility.PROTECTED;
            else
                return UmlVisibility.UNKNOWN;
        }


        private UmlConnectorDirection GetConnDirection(string direction)
        {
            // Matching is exact and case-sensitive. A null string matches no case and falls to the
            // default, so unknown or missing directions become UNSPECIFIED.
            switch (direction)
            {
                case "Unspecified":
                    return UmlConnectorDirection.UNSPECIFIED;

                case "Bi-Directional":
                    return UmlConnectorDirection.BI_DIRECTIONAL;

                case "Source -> Destination":
                    return UmlConnectorDirection.SOURCE_DESTINATION;

                case "Destination -> Source":
                    return UmlConnectorDirection.DESTINATION_TARGET;

                default:
                    return UmlConnectorDirection.UNSPECIFIED;
            }
        }

        private void LoadDiagrams(NorberelDbConnection dbConnection)
        {
            // Diagrams are filed in their package by Package_ID.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("Diagram_ID, ")                     // 0
                .Append("ea_guid, ")                        // 1
                .Append("ParentID, ")                       // 2
                .Append("Package_ID, ")                     // 3
                .Append("Name, ")                           // 4
                .Append("Notes, ")                          // 5
                .Append("Diagram_Type, ")                   // 6
                .Append("Orientation, ")                    // 7
                .Append("Stereotype")                       // 8
                .Append(" from t_diagram")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // new MemDiagram
                        MemDiagram diagram = new MemDiagram();
                        // set values
                        diagram.DiagramID = ReadInt32(reader, 0);
                        diagram.DiagramGUID = ReadString(reader, 1);
                        diagram.ParentID = ReadInt32(reader, 2);
                        diagram.PackageID = ReadInt32(reader, 3);
                        diagram.Name = ReadString(reader, 4);
                        diagram.Notes = ReadString(reader, 5);
                        diagram.Type = ReadString(reader, 6);
                        diagram.Orientation = ReadString(reader, 7);
                        diagram.Stereotype = ReadString(reader, 8);

                        // The diagram is listed before its package is checked, so a diagram with
                        // an unknown package stays in memDiagrams, is in no package, and stops the
                        // loader.
                        memDiagrams.Add(diagram);
                        // put diagram into a package
                        if (!memPackages.ContainsKey(diagram.PackageID))
                        {
                            MessageBox.Show("Error on loading diagram into package: ID " + diagram.PackageID + " is invalid!");
                            return;
                        }
                        memPackages[diagram.PackageID].Diagrams.Add(diagram);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadParameters(NorberelDbConnection dbConnection)
        {
            // Each parameter is attached to its operation through OperationID, so the operations
            // must already be loaded.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("ea_guid, ")        // 0
                .Append("Name, ")           // 1
                .Append("StyleEx, ")        // 2
                .Append("Notes, ")          // 3
                .Append("OperationID, ")    // 4
                .Append("Pos, ")            // 5
                .Append("Classifier, ")     // 6
                .Append("Type")             // 7
                .Append(" from t_operationparams")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        MemParameter param = new MemParameter();

                        param.ParameterGUID = ReadString(reader, 0);
                        param.Name = ReadString(reader, 1);
                        string styleEx = ReadString(reader, 2);
                        // The alias comes out of the semicolon-separated StyleEx string; see
                        // GetParamAlias.
                        param.Alias = GetParamAlias(styleEx);
                        param.Notes = ReadString(reader, 3);
                        param.OperationID = ReadInt32(reader, 4);
                        param.Position = ReadInt32(reader, 5);
                        param.ClassifierID = ReadString(reader, 6);
                        param.Type = ReadString(reader, 7);

                        if (memStereotypeExs.ContainsKey(param.ParameterGUID))
                        {
                            param.StereotypeEx = memStereotypeExs[param.ParameterGUID].StereotypeEx;
                        }
                        else param.StereotypeEx = "";

                        // The parameter is listed before its operation is looked up. A missing
                        // OperationID throws KeyNotFoundException, leaves the parameter only in
                        // this list, and stops the loader.
                        memParameters.Add(param);
                        memOperations[param.OperationID].GetParameters().Add(param);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadPackages(NorberelDbConnection dbConnection)
        {
            // Runs first in Load. Every later check on a package ID depends on what it stores.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("ea_guid, ")    // 0
                .Append("Package_ID, ") // 1
                .Append("Parent_ID, ")  // 2
                .Append("Name, ")       // 3
                .Append("Notes, ")      // 4
                .Append("TPos")         // 5
                .Append(" from t_package")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // new MemPackage
                        MemPackage pkg = new MemPackage();
                        // set values
                        pkg.PackageGUID = ReadString(reader, 0);
                        pkg.PackageID = ReadInt32(reader, 1);
                        pkg.ParentID = ReadInt32(reader, 2);
                        // A NULL name makes Trim throw, which stops the loader at that row.
                        pkg.Name = ReadString(reader, 3).Trim();
                        pkg.Notes = ReadString(reader, 4);
                        pkg.TreePos = ReadInt32(reader, 5);

                        // A duplicate Package_ID throws ArgumentException, which stops the loader,
                        // before the package is added to the parent grouping.
                        memPackages.Add(pkg.PackageID, pkg);

                        // Child IDs are grouped by parent, so the key 0 collects the top-level
                        // packages.
                        if (packageIdsByParentId.ContainsKey(pkg.ParentID))
                        {
                            packageIdsByParentId[pkg.ParentID].Add(pkg.PackageID);
                        }
                        else
                        {
                            packageIdsByParentId.Add(pkg.ParentID, new List<long>() { pkg.PackageID });
                        }

                        // get model
                        if (pkg.ParentID == 0L)
                        {
                            // If several packages have ParentID 0, the last one read is kept as
                            // modelPackage.
                            modelPackage = pkg;
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadConstraints(NorberelDbConnection dbConnection)
        {
            // Each constraint belongs to an element through Object_ID.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("Object_ID, ")          // 0
                .Append(quotes+"Constraint"+quotes+", ")  // 1 - You have to use double quotes around "Constraint", because keywords are not allowed to used as alias names in FoxPro!!
                .Append("Notes, ")              // 2
                .Append("ConstraintType")       // 3
                .Append(" from t_objectconstraint")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        MemConstraint memConstraint = new MemConstraint();

                        // Constraint on an element

                        memConstraint.ParentID = ReadInt32(reader, 0);
                        memConstraint.Name = ReadString(reader, 1);
                        memConstraint.Notes = ReadString(reader, 2);
                        memConstraint.Type = ReadString(reader, 3);
                        // The constraint is listed before its owner is checked, so one with an
                        // unknown owner stays in memConstraints but belongs to no element.
                        memConstraints.Add(memConstraint);
                        if (!memElements.ContainsKey(memConstraint.ParentID))
                        {
                            // Stops only this loader. Load still calls LoadAttributeConstraints
                            // right afterwards.
                            MessageBox.Show("Error on loading constraint: ID " + memConstraint.ParentID + " is invalid!", "Model Data Inconsistency", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        memElements[memConstraint.ParentID].Constraints.Add(memConstraint);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadAttributeConstraints(NorberelDbConnection dbConnection)
        {
            // Here the ID column holds the ID of the attribute that owns the constraint.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("ID, ")                 // 0
                .Append(quotes+"Constraint"+quotes+", ")  // 1 - You have to use double quotes around "Constraint", because keywords are not allowed to used as alias names in FoxPro!!
                .Append("Notes, ")              // 2
                .Append("Type")                 // 3
                .Append(" from t_attributeconstraints")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // Constraint on an attribute
                        MemAttributeConstraint memAttrConstraint = new MemAttributeConstraint();

                        memAttrConstraint.AttributeID = ReadInt32(reader, 0);
                        memAttrConstraint.Name = ReadString(reader, 1);
                        memAttrConstraint.Notes = ReadString(reader, 2);
                        memAttrConstraint.Type = ReadString(reader, 3);
                        // The constraint is listed before its attribute is checked, just as in
                        // LoadConstraints.
                        memAttributeConstraints.Add(memAttrConstraint);
                        if (!memAttributes.ContainsKey(memAttrConstraint.AttributeID))
                        {
                            MessageBox.Show("Error on loading attribute constraint: ID " + memAttrConstraint.AttributeID + " is invalid!", "Model Data Inconsistency", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        memAttributes[memAttrConstraint.AttributeID].Constraints.Add(memAttrConstraint);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Appends each package to its parent's Packages list. The lists start empty because Load
        /// rebuilds every MemPackage object.
        /// </summary>
        private void BuildPackageTree()
        {
            // we iterate keys with exception to 'Auxilliary'
            foreach (long key in memPackages.Keys)
            {
                long parentID = memPackages[key].ParentID;
                if (parentID == 0L)
                {	// we do not need to do anything with 'Auxilliary' 
                    continue;
                }
                // A missing parent stops the loop, so any package enumerated after it is not
                // attached to a parent.
                if (!memPackages.ContainsKey(parentID))
                {
                    MessageBox.Show("Error on loading package into package: ID " + parentID + " is invalid!");
                    return;
                }
                memPackages[parentID].Packages.Add(memPackages[key]);
            }
        }


        public void PrintPackageTree(string filename)
        {
            StringBuilder sb = new StringBuilder();

            // Prints a tree for every package whose IsModel returns true, one after the other into
            // the same buffer.
            foreach (long key in memPackages.Keys)
            {
                if (memPackages[key].IsModel())
                {
                    PrintRecursively(sb, "", memPackages[key]);
                }
            }
            string sbstr = sb.ToString();

            // StreamWriter with only a path overwrites an existing file, and WriteLine adds a
            // final line break after the text.
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(filename))
            {
                file.WriteLine(sbstr);
            }
        }


        private void PrintRecursively(StringBuilder sb, string tab, MemPackage memPackage)
        {
            sb.Append(tab + memPackage.Name + "\n");
            // Indents by four spaces per level. For example, Model, then Sub, then Leaf print as
            // "Model", "    Sub" and "        Leaf", each followed by "\n".
            tab += "    "; // one tab
            foreach (MemPackage pckg in memPackage.Packages)
            {
                PrintRecursively(sb, tab, pckg);
            }
        }





        private void LoadTaggedValues(NorberelDbConnection dbConnection)
        {
            // Tagged values of elements. Unlike the other tag loaders, a missing owner does not
            // stop this one.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("PropertyID, ")     // 0
                .Append("Object_ID, ")      // 1
                .Append("Value, ")          // 2
                .Append("Property, ")       // 3
                .Append("Notes")            // 4
                .Append(" from t_objectproperties")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        MemTaggedValue memTaggedValue = new MemTaggedValue();

                        memTaggedValue.PropertyID = ReadInt32(reader, 0);
                        memTaggedValue.ElementID = ReadInt32(reader, 1);
                        memTaggedValue.Value = ReadString(reader, 2);
                        memTaggedValue.Name = ReadString(reader, 3);
                        memTaggedValue.Notes = ReadString(reader, 4);

                        // Every tagged value goes into memTaggedValues first; a duplicate
                        // PropertyID throws and stops the loader.
                        memTaggedValues.Add(memTaggedValue.PropertyID, memTaggedValue);
                        if (!memElements.ContainsKey(memTaggedValue.ElementID))
                        {
                            // An orphan tag is kept aside for GetInconsistentTaggedValues, and
                            // loading goes on with the next row.
                            memTaggedValuesInconsistent.Add(memTaggedValue.PropertyID, memTaggedValue);
                        }
                        else
                        {
                            memElements[memTaggedValue.ElementID].TaggedValues.Add(memTaggedValue);
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadAttributeTags(NorberelDbConnection dbConnection)
        {
            // In this table the ElementID column holds the ID of the owning attribute.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("ea_guid, ")    // 0
                .Append("PropertyID, ") // 1
                .Append("ElementID, ")  // 2
                .Append("Property, ")   // 3
                .Append("VALUE, ")      // 4
                .Append("NOTES")        // 5
                .Append(" from t_attributetag")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // new AttributeTag
                        MemAttributeTag memAttributeTag = new MemAttributeTag();
                        // set values
                        memAttributeTag.TagGUID = ReadString(reader, 0);
                        memAttributeTag.TagID = ReadInt32(reader, 1);
                        memAttributeTag.AttributeID = ReadInt32(reader, 2);
                        memAttributeTag.Name = ReadString(reader, 3);
                        memAttributeTag.Value = ReadString(reader, 4);
                        memAttributeTag.Notes = ReadString(reader, 5);
                        // The tag is stored before its attribute is checked. A tag with an unknown
                        // attribute stays in memAttributeTags, and the remaining tags are not
                        // loaded.
                        memAttributeTags.Add(memAttributeTag.TagID, memAttributeTag);
                        if (!memAttributes.ContainsKey(memAttributeTag.AttributeID))
                        {
                            MessageBox.Show("Error on loading attribute tags: ID " + memAttributeTag.AttributeID + " is invalid!", "Model Data Inconsistency", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        memAttributes[memAttributeTag.AttributeID].TaggedValues.Add(memAttributeTag);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadOperationTags(NorberelDbConnection dbConnection)
        {
            // In this table the ElementID column holds the ID of the owning operation.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("ea_guid, ")    // 0
                .Append("PropertyID, ") // 1
                .Append("ElementID, ")  // 2
                .Append("Property, ")   // 3
                .Append("VALUE, ")      // 4
                .Append("NOTES")        // 5
                .Append(" from t_operationtag")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        MemOperationTag memOperationTag = new MemOperationTag();

                        memOperationTag.TagGUID = ReadString(reader, 0);
                        memOperationTag.TagID = ReadInt32(reader, 1);
                        memOperationTag.MethodID = ReadInt32(reader, 2);
                        memOperationTag.Name = ReadString(reader, 3);
                        memOperationTag.Value = ReadString(reader, 4);
                        memOperationTag.Notes = ReadString(reader, 5);
                        // The tag is stored before its operation is checked, so one with an
                        // unknown operation stays in memOperationTags and ends the loader.
                        memOperationTags.Add(memOperationTag.TagID, memOperationTag);
                        if (!memOperations.ContainsKey(memOperationTag.MethodID))
                        {
                            MessageBox.Show("Error on loading operation tags: ID " + memOperationTag.MethodID + " is invalid!");
                            return;
                        }
                        memOperations[memOperationTag.MethodID].TaggedValues.Add(memOperationTag);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private void LoadConnectorTags(NorberelDbConnection dbConnection)
        {
            // In this table the ElementID column holds the ID of the owning connector.
            string sql = new StringBuilder()
                .Append("select ")
                .Append("ea_guid, ")    // 0
                .Append("PropertyID, ") // 1
                .Append("ElementID, ")  // 2
                .Append("Property, ")   // 3
                .Append("VALUE, ")      // 4
                .Append("NOTES")        // 5
                .Append(" from t_connectortag")
                .ToString();

            NorberelDbReader reader = dbConnection.GetReader(sql);
            if (reader.HasRows())
            {
                while (reader.Read())
                {
                    try
                    {
                        // new ConnectorTag
                        MemConnectorTag memConnectorTag = new MemConnectorTag();
                        // set values
                        memConnectorTag.TagGUID = ReadString(reader, 0);
                        memConnectorTag.TagID = ReadInt32(reader, 1);
                        memConnectorTag.ConnectorID = ReadInt32(reader, 2);
                        memConnectorTag.Name = ReadString(reader, 3);
                        memConnectorTag.Value = ReadString(reader, 4);
                        memConnectorTag.Notes = ReadString(reader, 5);
                        // The tag is stored before its connector is checked, so one with an
                        // unknown connector stays in memConnectorTags and ends the loader.
                        memConnectorTags.Add(memConnectorTag.TagID, memConnectorTag);
                        if (!memConnectors.ContainsKey(memConnectorTag.ConnectorID))
                        {
                            MessageBox.Show("Error on loading connector tags: ID " + memConnectorTag.ConnectorID + " is invalid!");
                            return;
                        }
                        memConnectors[memConnectorTag.ConnectorID].TaggedValues.Add(memConnectorTag);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message + ":\n" + e.StackTrace);
                        return;
                    }
                }
            }
        }


        private string GetParamAlias(string styleEx)
        {
            // Null or empty StyleEx gives an empty alias.
            if (styleEx != null && styleEx.Length > 0)
            {
                string[] splitStyleEx = styleEx.Split(';');
                foreach (string splitItem in splitStyleEx)
                {
                    // The first item containing "alias" wins, and the text after its first '=' is
                    // returned. For example, "x=1;alias=qty" gives "qty". An item with no '='
                    // throws IndexOutOfRangeException, which LoadParameters catches.
                    if (splitItem.Contains("alias"))
                    {
                        string[] splitAlias = splitItem.Split('=');
                        return splitAlias[1];
                    }
                }
            }
            return "";
        }


        private UmlConnectorNavigability GetNavigable(string style)
        {
            // Null or empty gives UNSPECIFIED. For example, "Union=0;Navigable=Navigable;" gives
            // NAVIGABLE, and any style without a Navigable= entry also gives UNSPECIFIED.
            if (style == null || !(style.Length > 0))
                return UmlConnectorNavigability.UNSPECIFIED;
            else if (style.Contains("Navigable=Non-Navigable"))
                return UmlConnectorNavigability.NON_NAVIGABLE;
            else if (style.Contains("Navigable=Unspecified"))
                return UmlConnectorNavigability.UNSPECIFIED;
            else if (style.Contains("Navigable=Navigable"))
                return UmlConnectorNavigability.NAVIGABLE;
            else return UmlConnectorNavigability.UNSPECIFIED;
        }



        /// <summary>
        /// Get all memory tagged values of connector tags. Used when marking new inconsistent tags.
        /// </summary>
        public List<MemConnectorTag> GetMemConnectorTags()
        {
            // ToList builds a new list, so changes to the list do not touch the repository, but
            // the tag objects in it are the stored ones.
            return memConnectorTags.Values.ToList<MemConnectorTag>();
        }


        /// <summary>
        /// Get all memory tagged values of attribute tags. Used when marking new inconsistent tags.
        /// </summary>
        public List<MemAttributeTag> GetMemAttributeTags()
        {
            // The list is new on every call, while the attribute tags in it are the stored
            // objects.
            return memAttributeTags.Values.ToList<MemAttributeTag>();
        }


        /// <summary>
        /// Get all memory tagged values
        /// </summary>
        public List<MemTaggedValue> GetMemTaggedValues()
        {
            // Includes the inconsistent tagged values as well, since LoadTaggedValues adds every
            // row here.
            return memTaggedValues.Values.ToList<MemTaggedValue>();
        }


        /// <summary>
        /// Get all memory elements and return them in a list.
        /// </summary>
        public List<MemElement> GetMemElements()
        {
            // The list is new on every call, while the elements in it are the stored objects.
            return memElements.Values.ToList<MemElement>();
        }


        /// <summary>
        /// Return a dictionary of all memory elements
        /// </summary>
        public Dictionary<long, MemElement> GetMemElementsDictionary()
        {
            // Returns the live dictionary, which the next Load clears.
            return memElements;
        }


        public MemElement GetMemElementById(long id)
        {
            // Returns null for an unknown ID instead of throwing.
            if (memElements.ContainsKey(id))
                return memElements[id];
            else return null;
        }


        public List<MemOperation> GetMemOperations()
        {
            return memOperations.Values.ToList<MemOperation>();
        }


        public List<MemAttribute> GetMemAttributes()
        {
            return memAttributes.Values.ToList<MemAttribute>();
        }


        public List<MemConnector> GetMemConnectors()
        {
            return memConnectors.Values.ToList<MemConnector>();
        }


        public List<MemConnectorEnd> GetMemConnectorEnds()
        {
            // Returns the live list, holding two ends per connector.
            return memConnectorEnds;
        }


        public List<MemDiagram> GetDiagrams()
        {
            // Returns the live list, including diagrams that could not be placed in a package.
            return memDiagrams;
        }


        public List<MemParameter> GetParameters()
        {
            // Returns the live list, including a parameter whose operation was not found.
            return memParameters;
        }


        public MemElement GetElementByGUID(string guid)
        {
            // Goes from GUID to ID and then from ID to object, returning null when either step
            // finds nothing. A null GUID makes ContainsKey throw ArgumentNullException.
            if (elementIdsByGuid.ContainsKey(guid))
            {
                var rightId = elementIdsByGuid[guid];
                if (memElements.ContainsKey(rightId))
                    return memElements[rightId];
            }
            return null;
        }


        public MemAttribute GetAttributeByGUID(string guid)
        {
            // Uses the same two-step lookup. An attribute stored under a rewritten name is still
            // found by its GUID.
            if (attributeIdsByGuid.ContainsKey(guid))
            {
                var rightId = attributeIdsByGuid[guid];
                if (memAttributes.ContainsKey(rightId))
                    return memAttributes[rightId];
            }
            return null;
        }


        public MemOperation GetOperationByGUID(string guid)
        {
            // Uses the same two-step lookup by GUID and then by ID.
            if (operationIdsByGuid.ContainsKey(guid))
            {
                var rightId = operationIdsByGuid[guid];
                if (memOperations.ContainsKey(rightId))
                    return memOperations[rightId];
            }
            return null;
        }


        public MemConnector GetConnectorByGUID(string guid)
        {
            // Uses the same two-step lookup by GUID and then by ID.
            if (connectorIdsByGuid.ContainsKey(guid))
            {
                var rightId = connectorIdsByGuid[guid];
                if (memConnectors.ContainsKey(rightId))
                    return memConnectors[rightId];
            }
            return null;
        }


        /// <summary>
        /// Get all memory packages in a dictionary.
        /// </summary>
        public Dictionary<long, MemPackage> GetPackages()
        {
            // Returns the live dictionary, which the next Load clears and refills.
            return memPackages;
        }


        public List<MemElement> GetParentElements(long elemID)
        {
            // Direct parents only, recomputed from the connectors on each call with the same
            // client-child, supplier-parent rule as DeterminSuperSubElements.
            List<MemElement> parents = new List<MemElement>();

            foreach (MemConnector conn in memConnectors.Values)
            {
                if (conn.Type.Equals(UmlTypes.CONN_GENERALIZATION) && conn.ClientID == elemID)
                {
                    //    client (child)
                    //	client ------	 supplier(parent)
                    parents.Add(memElements[conn.SupplierID]);
                }
            }
            return parents;
        }


        public MemPackage GetContainingPackage(MemElement elem)
        {
            // Unlike the package overload, this never returns null: an unknown PackageID throws
            // KeyNotFoundException.
            return GetPackages()[elem.PackageID];
        }


        public MemPackage GetContainingPackage(MemPackage pack)
        {
            // A negative ParentID, including the -1 that ReadInt32 gives for NULL, means no
            // container.
            if (pack.ParentID < 0) return null;
            if (memPackages.ContainsKey(pack.ParentID))
            {
                return memPackages[pack.ParentID];
            }
            return null;
        }


        public List<MemConnector> GetConnectorsOfElement(long elemID)
        {
            List<MemConnector> connectors = new List<MemConnector>();

            // A connector is included when the element is at either end; one that links the
            // element to itself is added once.
            foreach (MemConnector conn in memConnectors.Values)
            {
                if (conn.ClientID == elemID || conn.SupplierID == elemID)
                {
                    connectors.Add(conn);
                }
            }
            return connectors;
        }


        /// <summary>
        /// This follows GetSuperClasses recursively and collects the attributes of every ancestor,
        /// depth first. A cycle in the generalizations would recurse without end.
        /// </summary>
        public List<MemAttribute> GetInheritedAttributes(MemElement elem)
        {
            // Collects depth first: each superclass's own attributes come before those of its
            // ancestors. With a diamond (D extends B and C, and both extend A), A's attributes are
            // listed twice.
            List<MemAttribute> parents = new List<MemAttribute>();

            foreach (MemElement clazz in elem.GetSuperClasses())
            {
                parents.AddRange(clazz.Attributes);
                parents.AddRange(GetInheritedAttributes(clazz));
            }
            return parents;
        }


		/**
		 * Finds attributes of the given element with the given name: its own attributes if kind=own,
		 * inherited attributes if kind=inherited, and both if kind=all.
		 * 
		 * @param elem   The element for which to consider attributes.
		 * @param attrName  Name of attributes to find; shall correspond to UML attribute name.
		 */
        public List<MemAttribute> FindAttributes(MemElement elem, string attrName, InheritedKind inh)
        {
            List<MemAttribute> attrs = new List<MemAttribute>();
            // Names are compared with Equals, which is exact and case-sensitive, and own matches
            // are listed before inherited ones. A null attrName throws NullReferenceException.
            if (inh == InheritedKind.own || inh == InheritedKind.all)
            {
                foreach (MemAttribute attr in elem.Attributes)
                {
                    if (attrName.Equals(attr.Name))
                    {
                        attrs.Add(attr);
                    }
                }
            }

            if (inh == InheritedKind.inherited || inh == InheritedKind.all)
            {
                // Duplicates from GetInheritedAttributes carry through, so an attribute from a
                // shared ancestor can match more than once.
                foreach (MemAttribute attr in GetInheritedAttributes(elem))
                {
                    if (attrName.Equals(attr.Name))
                    {
                        attrs.Add(attr);
                    }
                }
            }
            return attrs;
        }


        public MemAttribute GetSiblingToMoveAfter(MemAttribute attr)
        {
            // Process moveAfter tagged values also.
            string moveAfter;
            // The attribute's tagged values are looked up by the key moveAfter; when the tag is
            // missing, moveAfter stays null and the method returns null.
            attr.GetTaggedValues().TryGetValue(TAG_moveAfter, out moveAfter);
            // The owner is found by the attribute's ParentID; a null owner would make
            // FindAttributes throw when it reads the owner's attributes.
            MemElement owner = GetMemElementById(attr.ParentID);
            if (moveAfter != null)
            {
                // Searches own and inherited attributes. For example, an attribute tagged
                // moveAfter=name gets the owner's own attribute "name" ahead of an inherited one
                // of the same name.
                List<MemAttribute> preceding = FindAttributes(owner, moveAfter, MemoryRepository.InheritedKind.all);
                if (preceding.Count <= 0)
                {
                    return null;
                }
                else
                {
                    if (preceding.Count > 1)
                    {
                        // Logs the ambiguity but still returns the first match, which is an own
                        // attribute whenever one has that name.
                        _logger.Warn(String.Format("Retaining first among multiple sibling attributes for {0} ({1}).", owner.Name + "." + attr.Name, preceding[0]));
                    }
                    return preceding[0];
                }
            }
            return null;
        }

    }
}
