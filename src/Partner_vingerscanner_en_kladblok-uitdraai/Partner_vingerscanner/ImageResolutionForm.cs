/*
 * A fixed-size dialog with two numeric fields, each limited to 50 to 5000 dpi. A caller sets
 * HorzResolution and VertResolution to prefill it, shows it, and reads both properties back when
 * the result is OK.
 */
using System.Windows.Forms;

namespace Neurotec.Samples
{
    /// <summary>
    /// Asks for the horizontal and vertical resolution of an opened image.
    /// </summary>
    public class ImageResolutionForm : Form
    {
        public ImageResolutionForm()
        {
            InitializeComponent();
        }

        public float HorzResolution
        {
            get { return (float)nudHorz.Value; }
            // Setting NumericUpDown.Value outside Minimum..Maximum throws
            // ArgumentOutOfRangeException. The incoming float is therefore passed through
            // Utils.Clamp with the control before it is assigned.
            set { nudHorz.Value = Utils.Clamp(nudHorz, (decimal)value); }
        }

        public float VertResolution
        {
            get { return (float)nudVert.Value; }
            set { nudVert.Value = Utils.Clamp(nudVert, (decimal)value); }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblHorz = new System.Windows.Forms.Label();
            this.nudHorz = new System.Windows.Forms.NumericUpDown();
            this.lblVert = new System.Windows.Forms.Label();
            this.nudVert = new System.Windows.Forms.NumericUpDown();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudHorz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudVert)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHorz
            // 
            this.lblHorz.AutoSize = true;
            this.lblHorz.Location = new System.Drawing.Point(12, 14);
            this.lblHorz.Name = "lblHorz";
            this.lblHorz.Text = "Horizontal resolution (dpi):";
            // 
            // nudHorz
            // 
            this.nudHorz.Location = new System.Drawing.Point(170, 12);
            this.nudHorz.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nudHorz.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
            this.nudHorz.Name = "nudHorz";
            this.nudHorz.Size = new System.Drawing.Size(110, 20);
            this.nudHorz.TabIndex = 0;
            // 
            // lblVert
            // 
            this.lblVert.AutoSize = true;
            this.lblVert.Location = new System.Drawing.Point(12, 40);
            this.lblVert.Name = "lblVert";
            this.lblVert.Text = "Vertical resolution (dpi):";
            // 
            // nudVert
            // 
            this.nudVert.Location = new System.Drawing.Point(170, 38);
            this.nudVert.Maximum = new decimal(new int[] { 5000, 0, 0, 0 });
            this.nudVert.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
            this.nudVert.Name = "nudVert";
            this.nudVert.Size = new System.Drawing.Size(110, 20);
            this.nudVert.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(124, 70);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // ImageResolutionForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 105);
            this.Controls.Add(this.lblHorz);
            this.Controls.Add(this.nudHorz);
            this.Controls.Add(this.lblVert);
            this.Controls.Add(this.nudVert);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImageResolutionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Image resolution";
            ((System.ComponentModel.ISupportInitialize)(this.nudHorz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudVert)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label lblHorz;
        private NumericUpDown nudHorz;
        private Label lblVert;
        private NumericUpDown nudVert;
        private Button btnOk;
        private Button btnCancel;
    }
}
