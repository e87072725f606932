/*
 * Lets the user pick a project data source from a three-entry combo box, optionally test a
 * connection, and record the choice on the shared DBConnectionHandler. Picking any entry other
 * than the placeholder enables Test and Continue. Both buttons first ask the handler to build its
 * connection string through GetConnectionString. Test opens and closes a NorberelDbConnection and
 * reports the outcome in message boxes. Continue stores the selected entry's text as
 * ProjectSource, clears Cancelled and disposes the form, so callers read Cancelled afterwards to
 * learn whether a source was chosen.
 */
using CimContextor.Validator.Utilities;
using CimToolsUtilities.SQLLoader;
using System;
using System.Data;
using System.Windows.Forms;

namespace CimContextor.Validator.Dialogs
{
    public class ODBCConnectionDialog : Form
    {
        private DBConnectionHandler  _connHandler;

        /// <summary>
        /// These indices must match the order in which the constructor adds the entries to the
        /// combo box, because the handlers compare SelectedIndex against them.
        /// </summary>
        private const int DEFAULT_IDX = 0;
        private const int EAPFILE_IDX = 1;
        private const int DATABASE_IDX = 2;
        private const string DEFAULT      = " -  -  - ";
        private const string EAPFILE      = "Local EA project file";
        private const string DATABASE     = "Database (PostgreSQL, Oracle, MSSQLServer";

        private Label labelProjDataSrc;
        private ComboBox comboBoxProjSrc;
        private Button buttonContinue;
        private Button buttonCancel;
        private Button buttonTest;

        /// <summary>
        /// Starts true, so closing the form by any route other than Continue leaves it reporting
        /// cancellation.
        /// </summary>
        public bool Cancelled = true;

        private System.ComponentModel.IContainer components = null;

        public ODBCConnectionDialog(DBConnectionHandler connHandler)
        {
            InitializeComponent();

            _connHandler = connHandler;
            comboBoxProjSrc.Items.Add(DEFAULT);
            comboBoxProjSrc.Items.Add(EAPFILE);
            comboBoxProjSrc.Items.Add(DATABASE);
            // Starting on the placeholder with both buttons disabled means Test and Continue can
            // only fire after a real source has been picked.
            comboBoxProjSrc.SelectedIndex = DEFAULT_IDX;
            buttonContinue.Enabled        =
            buttonTest.Enabled            = false;
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            string connString = GetConnectionString();

            NorberelDbConnection norberelConnector = null;  
            try
                {
                    // The boolean passed to NorberelDbConnection is true for the project file
                    // entry and false for the database entry, the same split GetConnectionString
                    // passes to the handler.
                    if ( comboBoxProjSrc.SelectedIndex == EAPFILE_IDX )   {  norberelConnector = new NorberelDbConnection(true, connString);   }   // EA Project file
                else    if ( comboBoxProjSrc.SelectedIndex == DATABASE_IDX )   {  norberelConnector = new NorberelDbConnection(false, connString);  }    // Database
                else    {
                            MessageBox.Show("No valid project source selected!");
                            return;
                        }

                    // Any exception from opening or from the later state and database queries is
                    // caught below and shown with its stack trace.
                    norberelConnector.Open();
                    
                if (norberelConnector.GetState() == ConnectionState.Open) 
                        { MessageBox.Show("Using " + connString + "\n\nConnecting to " + norberelConnector.GetDatabase()+ " was successful!");    }
                else    { MessageBox.Show("Using " + connString + "\n\nERROR: Connecting to " + norberelConnector.GetDatabase() + " failed!"); }
                }
            catch (Exception sqlEx)
                {
                    string errMsg = sqlEx.Message + ":\n" + sqlEx.StackTrace;
                    MessageBox.Show("ERROR Connecting failed!\n" + errMsg);                   
                }
            finally
                {
                    // The connector is still null after the early return for an invalid selection,
                    // so this check keeps the finally block from calling Close on nothing.
                    if(norberelConnector != null) 
                        norberelConnector.Close();
                }
        }

        private string GetConnectionString()
        {
            bool isEAProject = false;
            if ( comboBoxProjSrc.SelectedIndex == EAPFILE_IDX )   { isEAProject = true; }

            // Only the project file entry builds a project-file string. The placeholder and the
            // database entry both pass false.
            _connHandler.CreateConnString(isEAProject);

            // The dialog never builds the string itself; it returns whatever the handler holds
            // after CreateConnString.
            return _connHandler.DBConnectionString;
        }

        private void buttonContinue_Click(object sender, EventArgs e)
        {
            // The return value is discarded; the call is made so the handler holds a freshly built
            // string before ProjectSource is set.
            GetConnectionString();
            // The entry's display text is stored, e.g. "Local EA project file" for index 1.
            _connHandler.ProjectSource = comboBoxProjSrc.SelectedItem.ToString();
          
            Cancelled = false;
            Dispose();        
        }
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Dispose();
            Cancelled = true;
        }

        private void comboBoxProjSrc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For example, choosing index 2 enables both buttons, and going back to index 0
            // disables them again.
            if(comboBoxProjSrc.SelectedIndex != DEFAULT_IDX)
                {
                    buttonContinue.Enabled =
                    buttonTest.Enabled     = true;
                }
            else    { 
                    buttonContinue.Enabled =
                    buttonTest.Enabled     = false;
                }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            labelProjDataSrc = new Label();
            comboBoxProjSrc = new ComboBox();
            buttonContinue = new Button();
            buttonCancel = new Button();
            buttonTest = new Button();
            SuspendLayout();
            // 
            // labelProjDataSrc
            // 
            labelProjDataSrc.AutoSize = true;
            labelProjDataSrc.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            labelProjDataSrc.Location = new System.Drawing.Point(37, 32);
            labelProjDataSrc.Name = "labelProjDataSrc";
            labelProjDataSrc.Size = new System.Drawing.Size(171, 24);
            labelProjDataSrc.TabIndex = 0;
            labelProjDataSrc.Text = "Project data source";
            // 
            // comboBoxProjSrc
            // 
            comboBoxProjSrc.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            comboBoxProjSrc.FormattingEnabled = true;
            comboBoxProjSrc.Location = new System.Drawing.Point(257, 30);
            comboBoxProjSrc.Margin = new Padding(3, 2, 3, 2);
            comboBoxProjSrc.Name = "comboBoxProjSrc";
            comboBoxProjSrc.Size = new System.Drawing.Size(362, 30);
            comboBoxProjSrc.TabIndex = 5;
            comboBoxProjSrc.SelectedIndexChanged += new EventHandler(comboBoxProjSrc_SelectedIndexChanged);
            // 
            // buttonContinue
            // 
            buttonContinue.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            buttonContinue.Location = new System.Drawing.Point(344, 93);
            buttonContinue.Margin = new Padding(3, 2, 3, 2);
            buttonContinue.Name = "buttonContinue";
            buttonContinue.Size = new System.Drawing.Size(116, 32);
            buttonContinue.TabIndex = 10;
            buttonContinue.Text = "Continue";
            buttonContinue.UseVisualStyleBackColor = true;
            buttonContinue.Click += new EventHandler(buttonContinue_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            buttonCancel.Location = new System.Drawing.Point(502, 93);
            buttonCancel.Margin = new Padding(3, 2, 3, 2);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(116, 32);
            buttonCancel.TabIndex = 11;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // buttonTest
            // 
            buttonTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            buttonTest.Location = new System.Drawing.Point(42, 93);
            buttonTest.Margin = new Padding(3, 2, 3, 2);
            buttonTest.Name = "buttonTest";
            buttonTest.Size = new System.Drawing.Size(172, 32);
            buttonTest.TabIndex = 12;
            buttonTest.Text = "Test connection";
            buttonTest.UseVisualStyleBackColor = true;
            buttonTest.Click += new EventHandler(buttonTest_Click);
            // 
            // ODBCConnectionDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(659, 157);
            Controls.Add(buttonTest);
            Controls.Add(buttonCancel);
            Controls.Add(buttonContinue);
            Controls.Add(comboBoxProjSrc);
            Controls.Add(labelProjDataSrc);
            Margin = new Padding(3, 2, 3, 2);
            Name = "ODBCConnectionDialog";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ODBCConnectionDialog";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
