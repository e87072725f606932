/*
 * Checks one diagram, given with its containing package, against orientation, stereotype and
 * naming rules, one public method per rule returning true on success. Nature-dependent rules ask
 * the shared ModelValidator for the diagram's nature and the stereotypes allowed for it. As with
 * the connector checks, message and resultCode are written only on failure, and the package name
 * goes into the message to identify the diagram.
 */
using CimToolsUtilities.SQLLoader;
using CimToolsUtilities.Log;
using CimContextor.Validator.Common;
using CimContextor.Validator.Error;
using static CimContextor.Validator.ModelValidator;

namespace CimContextor.Validator {
    public class DiagramConditions {
        public ResultCode resultCode { get; set; }
        public string message { get; set; }
        Logger _logger = Logger.GetLogger();
        MemoryRepository memRepo;
        ModelValidator modelValidator;


        public DiagramConditions(MemoryRepository memRepo, ModelValidator modelValidator) {
            this.memRepo = memRepo;
            this.modelValidator = modelValidator;
        }

        // Diagram orientation = "P" -> Portrait
        public bool DiagramWithCorrectOrientation(MemDiagram diag, MemPackage containingPkg) {
            // Exact, case-sensitive comparison, so "p" or an empty orientation fails with low
            // severity.
            if (!diag.Orientation.Equals("P")) {
                message = "Diagram " + containingPkg.Name + "/" + diag.Name + " has inalid orientation.";
                resultCode = new ResultCode("DI001", message, Severity.LOW);
                return false;
            }
            return true;
        }

        public bool DiagramWithAllowedStereotypes(MemDiagram diag, MemPackage containingPkg) {
            const string code = "DI002";

            // Diagrams without a stereotype pass before any nature lookup, so the nature check
            // below runs only for stereotyped diagrams.
            if (diag.Stereotype == null || !(diag.Stereotype.Length > 0)) return true;

            Nature diagNature = modelValidator.GetDiagramNaure(diag);
            if (diagNature == null) {
                _logger.Error("Nature of diagram " + diag.Name + " not found!");
                message = "Diagram " + containingPkg.Name + "/" + diag.Name + " with invalid nature: " + diagNature;
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }

            _logger.Debug("Nature of diagram " + diag.Name + " is: " + diagNature.ToString());

            var diagStereoList = modelValidator.GetAllowedDiagramStereotypes(diagNature);

            // The whole stereotype string must appear in the list as one entry; it is not split on
            // commas as connector stereotypes are.
            if (!diagStereoList.Contains(diag.Stereotype)) {
                message = "Diagram " + containingPkg.Name + "/" + diag.Name + " has invalid stereotype(s): " + diag.Stereotype;
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }
            return true;
        }

        public bool DiagramWithValidCharacters(MemDiagram diag, MemPackage containingPkg) {
            Nature diagNature = modelValidator.GetDiagramNaure(diag);

            if (diagNature == null) {
                _logger.Error("Nature of diagram " + diag.Name + " not found!");
                message = "Diagram " + containingPkg.Name + "/" + diag.Name + "'s natuer not found.";
                resultCode = new ResultCode("DI003", message, Severity.HIGH);
                return false;
            }

            bool match;
            // CIM diagrams use STRICT_REGEX; every other nature uses STRICT_UNDERSCORE_DASH_REGEX.
            if (diagNature == Nature.CIM) {
                _logger.Debug("Diagram name before regex: " + diag.Name);
                match = STRICT_REGEX.Match(diag.Name).Success;
                _logger.Debug("match = " + match.ToString());
            }
            else {
                _logger.Debug("Diagram name before regex: " + diag.Name);
                match = STRICT_UNDERSCORE_DASH_REGEX.Match(diag.Name).Success;
                _logger.Debug("match = " + match.ToString());
            }

            // Both failures in this method, missing nature and bad name, report the same code
            // DI003.
            if (!match) {
                message = "Diagram " + containingPkg.Name + "/" + diag.Name + " has invalid character(s) in its name.";
                resultCode = new ResultCode("DI003", message, Severity.HIGH);
                return false;
            }
            return true;
        }
    }
}
