/*
 * Collects failed checks into one shared list through a call chain:
 * Is(condition).WithResultCode(code).Valid() appends a copy of the code only when the condition is
 * false.
 */
using CimContextor.Validator.Error;
using System.Collections.Generic;

namespace CimContextor.Validator

{
    public class Assert
    {
        /// <summary>
        /// Static, so failures from every Assert instance accumulate here together.
        /// </summary>
        public static List<ResultCode> resCodes = new List<ResultCode>();
        private bool condition;
        private ResultCode resultCode;

        private Assert(bool condition, ResultCode resultCode)
        {
            this.condition = condition;
            this.resultCode = resultCode;
        }

        public static Assert Is(bool condition)
        {
            return new Assert(condition, null);
        }

        public Assert Valid()
        {
            if (!condition)
            {
                // WithResultCode must run before Valid, because Is leaves resultCode null.
                ResultCode c = new ResultCode(resultCode.Code, resultCode.Message, resultCode.Severity);
                resCodes.Add(c);
            }
            return this;
        }

        public Assert WithResultCode(ResultCode resultCode)
        {
            this.resultCode = resultCode;
            return this;
        }
    }
}
