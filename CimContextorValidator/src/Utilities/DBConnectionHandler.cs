/*
 * Turns the current EA repository's connection string into a database connection string. For a
 * local file the string is used as the data source of an OLE DB Jet provider. Otherwise the part
 * before "---" is taken as an ODBC data source name, and the SRC, UID and PWD parts are parsed
 * into Server, Port, Db, Uid and Pwd. CreateConnString runs the parse and stores the result in
 * DBConnectionString, and GetOdbcDriverNames lists the ODBC drivers registered on the machine.
 */
using System;
using System.Windows.Forms;

using EA;
using System.Text;

namespace CimContextor.Validator.Utilities
{
    public class DBConnectionHandler
    {
        public string Dbq { get; set; } = "";
        public string Dsn { get; set; } = "";
        public string Uid { get; set; } = "";
        public string Pwd { get; set; } = "";
        public string Server { get; set; } = "";
        public string Port { get; set; } = "";
        public string Db { get; set; } = "";
        private string _repoConnString = "";

        // ------------- public stuff for other classes
        public string DBConnectionString { get; set; } = "";

        public bool IsLocalFile { get; set; } = true;
        public string ProjectSource { get; set; } = "";

        private EA.Repository _repo;

        public DBConnectionHandler(EA.Repository repo)
        {
            this._repo = repo;
        }
        // ---------------------------------------------------
        public string[] GetOdbcDriverNames()
        {
            // Returns null, not an empty array, when the drivers key is absent.
            string[] drivers = null;
            using (Microsoft.Win32.RegistryKey localmachine = Microsoft.Win32.Registry.LocalMachine)
            {
                using (Microsoft.Win32.RegistryKey key = localmachine.OpenSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\" + "ODBC Drivers"))
                {
                    if (key != null)
                    {
                        drivers = key.GetValueNames();
                    }
                }
            }
            return drivers;
        }

        /*
         *  ------------------------------ private stuff
         */
        private bool ParseRepoConnString(bool localFile)
        {
            _repoConnString = _repo.ConnectionString;

            // For a local file the whole connection string is the data source and nothing else is
            // parsed.
            if (localFile) Dbq = _repoConnString;
            else
            {
                // parse connection string
                int idx = _repoConnString.IndexOf("---");
                // At least one character of DSN must come before "---"; a string starting with
                // "---" or lacking it is rejected.
                if (idx > 0)
                {
                    Dsn = _repoConnString.Substring(0, idx).Trim();
                }
                else
                {
                    MessageBox.Show("Invalid Repository connection string: " + _repoConnString);
                    return false;
                }
                string[] connArr = _repoConnString.Split(';');

                foreach (string nv in connArr)
                {
                    string nvUP = nv.ToUpper();
                    // Parts are matched by prefix, ignoring case. E.g. "SRC=host,5000@model" gives
                    // Server "host", Port "5000" and Db "model"; without a comma, the whole text
                    // before "@" becomes the Server.
                    if (nvUP.StartsWith("SRC"))
                    {
                        string[] keyVal = nv.Split('=');
                        string[] serverDb = keyVal[1].Split('@');
                        Db = serverDb[1];
                        int idx1 = serverDb[0].IndexOf(",");
                        if (idx1 > 0)
                        {
                            string[] serverPort = serverDb[0].Split(',');
                            Server = serverPort[0];
                            Port = serverPort[1];
                        }
                        else
                        {
                            Server = serverDb[0];
                        }
                    }
                    else if (nvUP.StartsWith("UID"))
                    {
                        string[] keyVal = nv.Split('=');
                        if (keyVal.Length > 1 && keyVal[1] != null)
                        {
                            Uid = keyVal[1];
                        }
                    }
                    else if (nvUP.StartsWith("PWD"))
                    {
                        string[] keyVal = nv.Split('=');
                        if (keyVal.Length > 1 && keyVal[1] != null)
                        {
                            Pwd = keyVal[1];
                        }
                    }
                }
            }
            return true;
        }

        public void CreateConnString(bool localFile)
        {
            IsLocalFile = localFile;

            if (!ParseRepoConnString(localFile))
            {
                // A failed parse becomes an exception, so DBConnectionString is left unchanged.
                throw new Exception("ERROR on parsing repository connection string!");
            }

            StringBuilder sb = new StringBuilder();

            // Local file : Provider=Microsoft.Jet.OLEDB.4.0;Data Source=<path to .eap file>
            if (localFile)
            {
                sb.Append("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=");
                sb.Append(_repoConnString);
            }
            else
            {
                // Only the DSN goes into the server connection string; the parsed server, port,
                // database and user fields are not included here.
                sb.Append("DSN=" + Dsn);
            }

            DBConnectionString = sb.ToString();
        }
    }
}
