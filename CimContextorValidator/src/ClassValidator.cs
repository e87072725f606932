/*
 * Runs the class-level rules. Validate walks every element in the memory repository and reports
 * progress to the validation manager in steps. It skips elements whose package is out of scope and
 * passes each remaining element through a fixed list of ClassConditions checks in order. Each
 * result goes to the shared Assert collector, whose codes reach the base class once the loop ends.
 * A disabled setting or an abort ends the method early, without that hand-off.
 */
using CimToolsUtilities.SQLLoader;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Validators;
using CimContextor.Validator.Error;

namespace CimContextor.Validator {
    public class ClassValidator : BaseValidator {

        /// <summary>
        /// One instance serves every element. A failing check overwrites its resultCode, and the
        /// Assert chain reads it right after that check.
        /// </summary>
        private ClassConditions clConds;

        public ClassValidator(ValidatorConfig valConfiguration, MemoryRepository memoryRepository,
            ModelValidator modelValidator, ValidationManager validationManager) : base(valConfiguration, memoryRepository, modelValidator, validationManager) {
            clConds = new ClassConditions(memRepo, modelValidator);
            this.modelValidator = modelValidator;
        }

        public override void Validate() {
            // Disabled class checks return before Assert.resCodes is cleared, leaving
            // base.resultCodes as it was.
            if (valConfig.IsSet(ValidatorConfig.CLASSES_ON) == false) return;

            // Clears the type-level collector so codes from an earlier validator are not counted
            // again.
            Assert.resCodes.Clear();
            // Splits the element count into progress steps of about a seventeenth each. With 100
            // elements, modulo is 100 / 17 = 5, so progress is added at i = 5, 10, ... 100, twenty
            // times in all. Below 17 elements modulo is 0 and no progress is reported.
            int modulo = memRepo.GetMemElements().Count / 17;
            int i = 0;
            foreach (MemElement elem in memRepo.GetMemElements()) {
                i++;
                // The modulo > 0 test must come first, because i % 0 would throw a
                // DivideByZeroException. Progress counts every element, including those skipped
                // for scope below, so the steps track position in the full list.
                if (modulo > 0 && 0 == i % modulo) { 
                    validationManager.AddProgress(1);
                }
                if (!modelValidator.packageIDsInScope.Contains(elem.ContainingPackage.PackageID)) {
                    continue;
                }
                // Abort is polled once per in-scope element, before any of its checks run.
                if (IsAborted()) return;
                
                //class validations
                Assert.Is(clConds.CimClassesWithExpectedElementsOnly(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ExpectedConnectorsOnly(elem))
                .WithResultCode(clConds.resultCode).Valid();
                // Each check receives only the element, and whether a rule applies to it is
                // decided inside ClassConditions, so every in-scope element runs the full list.
                Assert.Is(clConds.EnumClassesWithLiterals(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimCompoundClassHasAttributes(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.EnumClassWithMoreThanOneLiteral(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.EnumClassWithMoreThanTwoLiterals(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.EnumClassWithValidName(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithoutSelfInheritance(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimPrimitiveClassWithoutAttributes(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimPrimitiveClassWithValidOwner(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithoutDuplicateInheritedAttributeNames(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithoutDuplicateOwnOrInheritedAssociationEndNames(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithoutSelfDependency(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithLeafPropNotSet(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassesWithRootPropNotSet(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithPersistentPropNotSet(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithNoMultipleSuperclasses(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithSuperclassFromAllowedOwnerOnly(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassIsNotAssociationClass(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithAllowedStereotypeOnly(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassWithNoOldDatatypeStereotype(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassUsedForAttributesAndHasNoAssociations(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassUsedForAttributesAndHasNoSubclasses(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassUsedForAttributesAndHasNoSuperclasses(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassIsNotAbstract(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassesHasNoOperations(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassesHasNoExplicitDependencies(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithoutNestingThroughAttribute(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassUsedInRelationships(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithAllowedTagNames(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimDatatypeClassWithValidAttributes(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.ClassWithValidCharactersInName(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassNameStartingWithUpperCase(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.CimClassNameIsSingular(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.Iec61850LNClassInCorrectGroup(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.Iec61850LNClassesCorrectlyFormedName(elem))
                .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.EnumClassHasAllCodes(elem))
                        .WithResultCode(clConds.resultCode).Valid();
                Assert.Is(clConds.EnumClassWithNoDuplicateCodes(elem))
                        .WithResultCode(clConds.resultCode).Valid();

            }

            // Reached only when the loop finishes without abort; hands the collected codes to the
            // base class.
            base.resultCodes = Assert.resCodes;
        }


    }
}
