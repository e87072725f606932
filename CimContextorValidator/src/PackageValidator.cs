/*
 * Runs the package rules over every in-scope package of the memory repository, then one model-wide
 * uniqueness check, and gathers the findings through Assert's static result list. It does nothing
 * when package checks are switched off in the configuration. It stops between packages once the
 * manager reports an abort.
 */
using System;
using CimToolsUtilities.SQLLoader;

namespace CimContextor.Validator
{
    public class PackageValidator : Validators.BaseValidator
    {
        private PackageConditions pkgConds;

        public PackageValidator(Configuration.ValidatorConfig valConfiguration, MemoryRepository memoryRepository, ModelValidator modelValidator,
                Validators.ValidationManager validationManager) : base(valConfiguration, memoryRepository, modelValidator, validationManager)
        {
            this.pkgConds = new PackageConditions(this.memRepo, modelValidator);
            this.modelValidator = modelValidator;
        }

        public override void Validate()
        {
            if (!this.valConfig.IsSet(Configuration.ValidatorConfig.PACKAGES_ON))
            {
                return;
            }

            // Assert keeps its findings statically, so the list is emptied first to keep entries
            // left from before out of this validator's results.
            Assert.resCodes.Clear();

            foreach (MemPackage memberPackage in memRepo.GetPackages().Values)
            {
                if (!modelValidator.packageIDsInScope.Contains(memberPackage.PackageID))
                {
                    continue;
                }

                if (this.IsAborted())
                {
                    return;
                }

                // The condition method runs before pkgConds.resultCode is read, because the
                // chained calls are evaluated left to right, so WithResultCode sees whatever the
                // condition left there.
                Assert.Is(this.pkgConds.PackageWithNoSelfDependency(memberPackage)).WithResultCode(this.pkgConds.resultCode).Valid();
                Assert.Is(this.pkgConds.PackageWithAllowedStereotypes(memberPackage)).WithResultCode(this.pkgConds.resultCode).Valid();
                Assert.Is(this.pkgConds.TopLevelPackageWithVersionClass(memberPackage)).WithResultCode(this.pkgConds.resultCode).Valid();
                Assert.Is(this.pkgConds.IEC61850Package73WithAliasTitle(memberPackage)).WithResultCode(this.pkgConds.resultCode).Valid();
                Assert.Is(this.pkgConds.PackageWithAllowedTags(memberPackage)).WithResultCode(this.pkgConds.resultCode).Valid();
                Assert.Is(this.pkgConds.PackageWithValidCharactersInName(memberPackage)).WithResultCode(this.pkgConds.resultCode).Valid();
            }

            // Runs once over all packages, after the loop, rather than once per package.
            Assert.Is(this.pkgConds.PackageNamesAreUnique()).WithResultCode(this.pkgConds.resultCode).Valid();

            // Hands over Assert's list itself, not a copy; the manager copies its entries right
            // after Validate returns, before anything can clear the list again.
            this.resultCodes = Assert.resCodes;
        }
    }
}
