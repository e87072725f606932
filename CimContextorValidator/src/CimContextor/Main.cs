/*
 * Answers the host's add-in calls: two menu levels, and a click that either exports the log or
 * starts a validation. A validation builds its state in a fixed order. First comes the connection
 * dialog, which can cancel the whole run, then the configuration read from the repository, the log
 * file path, the in-memory repository with the chosen connection string, and the validation
 * manager over both. LoadingHandler receives all of these plus this Main. ValidateModel takes the
 * same configuration, manager and repository and opens a second progress window for the validation
 * itself.
 */
using System.IO;
using CimContextor.Utilities;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Dialogs;
using CimContextor.Validator.Utilities;
using CimContextor.Validator.Validators;
using CimToolsUtilities.Log;
using CimToolsUtilities.SQLLoader;

namespace CimContextor
{
    /// <summary>
    /// The class the modelling tool loads: it offers the add-in's menu and runs a validation as
    /// load, then validate, each with its own progress window.
    /// </summary>
    public class Main
    {
        public const string MENU_HEADER = "-&Model Validator";
        public const string MENU_VALIDATE = "&Validate model";
        public const string MENU_EXPORT_LOG = "&Export log";
        public const string LOG_FILE = "Validator.log";

        public string EA_Connect(EA.Repository repository)
        {
            return "";
        }

        public object EA_GetMenuItems(EA.Repository repository, string location, string menuName)
        {
            // An empty menu name asks for the top-level entry, so the header string is returned;
            // the host trims its leading dash before showing it.
            if (menuName == "") return MENU_HEADER;
            if (menuName == MENU_HEADER) return new string[] { MENU_VALIDATE, MENU_EXPORT_LOG };
            // Any other menu name has no items below it.
            return "";
        }

        public void EA_MenuClick(EA.Repository repository, string location, string menuName, string itemName)
        {
            if (itemName == MENU_VALIDATE) LoadModel(repository);
            else if (itemName == MENU_EXPORT_LOG) Logger.ExportLog();
        }

        private void LoadModel(EA.Repository repository)
        {
            DBConnectionHandler connHandler = new DBConnectionHandler(repository);
            ODBCConnectionDialog connDialog = new ODBCConnectionDialog(connHandler);
            connDialog.ShowDialog();
            if (connDialog.Cancelled) return;

            ValidatorConfig validatorConfig = new ValidatorConfig();
            validatorConfig.LoadValidatorConfiguration(repository);
            // Logging is on only while a log directory is set.
            string logDir = validatorConfig.Get(ValidatorConfig.LOG_DIR);
            string logFile = Util.HasContent(logDir) ? Path.Combine(logDir, LOG_FILE) : null;
            // With a directory set, the logger is not touched here, and only the file path is
            // handed to MemoryRepository below.
            if (logFile == null) Logger.GetLogger().Configure(null, 0, false);
            MemoryRepository memoryRepository = new MemoryRepository(logFile);
            memoryRepository.SetConnectionString(connHandler.IsLocalFile, connHandler.DBConnectionString);
            ValidationManager valManager = new ValidationManager(validatorConfig, memoryRepository);

            ProgressInfo progInfo = new ProgressInfo();
            progInfo.ShowProgressInfo(memoryRepository);
            new LoadingHandler(validatorConfig, memoryRepository, progInfo, valManager, this).LoadModel();
        }

        public void ValidateModel(ValidatorConfig validatorConfig, ValidationManager valManager, MemoryRepository memoryRepository)
        {
            // Any non-null result from the parameter check ends the run before a progress window
            // opens or validation starts.
            if (validatorConfig.CheckParamValuesForExistence(memoryRepository) != null) return;

            ProgressInfo progInfo = new ProgressInfo();
            progInfo.ShowProgressInfo(valManager);
            new ValidationHandler(progInfo, valManager).ValidateModel();
        }
    }
}
