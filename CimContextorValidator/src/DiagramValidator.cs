/*
 * Checks diagrams. Validate finds each diagram's package, skips diagrams whose package is out of
 * scope, and runs three DiagramConditions checks on each remaining diagram with its package,
 * collecting the results through the shared Assert collector.
 */
using CimToolsUtilities.SQLLoader;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Validators;
using CimContextor.Validator.Error;
using System.Collections.Generic;
using CimToolsUtilities.Log;

namespace CimContextor.Validator {

    public class DiagramValidator : BaseValidator {

        private DiagramConditions diaConds;


        public DiagramValidator(ValidatorConfig valConfiguration, MemoryRepository memoryRepository,
            ModelValidator modelValidator, ValidationManager validationManager) : base(valConfiguration, memoryRepository, modelValidator, validationManager) {
            diaConds = new DiagramConditions(memRepo, modelValidator);
            this.modelValidator = modelValidator;        
        }

        public override void Validate() {
            // Reset before the on/off test, so a disabled or aborted run leaves an empty result
            // list rather than an earlier one.
            base.resultCodes = new List<ResultCode>();
   
            if (valConfig.IsSet(ValidatorConfig.DIAGRAMS_ON) == false) return;

            Assert.resCodes.Clear();
            foreach (MemDiagram diagram in memRepo.GetDiagrams()) {
                // The package is fetched by diagram.PackageID, so each diagram's package must be
                // present in GetPackages.
                MemPackage pkg = memRepo.GetPackages()[diagram.PackageID];
                if (!modelValidator.packageIDsInScope.Contains(pkg.PackageID)) {
                    continue;
                }
                if (IsAborted()) return;
                Assert.Is(diaConds.DiagramWithCorrectOrientation(diagram, pkg))
                        .WithResultCode(diaConds.resultCode).Valid();
                Assert.Is(diaConds.DiagramWithAllowedStereotypes(diagram, pkg))
                        .WithResultCode(diaConds.resultCode).Valid();
                Assert.Is(diaConds.DiagramWithValidCharacters(diagram, pkg))
                        .WithResultCode(diaConds.resultCode).Valid();
                
            }
            base.resultCodes = Assert.resCodes;
        }

        /// <summary>
        /// Writes the name of each given package ID to the debug log. Every ID must exist in
        /// GetPackages.
        /// </summary>
        private void DebugPacks(List<long> packInScope) {
            foreach (long packId in packInScope) {
                MemPackage pack = memRepo.GetPackages()[packId];
                _logger.Debug("In scope: " + pack.Name);
            }
        }
    }
}
