/*
 * Carries one validation finding as a code, a message and a severity; ValidationManager builds
 * these for repository inconsistencies, and ResultExporter writes each one as a row.
 */
using CimContextor.Validator.Error;
using System.Windows.Forms;

namespace CimContextor.Validator.Error
{
    public class ResultCode
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public Severity Severity { get; set; }

        public ResultCode(string code, string message, Severity severity)
        {
            this.Code = code;
            this.Message = message;
            this.Severity = severity;
        }
    }
}
