/*
 * Derives an enrollment id for each file name by running a macro that the user types. All ids are
 * recomputed whenever FileNames is assigned and on every edit of the macro text, and the file and
 * id pairs are listed. On a macro error the message chain and its position are shown, OK is
 * disabled, and Ids keeps the last successful set. Ids lines up with the file names by index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Neurotec.Samples
{
    /// <summary>
    /// Makes an id for each file from its name, by a macro the user types.
    /// </summary>
    public class IdsForm : Form
    {
        /// <summary>
        /// Empty arrays keep Ids from being null before FileNames is assigned.
        /// </summary>
        private string[] fileNames = new string[0];
        private string[] ids = new string[0];

        public IdsForm()
        {
            InitializeComponent();
        }

        public string[] FileNames
        {
            set
            {
                // Assigning FileNames runs the macro at once, using the text box's current text,
                // which starts as "$(FileName)".
                fileNames = value;
                UpdateIds();
            }
        }

        public string[] Ids
        {
            get { return ids; }
        }

        /// <summary>
        /// A macro over one file: its name (FileName, without folder or extension), FileExtension and
        /// FileFolder as variables, and the StringUtils functions Left, Right, Center, Number and RemoveNumber.
        /// </summary>
        public static Macro CreateMacro(string fileName, string code)
        {
            // A new Macro is built for each file because the variables hold that file's values.
            // For "C:\scans\finger_03.png", FileName is "finger_03", FileExtension is ".png" and
            // FileFolder is "C:\scans".
            Macro macro = new Macro();
            macro.Functions.Add(new MacroFunction("Left", new Func<string, int, string>(StringUtils.GetLeft)));
            macro.Functions.Add(new MacroFunction("Right", new Func<string, int, string>(StringUtils.GetRight)));
            macro.Functions.Add(new MacroFunction("Center", new Func<string, int, int, string>(StringUtils.GetCenter)));
            macro.Functions.Add(new MacroFunction("Number", new Func<string, int, string>(StringUtils.GetNumber)));
            macro.Functions.Add(new MacroFunction("RemoveNumber", new Func<string, int, string>(StringUtils.RemoveNumber)));
            macro.Variables.Add(new MacroVariable("FileName", Path.GetFileNameWithoutExtension(fileName)));
            macro.Variables.Add(new MacroVariable("FileExtension", Path.GetExtension(fileName)));
            macro.Variables.Add(new MacroVariable("FileFolder", Path.GetDirectoryName(fileName)));
            macro.Code = code;
            return macro;
        }

        private void UpdateIds()
        {
            // The list is cleared first, so it stays empty if the macro fails.
            lvIds.Items.Clear();
            try
            {
                // Results go into a temporary array and replace ids only after every file
                // succeeds, so a failure partway through leaves the previous ids in place.
                string[] newIds = new string[fileNames.Length];
                for (int i = 0; i < fileNames.Length; i++)
                {
                    newIds[i] = CreateMacro(fileNames[i], tbMacro.Text).Execute();
                }
                ids = newIds;
                for (int i = 0; i < fileNames.Length; i++)
                {
                    lvIds.Items.Add(new ListViewItem(new string[] { Path.GetFileName(fileNames[i]), ids[i] }));
                }
                lblError.Text = "";
                btnOk.Enabled = true;
            }
            catch (MacroException ex)
            {
                List<string> messages = new List<string>();
                // This walks the inner exceptions from the outermost in. An outer "Bad call" with
                // an inner "Index out of range" at 7 shows "Bad call: Index out of range (at 7)",
                // with the index taken from the outer exception.
                for (Exception e = ex; e != null; e = e.InnerException) messages.Add(e.Message);
                lblError.Text = string.Format("{0} (at {1})", string.Join(": ", messages), ex.Index);
                btnOk.Enabled = false;
            }
        }

        private void tbMacro_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke reruns the macro for all files.
            UpdateIds();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblMacro = new System.Windows.Forms.Label();
            this.tbMacro = new System.Windows.Forms.TextBox();
            this.lblError = new System.Windows.Forms.Label();
            this.lvIds = new System.Windows.Forms.ListView();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMacro
            // 
            this.lblMacro.AutoSize = true;
            this.lblMacro.Location = new System.Drawing.Point(12, 9);
            this.lblMacro.Name = "lblMacro";
            this.lblMacro.Text = "Id macro, e.g. $(Number(FileName, 1)):";
            // 
            // tbMacro
            // 
            this.tbMacro.Location = new System.Drawing.Point(12, 28);
            this.tbMacro.Name = "tbMacro";
            this.tbMacro.Size = new System.Drawing.Size(368, 20);
            this.tbMacro.TabIndex = 0;
            this.tbMacro.Text = "$(FileName)";
            this.tbMacro.TextChanged += new System.EventHandler(this.tbMacro_TextChanged);
            // 
            // lblError
            // 
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(12, 52);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(368, 30);
            // 
            // lvIds
            // 
            this.lvIds.Columns.Add("File", 180);
            this.lvIds.Columns.Add("Id", 180);
            this.lvIds.Location = new System.Drawing.Point(12, 85);
            this.lvIds.Name = "lvIds";
            this.lvIds.Size = new System.Drawing.Size(368, 200);
            this.lvIds.TabIndex = 1;
            this.lvIds.View = System.Windows.Forms.View.Details;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(224, 295);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(305, 295);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // IdsForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(392, 330);
            this.Controls.Add(this.lblMacro);
            this.Controls.Add(this.tbMacro);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.lvIds);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IdsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Batch enroll ids";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label lblMacro;
        private TextBox tbMacro;
        private Label lblError;
        private ListView lvIds;
        private Button btnOk;
        private Button btnCancel;
    }
}
