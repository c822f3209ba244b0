/*
 * Lists each available module in a checked list and pre-checks those named in the ';'-separated
 * selection string. Reading SelectedScannerModules after OK rebuilds that string from the checked
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Neurotec.Samples
{
    /// <summary>
    /// Lets the user check the scanner modules to use.
    /// </summary>
    public class ScannerModulesForm : Form
    {
        public ScannerModulesForm(string[] availableModules, string selectedModules)
        {
            InitializeComponent();
            // Empty entries are dropped, so "a;;b;" selects a and b. Names must match exactly, and
            // a selected name that is missing from availableModules is dropped from the rebuilt
            // string.
            List<string> selected = new List<string>(selectedModules.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (string module in availableModules)
            {
                clbModules.Items.Add(module, selected.Contains(module));
            }
        }

        /// <summary>The checked modules, ";"-separated.</summary>
        public string SelectedScannerModules
        {
            get
            {
                List<string> selected = new List<string>();
                foreach (object module in clbModules.CheckedItems) selected.Add((string)module);
                // Checked modules keep their list order; if none is checked the result is an empty
                // string.
                return string.Join(";", selected);
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.clbModules = new System.Windows.Forms.CheckedListBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // clbModules
            // 
            this.clbModules.CheckOnClick = true;
            this.clbModules.Location = new System.Drawing.Point(12, 12);
            this.clbModules.Name = "clbModules";
            this.clbModules.Size = new System.Drawing.Size(268, 139);
            this.clbModules.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(124, 160);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // ScannerModulesForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 195);
            this.Controls.Add(this.clbModules);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScannerModulesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Scanner modules";
            this.ResumeLayout(false);
        }

        #endregion

        private CheckedListBox clbModules;
        private Button btnOk;
        private Button btnCancel;
    }
}
