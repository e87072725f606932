/*
 * Collects stereotype names from a description string into one of three comma-separated fields.
 * The caller's type string picks the field: the connector destination end, the connector source
 * end, or the object itself.
 */
using System;

namespace CimToolsUtilities.SQLLoader
{
    public class MemStereotypeEx
    {
        public string Client { get; set; }
        public string StereotypeEx { get; set; }
        public string StereotypeExSrcEnd { get; set; }
        public string StereotypeExDestEnd { get; set; }

        public MemStereotypeEx()
        {
            StereotypeEx = String.Empty;
            StereotypeExDestEnd = String.Empty;
            StereotypeExSrcEnd = String.Empty;
        }

        public void ParseStereotypes(String description, String type)
        {
            if (description == null || description.Length == 0)
                return;
            string toFind = "@STEREO;Name=";

            string sub = description;

            int position = sub.IndexOf(toFind);

            string names = "";
            while (position >= 0)
            {
                sub = sub.Substring(position + toFind.Length);
                int ndx = sub.IndexOf(';');
                // If no ';' follows, or the name is empty, the method returns at once and stores
                // none of the names collected so far.
                if (ndx <= 0)
                    return;

                // add stereotype name to sterotypes
                if (names.Length == 0)
                {
                    names = sub.Substring(0, ndx);
                }
                else
                {
                    names += "," + (sub.Substring(0, ndx));
                }

                sub = sub.Substring(ndx);
                position = sub.IndexOf(toFind);
            }

            // The type is compared case-insensitively; any other value stores into StereotypeEx.
            if (type.ToLower().Equals("connectordestend"))
            {
                StereotypeExDestEnd = names;
            }
            else if (type.ToLower().Equals("connectorsrcend"))
            {
                StereotypeExSrcEnd = names;
            }
            else
            {
                StereotypeEx = names;
            }

        }
    }
}
