/*
 * Checks the tools library's in-memory loader and properties file, and the validator's
 * configuration and model classification, against a sample model reached through an ODBC data
 * source. Most tests start from LoadSample, which fails the test unless the load succeeds. Config
 * builds a ValidatorConfig from settings notes written to a fresh temporary file and hands back
 * that file's path. Tests that can open message boxes run inside a Ui, which records each box's
 * text and closes it, so the assertions can count and compare what the user would have seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CimContextor.Validator;
using CimContextor.Validator.Common;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Dialogs;
using CimContextor.Validator.Utilities;
using CimContextor.Validator.Validators;
using CimToolsUtilities.PropertiesFile;
using CimToolsUtilities.SQLLoader;
using Xunit;
using Assert = Xunit.Assert;
using OwningWg = CimContextor.Validator.OwningWg;

/// <summary>
/// The tools library's loader and settings file, and the validator's settings and model
/// classification, on the sample model.
/// </summary>
public class LoaderTests
{
    /// <summary>
    /// Loads the sample source without the local flag, and fails the calling test at once if the
    /// load reports failure.
    /// </summary>
    private static MemoryRepository LoadSample()
    {
        MemoryRepository memRepo = new MemoryRepository(null);
        memRepo.SetConnectionString(false, "DSN=" + Env.SAMPLE_DSN);
        Assert.True(memRepo.Load());
        return memRepo;
    }

    private static MemElement Element(MemoryRepository memRepo, string name)
    {
        // Single throws when the name is absent or occurs twice, so each lookup also asserts that
        // the name is unique in the sample model.
        return memRepo.GetMemElements().Single(e => e.Name == name);
    }

    [Fact]
    public void LoadReadsEveryTableOfTheModel()
    {
        MemoryRepository memRepo = LoadSample();
        using (Ui ui = new Ui())
        {
            // A stop ends the next load only; the load after it reads the model anew.
            memRepo.Stop();
            Assert.False(memRepo.Load());
            Assert.True(memRepo.Load());
            // Neither the stopped load nor the fresh one may show a message box.
            Assert.Empty(ui.Messages);
        }

        Assert.Equal("Model", memRepo.modelPackage.Name);
        // The test relies on the order GetPackages returns: index 2 is IEC61970, whose child
        // packages are Wires then Domain, and index 3 is Wires.
        MemPackage wires = memRepo.GetPackages()[3];
        Assert.Equal("IEC61970", wires.ContainingPackage.Name);
        Assert.Equal(new[] { "Wires", "Domain" }, memRepo.GetPackages()[2].Packages.Select(p => p.Name));
        Assert.Equal("Wires", memRepo.GetPackages()[3].Element.Name);
        Assert.Equal(new[] { "Switch", "Breaker", "PowerTransformer", "PhaseKind" }, wires.Elements.Select(e => e.Name));

        MemElement sw = Element(memRepo, "Switch");
        MemElement breaker = Element(memRepo, "Breaker");
        // StereotypeEx joins all stereotypes of an element with commas, as the two of
        // AbbreviatedDataObjectNames show.
        Assert.Equal("Primitive", Element(memRepo, "Float").StereotypeEx);
        Assert.Equal("enumeration,abbr", Element(memRepo, "AbbreviatedDataObjectNames").StereotypeEx);
        // One generalization is seen from both ends: Breaker lists Switch as superclass, and
        // Switch lists Breaker as subclass.
        Assert.Equal(new[] { sw }, breaker.GetSuperClasses());
        Assert.Equal(new[] { breaker }, sw.GetSubClasses());
        Assert.True(Element(memRepo, "Boolean").IsUsedAsAttribute);

        MemAttribute value = Element(memRepo, "ActivePower").Attributes.First();
        // ClassifierID 201 is the element that ModelDb calls FLOAT, so this attribute is typed
        // Float.
        Assert.Equal(("value", 201L, "Public"), (value.Name, value.ClassifierID, value.Visibility));
        // Assert.Same compares by reference, so the loader must hand out the shared OPT_ONE
        // instance.
        Assert.Same(UmlMultiplicity.OPT_ONE, value.Multiplicity);
        MemAttribute version = Element(memRepo, "IEC61970CIMVersion").Attributes.First();
        Assert.True(version.IsStatic && version.IsConst);
        Assert.Equal("IEC61970CIM17", version.Default);
        // XCBR's second attribute carries a moveAfter tag naming Pos and a minIdx constraint of 0;
        // the sibling test below relies on the same tag.
        MemAttribute opCnt = Element(memRepo, "XCBR").Attributes[1];
        Assert.Equal("Pos", opCnt.GetTaggedValues()["moveAfter"]);
        Assert.Equal("0", opCnt.GetConstraintValues()[UML.CONSTR_TXT_minIdx]);

        MemOperation operate = Assert.Single(sw.Operations);
        Assert.Equal(new[] { "open", "reason" }, operate.GetParameters().Select(p => p.Name));
        Assert.Equal("openOrClosed", Assert.Single(sw.Constraints).Name);
        Assert.Equal(new[] { "nsuri" }, sw.TaggedValues.Select(t => t.Name));

        // C1 has an unspecified direction and C2 a source-to-destination one; each end keeps its
        // own role, cardinality and visibility.
        MemConnector assoc = memRepo.GetConnectorByGUID("{C1}");
        Assert.Equal((301L, 303L, UmlConnectorDirection.UNSPECIFIED), (assoc.ClientID, assoc.SupplierID, assoc.Direction));
        Assert.Equal(("Switches", UmlCardinality.MANY, UmlVisibility.PUBLIC), (assoc.ClientEnd.Role, assoc.ClientEnd.Cardinality, assoc.ClientEnd.Visibility));
        Assert.Equal(("PowerTransformer", UmlCardinality.OPTIONAL_ONE), (assoc.SupplierEnd.Role, assoc.SupplierEnd.Cardinality));
        Assert.Equal(UmlConnectorDirection.SOURCE_DESTINATION, memRepo.GetConnectorByGUID("{C2}").Direction);

        MemDiagram diagram = Assert.Single(wires.Diagrams);
        Assert.Equal(("Main Diagram", "L"), (diagram.Name, diagram.Orientation));

        // Rows the loader could not fit into the model are kept aside: one attribute, keyed under
        // its qualified package::class::attribute name, and one tagged value named orphan.
        Assert.Equal("Wires::PowerTransformer::ratedS", Assert.Single(memRepo.GetInconsistentAttributes().Values).Name);
        Assert.Equal("orphan", Assert.Single(memRepo.GetInconsistentTaggedValues().Values).Name);
    }

    [Fact]
    public void LoadFailsOnAnUnknownDataSourceAndOnTheLocalFileSource()
    {
        // Two cases, an unknown DSN and a local file source with the local flag set; each must
        // fail the load and show exactly one message box.
        foreach (var (isLocal, conn) in new[] { (false, "DSN=nosuchsource"), (true, "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=model.eap") })
        {
            using (Ui ui = new Ui())
            {
                MemoryRepository memRepo = new MemoryRepository(null);
                memRepo.SetConnectionString(isLocal, conn);
                Assert.False(memRepo.Load());
                Assert.Single(ui.Messages);
            }
        }
    }

    [Fact]
    public void MoveAfterSiblingIsFoundAmongOwnAndInheritedAttributes()
    {
        MemoryRepository memRepo = LoadSample();
        List<MemAttribute> xcbr = Element(memRepo, "XCBR").Attributes;
        // The second attribute has moveAfter=Pos, so the first attribute is returned; the first
        // has no such tag, so the lookup gives null.
        Assert.Same(xcbr[0], memRepo.GetSiblingToMoveAfter(xcbr[1]));
        Assert.Null(memRepo.GetSiblingToMoveAfter(xcbr[0]));

        MemElement breaker = Element(memRepo, "Breaker");
        // normalOpen belongs to Switch, Breaker's superclass, so the inherited search finds it for
        // Breaker.
        Assert.Equal(new[] { "normalOpen" }, memRepo.FindAttributes(breaker, "normalOpen", MemoryRepository.InheritedKind.inherited).Select(a => a.Name));
        // breakerRating belongs to Breaker, so searching Switch with the all kind finds nothing:
        // the search climbs to superclasses but never descends to subclasses.
        Assert.Empty(memRepo.FindAttributes(Element(memRepo, "Switch"), "breakerRating", MemoryRepository.InheritedKind.all));
    }

    [Fact]
    public void PackageTreeIsPrintedIndented()
    {
        // TempDir makes a new directory on each call, so this file cannot clash with another
        // test's.
        string file = Path.Combine(Env.TempDir(), "tree.txt");
        LoadSample().PrintPackageTree(file);
        // Each nesting level adds four spaces, and the file ends with an empty line after the last
        // package.
        Assert.Equal(new[] { "Model", "    IEC61970", "        Wires", "        Domain", "    WG10", "        MetaModel", "        CDCs",
            "        Abbreviations", "        LNGroupX", "" }, File.ReadAllLines(file));
    }

    [Fact]
    public void PropertiesFileLoadsGetsSetsAndSaves()
    {
        string file = Path.Combine(Env.TempDir(), "app.properties");
        // The input covers a whole-line # comment, a quoted value with an inline comment, a value
        // continued by a trailing backslash, and a line starting with a semicolon.
        File.WriteAllLines(file, new[] { "# settings", "name = 'Model'  # quoted", "path = first \\", "  second", "; off = 1" });
        Properties props = new Properties(file);
        props.Reload();
        Assert.Equal("Model", props.Get("name"));
        // The continued value joins both parts with no space and drops the second line's leading
        // blanks: first plus second gives firstsecond.
        Assert.Equal("firstsecond", props.Get("path"));
        // The semicolon line is a comment, so off is missing and the given default comes back.
        Assert.Equal("none", props.Get("off", "none"));

        props.Set("name", "Other");
        props.Set("count", "3");
        // A value set with quotes must survive saving and reloading with them, unlike the quotes
        // stripped from name when the file was read.
        props.Set("quoted", "'3'");
        props.Save();
        Properties again = new Properties(file);
        again.Reload();
        // No comment line becomes a key: the reloaded file holds exactly the changed, the
        // continued and the two added properties.
        Assert.Equal(new Dictionary<string, string> { { "name", "Other" }, { "path", "firstsecond" }, { "count", "3" }, { "quoted", "'3'" } }, again.GetAllProperties());
    }

    private static ValidatorConfig Config(string settings, out string file)
    {
        EA.Repository repo = Env.Repository(Env.SAMPLE_DSN, settings);
        file = repo.SettingsFile;
        ValidatorConfig config = new ValidatorConfig();
        config.LoadValidatorConfiguration(repo);
        return config;
    }

    [Fact]
    public void SettingsAreReadDefaultedAndWrittenBack()
    {
        ValidatorConfig config = Config(Env.SampleSettings, out string file);
        Assert.Equal("WG10", config.Get(ValidatorConfig.NATURE_IEC61850));
        Assert.True(config.IsSet(ValidatorConfig.CLASSES_ON));
        Assert.Null(config.Get(ValidatorConfig.IEC61850_72_TOP_PACKAGE));

        config.Set(ValidatorConfig.SCOPE, "Wires");
        // Key and value are both trimmed before writing, as the expected line without blanks
        // shows.
        config.AddOrUpdateValues(" iec61850.package72Top ", " WG10 ");
        // No save call comes between the changes and this read, so Set and AddOrUpdateValues must
        // write the file at once.
        string[] lines = File.ReadAllLines(file);
        Assert.Contains("scope=Wires", lines);
        Assert.Contains("iec61850.package72Top=WG10", lines);
        Assert.Contains("classes.on=true", lines);

        // With empty notes every setting takes its default, and the whole file of 24 lines is
        // written back.
        config = Config("", out file);
        Assert.False(config.IsSet(ValidatorConfig.CLASSES_ON));
        lines = File.ReadAllLines(file);
        Assert.Contains("classes.on=false", lines);
        Assert.Contains("scope=", lines);
        Assert.Equal(24, lines.Length);
    }

    [Fact]
    public void PackageSettingsResolveToModelPackagesAndAnUnknownOneIsReturned()
    {
        MemoryRepository memRepo = LoadSample();
        ValidatorConfig config = Config(Env.SampleSettings, out _);
        // Both runs must give the same lists; SCOPE_VALUES is static, so a second check that
        // appended to it would list IEC61970 and WG10 twice.
        for (int run = 0; run < 2; run++)
        {
            Assert.Null(config.CheckParamValuesForExistence(memRepo));
            Assert.Equal(new[] { "IEC61970", "WG10" }, ValidatorConfig.SCOPE_VALUES.Select(p => p.Name));
            Assert.Equal(new[] { "WG10", "MetaModel" }, config.GetAllIEC61850Packages().Select(p => p.Name));
        }

        using (Ui ui = new Ui())
        {
            // The unknown scope name is returned and reported in exactly one error box.
            config = Config(Env.SampleSettings.Replace("scope=IEC61970", "scope=Nowhere"), out _);
            Assert.Equal("Nowhere", config.CheckParamValuesForExistence(memRepo));
            Assert.Equal(new[] { "ERROR: Package 'Nowhere' not found!" }, ui.Messages);
        }
    }

    [Fact]
    public void InitializeDefinesNaturesScopeKindsAndOwners()
    {
        MemoryRepository memRepo = LoadSample();
        ValidatorConfig config = Config(Env.SampleSettings, out _);
        Assert.Null(config.CheckParamValuesForExistence(memRepo));
        ModelValidator mv = new ModelValidator(config, memRepo);
        // Initialize fills the dictionaries read below: nature, scope, kind and owner per package,
        // and kinds per element and per attribute, all keyed by database ID.
        Assert.True(mv.Initialize());

        Dictionary<long, Nature> natures = mv.GetPackageNatureDic();
        Assert.Equal(new[] { 1L, 2, 3, 4 }, natures.Where(n => n.Value == Nature.CIM).Select(n => n.Key).OrderBy(k => k));
        // Package 1 stays out of scope while 2 to 9 are in; ModelDb names 3 WIRES and 9 LNGROUPX.
        Assert.Equal(new[] { 2L, 3, 4, 5, 6, 7, 8, 9 }, mv.packageIDsInScope.OrderBy(k => k));
        Assert.Equal(PackageKind.TOP, mv.GetPackageKindDic()[5]);
        Assert.Equal(PackageKind.PACKAGE, mv.GetPackageKindDic()[9]);
        Assert.Same(OwningWg.WG13, mv.GetPackageOwnerDic()[4]);
        Assert.Same(OwningWg.WG10, mv.GetPackageOwnerDic()[9]);

        // By ModelDb's names, 201 is FLOAT, 204 UNIT_SYMBOL and 701 SPS.
        Assert.Same(CimKind.PRIM, mv.GetElementCimKindDic()[201]);
        Assert.Same(CimKind.ENUM, mv.GetElementCimKindDic()[204]);
        Assert.Same(CimKind.DT, mv.GetElementCimKindDic()[206]);
        Assert.Same(Iec61850Kind.PRIM_CDC, mv.GetElementIec61850KindDic()[701]);
        Assert.Same(Iec61850Kind.ABBR_ENUM, mv.GetElementIec61850KindDic()[801]);
        Assert.Same(Iec61850Kind.LN, mv.GetElementIec61850KindDic()[901]);
        Assert.True(mv.Is74LN(Element(memRepo, "XCBR")));
        Assert.False(mv.Is74LN(Element(memRepo, "LN")));

        Dictionary<long, AttributeKind> kinds = mv.GetAttributeKindDic();
        // Attribute kinds are keyed by attribute ID, and attribute 15 has no entry.
        Assert.Same(AttributeKind.LITERAL, kinds[1]);
        Assert.Same(AttributeKind.PRIM, kinds[7]);
        Assert.Same(AttributeKind.ABBR_LITERAL, kinds[17]);
        Assert.Same(AttributeKind.DO, kinds[23]);
        Assert.False(kinds.ContainsKey(15));
        // The abbreviation literals keep model order.
        Assert.Equal(new[] { "Pos", "Op", "Cnt", "Blk", "rs", "Ang" }, mv.GetAllAbbrLiterals().Select(a => a.Name));
        Assert.Equal("Position", mv.AbbrLiteralsToTerms()["Blk"]);
    }

    [Fact]
    public void FailedClassificationOrValidationEndsTheRunWithoutReport()
    {
        // An untyped attribute outside an enumeration stops the classification; a class without
        // a name makes a class rule throw.
        foreach (var (add, message) in new (Func<ModelDb, ModelDb>, string)[] {
            (db => db.Attr(100, ModelDb.SWITCH, "untyped"), "On checking KIND of attr untyped: This is not an enum literal"),
            (db => db.Class(1000, ModelDb.WIRES, ""), "Index was outside the bounds of the array.") })
        {
            // Each case builds a fresh ModelDb, which clears the rules tables and reloads the
            // sample model before the faulty row is added.
            ValidatorConfig config = Config(Env.SampleSettings, out _);
            MemoryRepository memRepo = add(new ModelDb()).Load();
            Assert.Null(config.CheckParamValuesForExistence(memRepo));
            ValidationManager valManager = new ValidationManager(config, memRepo);
            bool otherWindows = false;
            // Any form other than ProgressInfo sets otherWindows and is closed, so the last
            // assertion shows that no further window opened during the failed run.
            using (Ui ui = new Ui(form => { if (!(form is ProgressInfo)) { otherWindows = true; form.Close(); } }))
            {
                ProgressInfo progInfo = new ProgressInfo();
                progInfo.ShowProgressInfo(valManager);
                new ValidationHandler(progInfo, valManager).ValidateModel();
                // Waits up to 60 seconds for the first message box.
                ui.PumpUntil(() => ui.Messages.Count > 0);
                // Pumps half a second longer, so that any later box or window shows and is counted
                // before the assertions.
                ui.PumpFor(500);
                // Single demands exactly one box; StartsWith allows text after the expected
                // message.
                Assert.StartsWith(message, Assert.Single(ui.Messages));
                Assert.False(otherWindows);
            }
        }
    }
}
