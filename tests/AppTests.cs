/*
 * Exercises the add-in end to end through the calls the host makes: menu queries, menu clicks, and
 * the dialogs those open. Each test builds a repository with Env.Repository from a data source
 * name and settings text. The lambdas passed to Ui decide what to do with each form they receive:
 * pick a data source, read or close the report, or fill in a file or folder. ValidateFromMenu is
 * shared by the tests that need a full run, and it returns the report's rows as 'code severity
 * message' strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CimContextor;
using CimContextor.Utilities;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Dialogs;
using CimContextor.Validator.Error;
using CimContextor.Validator.Utilities;
using CimContextor.Validator.Validators;
using CimToolsUtilities.SQLLoader;
using Xunit;

/// <summary>
/// The add-in's jobs as a user runs them from the host's menu.
/// </summary>
public class AppTests
{
    private const string LOCATION = "MainMenu";

    [Fact]
    public void MenuOffersValidationAndLogExport()
    {
        Main main = new Main();
        EA.Repository repo = Env.Repository(Env.SAMPLE_DSN, Env.SampleSettings);
        main.EA_Connect(repo);

        // An empty menu name yields the header, and the header yields exactly the two items, in
        // this order.
        Assert.Equal(Main.MENU_HEADER, main.EA_GetMenuItems(repo, LOCATION, ""));
        Assert.Equal(new[] { Main.MENU_VALIDATE, Main.MENU_EXPORT_LOG }, main.EA_GetMenuItems(repo, LOCATION, Main.MENU_HEADER));
    }

    /// <summary>
    /// Clicks through a whole validation from the menu: the connection dialog's database source,
    /// then the report dialog, whose rows it returns.
    /// </summary>
    private static List<string> ValidateFromMenu(EA.Repository repo)
    {
        List<string> rows = null;
        using (Ui ui = new Ui(form =>
        {
            if (form is ODBCConnectionDialog)
            {
                // Source index 2 is the one that connects; ConnectionTestReportsSuccessAndFailure
                // shows index 1 failing for the same data source.
                Ui.Find<ComboBox>(form).SelectedIndex = 2;
                Ui.Button(form, "Continue").PerformClick();
            }
            else if (form is ReportDialog)
            {
                // Joins code, severity and message with single spaces, the format of the expected
                // rows below.
                rows = Ui.Find<ListView>(form).Items.Cast<ListViewItem>()
                    .Select(item => item.SubItems[0].Text + " " + item.SubItems[1].Text + " " + item.SubItems[2].Text).ToList();
                // Setting rows and then closing the report satisfies the condition passed to
                // PumpUntil below.
                form.Close();
            }
        }))
        {
            new Main().EA_MenuClick(repo, LOCATION, Main.MENU_HEADER, Main.MENU_VALIDATE);
            ui.PumpUntil(() => rows != null);
            Assert.Empty(ui.Messages);
        }
        return rows;
    }

    [Fact]
    public void ValidationFromTheMenuListsEveryValidatorsFindings()
    {
        List<string> rows = ValidateFromMenu(Env.Repository(Env.SAMPLE_DSN, Env.SampleSettings));

        // One expected row per rule family. Contains allows further findings in any order, but
        // each text must match exactly.
        foreach (string row in new[] {
            "CL030 HIGH Element 'Model.IEC61970.Wires.Breaker' used invalid tagged value: foo",
            "AT013 HIGH Attribute 'Model.WG10.LNGroupX.XSWI.Pos' has tag 'moveAfter' with no sibling 'Loc'.",
            "OP005 HIGH Operation Switch.operate() has invalid parameter type.",
            "AS003 HIGH Connector (Breaker/PowerTransformer) has a name which is forbidden.",
            "PK003 HIGH Package WG10 is a top level package without version class.",
            "DI001 LOW Diagram Wires/Main Diagram has inalid orientation.",
            "INCON HIGH Attribute 'Wires::PowerTransformer::ratedS' with invalid classifier ID 999",
            "INCON HIGH Tagged Value 'orphan' with invalid element ID 999" })
        {
            Assert.Contains(row, rows);
        }
    }

    [Fact]
    public void ConnectionTestReportsSuccessAndFailure()
    {
        // The right data source with index 2 succeeds; an unknown data source, or index 1, fails
        // with the same text.
        foreach (var (dsn, source, expected) in new[] {
            (Env.SAMPLE_DSN, 2, "Connecting to cimvalidator was successful!"),
            ("nosuchsource", 2, "ERROR Connecting failed!"),
            (Env.SAMPLE_DSN, 1, "ERROR Connecting failed!") })
        {
            ODBCConnectionDialog dialog = new ODBCConnectionDialog(new DBConnectionHandler(Env.Repository(dsn, Env.SampleSettings)));
            using (Ui ui = new Ui())
            {
                dialog.Show();
                Ui.Find<ComboBox>(dialog).SelectedIndex = source;
                Ui.Button(dialog, "Test connection").PerformClick();
                Ui.Button(dialog, "Cancel").PerformClick();
                // Single: the test click gives exactly one message, and Cancel adds none.
                Assert.Contains(expected, Assert.Single(ui.Messages));
            }
        }
    }

    [Fact]
    public void AbortStopsLoadingAndValidating()
    {
        ValidatorConfig config = new ValidatorConfig();
        config.LoadValidatorConfiguration(Env.Repository(Env.SAMPLE_DSN, Env.SampleSettings));
        MemoryRepository memRepo = new MemoryRepository(null);
        memRepo.SetConnectionString(false, "DSN=" + Env.SAMPLE_DSN);
        ValidationManager loadManager = new ValidationManager(config, memRepo);
        bool otherWindows = false;
        // Any form other than a progress window is flagged and closed, so an abort that still
        // opened a report fails the test.
        using (Ui ui = new Ui(form => { if (!(form is ProgressInfo)) { otherWindows = true; form.Close(); } }))
        {
            CountedProgress loading = new CountedProgress();
            loading.ShowProgressInfo(memRepo);
            // Abort is clicked before LoadModel starts, so loading must stop without reading any
            // package.
            Ui.Button(loading, "Abort").PerformClick();
            new LoadingHandler(config, memRepo, loading, loadManager, new Main()).LoadModel();
            // Abort disposes the window, and the handler disposes it again once its work has ended.
            ui.PumpUntil(() => loading.Disposals == 2);
            Assert.Empty(memRepo.GetPackages());

            memRepo = new MemoryRepository(null);
            memRepo.SetConnectionString(false, "DSN=" + Env.SAMPLE_DSN);
            // This repository is loaded directly, so only the validation's abort is under test
            // here.
            Assert.True(memRepo.Load());
            ValidationManager valManager = new ValidationManager(config, memRepo);
            CountedProgress validating = new CountedProgress();
            validating.ShowProgressInfo(valManager);
            Ui.Button(validating, "Abort").PerformClick();
            new ValidationHandler(validating, valManager).ValidateModel();
            ui.PumpUntil(() => validating.Disposals == 2);

            // An aborted validation records no result codes, and otherWindows staying false shows
            // that no report or other form was opened.
            Assert.Empty(valManager.resultCodes);
            Assert.Empty(ui.Messages);
            Assert.False(otherWindows);
        }
    }

    /// <summary>
    /// Counts every Dispose(bool) call, so the test can wait for both the Abort's disposal and the
    /// handler's.
    /// </summary>
    private sealed class CountedProgress : ProgressInfo
    {
        public int Disposals;

        protected override void Dispose(bool disposing)
        {
            Disposals++;
            base.Dispose(disposing);
        }
    }

    [Fact]
    public void ReportExportsFindingsWithEachDelimiter()
    {
        List<ResultCode> findings = new List<ResultCode> {
            new ResultCode("CL005", "Enumeration class 'A.B' has less than 2 literals.", Severity.MEDIUM),
            new ResultCode("AS003", "Connector (A;B,C) has a name which is forbidden.", Severity.HIGH) };
        string dir = Env.TempDir();
        // Pairs each delimiter's name in the combo box with the character it writes.
        foreach (var (delimiter, d) in new[] { ("Comma", ','), ("Semicolon", ';'), ("Tabulator", '\t') })
        {
            string file = Path.Combine(dir, delimiter + ".csv");
            ReportDialog report = new ReportDialog(findings);
            using (Ui ui = new Ui(form =>
            {
                // Types the target path into the save dialog and clicks Save.
                if (Ui.DialogOf(form) is SaveFileDialog save)
                {
                    Ui.Find<ComboBox>(form, save.FileName).Text = file;
                    Ui.Find<Button>(form, "Save").PerformClick();
                }
            }))
            {
                report.Show();
                Ui.Find<ComboBox>(report).SelectedItem = delimiter;
                Ui.Button(report, "Export").PerformClick();
                Assert.Equal(new[] { "Report successfully exported." }, ui.Messages);
            }
            report.Close();
            // Expects a header row, then one row per finding in list order. A delimiter inside a
            // message becomes a space: with Comma, '(A;B,C)' is written '(A;B C)', with Semicolon
            // '(A B,C)', and with Tabulator it is unchanged.
            Assert.Equal(new[] {
                "Code" + d + "Severity" + d + "Message",
                "CL005" + d + "MEDIUM" + d + "Enumeration class 'A.B' has less than 2 literals.",
                "AS003" + d + "HIGH" + d + "Connector (A;B,C) has a name which is forbidden.".Replace(d, ' ') },
                File.ReadAllLines(file));
        }

        using (Ui ui = new Ui())
        {
            // The 'missing' folder is never created, so writing fails, and the one message must
            // not be the success text.
            new ResultExporter().Export(findings, Path.Combine(dir, "missing", "report.csv"), "Comma");
            Assert.DoesNotContain("Report successfully exported.", Assert.Single(ui.Messages));
        }
    }

    [Fact]
    public void LogDirSettingLogsTheRunAndTheLogExports()
    {
        string logDir = Env.TempDir();
        string exportDir = Env.TempDir();
        string log = Path.Combine(logDir, Main.LOG_FILE);
        // Setting log_dir in the settings text turns logging on for this run, and the log must
        // record rule AT001 running.
        ValidateFromMenu(Env.Repository(Env.SAMPLE_DSN, Env.SampleSettings.Replace("log_dir=", "log_dir=" + logDir)));
        Assert.Contains("Run AT001.", File.ReadAllText(log));

        Action<Form> chooseExportDir = form =>
        {
            ((FolderBrowserDialog)Ui.DialogOf(form)).SelectedPath = exportDir;
            form.DialogResult = DialogResult.OK;
        };
        using (Ui ui = new Ui(chooseExportDir))
        {
            // Exporting the log works with a null repository; chooseExportDir picks the folder and
            // confirms.
            new Main().EA_MenuClick(null, LOCATION, Main.MENU_HEADER, Main.MENU_EXPORT_LOG);
        }
        // The export is named ValidationLog.txt and holds the log's exact content.
        Assert.Equal(File.ReadAllText(log), File.ReadAllText(Path.Combine(exportDir, "ValidationLog.txt")));

        long logged = new FileInfo(log).Length;
        ValidateFromMenu(Env.Repository(Env.SAMPLE_DSN, Env.SampleSettings));
        // A run with log_dir empty leaves the log file's length unchanged, so nothing was written
        // to it.
        Assert.Equal(logged, new FileInfo(log).Length);

        using (Ui ui = new Ui(chooseExportDir))
        {
            new Main().EA_MenuClick(null, LOCATION, Main.MENU_HEADER, Main.MENU_EXPORT_LOG);
            // After that run, exporting reports that there is no log file, although the earlier
            // log still exists on disk.
            Assert.Equal(new[] { "There is no log file to export." }, ui.Messages);
        }
    }
}
