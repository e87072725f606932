/*
 * Runs a model validation on a BackgroundWorker while a ProgressInfo dialog shows progress, then
 * shows the outcome. The worker loads validators and then validates through the ValidationManager.
 * Progress reports update the dialog with the manager's text and the reported percentage. On
 * completion the dialog is closed and the result codes are shown in a ReportDialog, or a no-errors
 * message is shown.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CimContextor.Validator.Validators;
using CimContextor.Validator.Dialogs;
using CimContextor.Validator.Error;

using EA;

namespace CimContextor.Validator.Utilities
{
    public class ValidationHandler
    {
        private ProgressInfo _progInfo;
        private ValidationManager _valManager;
        private bool _isCompleted = false;
        private BackgroundWorker worker = null;

        public ValidationHandler(ProgressInfo progInfo, ValidationManager valManager)
        {
            this._progInfo = progInfo;
            this._valManager = valManager;
        }

        public void ValidateModel()
        {
            // A new worker is built on each call and handed to the manager in Worker_DoWork.
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            
            worker.RunWorkerAsync();
        }
      
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the background thread. _isCompleted is set here and read in
            // Worker_RunWorkerCompleted after the work has ended.
            this._valManager.SetBackgroundWorker(worker);
            if (!this._valManager.LoadValidators())
            {
                // A failed validator load is not complete, so no report is shown.
                this._isCompleted = false;
            }
            else 
                this._isCompleted = this._valManager.Validate();
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this._progInfo.SetText(_valManager.GetProgressText());
            this._progInfo.SetValue(e.ProgressPercentage);
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress dialog is closed whatever the result. If the work threw, the error is
            // shown; if it did not complete, nothing else is shown.
            this._progInfo.Dispose();
            if (e.Error != null)
                System.Windows.Forms.MessageBox.Show(e.Error.Message + ":\n" + e.Error.StackTrace);

            if (this._isCompleted)
            {
                // The result codes are read only when validation reported completion.
                List<ResultCode> resCodes = this._valManager.resultCodes;
                if (resCodes.Count > 0)
                {
                    ReportDialog reportDialog =
                        new ReportDialog(resCodes);
                    reportDialog.ShowDialog();
                    reportDialog.Dispose();
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("No validation errors!");
                }
            }
        }
    }
}
