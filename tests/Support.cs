using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Error;
using CimContextor.Validator.Validators;
using CimToolsUtilities.SQLLoader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Paths and the repository object, as the host makes it.
/// </summary>
static class Env
{
    public const string SAMPLE_DSN = "cimvalidator";

    public static readonly string Root = FindRoot();

    public static string SampleSettings
    {
        get { return File.ReadAllText(Path.Combine(Root, "stubs", "sample-settings.txt")); }
    }

    private static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "cimvalidator-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// A repository of the given data source whose settings element holds the given notes.
    /// </summary>
    public static EA.Repository Repository(string dsn, string settings)
    {
        string file = Path.Combine(TempDir(), "settings.txt");
        File.WriteAllText(file, settings);
        return new EA.Repository(dsn + " --- DBType=4;Connect=Provider=MSDASQL.1;Data Source=" + dsn, file);
    }
}

/// <summary>
/// Answers the windows that open while a test runs, on the test's own thread: each message box
/// is recorded and closed, every other form goes to the handler once.
/// </summary>
sealed class Ui : IDisposable
{
    public readonly List<string> Messages = new List<string>();
    private readonly HashSet<Form> shown = new HashSet<Form>();
    private readonly HashSet<Form> seen = new HashSet<Form>();
    private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

    public Ui(Action<Form> handler = null)
    {
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        // Windows left open by an earlier test are not this test's.
        HashSet<Form> earlier = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        timer.Tick += (sender, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // A window is answered on the tick after it shows, once its own loop runs.
                if (earlier.Contains(form) || shown.Add(form)) continue;
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(form));
                    form.Close();
                }
                else if (seen.Add(form) && handler != null)
                {
                    handler(form);
                }
            }
        };
        timer.Start();
    }

    public void PumpUntil(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed.TotalSeconds < 60, "timed out");
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    public void PumpFor(int milliseconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        PumpUntil(() => watch.ElapsedMilliseconds > milliseconds);
    }

    public void Dispose()
    {
        timer.Dispose();
    }

    /// <summary>
    /// The first control of the type, and of the text if one is given, at any depth.
    /// </summary>
    public static T Find<T>(Control parent, string text = null) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            if (c is T found && (text == null || found.Text == text)) return found;
            T inner = Find<T>(c, text);
            if (inner != null) return inner;
        }
        return null;
    }

    /// <summary>
    /// The common dialog (file or folder) that a dialog window belongs to, or null.
    /// </summary>
    public static CommonDialog DialogOf(Form form)
    {
        return form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as CommonDialog;
    }

    public static Button Button(Control parent, string text)
    {
        return parent.Controls.OfType<Button>().First(b => b.Text == text);
    }
}

/// <summary>
/// The rules database: each instance holds the sample model anew, and a test adds the rows of
/// its own cases.
/// </summary>
sealed class ModelDb
{
    public const string CONN = "DSN=" + Env.SAMPLE_DSN + ";Database=cimvalidator_rules";
    private const string TABLES = "t_xref, t_package, t_object, t_attribute, t_operation, t_operationparams, t_connector, t_diagram, "
        + "t_objectproperties, t_attributetag, t_connectortag, t_operationtag, t_objectconstraint, t_attributeconstraints";

    // Packages of the sample model.
    public const int WIRES = 3, DOMAIN = 4, META = 6, CDCS = 7, ABBR = 8, LNGROUPX = 9;
    // Elements of the sample model.
    public const int FLOAT = 201, BOOLEAN = 202, UNIT_SYMBOL = 204, SWITCH = 301, LN = 601, SPS = 701;

    public ModelDb()
    {
        Exec("TRUNCATE " + TABLES);
        Exec(File.ReadAllText(Path.Combine(Env.Root, "stubs", "sample-model.sql")));
    }

    private void Exec(string sql, params object[] values)
    {
        using (OdbcConnection conn = new OdbcConnection(CONN))
        {
            conn.Open();
            OdbcCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (object value in values) cmd.Parameters.AddWithValue("p" + cmd.Parameters.Count, value ?? DBNull.Value);
            cmd.ExecuteNonQuery();
        }
    }

    public ModelDb Insert(string table, string columns, params object[] values)
    {
        Exec("INSERT INTO " + table + " (" + columns + ") VALUES (" + string.Join(",", values.Select(v => "?")) + ")", values);
        return this;
    }

    public ModelDb Package(int id, int parent, string name, string alias = null)
    {
        Insert("t_package", "ea_guid, Package_ID, Parent_ID, Name", "{P" + id + "}", id, parent, name);
        return Insert("t_object", "ea_guid, Object_ID, Name, Alias, Package_ID, PDATA1, Object_Type, Abstract, IsLeaf, IsRoot, ParentID",
            "{PE" + id + "}", 10000 + id, name, alias, parent, id.ToString(), "Package", "0", 0, 0, 0);
    }

    /// <summary>
    /// A class or enumeration; its stereotypes are comma-separated.
    /// </summary>
    public ModelDb Class(int id, int pkg, string name, string type = "Class", string stereos = null, string isAbstract = "0")
    {
        Insert("t_object", "ea_guid, Object_ID, Name, Package_ID, Stereotype, Visibility, Object_Type, Abstract, IsLeaf, IsRoot, ParentID",
            "{E" + id + "}", id, name, pkg, stereos?.Split(',')[0], "Public", type, isAbstract, 0, 0, 0);
        if (stereos != null)
        {
            string description = string.Concat(stereos.Split(',').Select(s => "@STEREO;Name=" + s + ";"));
            Insert("t_xref", "Client, Description, Type, Name", "{E" + id + "}", description, "element property", "Stereotypes");
        }
        return this;
    }

    public ModelDb Attr(int id, int owner, string name, int type = 0, string lower = "0", string upper = "1", string stereo = null,
        int isStatic = 0, int isConst = 0, string initial = null, string scope = "Public")
    {
        return Insert("t_attribute", "Object_ID, ID, ea_guid, Name, Notes, Scope, LowerBound, UpperBound, Classifier, IsStatic, Const, \"Default\", Stereotype",
            owner, id, "{A" + id + "}", name, name + " notes", scope, lower, upper, type.ToString(), isStatic, isConst, initial, stereo);
    }

    public ModelDb Literal(int id, int owner, string name, string notes = null)
    {
        return Insert("t_attribute", "Object_ID, ID, ea_guid, Name, Notes, Scope, LowerBound, UpperBound, Classifier, Stereotype",
            owner, id, "{A" + id + "}", name, notes ?? name + " notes", "Public", "1", "1", "0", "enum");
    }

    public ModelDb Connector(int id, string type, int start, int end, string sourceRole = null, string destRole = null,
        string sourceCard = null, string destCard = null)
    {
        return Insert("t_connector", "Connector_ID, ea_guid, Connector_Type, Direction, Start_Object_ID, End_Object_ID, SourceRole, DestRole, SourceAccess, DestAccess, SourceCard, DestCard",
            id, "{C" + id + "}", type, "Unspecified", start, end, sourceRole, destRole, "Public", "Public", sourceCard, destCard);
    }

    /// <summary>
    /// The repository that the last validation loaded.
    /// </summary>
    public MemoryRepository Repo { get; private set; }

    public MemoryRepository Load()
    {
        MemoryRepository memRepo = new MemoryRepository(null);
        memRepo.SetConnectionString(false, CONN);
        Assert.True(memRepo.Load());
        return memRepo;
    }

    /// <summary>
    /// Loads the model and runs every validator as the add-in does, with the given settings (the
    /// sample settings if none) plus the given lines.
    /// </summary>
    public List<ResultCode> Validate(string moreSettings = "", string settings = null)
    {
        using (Ui ui = new Ui())
        {
            MemoryRepository memRepo = Repo = Load();
            ValidatorConfig config = new ValidatorConfig();
            config.LoadValidatorConfiguration(Env.Repository(Env.SAMPLE_DSN, (settings ?? Env.SampleSettings) + moreSettings));
            Assert.Null(config.CheckParamValuesForExistence(memRepo));
            ValidationManager manager = new ValidationManager(config, memRepo);
            Assert.True(manager.LoadValidators());
            Assert.True(manager.Validate());
            Assert.Empty(ui.Messages);
            return manager.resultCodes;
        }
    }
}

static class Findings
{
    /// <summary>
    /// The messages of the findings with the given code.
    /// </summary>
    public static List<string> Of(this List<ResultCode> findings, string code)
    {
        return findings.Where(f => f.Code == code).Select(f => f.Message).ToList();
    }

    /// <summary>
    /// Asserts that the code is reported for each bad subject and for none of the good ones.
    /// </summary>
    public static void Flags(this List<ResultCode> findings, string code, string[] bad, string[] good)
    {
        List<string> messages = findings.Of(code);
        foreach (string subject in bad) Assert.Contains(messages, m => m.Contains(subject));
        foreach (string subject in good) Assert.DoesNotContain(messages, m => m.Contains(subject));
    }
}
