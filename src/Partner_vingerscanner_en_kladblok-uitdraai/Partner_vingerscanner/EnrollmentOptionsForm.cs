/*
 * Edits the enrollment settings stored in the application settings. The constructor loads each
 * setting into its control. OK writes the values back, saves them, and then pushes the quality
 * settings to the shared extractor through Data.UpdateNfe and Data.UpdateNfeSettings. Cancel
 * closes without touching the settings.
 */
using System;
using System.Windows.Forms;
using Neurotec.Samples.Properties;

namespace Neurotec.Samples
{
    /// <summary>
    /// Edits the enrollment settings; OK saves them and carries them onto the extractor.
    /// </summary>
    public class EnrollmentOptionsForm : Form
    {
        public EnrollmentOptionsForm()
        {
            InitializeComponent();
            Settings settings = Settings.Default;
            cbUseGeneralization.Checked = settings.FPUseGeneralization;
            // Clamping keeps a stored value inside the control's range of 2 to 10, so assigning
            // Value cannot throw ArgumentOutOfRangeException; a stored 15 shows as 10.
            nudGeneralizationTemplates.Value = Utils.Clamp(nudGeneralizationTemplates, settings.FPGeneralizationTemplates);
            cbSearchForDuplicates.Checked = settings.SearchForDuplicates;
            cbSaveImages.Checked = settings.SaveImagesToDatabase;
            cbUseQuality.Checked = settings.FPUseQuality;
            // The quality control's range is 0 to 255, so out-of-range stored values are clamped
            // the same way.
            nudQualityThreshold.Value = Utils.Clamp(nudQualityThreshold, settings.FPQualityThreshold);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Settings settings = Settings.Default;
            settings.FPUseGeneralization = cbUseGeneralization.Checked;
            settings.FPGeneralizationTemplates = (int)nudGeneralizationTemplates.Value;
            settings.SearchForDuplicates = cbSearchForDuplicates.Checked;
            settings.SaveImagesToDatabase = cbSaveImages.Checked;
            settings.FPUseQuality = cbUseQuality.Checked;
            // The value fits a byte because the control allows only whole numbers from 0 to 255.
            settings.FPQualityThreshold = (byte)nudQualityThreshold.Value;
            // Settings are saved before the extractor is updated from them.
            settings.Save();
            // Only the extractor settings are refreshed here; other settings are read from
            // Settings.Default where they are used, as BatchEnrollForm does for image saving.
            Data.UpdateNfe();
            Data.UpdateNfeSettings();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.cbUseGeneralization = new System.Windows.Forms.CheckBox();
            this.lblGeneralizationTemplates = new System.Windows.Forms.Label();
            this.nudGeneralizationTemplates = new System.Windows.Forms.NumericUpDown();
            this.cbSearchForDuplicates = new System.Windows.Forms.CheckBox();
            this.cbSaveImages = new System.Windows.Forms.CheckBox();
            this.cbUseQuality = new System.Windows.Forms.CheckBox();
            this.lblQualityThreshold = new System.Windows.Forms.Label();
            this.nudQualityThreshold = new System.Windows.Forms.NumericUpDown();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudGeneralizationTemplates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQualityThreshold)).BeginInit();
            this.SuspendLayout();
            // 
            // cbUseGeneralization
            // 
            this.cbUseGeneralization.AutoSize = true;
            this.cbUseGeneralization.Location = new System.Drawing.Point(12, 12);
            this.cbUseGeneralization.Name = "cbUseGeneralization";
            this.cbUseGeneralization.TabIndex = 0;
            this.cbUseGeneralization.Text = "Use generalization";
            // 
            // lblGeneralizationTemplates
            // 
            this.lblGeneralizationTemplates.AutoSize = true;
            this.lblGeneralizationTemplates.Location = new System.Drawing.Point(30, 40);
            this.lblGeneralizationTemplates.Name = "lblGeneralizationTemplates";
            this.lblGeneralizationTemplates.Text = "Images to generalize:";
            // 
            // nudGeneralizationTemplates
            // 
            this.nudGeneralizationTemplates.Location = new System.Drawing.Point(200, 38);
            this.nudGeneralizationTemplates.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudGeneralizationTemplates.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.nudGeneralizationTemplates.Name = "nudGeneralizationTemplates";
            this.nudGeneralizationTemplates.Size = new System.Drawing.Size(80, 20);
            this.nudGeneralizationTemplates.TabIndex = 1;
            // 
            // cbSearchForDuplicates
            // 
            this.cbSearchForDuplicates.AutoSize = true;
            this.cbSearchForDuplicates.Location = new System.Drawing.Point(12, 66);
            this.cbSearchForDuplicates.Name = "cbSearchForDuplicates";
            this.cbSearchForDuplicates.TabIndex = 2;
            this.cbSearchForDuplicates.Text = "Search for duplicates";
            // 
            // cbSaveImages
            // 
            this.cbSaveImages.AutoSize = true;
            this.cbSaveImages.Location = new System.Drawing.Point(12, 92);
            this.cbSaveImages.Name = "cbSaveImages";
            this.cbSaveImages.TabIndex = 3;
            this.cbSaveImages.Text = "Save images to database";
            // 
            // cbUseQuality
            // 
            this.cbUseQuality.AutoSize = true;
            this.cbUseQuality.Location = new System.Drawing.Point(12, 118);
            this.cbUseQuality.Name = "cbUseQuality";
            this.cbUseQuality.TabIndex = 4;
            this.cbUseQuality.Text = "Check quality";
            // 
            // lblQualityThreshold
            // 
            this.lblQualityThreshold.AutoSize = true;
            this.lblQualityThreshold.Location = new System.Drawing.Point(30, 146);
            this.lblQualityThreshold.Name = "lblQualityThreshold";
            this.lblQualityThreshold.Text = "Quality threshold (0-255):";
            // 
            // nudQualityThreshold
            // 
            this.nudQualityThreshold.Location = new System.Drawing.Point(200, 144);
            this.nudQualityThreshold.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.nudQualityThreshold.Name = "nudQualityThreshold";
            this.nudQualityThreshold.Size = new System.Drawing.Size(80, 20);
            this.nudQualityThreshold.TabIndex = 5;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(124, 178);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 178);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            // 
            // EnrollmentOptionsForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 213);
            this.Controls.Add(this.cbUseGeneralization);
            this.Controls.Add(this.lblGeneralizationTemplates);
            this.Controls.Add(this.nudGeneralizationTemplates);
            this.Controls.Add(this.cbSearchForDuplicates);
            this.Controls.Add(this.cbSaveImages);
            this.Controls.Add(this.cbUseQuality);
            this.Controls.Add(this.lblQualityThreshold);
            this.Controls.Add(this.nudQualityThreshold);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnrollmentOptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Enrollment options";
            ((System.ComponentModel.ISupportInitialize)(this.nudGeneralizationTemplates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudQualityThreshold)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CheckBox cbUseGeneralization;
        private Label lblGeneralizationTemplates;
        private NumericUpDown nudGeneralizationTemplates;
        private CheckBox cbSearchForDuplicates;
        private CheckBox cbSaveImages;
        private CheckBox cbUseQuality;
        private Label lblQualityThreshold;
        private NumericUpDown nudQualityThreshold;
        private Button btnOk;
        private Button btnCancel;
    }
}
