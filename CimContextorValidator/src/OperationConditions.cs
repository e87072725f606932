using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CimToolsUtilities.SQLLoader;
using CimToolsUtilities.Log;
using CimContextor.Validator.Error;
using CimContextor.Validator.Common;


namespace CimContextor.Validator
{
    public class OperationConditions
    {
        // Reusable tag names that can be set on many operations.
        private static List<string> ANY_TAGS = new String[] { UML.TVN_throws, UML.TVN_nsuri, UML.TVN_nsprefix }.ToList();
        /// <summary>
        /// Both aliases point to the same list object as ANY_TAGS, so changing one changes the
        /// allowed tags for CIM and IEC61850 together.
        /// </summary>
        private static List<string> IEC61850_TAGS = ANY_TAGS;
        private static List<string> CIM_TAGS = ANY_TAGS;

        // Reusable parameter tags that can be set on operations' parameters.
        private static List<string> ANY_PARAM_TAGS = new String[] { UML.TVN_nsuri, UML.TVN_nsprefix }.ToList();
        /// <summary>
        /// These share the ANY_PARAM_TAGS instance in the same way; throws is left out here and
        /// allowed only on operations.
        /// </summary>
        private static List<string> IEC61850_PARAM_TAGS = ANY_PARAM_TAGS;
        private static List<string> CIM_PARAM_TAGS = ANY_PARAM_TAGS;


        /// <summary>
        /// Logger.
        /// </summary>
        Logger _logger = new Logger();

        MemoryRepository memRepo;
        ModelValidator modelValidator;

        /// <summary>
        /// Holds the last failure only; a check that passes leaves whatever an earlier check stored
        /// here.
        /// </summary>
        public ResultCode resultCode { get; set; }

        public string message { get; set; }

        public OperationConditions(MemoryRepository memRepo, ModelValidator modelValidator)
        {
            this.memRepo = memRepo;
            this.modelValidator = modelValidator;
        }


        /// <summary>
        /// (OP001) An operation (except constructors) has a name starting with lower case 
        /// </summary>
        public bool OperationWithLowerCaseName(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP001.");

            string code = "OP001";

            String opName = op.Name;

            // A missing name is reported at HIGH severity, while a name that only starts wrong is
            // MEDIUM.
            if (opName == null || !(opName.Length > 0))
            {
                message = "Operation with methodID = " + op.MethodID + " has no name.";
                resultCode = new ResultCode(code, message, Severity.HIGH);
                return false;
            }

            // Only upper case is rejected, so a name starting with a digit or underscore passes
            // this rule.
            if (Char.IsUpper(opName[0]))
            {
                message = "Operation " + parent.Name + "." + opName + "()'s name starts with an upper case letter.";
                resultCode = new ResultCode(code, message, Severity.MEDIUM);
                return false;
            }

            return true;
        }


        /// <summary>
        /// (OP002) Check if the stereotype of an operation is correct
        /// /// </summary>
        public bool OperationWithAllowedStereotype(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP002.");

            string code = "OP002";

            // Determine whether the operation is based on IEC 61850 or CIM.
            Nature nature = modelValidator.GetOperationNature(op);

            // Get CIM or IEC61850 allowed stereotypes.
            List<string> stereotypeList = modelValidator.GetAllowedOperationStereotypes(nature);

            // Get stereotypes of current operation (splitted as comma-separated values)
            string[] stereotypeListCurrent = op.StereotypeEx.Split(',');

            // Check for empty stereotype
            if (stereotypeListCurrent == null || stereotypeListCurrent.Length == 0) {
                return true;
            }

            // Check if a wrong stereotype is used
            foreach (string s in stereotypeListCurrent)
            {
                // Skips empty entries, such as one from a trailing comma.
                if (s.Length > 0)
                {
                    if (!stereotypeList.Contains(s))
                    {
                        message = "Operation " + parent.Name + "." + op.Name + "() has invalid stereotype '" + s + "'.";
                        resultCode = new ResultCode(code, message, Severity.HIGH);
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// (OP003) Check if the stereotype of an operation parameter is correct
        /// </summary>
        public bool OperationParametersWithAllowedStereotype(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP003.");

            string code = "OP003";

            // Determine whether the operation is based on IEC 61850 or CIM.
            Nature nature = modelValidator.GetOperationNature(op);

            // Get CIM or IEC61850 allowed stereotypes.
            List<string> stereotypeList = modelValidator.GetAllowedOperationStereotypes(nature);

            // Check each parameter independently with all CIM or IEC61850 tag terms.
            // Check if the parameter has a wrong stereotype
            foreach (MemParameter p in op.GetParameters())
            {
                // Get stereotypes of the operation parameter (splitted as comma-separated values)
                string[] stereotypeListParam = p.StereotypeEx.Split(',');

                // Check for empty stereotype
                if (stereotypeListParam == null || stereotypeListParam.Length == 0)
                {
                    // Returning here would end the check for the other parameters too, but Split
                    // always gives at least one element, so this line is not reached.
                    return true;
                }

                foreach (string s in stereotypeListParam)
                {
                    if (s.Length > 0)
                    {
                        if (!stereotypeList.Contains(s))
                        {
                            // Unlike OP002, the message leaves out the stereotype that failed.
                            message = "Operation " + parent.Name + "." + op.Name + "()'s parameter " + p.Name + " has invalid stereotype.";
                            resultCode = new ResultCode(code, message, Severity.HIGH);
                            return false;
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// (OP004) Return type of an operation should be defined in the same model
        /// </summary>
        public bool OperationWithValidReturnType(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP004.");

            // No classifier ID means a void or built-in return type, which is outside this rule.
            var classifierID = op.ClassifierID;

            if (classifierID == null || !(classifierID.Length > 0))
            {
                return true;
            }

            // Throws if the ID is not numeric. A return type whose ID is not in the memory
            // repository counts as defined outside the model and fails the rule, as in OP005.
            var classifierIDLong = long.Parse(classifierID);
            MemElement elemClassifier = memRepo.GetMemElementById(classifierIDLong);

            MemPackage packageClassifier = elemClassifier == null ? null : modelValidator.GetModel(elemClassifier.ContainingPackage);

            MemElement elemOp = memRepo.GetMemElementById(op.ParentID);
            MemPackage packageOp = modelValidator.GetModel(elemOp.ContainingPackage);

            // The same model is judged by the package GetModel resolves for each element, not by
            // the directly containing package.
            if (packageClassifier == null || packageOp.PackageID != packageClassifier.PackageID)
            {
                message = "Operation " + parent.Name + "." + op.Name + "() has invalid return type.";
                resultCode = new ResultCode("OP004", message, Severity.HIGH);
                return false;
            }
            return true;
        }


        /// <summary>
        /// (OP005) Arguments of an operation should be defined in the same model
        /// </summary>
        public bool OperationWithValidArgType(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP005.");

            if (op.GetParameters().Count <= 0)
            {
                return true;
            }

            MemElement elemOp = memRepo.GetMemElementById(op.ParentID);
            MemPackage packageOp = modelValidator.GetModel(elemOp.ContainingPackage);

            foreach (MemParameter p in op.GetParameters())
            {
                var classifierID = p.ClassifierID;
                if (classifierID != null && classifierID.Length > 0)
                {
                    var classifierIDLong = long.Parse(classifierID);

                    MemElement elemClassifier = null;
                    MemPackage packageClassifier = null;

                    // A parameter type whose ID is not in the memory repository counts as defined
                    // outside the model and fails the rule.
                    if (memRepo.GetMemElementsDictionary().ContainsKey(classifierIDLong))
                    {
                        elemClassifier = memRepo.GetMemElementById(classifierIDLong);
                        packageClassifier = modelValidator.GetModel(elemClassifier.ContainingPackage);
                    }

                    // Short-circuit evaluation keeps packageClassifier from being read when
                    // elemClassifier is null.
                    if (elemClassifier == null || packageClassifier.PackageID != packageOp.PackageID)
                    {
                        message = "Operation " + parent.Name + "." + op.Name + "() has invalid parameter type.";
                        resultCode = new ResultCode("OP005", message, Severity.HIGH);
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// (OP006) An operation should have allowed tags applied or not given
        /// </summary>
        public bool OperationWithAllowedTagNames(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP006.");

            string code = "OP006";

            // Determine whether the operation is based on IEC 61850 or CIM.
            Nature nature = modelValidator.GetOperationNature(op);

            // Get allowed CIM or IEC61850 tags.
            if (nature == Nature.CIM)
            {
                string invalidTag = FindInvalidOpTag(CIM_TAGS, op);
                if (invalidTag != null)
                {
                    message = "Operation " + parent.Name + "." + op.Name + "() has invalid tag name '" + invalidTag + "'.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            else if (nature == Nature.IEC61850)
            {
                string invalidTag = FindInvalidOpTag(IEC61850_TAGS, op);
                if (invalidTag != null)
                {
                    message = "Operation " + parent.Name + "." + op.Name + "() has invalid tag name '" + invalidTag + "'.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first tag name not in the allowed list, or null when all tags are allowed or
        /// the operation has none.
        /// </summary>
        private string FindInvalidOpTag(List<string> ALLOWED_TAGS, MemOperation op)
        {
            foreach (MemOperationTag ot in op.TaggedValues)
            {
                if (!ALLOWED_TAGS.Contains(ot.Name)) return ot.Name;
            }
            return null;
        }


        /// <summary>
        /// (OP007) An operation parameter should have allowed tags applied or not given
        /// </summary>
        public bool OperationParametersWithAllowedTagNames(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP007.");

            string code = "OP007";

            // Fetch parameter elements.
            List<MemElement> paramElems = new List<MemElement>();

            foreach (MemParameter mp in op.GetParameters())
            {
                // The tags checked belong to the parameter's type element, not to the parameter
                // itself; parameters with no type, or with a type outside this repository, are
                // left out.
                if (mp.ClassifierID != null && mp.ClassifierID.Length > 0)
                {
                    var classifierIDLong = long.Parse(mp.ClassifierID);

                    if (memRepo.GetMemElementsDictionary().ContainsKey(classifierIDLong))
                    {
                        paramElems.Add(memRepo.GetMemElementById(classifierIDLong));
                    }
                    else
                    {
                        _logger.Debug("Parametet classifier ID doesn't exist in this model: " + classifierIDLong);
                    }
                }
            }

            // With no resolvable parameter types there is nothing to check, and the operation
            // nature is never looked up.
            if (paramElems.Count <= 0)
            {
                return true;
            }

            // Determine whether the operation is based on IEC 61850 or CIM.
            Nature nature = modelValidator.GetOperationNature(op);

            if (nature == Nature.CIM)
            {
                // Check each parameter independently with all CIM tag terms.
                string invalidTag = FindInvalidOpParamTag(CIM_PARAM_TAGS, paramElems);
                if (invalidTag != null)
                {
                    message = "Operation " + parent.Name + "." + op.Name + "()'s parameter has invalid tag name '" + invalidTag + "'.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }
            else if (nature == Nature.IEC61850)
            {
                // Check each parameter independently with all IEC61850 tag terms.
                string invalidTag = FindInvalidOpParamTag(IEC61850_PARAM_TAGS, paramElems);
                if (invalidTag != null)
                {
                    message = "Operation " + parent.Name + "." + op.Name + "()'s parameter has invalid tag name '" + invalidTag + "'.";
                    resultCode = new ResultCode(code, message, Severity.HIGH);
                    return false;
                }
            }

            return true;
        }

        private string FindInvalidOpParamTag(List<string> ALLOWED_TAGS, List<MemElement> paramElems)
        {
            foreach (MemElement el in paramElems) // Get parameter tag-values, that are relevant.
            {
                foreach (MemTaggedValue tag in el.TaggedValues) // Get tag-value of one parameter element.
                {
                    // Reports the first disallowed tag across all parameter types, so further
                    // invalid tags stay unreported until it is fixed.
                    if (!ALLOWED_TAGS.Contains(tag.Name)) return tag.Name;
                }
            }
            return null;
        }


        /// <summary>
        /// (OP008) An operation has a name with only allowed characters
        /// </summary>
        public bool OperationValidCharactersInName(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP008.");

            // Look if op contains letters which are not in regex expression.
            Match match = ModelValidator.STRICT_REGEX.Match(op.Name);

            if (!match.Success)
            {
                message = "Operation " + parent.Name + "." + op.Name + "() has invalid character(s) in its name.";
                resultCode = new ResultCode("OP008", message, Severity.HIGH);
                return false;
            }

            return true;
        }


        /// <summary>
        /// (OP009) An operation parameter has a name with only allowed characters
        /// </summary>
        public bool OperationParametersValidCharactersInName(MemOperation op, MemElement parent)
        {
            _logger.Debug("Run OP009.");

            foreach (MemParameter param in op.GetParameters())
            {
                // Match strict regex within current parameter-name 
                Match match = ModelValidator.STRICT_REGEX.Match(param.Name);

                // Check if parameter-name has invalid characters.
                if (!match.Success)
                {
                    message = "Operation " + parent.Name + "." + op.Name + "()'s parameter has invalid character(s) in its name.";
                    resultCode = new ResultCode("OP009", message, Severity.HIGH);
                    return false;
                }
            }

            return true;
        }
    }
}
