/*
 * Carries the validator dialog's result: whether to validate, whether to log, the log level and
 * the log file name.
 */
using System;
using CimToolsUtilities.Log;

namespace CimContextor.Validator.Utilities
{
  public class ValidatorDialogReturn
  {
    public bool validate { get; set; } = false;
    public bool doLogging { get; set; } = false;
    public Logger.Level logLevel { get; set; }
    public String logFilename { get; set; } = null;
    
    /// <summary>
    /// logLevel is not set here and keeps the enum's default value.
    /// </summary>
    public ValidatorDialogReturn( bool validate, bool doLogging, string logFilename )
    {
      this.validate = validate;
      this.doLogging = doLogging;
      this.logFilename = logFilename;
    }

    public ValidatorDialogReturn() {}
  }
}
