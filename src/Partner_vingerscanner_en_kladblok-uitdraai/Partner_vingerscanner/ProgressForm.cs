/*
 * A progress dialog whose Stop button only records a flag and never closes the form. The code
 * running the identification polls getStopPressed to decide when to end its work. It updates the
 * bar and caption through setProgress and setTitle.
 */
using System;
using System.Windows.Forms;

namespace Neurotec.Samples
{
    /// <summary>
    /// Shows the progress of an identification; Stop asks the caller to cancel it.
    /// </summary>
    public class ProgressForm : Form
    {
        /// <summary>
        /// Only ever set to true, and nothing clears it, so one Stop click holds for the rest of
        /// the form's life.
        /// </summary>
        private bool stopPressed;

        public ProgressForm()
        {
            InitializeComponent();
        }

        public void setTitle(string title)
        {
            Text = title;
        }

        public void setProgress(int percent)
        {
            // Clamped to 0..100, the ProgressBar's default Minimum and Maximum, because a Value
            // outside them throws. For example, 130 shows as 100 and -5 as 0.
            progressBar.Value = Math.Max(0, Math.Min(100, percent));
        }

        public bool getStopPressed()
        {
            return stopPressed;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            stopPressed = true;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnStop = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(268, 23);
            this.progressBar.TabIndex = 0;
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(205, 41);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 1;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // ProgressForm
            // 
            this.ClientSize = new System.Drawing.Size(292, 76);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnStop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #endregion

        private ProgressBar progressBar;
        private Button btnStop;
    }
}
