/*
 * Holds shared type-name strings for the Class element and the Generalization connector.
 */
using System;

namespace CimToolsUtilities.SQLLoader
{
    public class UmlTypes
    {
        public static String ELEM_CLASS = "Class";
        public static String CONN_GENERALIZATION = "Generalization";

        public UmlTypes()
        {
        }     


    }
}
