// Stand-in for the modelling tool's part in running the add-in, and no more: it makes the
// repository object, creates the add-in's Main, calls EA_Connect, shows the add-in's menu in a
// window and calls EA_MenuClick when an item is clicked.
using System;
using System.Windows.Forms;

namespace Host
{
    static class Program
    {
        /// <summary>
        /// Arguments: the ODBC data source of the model repository and the settings file that
        /// holds the notes of the add-in's settings element.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string dsn = args[0];
            EA.Repository repository = new EA.Repository(dsn + " --- DBType=4;Connect=Provider=MSDASQL.1;Data Source=" + dsn, args[1]);
            CimContextor.Main addIn = new CimContextor.Main();
            addIn.EA_Connect(repository);
            Application.Run(new HostWindow(repository, addIn, dsn));
        }
    }

    class HostWindow : Form
    {
        public HostWindow(EA.Repository repository, CimContextor.Main addIn, string dsn)
        {
            const string location = "MainMenu";
            string header = (string)addIn.EA_GetMenuItems(repository, location, "");
            ToolStripMenuItem addInMenu = new ToolStripMenuItem(header.TrimStart('-'));
            foreach (string item in (string[])addIn.EA_GetMenuItems(repository, location, header))
            {
                // The add-in is called once the menu has closed, as the tool does. Under Mono a
                // modal dialog that disposes itself leaves this window disabled, so it is enabled
                // again when the add-in returns.
                addInMenu.DropDownItems.Add(item, null, (sender, e) => BeginInvoke((Action)(() =>
                {
                    addIn.EA_MenuClick(repository, location, header, item);
                    Enabled = true;
                })));
            }
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(addInMenu);
            Controls.Add(menu);
            MainMenuStrip = menu;
            Text = "Model repository " + dsn;
            ClientSize = new System.Drawing.Size(640, 400);
        }
    }
}
