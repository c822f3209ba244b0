/*
 * Fills the check boxes and numeric fields from the shared per-user Settings when constructed. On
 * OK it writes them back, saves them, then calls Data.UpdateNM and Data.UpdateNMSettings. Only the
 * OK handler writes, so Cancel closes the dialog with the stored settings untouched.
 */
using System;
using System.Windows.Forms;
using Neurotec.Samples.Properties;

namespace Neurotec.Samples
{
    /// <summary>
    /// Edits the matching settings; OK saves them and carries them onto the matcher.
    /// </summary>
    public class MatchingOptionsForm : Form
    {
        public MatchingOptionsForm()
        {
            InitializeComponent();
            Settings settings = Settings.Default;
            cbMatchAll.Checked = settings.MatchAllDatabase;
            cbShowAllResults.Checked = settings.ShowAllMatchingResults;
            cbUseG.Checked = settings.FPUseG;
            // NumericUpDown.Value throws on values outside its range, so stored values go through
            // Utils.Clamp with the target control first. G percent has a minimum of 1 and the
            // default maximum of 100; the threshold has the default range of 0 to 100.
            nudGPercent.Value = Utils.Clamp(nudGPercent, settings.FPGPercent);
            nudThreshold.Value = Utils.Clamp(nudThreshold, settings.FPMatchingThreshold);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Settings settings = Settings.Default;
            settings.MatchAllDatabase = cbMatchAll.Checked;
            settings.ShowAllMatchingResults = cbShowAllResults.Checked;
            settings.FPUseG = cbUseG.Checked;
            settings.FPGPercent = (int)nudGPercent.Value;
            settings.FPMatchingThreshold = (int)nudThreshold.Value;
            // Settings are persisted before Data.UpdateNM and Data.UpdateNMSettings run. This
            // handler runs before the button's DialogResult.OK closes the dialog.
            settings.Save();
            Data.UpdateNM();
            Data.UpdateNMSettings();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.cbMatchAll = new System.Windows.Forms.CheckBox();
            this.cbShowAllResults = new System.Windows.Forms.CheckBox();
            this.cbUseG = new System.Windows.Forms.CheckBox();
            this.lblGPercent = new System.Windows.Forms.Label();
            this.nudGPercent = new System.Windows.Forms.NumericUpDown();
            this.lblThreshold = new System.Windows.Forms.Label();
            this.nudThreshold = new System.Windows.Forms.NumericUpDown();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudGPercent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudThreshold)).BeginInit();
            this.SuspendLayout();
            // 
            // cbMatchAll
            // 
            this.cbMatchAll.AutoSize = true;
            this.cbMatchAll.Location = new System.Drawing.Point(12, 12);
            this.cbMatchAll.Name = "cbMatchAll";
            this.cbMatchAll.TabIndex = 0;
            this.cbMatchAll.Text = "Match all database";
            // 
            // cbShowAllResults
            // 
            this.cbShowAllResults.AutoSize = true;
            this.cbShowAllResults.Location = new System.Drawing.Point(12, 38);
            this.cbShowAllResults.Name = "cbShowAllResults";
            this.cbShowAllResults.TabIndex = 1;
            this.cbShowAllResults.Text = "Show all matching results";
            // 
            // cbUseG
            // 
            this.cbUseG.AutoSize = true;
            this.cbUseG.Location = new System.Drawing.Point(12, 64);
            this.cbUseG.Name = "cbUseG";
            this.cbUseG.TabIndex = 2;
            this.cbUseG.Text = "Use G (match records of nearest G first)";
            // 
            // lblGPercent
            // 
            this.lblGPercent.AutoSize = true;
            this.lblGPercent.Location = new System.Drawing.Point(30, 92);
            this.lblGPercent.Name = "lblGPercent";
            this.lblGPercent.Text = "Records to match (%):";
            // 
            // nudGPercent
            // 
            this.nudGPercent.Location = new System.Drawing.Point(200, 90);
            this.nudGPercent.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudGPercent.Name = "nudGPercent";
            this.nudGPercent.Size = new System.Drawing.Size(80, 20);
            this.nudGPercent.TabIndex = 3;
            // 
            // lblThreshold
            // 
            this.lblThreshold.AutoSize = true;
            this.lblThreshold.Location = new System.Drawing.Point(12, 120);
            this.lblThreshold.Name = "lblThreshold";
            this.lblThreshold.Text = "Matching threshold (0-100):";
            // 
            // nudThreshold
            // 
            this.nudThreshold.Location = new System.Drawing.Point(200, 118);
            this.nudThreshold.Name = "nudThreshold";
            this.nudThreshold.Size = new System.Drawing.Size(80, 20);
            this.nudThreshold.TabIndex = 4;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(124, 152);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 152);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            // 
            // MatchingOptionsForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 187);
            this.Controls.Add(this.cbMatchAll);
            this.Controls.Add(this.cbShowAllResults);
            this.Controls.Add(this.cbUseG);
            this.Controls.Add(this.lblGPercent);
            this.Controls.Add(this.nudGPercent);
            this.Controls.Add(this.lblThreshold);
            this.Controls.Add(this.nudThreshold);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MatchingOptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Matching options";
            ((System.ComponentModel.ISupportInitialize)(this.nudGPercent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudThreshold)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CheckBox cbMatchAll;
        private CheckBox cbShowAllResults;
        private CheckBox cbUseG;
        private Label lblGPercent;
        private NumericUpDown nudGPercent;
        private Label lblThreshold;
        private NumericUpDown nudThreshold;
        private Button btnOk;
        private Button btnCancel;
    }
}
