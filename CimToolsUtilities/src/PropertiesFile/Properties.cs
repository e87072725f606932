using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CimToolsUtilities.PropertiesFile
{
    /// <summary>
    /// Key/value settings file held in memory. Nothing reaches disk until Save is called.
    /// </summary>
    public class Properties
    {

        /// <summary>
        /// The file name of the properties file. 
        /// </summary>
        private string filename;

        /// <summary>
        /// My list of key value pairs from the properties types. 
        /// This is build recursive and the data is kept in memory. 
        /// </summary>
        private Dictionary<string, string> list = new Dictionary<string, string>();

        /// <summary>
        /// Constructor to use the Properties component
        /// </summary>
        /// <param name="file"> The File with path to the target file which shall be used for storing the data. </param>
        public Properties(string file)
        {
            if (file == null || file == string.Empty)
                throw new ArgumentNullException("file", "File name missing!");

            filename = file;
        }

        /// <summary>
        /// Get the all properties at one access.  
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetAllProperties()
        {
            // Returns the live dictionary, so changes made by the caller affect this object and
            // the next Save.
            return list;
        }
        /// <summary>
        /// Import and set all properties at one access. 
        /// </summary>
        /// <param name="properties"></param>
        public void ImportAllProperties(Dictionary<string, string> properties)
        {
            // Adopts the caller's dictionary by reference instead of copying it.
            this.list = properties;
        }

        /// <summary>
        /// Get the String value for the passed field as string. If the field does not exists then return the default value. 
        /// </summary>
        /// <param name="field">The Key name in the properties </param>
        /// <param name="defValue">Default value if the key does not exist. </param>
        /// <returns></returns>
        public string Get(string field, string defValue)
        {
            // A key stored with a null value also gets the default.
            return (Get(field) == null) ? defValue : Get(field);
        }

        /// <summary>
        /// Get the String value for the passed field as string. 
        /// </summary>
        /// <param name="field">The Key name in the properties </param>
        /// <returns></returns>
        public string Get(string field)
        {
            return (list.ContainsKey(field)) ? list[field] : null;
        }

        /// <summary>
        /// Set the value for the passed field as string. 
        /// </summary>
        /// <param name="field">The Key name in the properties </param>
        /// <param name="value">The value for the passed field as string.</param>
        /// <returns></returns>
        public void Set(string field, string value)
        {
            // Adds the key or overwrites its value, so duplicate keys never throw here.
            if (!list.ContainsKey(field))
                list.Add(field, value);
            else
                list[field] = value;
        }
        /// <summary>
        /// Save the data persistent into the current file. 
        /// </summary>
        /// <returns></returns>
        public void Save()
        {
            Save(this.filename);
        }

        /// <summary>
        /// Save the data in a specific file. 
        /// </summary>
        /// <param name="filename" >The relativ or absolut filename where the data shall be saved. </param>
        public void Save(string filename)
        {
            // Saving under a new name also makes it the default file for later Save and Reload
            // calls.
            this.filename = filename;

            // File.Create truncates the file, so keys removed from the list disappear from disk.
            using (FileStream fs = File.Create(filename))
            {
                foreach (var key in list.Keys.ToArray())
                {
                    // Writes each entry as "key = \"value\"" ending in "\n". The quotes keep the
                    // value's own quotes, spaces and trailing '\' when it is read back; a '#' or a
                    // line break in a value is not escaped.
                    Char[] value = (key + " = \"" + list[key] + "\"\n").ToCharArray();
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
                    fs.Write(bytes, 0, bytes.Length);
                }
            }
        }

        /// <summary>
        /// Load the data from the current file. All previews values will be overwritten. 
        /// </summary>
        /// <returns></returns>
        public void Reload()
        {
            Reload(filename);
        }

        /// <summary>
        /// Load the data from the filename and overwrites the filename as new default file. 
        /// All previews values will be overwritten. 
        /// </summary>
        /// <param name="filename"></param>
        public void Reload(string filename)
        {
            this.filename = filename;


            // Clears the entries first, so keys missing from the file are lost. A missing file is
            // created empty.
            list = new Dictionary<string, string>();
            if (File.Exists(filename))
                LoadFromFile(filename);
            else
                File.Create(filename).Dispose();

        }

        /// <summary>
        /// Load the data from the file into the data list. 
        /// </summary>
        /// <param name="file">The file wehre read the data. </param>
        private void LoadFromFile(string file)
        {
            string fieldKey = "";
            string fieldValue = "";


            // Read the file and display it line by line.  
            string[] readText = File.ReadAllLines(file);
            foreach (string s in readText)
            {
                // Lines starting with ';', '#' or ''' after trimming are comments and are skipped.
                string lineOfText = s.Trim();


                // if the line of text is not empty or
                // the first character is not a ';' AND not a '#' which indicates a comment. 
                if (!string.IsNullOrEmpty(lineOfText)
                    && !lineOfText.StartsWith(";")
                    && !lineOfText.StartsWith("#")
                    && !lineOfText.StartsWith("'"))
                {
                    // Echoes every parsed line to the console.
                    Console.WriteLine("line: " + lineOfText);
                    lineOfText = this.StripOffComment(lineOfText);

                    // if the current line has the '=' sign then we have a new field. 
                    if (lineOfText.Contains('='))
                    {
                        // that is new key so save the key and value into our list
                        if (fieldKey.Length > 0)
                        {
                            try
                            {
                                list.Add(fieldKey, fieldValue);
                            }
                            catch { }
                            fieldKey = "";
                            fieldValue = "";
                        }
                        // Splits at the first '=', so a value may itself contain '='.
                        int ndx = lineOfText.IndexOf('=');
                        fieldKey = lineOfText.Substring(0, ndx).Trim();
                        fieldValue = lineOfText.Substring(ndx + 1).Trim();
                        fieldValue = StripOffBackslash(fieldValue);
                        fieldValue = StripOffQuotes(fieldValue);
                    }
                    else if (lineOfText.EndsWith("\\"))
                    {
                        string tmp = this.StripOffBackslash(lineOfText);
                        tmp = StripOffQuotes(tmp);
                        // The current line ends with a '\' and so does not  belong to the key value itself. 
                        fieldValue += tmp;
                    }
                    else
                    {
                        // A line without '=' is appended to the current value whether or not the
                        // previous line ended with '\'.
                        string tmp = StripOffQuotes(lineOfText);
                        fieldValue += tmp;
                    }

                }
            }

            /**
             * If we are at the end of our file, then we have to check, if the key value pair was not added to the list
             */
            if (fieldKey.Length > 0)
            {
                try
                {
                    list.Add(fieldKey, fieldValue);
                }
                catch { }
            }

        }

        /// <summary>
        /// Removes the leading and ending quotes around the text. 
        /// </summary>
        /// <param name="value">The Text where the quotes shall be removed. </param>
        /// <returns></returns>
        private string StripOffQuotes(string value)
        {
            // Strips only a matching pair of quotes. A single '"' is left unchanged.
            if (value.Length >= 2
                && ((value.StartsWith("\"") && value.EndsWith("\""))
                || ((value.StartsWith("'") && value.EndsWith("'")))))
            {
                value = value.Substring(1, value.Length - 2);
            }
            return value;
        }

        /// <summary>
        /// Removes the backslash of the entire line. 
        /// </summary>
        /// <param name="value">The line where the backslash shall be removed. </param>
        /// <returns></returns>
        private string StripOffBackslash(string value)
        {
            // Removes one trailing '\' and then trims the whitespace before it.
            if (value.EndsWith("\\"))
            {
                value = value.Substring(0, value.Length - 1);
                return value.Trim();
            }
            else
                return value;
        }

        /// <summary>
        /// Removes the comment at the end, after the field value. 
        /// </summary>
        /// <param name="value">The line where the comment shall be removed. </param>
        /// <returns></returns>
        private string StripOffComment(string value)
        {
            // Everything from the first '#' onwards is dropped, including a '#' inside quotes.
            if (value.Length > 0 && value.Contains("#"))
            {
                var ndx = value.IndexOf("#");
                return value.Substring(0, ndx).Trim();
            }
            else
                return value;
        }

        /// <summary>
        /// Only for debugging purpose. Print the properties list on the console output. 
        /// </summary>
        public void Dump()
        {
            foreach (var prop in this.list)
            {
                Console.WriteLine(prop.Key + " = " + prop.Value);
            }
        }
    }
}
