/*
 * Loads a model repository on a background thread while a progress dialog shows its text and
 * percentage, then hands the loaded repository to validation. LoadModel wires a BackgroundWorker
 * to three handlers and starts it. The worker thread runs the repository's Load; progress events
 * update the dialog, and the completion event disposes it and starts validation only if Load
 * returned true.
 */
using CimContextor.Validator.Dialogs;
using CimContextor.Validator.Validators;
using CimToolsUtilities.SQLLoader;
using CimContextor.Validator.Configuration;
using System.Windows.Forms;
using System.ComponentModel;

namespace CimContextor.Utilities
{
    public class LoadingHandler
    {
        /// <summary>
        /// Written on the worker thread and read in the completion handler; it stays false if Load
        /// throws.
        /// </summary>
        bool _isCompleted = false;

        private MemoryRepository _memoryRepository;
        private ProgressInfo _progInfo;
        private BackgroundWorker worker = null;

        private ValidationManager _valManager;
        private ValidatorConfig _validatorConfig;

        private Main _main;

        public LoadingHandler(ValidatorConfig validatorConfig, MemoryRepository memoryRepository, ProgressInfo progInfo, ValidationManager valManager, Main main)
        {
            _validatorConfig = validatorConfig;
            _memoryRepository = memoryRepository;
            _progInfo = progInfo;
            _valManager = valManager;
            _main = main;
        }

        public void LoadModel()
        {
            // A new worker is created on each call, and the field then refers to the latest one.
            worker = new System.ComponentModel.BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork +=
                new DoWorkEventHandler(Worker_DoWork);
            worker.ProgressChanged +=
                new ProgressChangedEventHandler(Worker_ProgressChanged);
            worker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The repository is given the worker before Load, so it has the worker for the whole
            // load.
            _memoryRepository.SetBackgroundWorker(worker);
            _isCompleted = _memoryRepository.Load();
        }

        private void Worker_ProgressChanged(object sender,
             ProgressChangedEventArgs e)
        {
            // The text is read from the repository when the event is handled, while the percentage
            // comes from the event itself.
            _progInfo.SetText(_memoryRepository.GetProgressText());
            _progInfo.SetValue(e.ProgressPercentage);
        }

        private void Worker_RunWorkerCompleted(object sender,
             RunWorkerCompletedEventArgs e)
        {
            // The dialog is disposed on both success and error, before any message or validation.
            _progInfo.Dispose();
           
            // A load that threw is reported, and validation does not run.
            if (e.Error != null)
                MessageBox.Show(e.Error.Message + ":\n" + e.Error.StackTrace);
            // Kör validering
            if (_isCompleted)
            {
                _main.ValidateModel(_validatorConfig, _valManager, _memoryRepository);

            }
        }
    }
}
