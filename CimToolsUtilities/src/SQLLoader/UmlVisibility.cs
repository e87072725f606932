/*
 * Enumerates UML visibility kinds, with UNKNOWN for an unrecognized value.
 */
namespace CimToolsUtilities.SQLLoader
{
    public enum UmlVisibility
    {
        PUBLIC, PRIVATE, PROTECTED, PACKAGE, UNKNOWN
    }
}
