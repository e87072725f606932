/*
 * Gives every validator the configuration, the memory repository, the model validator shared by
 * all validators and the manager that runs it. Subclasses implement Validate and leave their
 * findings in resultCodes for the manager to collect.
 */
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Error;
using CimToolsUtilities.Log;
using CimToolsUtilities.SQLLoader;
using System.Collections.Generic;

namespace CimContextor.Validator.Validators
{
    public abstract class BaseValidator
    {
        protected Logger _logger = Logger.GetLogger();
        protected ValidatorConfig valConfig;
        protected MemoryRepository memRepo;
        protected ModelValidator modelValidator;
        protected ValidationManager validationManager;

        /// <summary>
        /// Starts as an empty list, so a validator that returns early still hands the manager a
        /// list it can add.
        /// </summary>
        public List<ResultCode> resultCodes { get; set; } = new List<ResultCode>();

        public BaseValidator(ValidatorConfig valConfiguration, MemoryRepository memoryRepository, ModelValidator modelValidator, ValidationManager validationManager)
        {
            this.valConfig = valConfiguration;
            this.memRepo = memoryRepository;
            this.modelValidator = modelValidator;
            this.validationManager = validationManager;
        }

        public abstract void Validate();

        /// <summary>
        /// Reads the manager's flag, so a long Validate loop can stop between items.
        /// </summary>
        public bool IsAborted()
        {
            return this.validationManager.IsAborted();
        }
    }
}
