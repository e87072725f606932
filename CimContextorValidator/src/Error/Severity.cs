namespace CimContextor.Validator.Error
{
    /// <summary>
    /// Severity of a finding; its name is written to the export file.
    /// </summary>
    public enum Severity { HIGH, MEDIUM, LOW }
}
