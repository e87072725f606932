/*
 * Runs the operation rules. Validate walks all operations in the memory repository and looks up
 * each one's owning element by ParentID. It skips operations whose owner lies in a package out of
 * scope and runs the OperationConditions checks on each remaining operation with its owner.
 * Results pass through the shared Assert collector and reach the base class after the loop.
 */
using CimToolsUtilities.SQLLoader;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Validators;
using CimContextor.Validator.Error;

namespace CimContextor.Validator {
    public class OperationValidator : BaseValidator {

        /// <summary>
        /// A failing check sets resultCode here, and each WithResultCode reads it right after its
        /// own check.
        /// </summary>
        private OperationConditions opConds;

        public OperationValidator(ValidatorConfig valConfiguration, MemoryRepository memoryRepository,
            ModelValidator modelValidator, ValidationManager validationManager) : base(valConfiguration, memoryRepository, modelValidator, validationManager) {
            opConds = new OperationConditions(memRepo, modelValidator);
            this.modelValidator = modelValidator;
        }

        public override void Validate() {
            if (valConfig.IsSet(ValidatorConfig.OPERATIONS_ON) == false) return;

            Assert.resCodes.Clear();

            foreach (MemOperation memOp in memRepo.GetMemOperations()) {
                // Abort is polled before each operation; returning here leaves base.resultCodes
                // unassigned.
                if (IsAborted()) return;
                // Scope is decided by the owning element's package, not by the operation itself.
                MemElement elem = memRepo.GetMemElementById(memOp.ParentID);
                if (!modelValidator.packageIDsInScope.Contains(elem.ContainingPackage.PackageID)) {
                    continue;
                }
                Assert.Is(opConds.OperationWithLowerCaseName(memOp, elem))
                    .WithResultCode(opConds.resultCode).Valid();
                Assert.Is(opConds.OperationWithAllowedStereotype(memOp, elem))
                    .WithResultCode(opConds.resultCode).Valid();
                Assert.Is(opConds.OperationParametersWithAllowedStereotype(memOp, elem))
                     .WithResultCode(opConds.resultCode).Valid();
                Assert.Is(opConds.OperationWithValidReturnType(memOp, elem))
                    .WithResultCode(opConds.resultCode).Valid();
                Assert.Is(opConds.OperationWithValidArgType(memOp, elem))
                    .WithResultCode(opConds.resultCode).Valid();
                Assert.Is(opConds.OperationWithAllowedTagNames(memOp, elem))
                    .WithResultCode(opConds.resultCode).Valid();
                Assert.Is(opConds.OperationParametersWithAllowedTagNames(memOp, elem))
                    .WithResultCode(opConds.resultCode).Valid();
                Assert.Is(opConds.OperationValidCharactersInName(memOp, elem))
                    .WithResultCode(opConds.resultCode).Valid();
                Assert.Is(opConds.OperationParametersValidCharactersInName(memOp, elem))
                    .WithResultCode(opConds.resultCode).Valid();
            }

            base.resultCodes = Assert.resCodes;
        }
    }
}
