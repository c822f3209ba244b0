/*
 * A small dialog that asks for an id. The caller sets the prompt with setText and can set a
 * starting Id, then shows the dialog and reads Id after OK. Id returns the text as typed, with no
 * trimming or check for an empty value.
 */
using System.Windows.Forms;

namespace Neurotec.Samples
{
    /// <summary>
    /// Asks for a template id.
    /// </summary>
    public class EnterIdForm : Form
    {
        public EnterIdForm()
        {
            InitializeComponent();
        }

        public void setText(string text)
        {
            lblText.Text = text;
        }

        public string Id
        {
            get { return tbId.Text; }
            set { tbId.Text = value; }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblText = new System.Windows.Forms.Label();
            this.tbId = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(12, 9);
            this.lblText.Name = "lblText";
            this.lblText.TabIndex = 0;
            // 
            // tbId
            // 
            this.tbId.Location = new System.Drawing.Point(12, 28);
            this.tbId.Name = "tbId";
            this.tbId.Size = new System.Drawing.Size(268, 20);
            this.tbId.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(124, 57);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 57);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // EnterIdForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 92);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.tbId);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterIdForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Template Id";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label lblText;
        private TextBox tbId;
        private Button btnOk;
        private Button btnCancel;
    }
}
