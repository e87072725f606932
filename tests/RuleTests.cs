/*
 * Runs the validators over the sample model, with rows added per case, and checks which subjects
 * each result code names. Each test chains inserts on a fresh ModelDb, using new IDs offset by A
 * and E. Validate then loads the rules database, applies the sample settings plus any extra lines,
 * runs every validator and returns the findings. Flags matches subjects as substrings of one
 * code's messages; the trailing apostrophe closes a quoted name, so a subject cannot also match a
 * longer name that starts the same way.
 */
using System.Collections.Generic;
using System.Linq;
using CimContextor.Validator;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Error;
using CimToolsUtilities.SQLLoader;
using Xunit;
using Assert = Xunit.Assert;

/// <summary>
/// The validators' rules on the sample model with cases added: each rule with a subject that
/// breaks it and one that keeps it.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Added rows take these offsets plus a small number: A + 1 is attribute 101, E + 1 is element
    /// 1001.
    /// </summary>
    private const int A = 100; // first new attribute
    private const int E = 1000; // first new element

    [Fact]
    public void AttributeValidationReportsEachFaultUnderItsCode()
    {
        // The bare sample model with nothing added, so every finding checked here comes from its
        // own content.
        List<ResultCode> findings = new ModelDb().Validate();

        findings.Flags("AT013", new[] { "XSWI.Pos'" }, new[] { "XCBR.OpCnt'" });
        Assert.Equal(new[] { "Abbreviation literals with duplicate descriptions: Pos,Blk" }, findings.Of("AT028"));
        Assert.Equal(new[] { "Abbreviation literals used in no data object name: Ang" }, findings.Of("AT029"));
        Assert.Equal(new[] { "Data objects with the same name but different types: Pos" }, findings.Of("AT030"));
        Assert.DoesNotContain(findings, f => f.Code.StartsWith("AT") && f.Message.Contains("ActivePower."));
        // AT027 is absent here and appears once the IEC 61850 test adds a second Pos literal.
        Assert.DoesNotContain(findings, f => f.Code == "AT027");
    }

    [Fact]
    public void LiteralsAndAbbreviationTerms()
    {
        // green is added through Attr, so it lacks the enum stereotype that Literal sets;
        // Switch.colour is typed by ColourKind yet carries the enum stereotype itself; ppm joins
        // abbreviation enumeration 801 with its own description.
        ModelDb db = new ModelDb()
            .Class(E + 1, ModelDb.WIRES, "ColourKind", "Enumeration", "enumeration")
            .Literal(A + 1, E + 1, "red").Literal(A + 2, E + 1, "blue")
            .Attr(A + 3, E + 1, "green", lower: "1", upper: "1")
            .Attr(A + 4, ModelDb.SWITCH, "colour", E + 1, stereo: "enum")
            .Literal(A + 5, 801, "ppm", "Parts per million");
        List<ResultCode> findings = db.Validate();

        findings.Flags("AT001", new[] { "ColourKind.green'" }, new[] { "ColourKind.red'" });
        findings.Flags("AT009", new[] { "Switch.colour'" }, new[] { "ColourKind.red'" });
        // BlkOpn splits into the known abbreviations Blk and Op with n left over, which the
        // message names; OpCnt splits fully into Op and Cnt.
        findings.Flags("AT020", new[] { "XCBR.BlkOpn' has unknown abbreviation(s) in its name: n" }, new[] { "XCBR.OpCnt'", "XCBR.Pos'" });
        findings.Flags("AT024", new[] { "AbbreviatedDataObjectNames.rs'" }, new[] { "AbbreviatedDataObjectNames.Pos'", ".ppm'" });
    }

    [Fact]
    public void MultiplicityStaticConstAndInitialValue()
    {
        ModelDb db = new ModelDb()
            .Attr(A + 1, ModelDb.SWITCH, "ratedCount", ModelDb.FLOAT, "2", "5")
            .Attr(A + 2, ModelDb.SWITCH, "mandatory", ModelDb.FLOAT, "1", "1")
            .Attr(A + 3, ModelDb.SWITCH, "maxCount", ModelDb.FLOAT, isStatic: 1)
            .Attr(A + 4, ModelDb.SWITCH, "minCount", ModelDb.FLOAT, isConst: 1)
            .Attr(A + 5, ModelDb.SWITCH, "ratedValue", ModelDb.FLOAT, initial: "5")
            .Attr(A + 6, ModelDb.SWITCH, "unitUsed", ModelDb.UNIT_SYMBOL, initial: "W")
            .Attr(A + 7, ModelDb.SWITCH, "unitWrong", ModelDb.UNIT_SYMBOL, initial: "X");
        List<ResultCode> findings = db.Validate();

        // Only ratedCount breaks AT002; mandatory's 1..1 passes it but is the subject of AT003.
        findings.Flags("AT002", new[] { "Switch.ratedCount' has invalid multiplicity [2..5]" }, new[] { "Switch.normalOpen'", "Switch.mandatory'" });
        findings.Flags("AT003", new[] { "Switch.mandatory'" }, new[] { "Switch.normalOpen'", "XCBR.Pos'" });
        // IEC61970CIMVersion.version is static, const and has a default, yet AT005, AT007 and
        // AT006 all leave it out.
        findings.Flags("AT005", new[] { "Switch.maxCount'" }, new[] { "IEC61970CIMVersion.version'", "Switch.minCount'" });
        findings.Flags("AT007", new[] { "Switch.minCount'" }, new[] { "IEC61970CIMVersion.version'", "Switch.maxCount'" });
        findings.Flags("AT006", new[] { "Switch.ratedValue'" }, new[] { "IEC61970CIMVersion.version'" });
        // The same unit-symbol type accepts the initial value W and rejects X.
        findings.Flags("AT019", new[] { "Switch.unitWrong' has initial value 'X'" }, new[] { "Switch.unitUsed'" });
    }

    [Fact]
    public void StereotypesTagsAndTypes()
    {
        // The nsuri tag is a raw t_attributetag row on oldRating; other is typed by element 302,
        // Breaker; InfWires under Wires holds Relay, the type of Breaker.relay.
        ModelDb db = new ModelDb()
            .Attr(A + 1, ModelDb.SWITCH, "oldRating", ModelDb.FLOAT, stereo: "deprecated")
            .Attr(A + 2, ModelDb.SWITCH, "oddRating", ModelDb.FLOAT, stereo: "odd")
            .Insert("t_attributetag", "ea_guid, PropertyID, ElementID, Property, VALUE", "{AT101}", 101, A + 1, "nsuri", "x")
            .Attr(A + 3, ModelDb.SWITCH, "other", 302)
            .Package(20, ModelDb.WIRES, "InfWires").Class(E + 1, 20, "Relay")
            .Attr(A + 4, 302, "relay", E + 1)
            .Attr(A + 5, ModelDb.SWITCH, "status", ModelDb.SPS);
        List<ResultCode> findings = db.Validate();

        findings.Flags("AT008", new[] { "Switch.oddRating' has invalid stereotype 'odd'" }, new[] { "Switch.oldRating'" });
        findings.Flags("AT012", new[] { "Switch.normalOpen' has invalid tagged values: unit" }, new[] { "Switch.oldRating'" });
        findings.Flags("AT010", new[] { "Switch.other' has class 'Breaker'" }, new[] { "Switch.normalOpen'" });
        findings.Flags("AT011", new[] { "Breaker.relay' has informative type 'Relay'" }, new[] { "Switch.other'" });
        // Breaker.relay is named by AT011 for its informative type but passes AT026.
        findings.Flags("AT026", new[] { "Switch.status' has type 'SPS' from unallowed owner WG10" }, new[] { "Switch.normalOpen'", "Breaker.relay'" });
    }

    [Fact]
    public void NamingRulesOfEachNature()
    {
        // Switch attributes test the CIM naming rules and XCBR (901) attributes the IEC 61850
        // ones; StateKind adds one upper-case and two lower-case literals.
        ModelDb db = new ModelDb()
            .Attr(A + 1, ModelDb.SWITCH, "openFlag", ModelDb.BOOLEAN)
            .Attr(A + 2, ModelDb.SWITCH, "rated_value", ModelDb.FLOAT)
            .Attr(A + 3, 901, "Beh_x", ModelDb.SPS, "1", "1")
            .Attr(A + 4, 901, "Beh y", ModelDb.SPS, "1", "1")
            .Class(E + 1, ModelDb.WIRES, "StateKind", "Enumeration", "enumeration")
            .Literal(A + 5, E + 1, "Open").Literal(A + 6, E + 1, "closed").Literal(A + 7, E + 1, "status");
        List<ResultCode> findings = db.Validate();

        findings.Flags("AT014", new[] { "Switch.openFlag'" }, new[] { "Switch.normalOpen'" });
        findings.Flags("AT015", new[] { "Switch.rated_value'" }, new[] { "Switch.openFlag'" });
        findings.Flags("AT016", new[] { "XCBR.Beh y'" }, new[] { "XCBR.Beh_x'" });
        // The sample's PowerTransformer.Windings breaks both AT021 and AT022, while the one-letter
        // UnitMultiplier.M passes AT021.
        findings.Flags("AT021", new[] { "PowerTransformer.Windings'", "StateKind.Open'" }, new[] { "StateKind.closed'", "UnitMultiplier.M'" });
        findings.Flags("AT022", new[] { "PowerTransformer.Windings'" }, new[] { "StateKind.status'", "Switch.openFlag'" });
        findings.Flags("AT023", new[] { "Breaker.breakerRating'" }, new[] { "Switch.openFlag'" });
    }

    [Fact]
    public void Iec61850DataObjectFcdaAndAbbreviationRules()
    {
        // FCDA is abstract in META, AnalogueFCDA derives from it, and MV derives from element 603;
        // mag and cVal are both 0..*, but only cVal gets minIdx and maxIdx rows.
        ModelDb db = new ModelDb()
            .Attr(A + 1, 901, "VeryLongDataObj", ModelDb.SPS, "1", "1")
            .Class(E + 1, ModelDb.META, "FCDA", isAbstract: "1")
            .Class(E + 2, ModelDb.CDCS, "AnalogueFCDA").Connector(101, "Generalization", E + 2, E + 1)
            .Class(E + 3, ModelDb.CDCS, "MV").Connector(102, "Generalization", E + 3, 603)
            .Attr(A + 2, E + 3, "mag", E + 2, "0", "*")
            .Attr(A + 3, E + 3, "cVal", E + 2, "0", "*")
            .Insert("t_attributeconstraints", "ID, \"Constraint\"", A + 3, "minIdx").Insert("t_attributeconstraints", "ID, \"Constraint\"", A + 3, "maxIdx")
            .Attr(A + 4, E + 3, "Inst", E + 2, "1", "1")
            .Attr(A + 5, E + 3, "T", E + 2, "1", "1")
            .Class(E + 4, ModelDb.ABBR, "MoreAbbreviations", "Enumeration", "enumeration,abbr").Literal(A + 6, E + 4, "Pos", "Placement");
        List<ResultCode> findings = db.Validate();

        // VeryLongDataObj has 15 characters, past the limit of 12; OpCnt has 5.
        findings.Flags("AT017", new[] { "XCBR.VeryLongDataObj' has a name longer than 12 characters" }, new[] { "XCBR.OpCnt'" });
        findings.Flags("AT018", new[] { "MV.mag'" }, new[] { "MV.cVal'", "MV.Inst'" });
        // Inst is flagged for its upper-case start while the one-letter T is not.
        findings.Flags("AT025", new[] { "XCBR.rsCnt' does not start", "MV.Inst' starts with an upper-case letter" }, new[] { "XCBR.OpCnt'", "MV.mag'", "MV.T'" });
        // MoreAbbreviations adds a second literal named Pos, the only duplicate name.
        Assert.Equal(new[] { "Abbreviation literals with duplicate names: Pos" }, findings.Of("AT027"));
    }

    [Fact]
    public void EnumerationLiteralCounts()
    {
        ModelDb db = new ModelDb()
            .Class(E + 1, ModelDb.WIRES, "TwoKind", "Enumeration", "enumeration").Literal(A + 1, E + 1, "a").Literal(A + 2, E + 1, "b")
            .Class(E + 2, ModelDb.WIRES, "ThreeKind", "Enumeration", "enumeration").Literal(A + 3, E + 2, "a").Literal(A + 4, E + 2, "b").Literal(A + 5, E + 2, "c");
        List<ResultCode> findings = db.Validate();

        findings.Flags("CL005", new[] { "PhaseKind'" }, new[] { "TwoKind'", "ThreeKind'" });
        // The two-literal enumeration breaks CL006 only, the three-literal one breaks neither, and
        // PhaseKind breaks both.
        findings.Flags("CL006", new[] { "PhaseKind'", "TwoKind'" }, new[] { "ThreeKind'" });
    }

    [Fact]
    public void InheritedAttributeAndRoleNameDuplicates()
    {
        // SubSwitch redeclares Switch's normalOpen; Terminal's two associations lead to different
        // classes, but both far ends are named Owner.
        ModelDb db = new ModelDb()
            .Class(E + 1, ModelDb.WIRES, "SubSwitch").Connector(101, "Generalization", E + 1, ModelDb.SWITCH)
            .Attr(A + 1, E + 1, "normalOpen", ModelDb.BOOLEAN)
            .Class(E + 2, ModelDb.WIRES, "Terminal").Class(E + 3, ModelDb.WIRES, "ConnA").Class(E + 4, ModelDb.WIRES, "ConnB")
            .Connector(102, "Association", E + 2, E + 3, destRole: "Owner", destCard: "0..1")
            .Connector(103, "Association", E + 2, E + 4, destRole: "Owner", destCard: "0..1");
        List<ResultCode> findings = db.Validate();

        findings.Flags("CL011", new[] { "SubSwitch' has duplicate inherited attributes: normalOpen" }, new[] { "Breaker'" });
        // After validation, Breaker (302) must still hold exactly one own attribute.
        Assert.Single(db.Repo.GetMemElementById(302).Attributes);
        findings.Flags("CL012", new[] { "Terminal' has duplicate inherited association end role names: Owner" }, new[] { "Switch'", "ConnA'" });
    }

    [Fact]
    public void SuperclassRules()
    {
        ModelDb db = new ModelDb()
            .Class(E + 1, ModelDb.WIRES, "BadSub").Connector(101, "Generalization", E + 1, ModelDb.SPS)
            .Class(E + 2, ModelDb.DOMAIN, "Base").Class(E + 3, ModelDb.DOMAIN, "Derived").Connector(102, "Generalization", E + 3, E + 2)
            .Attr(A + 1, ModelDb.SWITCH, "derived", E + 3);
        List<ResultCode> findings = db.Validate();

        findings.Flags("CL018", new[] { "BadSub'" }, new[] { "Breaker'", "Derived'" });
        // Only the subclass used as an attribute type is named; its superclass Base and the
        // sample's Float are not.
        findings.Flags("CL024", new[] { "Derived'" }, new[] { "Base'", "Float'" });
    }

    [Fact]
    public void StereotypesOfTheElementsNature()
    {
        ModelDb db = new ModelDb()
            .Class(E + 1, ModelDb.CDCS, "Odd", stereos: "Primitive")
            .Class(E + 2, ModelDb.DOMAIN, "OldPower", stereos: "Datatype");
        List<ResultCode> findings = db.Validate();

        // CL020 messages name package and class without quotes, so a trailing blank ends each
        // subject.
        findings.Flags("CL020", new[] { "CDCs.Odd has ìnvalid stereotype 'Primitive'" }, new[] { "Domain.Float ", "Domain.ActivePower " });
        findings.Flags("CL021", new[] { "OldPower'" }, new[] { "ActivePower'" });
    }

    [Fact]
    public void PluralAndLogicalNodeNames()
    {
        ModelDb db = new ModelDb();
        // Connector IDs are 100 plus the case number, so each generalization gets its own row.
        foreach (var (id, name) in new[] { (1, "Status"), (2, "Bus"), (3, "ExcitationSystemDynamics"), (4, "Breakers") })
        {
            db.Class(E + id, ModelDb.WIRES, name).Connector(100 + id, "Generalization", E + id, ModelDb.SWITCH);
        }
        foreach (var (id, name) in new[] { (5, "Xcbr"), (6, "LLN0") })
        {
            db.Class(E + id, ModelDb.LNGROUPX, name).Connector(100 + id, "Generalization", E + id, ModelDb.LN);
        }
        List<ResultCode> findings = db.Validate();

        // Status, Bus and ExcitationSystemDynamics end in s but pass; only Breakers is flagged.
        findings.Flags("CL034", new[] { "Breakers'" }, new[] { "Status'", "Bus'", "ExcitationSystemDynamics'" });
        findings.Flags("CL036", new[] { "Xcbr'" }, new[] { "XCBR'", "LLN0'" });
    }

    [Fact]
    public void VersionClassesAndDocumentationPackages()
    {
        ModelDb db = new ModelDb()
            .Package(21, ModelDb.WIRES, "DocWires").Class(E + 1, 21, "Figure")
            .Attr(A + 1, ModelDb.SWITCH, "figure", E + 1)
            .Package(22, ModelDb.LNGROUPX, "DocLNGroupX").Package(23, ModelDb.LNGROUPX, "Sub73").Package(24, ModelDb.LNGROUPX, "Titled", "Title");
        // The appended line puts LNGroupX in the IEC61850_73_PACKAGES setting; its newline keeps
        // any later line separate.
        List<ResultCode> findings = db.Validate(ValidatorConfig.IEC61850_73_PACKAGES + "=LNGroupX\n");

        findings.Flags("PK003", new[] { "Package WG10 " }, new[] { "Package IEC61970 " });
        findings.Flags("AT011", new[] { "Switch.figure' has informative type 'Figure'" }, new string[0]);
        // Of the three packages added under LNGroupX, only Sub73 is flagged, not DocLNGroupX nor
        // Titled with its alias Title.
        findings.Flags("PK004", new[] { "Package Sub73 " }, new[] { "Package DocLNGroupX ", "Package Titled " });
    }

    [Fact]
    public void AssociationSourceRuleSkipsDependenciesAndFollowsTheAssociationOwner()
    {
        ModelDb db = new ModelDb()
            .Connector(101, "Association", ModelDb.SWITCH, ModelDb.SPS, sourceRole: "Switches", destRole: "Sps", sourceCard: "0..*", destCard: "0..1")
            .Connector(102, "Dependency", 302, 702)
            .Package(20, 1, "Ext").Class(E + 1, 20, "ExtNode").Package(21, 1, "IEC62325").Class(E + 2, 21, "Market")
            .Connector(103, "Association", E + 1, E + 2, destRole: "Market", destCard: "0..1");
        // Ext is an IEC 61850 package of no working group; IEC62325 is WG16's.
        List<ResultCode> findings = db.Validate(settings: Env.SampleSettings.Replace("WG10", "WG10, Ext"));

        findings.Flags("AS009", new[] { "(Switch/SPS)" }, new[] { "(Breaker/DPC)", "(Switch/PowerTransformer)", "(ExtNode/Market)" });
        // The Breaker/DPC pair passes AS009 but breaks AS017, while Breaker/Float passes AS017.
        findings.Flags("AS017", new[] { "(Breaker/DPC)" }, new[] { "(Breaker/Float)" });
    }

    [Fact]
    public void OperationReturnTypeOutsideTheModelIsReported()
    {
        // A second Switch operation, trip, added as a raw row with classifier 999, is named by
        // OP004, while the sample's operate is not.
        ModelDb db = new ModelDb().Insert("t_operation", "Object_ID, OperationID, ea_guid, Name, Scope, Type, ReturnArray, Classifier, IsStatic, Abstract, IsLeaf",
            ModelDb.SWITCH, 2, "{O2}", "trip", "Public", "Relay", false, "999", false, false, 0);
        db.Validate().Flags("OP004", new[] { "Switch.trip()" }, new[] { "Switch.operate()" });
    }

    [Fact]
    public void DiagramOfUnknownNatureIsReported()
    {
        // The conditions are built over empty repositories that were never loaded and a default
        // configuration.
        DiagramConditions conds = new DiagramConditions(new MemoryRepository(null), new ModelValidator(new ValidatorConfig(), new MemoryRepository(null)));
        // resCodes is static, so it is cleared first and afterwards holds only this check's
        // result.
        CimContextor.Validator.Assert.resCodes.Clear();

        // A diagram in the unknown package Nowhere gets DI003.
        CimContextor.Validator.Assert.Is(conds.DiagramWithValidCharacters(new MemDiagram { Name = "Loose" }, new MemPackage { Name = "Nowhere" }))
            .WithResultCode(conds.resultCode).Valid();

        Assert.Equal(("DI003", "Diagram Nowhere/Loose's natuer not found."), (CimContextor.Validator.Assert.resCodes.Single().Code, CimContextor.Validator.Assert.resCodes.Single().Message));
    }
}
