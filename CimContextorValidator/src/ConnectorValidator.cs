/*
 * Runs the rules for connectors, the links between two elements. Validate resolves each
 * connector's client and supplier elements and skips connectors with both ends out of scope. It
 * then applies the association checks and the dependency checks of ConnectorConditions, each group
 * under its own setting. Results go through the shared Assert collector and reach the base class
 * after the loop.
 */
using CimToolsUtilities.SQLLoader;
using CimContextor.Validator.Configuration;
using CimContextor.Validator.Validators;
using CimContextor.Validator.Error;

namespace CimContextor.Validator {
    public class ConnectorValidator : BaseValidator {

        /// <summary>
        /// Shared by all connectors. A failing check sets its resultCode, which the following
        /// WithResultCode reads.
        /// </summary>
        private ConnectorConditions connConds;

        public ConnectorValidator(ValidatorConfig valConfiguration, MemoryRepository memoryRepository,
            ModelValidator modelValidator, ValidationManager validationManager) : base(valConfiguration, memoryRepository, modelValidator, validationManager) {
            connConds = new ConnectorConditions(memRepo, modelValidator);
            this.modelValidator = modelValidator;
        }

        public override void Validate() {
            // There is no overall on/off test here: the collector is always cleared, and each
            // group of checks is gated inside the loop.
            Assert.resCodes.Clear();
            foreach (MemConnector conn in memRepo.GetMemConnectors()) {
                MemElement client = memRepo.GetMemElementById(conn.ClientID);
                MemElement supplier = memRepo.GetMemElementById(conn.SupplierID);

                // A connector is skipped only when both ends lie outside the scope. One that links
                // an in-scope element to an outside one is still checked.
                if (!modelValidator.packageIDsInScope.Contains(client.ContainingPackage.PackageID)
                        && !modelValidator.packageIDsInScope.Contains(supplier.ContainingPackage.PackageID)) {
                    continue;
                }
                // Both setting flags are read per connector, and both groups can run for the same
                // connector. Whether a check applies to a given connector type is decided inside
                // ConnectorConditions.
                if (valConfig.IsSet(ValidatorConfig.ASSOCIATIONS_ON)) {
                    // Abort is polled only in this branch. With associations off, the loop runs to
                    // the end without checking for abort.
                    if (IsAborted()) return;
                    Assert.Is(connConds.AssociationWithUnspecifiedDirection(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.AssociationHasNoName(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.AssociationsWithAllowedStereotypes(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.AssociationEndsWithAllowedStereotypes(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.InformativeAssociationsWithInformativeStereotype(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.AssociationsWithAllowedTagNames(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.AssociationsWithMultiplicity(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.AssociationsWithCorrectSource(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.Iec61850AssociationsWithPrivateEnds(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.Iec61850AssociationsWithIdenticalEndVisibility(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.AssociationEndsWithValidCharactersInName(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.CimAssociationEndsNameStartsWithUpperCase(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.CimAssociationEndsNameIsPluralAccordingMultiplicity(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.CimAssociationEndsNameIsSingularAccordingMultiplicity(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();

                }
                if (valConfig.IsSet(ValidatorConfig.DEPENDENCIES_ON)) {
                    Assert.Is(connConds.DependenciesWithAllowedStereotype(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.DependenciesWithAllowedDirection(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                    Assert.Is(connConds.DependenciesWithAllowedTagNames(conn, client, supplier))
                        .WithResultCode(connConds.resultCode).Valid();
                }
            }

            // Skipped when aborted, so base.resultCodes keeps its earlier value in that case.
            base.resultCodes = Assert.resCodes;
        }
    }
}
