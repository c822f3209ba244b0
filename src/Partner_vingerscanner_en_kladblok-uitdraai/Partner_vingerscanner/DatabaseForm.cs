/*
 * Lists the shared database's records, filled once at construction with each row tagged with its
 * Record. Selecting a row loads that record's stored image into the picture box, and records added
 * later appear only when a new form is created.
 */
using System;
using System.Windows.Forms;

namespace Neurotec.Samples
{
    /// <summary>
    /// Lists the database's records and shows the stored image of the one selected.
    /// </summary>
    public class DatabaseForm : Form
    {
        public DatabaseForm()
        {
            InitializeComponent();
            foreach (Record record in Data.Database.Records)
            {
                lvRecords.Items.Add(new ListViewItem(new string[] { record.Id, Data.SizeToString(record.Template.Length) }) { Tag = record });
            }
        }

        private void lvRecords_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The previous bitmap is disposed first because GetImage creates a new one on every
            // selection. A record without an image leaves the box empty.
            if (pbImage.Image != null) pbImage.Image.Dispose();
            pbImage.Image = lvRecords.SelectedItems.Count == 0 ? null : ((Record)lvRecords.SelectedItems[0].Tag).GetImage();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lvRecords = new System.Windows.Forms.ListView();
            this.pbImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // lvRecords
            // 
            this.lvRecords.Columns.Add("Id", 120);
            this.lvRecords.Columns.Add("Template size", 90);
            this.lvRecords.FullRowSelect = true;
            this.lvRecords.HideSelection = false;
            this.lvRecords.Location = new System.Drawing.Point(12, 12);
            this.lvRecords.MultiSelect = false;
            this.lvRecords.Name = "lvRecords";
            this.lvRecords.Size = new System.Drawing.Size(230, 320);
            this.lvRecords.TabIndex = 0;
            this.lvRecords.View = System.Windows.Forms.View.Details;
            this.lvRecords.SelectedIndexChanged += new System.EventHandler(this.lvRecords_SelectedIndexChanged);
            // 
            // pbImage
            // 
            this.pbImage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pbImage.Location = new System.Drawing.Point(252, 12);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(320, 320);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // DatabaseForm
            // 
            this.ClientSize = new System.Drawing.Size(584, 344);
            this.Controls.Add(this.lvRecords);
            this.Controls.Add(this.pbImage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Database";
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private ListView lvRecords;
        private PictureBox pbImage;
    }
}
