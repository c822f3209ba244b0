/*
 * Enrolls a batch of image files into the shared database when the form is first shown, adding one
 * list row per file with its name, id and outcome. FileNames and Ids must be set before the form
 * is shown and are paired by index. Each file is loaded, converted to grayscale, passed to the
 * shared extractor, and its template is added under its id. A failure becomes that row's result
 * text instead of stopping the batch. The Close button stays disabled until every file has been
 * processed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Neurotec.Biometrics;
using Neurotec.Images;
using Neurotec.Samples.Properties;

namespace Neurotec.Samples
{
    /// <summary>
    /// Enrolls each file under its id and lists each outcome.
    /// </summary>
    public class BatchEnrollForm : Form
    {
        public BatchEnrollForm()
        {
            InitializeComponent();
        }

        public string[] FileNames { get; set; }
        public string[] Ids { get; set; }

        /// <summary>Loads, extracts and adds one file; returns the outcome.</summary>
        private static string Enroll(string fileName, string id)
        {
            NGrayscaleImage image;
            try
            {
                using (NImage loaded = NImage.FromFile(fileName, null))
                {
                    // Each resolution below 250 is replaced by 500, one axis at a time: 200 by 300
                    // becomes 500 by 300.
                    image = (NGrayscaleImage)NImage.FromImage(NPixelFormat.Grayscale, 0,
                        loaded.HorzResolution < 250 ? 500 : loaded.HorzResolution, loaded.VertResolution < 250 ? 500 : loaded.VertResolution, loaded);
                }
            }
            catch (Exception ex)
            {
                // A load or conversion error becomes the row's result, and the loop goes on to the
                // next file.
                return ex.Message;
            }
            using (image)
            using (NImage original = (NImage)image.Clone())
            {
                NfeExtractionStatus status;
                NFRecord template = Data.NFExtractor.Extract(image, NFPosition.Unknown, NFImpressionType.LiveScanPlain, out status);
                // Any status other than TemplateCreated is shown as the result, and nothing is
                // added.
                if (status != NfeExtractionStatus.TemplateCreated) return status.ToString();
                // Each Add rewrites the whole database file, so a batch of N files writes the file
                // N times.
                Data.Database.Records.Add(id, template.Save(), Settings.Default.SaveImagesToDatabase ? original : null);
                return "Enrolled";
            }
        }

        private void BatchEnrollForm_Shown(object sender, EventArgs e)
        {
            for (int i = 0; i < FileNames.Length; i++)
            {
                ListViewItem item = lvFiles.Items.Add(new ListViewItem(new string[] { Path.GetFileName(FileNames[i]), Ids[i], "..." }));
                // DoEvents lets the new row with "..." paint before the enrollment blocks the UI
                // thread.
                Application.DoEvents();
                item.SubItems[2].Text = Enroll(FileNames[i], Ids[i]);
            }
            // Close is enabled only after the loop finishes.
            btnClose.Enabled = true;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lvFiles = new System.Windows.Forms.ListView();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvFiles
            // 
            this.lvFiles.Columns.Add("File", 150);
            this.lvFiles.Columns.Add("Id", 100);
            this.lvFiles.Columns.Add("Result", 110);
            this.lvFiles.Location = new System.Drawing.Point(12, 12);
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new System.Drawing.Size(368, 240);
            this.lvFiles.TabIndex = 0;
            this.lvFiles.View = System.Windows.Forms.View.Details;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Enabled = false;
            this.btnClose.Location = new System.Drawing.Point(305, 262);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            // 
            // BatchEnrollForm
            // 
            this.AcceptButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(392, 297);
            this.Controls.Add(this.lvFiles);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatchEnrollForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Batch enroll";
            this.Shown += new System.EventHandler(this.BatchEnrollForm_Shown);
            this.ResumeLayout(false);
        }

        #endregion

        private ListView lvFiles;
        private Button btnClose;
    }
}
