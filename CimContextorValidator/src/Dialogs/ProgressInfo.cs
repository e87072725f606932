/*
 * Shows a top-most progress window with a 0 to 100 bar and a status label for a long-running job,
 * either repository loading or validation. Callers open it through one of the ShowProgressInfo
 * overloads, which record the job so that Abort can reach it, and then push updates through
 * SetText and SetValue.
 */
using CimContextor.Validator.Validators;
using CimToolsUtilities.SQLLoader;
using System;
using System.Windows.Forms;

namespace CimContextor.Validator.Dialogs
{
    public class ProgressInfo : Form
    {
        private Label labelLoading;
        private Button buttonAbort;
        private ProgressBar progressBar;
    
        private MemoryRepository    _memRepo    =   null;
        private ValidationManager   _valManager =   null;

        private System.ComponentModel.IContainer components = null;

        public ProgressInfo()
        {
            InitializeComponent();

            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value   = 0;
        }

        public void ShowProgressInfo(MemoryRepository memRepo)
        {
            _memRepo = memRepo;
            Show();
        }

        public void ShowProgressInfo(ValidationManager valManager)
        {
            _valManager = valManager;
            Show();
        }



        private void buttonAbort_Click(object sender, EventArgs e)
        {
            // A registered repository takes precedence over a validation manager. If neither was
            // registered, the button only closes the window.
            if (_memRepo != null)           _memRepo.AbortLoading();
            else  if (_valManager != null)  _valManager.AbortValidating();

            Dispose();
        }

        public void SetText(string text)
        {
            labelLoading.Text = text;
        }

        public void SetValue(int value)
        {
            // The value must lie within the 0 to 100 range set in the constructor, because
            // ProgressBar throws ArgumentOutOfRangeException outside Minimum to Maximum.
            progressBar.Value = value;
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
            labelLoading = new Label();
            buttonAbort = new Button();
            progressBar = new ProgressBar();
            SuspendLayout();
            // 
            // labelLoading
            // 
            labelLoading.AutoSize = true;
            labelLoading.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            labelLoading.Location = new System.Drawing.Point(23, 125);
            labelLoading.Name = "labelLoading";
            labelLoading.Size = new System.Drawing.Size(117, 25);
            labelLoading.TabIndex = 0;
            labelLoading.Text = "Loading . . . ";
            // 
            // buttonAbort
            // 
            buttonAbort.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            buttonAbort.Location = new System.Drawing.Point(438, 173);
            buttonAbort.Name = "buttonAbort";
            buttonAbort.Size = new System.Drawing.Size(135, 57);
            buttonAbort.TabIndex = 1;
            buttonAbort.Text = "Abort";
            buttonAbort.UseVisualStyleBackColor = true;
            buttonAbort.Click += new EventHandler(buttonAbort_Click);
            // 
            // progressBar
            // 
            progressBar.Location = new System.Drawing.Point(28, 33);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(545, 41);
            progressBar.TabIndex = 2;
            // 
            // ProgressInfo
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(596, 255);
            Controls.Add(progressBar);
            Controls.Add(buttonAbort);
            Controls.Add(labelLoading);
            Name = "ProgressInfo";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Processing";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
