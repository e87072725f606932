/*
 * Shows a fixed list of findings, one row each in list order, and exports that same list on
 * request. The constructor fills the rows and the delimiter choice once. The Export click asks for
 * a target file and hands the list, the path and the chosen delimiter's name to ResultExporter.
 */
using CimContextor.Validator.Error;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CimContextor.Validator.Dialogs
{
    /// <summary>
    /// Lists every finding with its code, severity and message, and exports them to a file with
    /// the chosen delimiter.
    /// </summary>
    public class ReportDialog : Form
    {
        private const string COMMA = "Comma";
        private const string SEMICOLON = "Semicolon";
        private const string TABULATOR = "Tabulator";

        /// <summary>
        /// The list behind the rows, kept so that Export writes exactly the findings shown.
        /// </summary>
        private List<ResultCode> _resultCodes;

        private ListView listViewResults;
        private ColumnHeader columnCode;
        private ColumnHeader columnSeverity;
        private ColumnHeader columnMessage;
        private Label labelDelimiter;
        private ComboBox comboBoxDelimiter;
        private Button buttonExport;
        private Button buttonClose;

        private System.ComponentModel.IContainer components = null;

        public ReportDialog(List<ResultCode> resultCodes)
        {
            InitializeComponent();

            _resultCodes = resultCodes;
            foreach (ResultCode rc in resultCodes)
            {
                listViewResults.Items.Add(new ListViewItem(new string[] { rc.Code, rc.Severity.ToString(), rc.Message }));
            }
            comboBoxDelimiter.Items.Add(COMMA);
            comboBoxDelimiter.Items.Add(SEMICOLON);
            comboBoxDelimiter.Items.Add(TABULATOR);
            // Index 1 is Semicolon, because the names are added in the order Comma, Semicolon,
            // Tabulator.
            comboBoxDelimiter.SelectedIndex = 1;
            // The title counts the findings passed in, so an empty list gives "0 finding(s)" and
            // no rows.
            Text = "Validation report: " + resultCodes.Count + " finding(s)";
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                saveDialog.FileName = "ValidationReport.csv";
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    // The delimiter is passed as its name, not as a character. The drop-down-list
                    // style keeps the choice to the three names, and one is selected from the
                    // constructor on.
                    new ResultExporter().Export(_resultCodes, saveDialog.FileName, comboBoxDelimiter.SelectedItem.ToString());
                }
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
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
            listViewResults = new ListView();
            columnCode = new ColumnHeader();
            columnSeverity = new ColumnHeader();
            columnMessage = new ColumnHeader();
            labelDelimiter = new Label();
            comboBoxDelimiter = new ComboBox();
            buttonExport = new Button();
            buttonClose = new Button();
            SuspendLayout();
            // 
            // listViewResults
            // 
            listViewResults.Columns.AddRange(new ColumnHeader[] { columnCode, columnSeverity, columnMessage });
            listViewResults.FullRowSelect = true;
            listViewResults.Location = new System.Drawing.Point(12, 12);
            listViewResults.Name = "listViewResults";
            listViewResults.Size = new System.Drawing.Size(860, 420);
            listViewResults.TabIndex = 0;
            listViewResults.View = View.Details;
            columnCode.Text = "Code";
            columnCode.Width = 70;
            columnSeverity.Text = "Severity";
            columnSeverity.Width = 80;
            columnMessage.Text = "Message";
            columnMessage.Width = 700;
            // 
            // labelDelimiter
            // 
            labelDelimiter.AutoSize = true;
            labelDelimiter.Location = new System.Drawing.Point(12, 452);
            labelDelimiter.Name = "labelDelimiter";
            labelDelimiter.Text = "Delimiter";
            // 
            // comboBoxDelimiter
            // 
            comboBoxDelimiter.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDelimiter.Location = new System.Drawing.Point(90, 448);
            comboBoxDelimiter.Name = "comboBoxDelimiter";
            comboBoxDelimiter.Size = new System.Drawing.Size(140, 24);
            comboBoxDelimiter.TabIndex = 1;
            // 
            // buttonExport
            // 
            buttonExport.Location = new System.Drawing.Point(610, 444);
            buttonExport.Name = "buttonExport";
            buttonExport.Size = new System.Drawing.Size(116, 32);
            buttonExport.TabIndex = 2;
            buttonExport.Text = "Export";
            buttonExport.UseVisualStyleBackColor = true;
            buttonExport.Click += new EventHandler(buttonExport_Click);
            // 
            // buttonClose
            // 
            buttonClose.Location = new System.Drawing.Point(756, 444);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new System.Drawing.Size(116, 32);
            buttonClose.TabIndex = 3;
            buttonClose.Text = "Close";
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += new EventHandler(buttonClose_Click);
            // 
            // ReportDialog
            // 
            ClientSize = new System.Drawing.Size(884, 490);
            Controls.Add(buttonClose);
            Controls.Add(buttonExport);
            Controls.Add(comboBoxDelimiter);
            Controls.Add(labelDelimiter);
            Controls.Add(listViewResults);
            Name = "ReportDialog";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
