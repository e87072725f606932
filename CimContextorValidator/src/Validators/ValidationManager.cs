/*
 * Runs the six validators in a fixed order, reports progress through an optional BackgroundWorker
 * and gathers every finding into resultCodes. It also adds one high-severity finding for each
 * inconsistent attribute or tagged value the repository reports. Calls go: constructor, optionally
 * SetBackgroundWorker, then LoadValidators, which must return true before Validate or Reset, since
 * both use the validator list it builds. AbortValidating stops a run from outside; Validate and
 * the validators check the flag between steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Error;
using CimToolsUtilities.Log;
using CimToolsUtilities.SQLLoader;

namespace CimContextor.Validator.Validators
{
    public class ValidationManager
    {
        private BackgroundWorker worker;

        /// <summary>
        /// Progress grows by this much before each validator; six validators reach 6 × 16 = 96,
        /// and the final report sets the value to 100.
        /// </summary>
        public const int STEP = 16;

        Logger _logger = new Logger();
        List<BaseValidator> validators = null;
        MemoryRepository memRepo = null;
        ModelValidator modelValidator = null;
        ValidatorConfig valConfig = null;
        /// <summary>
        /// Once set, it stays set for this manager, so a later Validate call returns false before
        /// any validator runs.
        /// </summary>
        bool abort = false;
        string progressText = "";
        int currentProgress = 0;

        public List<ResultCode> resultCodes { get; set; } = new List<ResultCode>();

        public ValidationManager(ValidatorConfig valConfig, MemoryRepository memRepo)
        {
            this.memRepo = memRepo;
            this.valConfig = valConfig;
        }

        public void SetBackgroundWorker(BackgroundWorker worker)
        {
            this.worker = worker;
        }

        public bool IsAborted()
        {
            return this.abort;
        }

        public string GetProgressText()
        {
            return this.progressText;
        }

        /// <summary>
        /// The text is always kept, but the number is stored and reported only when a worker is
        /// set. ReportProgress throws InvalidOperationException unless the worker has
        /// WorkerReportsProgress enabled.
        /// </summary>
        public void SetProgress(string text, int step)
        {
            this.progressText = text;
            if (this.worker != null) {
                this.currentProgress = step;
                this.worker.ReportProgress(step);
            }
        }

        /// <summary>
        /// Clears the text while reporting; at 32, AddProgress(5) reports 37.
        /// </summary>
        public void AddProgress(int n) {
            this.currentProgress += n;
            this.SetProgress("", this.currentProgress);
        }

        public bool LoadValidators()
        {
            this.modelValidator = new ModelValidator(this.valConfig, this.memRepo);

            // When initialization fails, the earlier validator list and results are left
            // untouched.
            if (!this.modelValidator.Initialize())
            {
                return false;
            }

            this.resultCodes.Clear();
            // List order is run order: progress reads 16 while the class validator runs and 96
            // while the diagram validator runs.
            this.validators = new List<BaseValidator>() {
                new ClassValidator(this.valConfig, this.memRepo, this.modelValidator, this),
                new AttributeValidator(this.valConfig, this.memRepo, this.modelValidator, this),
                new OperationValidator(this.valConfig, this.memRepo, this.modelValidator, this),
                new ConnectorValidator(this.valConfig, this.memRepo, this.modelValidator, this),
                new PackageValidator(this.valConfig, this.memRepo, this.modelValidator, this),
                new DiagramValidator(this.valConfig, this.memRepo, this.modelValidator, this)
            };

            return true;
        }

        /// <summary>
        /// Also drops the configuration, and no method here sets it again, so another run needs a
        /// new manager.
        /// </summary>
        public void Reset()
        {
            this.validators.Clear();
            this.resultCodes.Clear();
            this.modelValidator = null;
            this.valConfig = null;
        }

        public void AbortValidating()
        {
            this.abort = true;
        }

        public bool Validate()
        {
            try {
                int step = 0;
                this.SetProgress("", step);
                
                foreach (BaseValidator validator in validators) {
                    // An aborted run is not complete, so no report is shown for it.
                    if (this.abort) {
                        return false;
                    }

                    step += STEP;
                    this.SetProgress("", step);

                    validator.Validate();
                    // The entries are copied right after each validator finishes, so a validator
                    // that reuses a shared list can clear it on its next run without losing them.
                    this.resultCodes.AddRange(validator.resultCodes);
                }

                Dictionary<long, MemAttribute> inconsistentAttributes = this.memRepo.GetInconsistentAttributes();

                foreach (MemAttribute inconsistentAttribute in inconsistentAttributes.Values)
                {
                    string msg = "Attribute '" + inconsistentAttribute.Name + "' with invalid classifier ID " + inconsistentAttribute.ClassifierID;
                    _logger.Warn(msg);
                    ResultCode rc = new ResultCode("INCON", msg, Severity.HIGH);
                    resultCodes.Add(rc);
                }

                Dictionary<long, MemTaggedValue> inconsTaggedValues = this.memRepo.GetInconsistentTaggedValues();

                foreach (MemTaggedValue mem in inconsTaggedValues.Values)
                {
                    string msg = "Tagged Value '" + mem.Name + "' with invalid element ID " + mem.ElementID;
                    _logger.Warn(msg);
                    ResultCode rc = new ResultCode("INCON", msg, Severity.HIGH);
                    resultCodes.Add(rc);
                }

                this.SetProgress("Validating ...", 100);
            }
            catch (Exception e) {
                // A failure in any validator ends the run here; findings already added stay in
                // resultCodes even though false is returned.
                string msg = e.Message + ":\n" + e.StackTrace;
                this._logger.Error(msg);
                System.Windows.Forms.MessageBox.Show(msg);
                return false;
            }

            return true;
        }
    }
}
