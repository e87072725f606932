namespace CimContextor.Validator
{
    /// <summary>
    /// Common face of the kind classes: a value, a label, a tag and a description.
    /// </summary>
    public interface UmlKind
    {
        string GetValue();
        string GetLabel();
        string GetTag();
        string GetDesc();
    }
}
