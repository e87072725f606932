/*
 * Writes a list of findings to a delimited text file and tells the user the outcome in a message
 * box. The delimiter name is turned into a character first. The file is then created, and the
 * header and each finding are encoded and written in list order. The stream is closed whether or
 * not writing failed, and errors are shown rather than thrown, so the caller can't tell from the
 * call whether the export worked.
 */
using CimContextor.Validator.Error;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CimContextor.Validator.Error
{
    public class ResultExporter
    {
        public ResultExporter()
        {
        }

        /// <summary>
        /// Writes a header and then one line per finding as UTF-8 with "\n" line endings, and
        /// reports success only when the write succeeded.
        /// </summary>
        public void Export(List<ResultCode> resultCodes, string fileName, string delimName)
        {
            char delim = this.GetDelim(delimName);
            FileStream fs = null;
            bool exported = false;
            try {
                fs = File.Create(fileName);
                char[] text = ("Code" + delim + "Severity" + delim + "Message\n").ToCharArray();
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                fs.Write(bytes, 0, bytes.Length);
                foreach (ResultCode rc in resultCodes) {
                    // Delimiters inside a message become spaces so every row keeps three columns;
                    // with a comma delimiter, "a, b" is written as "a  b". Code and severity are
                    // written unchanged.
                    string msg = rc.Message.Replace(delim, ' ');
                    text = (rc.Code + delim + rc.Severity.ToString() + delim + msg + "\n").ToCharArray();
                    bytes = Encoding.UTF8.GetBytes(text);
                    fs.Write(bytes, 0, bytes.Length);
                }
                exported = true;
            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message + ": \n" + e.StackTrace);
            }
            finally
            {
                // fs is still null when File.Create itself failed, so there is nothing to close.
                if (fs == null)
                {
                    // do nothing
                }
                else
                    fs.Close();
            }

            if (exported)
                MessageBox.Show("Report successfully exported.");
        }

        /// <summary>
        /// Matches the name case-insensitively, so "Comma", "SEMICOLON" and "tabulator" all work;
        /// any other name, an empty one included, falls back to a semicolon.
        /// </summary>
        private char GetDelim(string delimName)
        {
            if (delimName.ToLower().Equals("comma"))
                return ',';
            else if (delimName.ToLower().Equals("semicolon"))
                return ';';
            else if (delimName.ToLower().Equals("tabulator"))
                return '\t';
            else
                return ';';
        }
    }
}
