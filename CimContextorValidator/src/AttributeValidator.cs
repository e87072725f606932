/*
 * Runs the attribute-level rules of the model check. Validate walks every element in the memory
 * repository and skips elements whose package is out of scope. It also skips attributes that the
 * repository lists as inconsistent. Each remaining attribute is passed, with its owning element,
 * through a fixed sequence of AttributeConditions checks, and then four model-wide checks that
 * take no arguments run once. Every outcome goes through the shared Assert collector, and the
 * collected codes reach the base class at the end, unless the checks are switched off or the run
 * is aborted first.
 */
using System;
using CimToolsUtilities.SQLLoader;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Validators;
using CimContextor.Validator.Error;

namespace CimContextor.Validator {
    public class AttributeValidator : BaseValidator {

        /// <summary>
        /// Holds the rule implementations. Each one returns false on failure and sets its
        /// resultCode, which the calls below read right after it.
        /// </summary>
        private AttributeConditions attConds;

        public AttributeValidator(ValidatorConfig valConfiguration, MemoryRepository memoryRepository,
            ModelValidator modelValidator, ValidationManager validationManager) : base(valConfiguration, memoryRepository, modelValidator, validationManager) {
            // Built once per validator and reused for every attribute, so its resultCode is
            // overwritten from check to check.
            attConds = new AttributeConditions(memRepo, modelValidator);
            this.modelValidator = modelValidator;
        }

        public override void Validate() {
            // With attribute checks switched off, the method returns before touching
            // Assert.resCodes or base.resultCodes, so nothing new is recorded.
            if (valConfig.IsSet(ValidatorConfig.ATTRIBUTES_ON) == false) return;

            // Assert.resCodes is reached through the type, not an instance, so it is shared;
            // clearing it here keeps codes from an earlier run out of this one.
            Assert.resCodes.Clear();

            foreach (MemElement elem in memRepo.GetMemElements()) {
                // Only elements whose containing package ID is in packageIDsInScope are checked;
                // an out-of-scope element is skipped together with all its attributes.
                if (!modelValidator.packageIDsInScope.Contains(elem.ContainingPackage.PackageID)) {
                    continue;
                }
                foreach (MemAttribute memAtt in elem.Attributes) {
                    // Abort is polled per attribute. Returning here skips the model-wide checks
                    // and leaves base.resultCodes unassigned.
                    if (IsAborted()) return;
                    // Attributes whose AttributeID is a key in the inconsistent-attribute map get
                    // none of the per-attribute checks.
                    if (memRepo.GetInconsistentAttributes().ContainsKey(memAtt.AttributeID)) {
                        continue;
                    }
                    
                    // The condition runs before attConds.resultCode is read, because C# evaluates
                    // the argument of Assert.Is before the chained WithResultCode call. Each line
                    // therefore pairs its outcome with the code that same condition just set, so
                    // keep each condition and its WithResultCode in one chain.
                    Assert.Is(attConds.EnumLiteralsWithEnumStereotype(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesWithValidMultiplicity(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesAreOptional(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesArePublic(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesThatAreStaticAndAreConst(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesThatAreNotStaticNonConstWithoutInitVal(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesAreConstAndStatic(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesWithAllowedStereotype(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesThatAreEnumsAndInEnumeratedClass(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesThatShouldNotBeReplacedByAssociation(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesWhoseTypeIsNotInformative(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesWithAllowedTagNames(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.Iec61850AttributesWithExistingSibling(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesWithoutFlagInName(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesWithValidCharactersInName(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.Iec61850AttributesWithValidCharactersInName(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.Iec61850DOAttributesWithCorrectFullName(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.Iec61850FCDAAttributesWithConstraint(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesWithExistingEnumLiteralAsInitValue(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.Iec61850DOAttributesWithNameAbbreviation(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesNameStartingWithLowerCase(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesNameIsSingular(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.CimAttributesNameDoesNotStartWithClassName(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.Iec61850AbbreviationLiteralsNameStartingWithUpperCase(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.Iec61850DOAttributesNameStartingWithUpperCase(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                    Assert.Is(attConds.AttributesWithTypeFromAllowedOwner(memAtt, elem))
                        .WithResultCode(attConds.resultCode).Valid();
                }

            }

            // These four checks take no attribute and look across the whole model, so they run
            // once after the loop, each behind its own abort check.
            if (IsAborted()) return;
            Assert.Is(attConds.Iec61850DOAbbreviationLiteralsHasUniqueName())
                    .WithResultCode(attConds.resultCode).Valid();
            if (IsAborted()) return;
            Assert.Is(attConds.Iec61850DOAbbreviationLiteralsUniqueDescription())
                    .WithResultCode(attConds.resultCode).Valid();
            if (IsAborted()) return;
            Assert.Is(attConds.Iec61850DOAbbreviationLiteralsUsedInDOName())
                    .WithResultCode(attConds.resultCode).Valid();
            if (IsAborted()) return;
            Assert.Is(attConds.Iec61850DOAttributesWithSameNameAndIdenticalType())
                    .WithResultCode(attConds.resultCode).Valid();

            // Reached only when no abort happened; publishes the collected codes to the base
            // class.
            base.resultCodes = Assert.resCodes;
        }
    }
}
