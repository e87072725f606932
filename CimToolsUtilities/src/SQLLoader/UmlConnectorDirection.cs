/*
 * Enumerates the direction settings a connector can carry.
 */
namespace CimToolsUtilities.SQLLoader
{
    public enum UmlConnectorDirection
    {
        UNSPECIFIED, BI_DIRECTIONAL, SOURCE_DESTINATION, DESTINATION_TARGET
    }
}
