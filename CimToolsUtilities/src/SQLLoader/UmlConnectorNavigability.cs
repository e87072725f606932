/*
 * Enumerates whether a connector end is navigable.
 */
namespace CimToolsUtilities.SQLLoader
{
    public enum UmlConnectorNavigability
    {
        UNSPECIFIED, NAVIGABLE, NON_NAVIGABLE
    }
}
