/*
 * Dialog that lists matching results in a read-only grid with ID and Score columns. Assigning
 * Results rebinds the grid, so the shown rows follow whichever list was set last.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Neurotec.Samples
{
	public class IdentificationDetailsForm : Form
	{
		#region Private fields

		private DataGridView dataGridView;
		private IList<MatchingResult> results;

		#endregion

		#region Protected methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Forms Designer generated code

		private void InitializeComponent()
		{
			this.dataGridView = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView.Location = new System.Drawing.Point(0, 0);
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.ReadOnly = true;
			this.dataGridView.Size = new System.Drawing.Size(292, 266);
			this.dataGridView.TabIndex = 0;
			// 
			// IdentificationDetailsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.dataGridView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IdentificationDetailsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Identification Details";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.ComponentModel.IContainer components = null;

		public IdentificationDetailsForm()
		{
			InitializeComponent();

			// Turning off auto-generation keeps the grid to the two columns added below, bound by
			// property name.
			dataGridView.AutoGenerateColumns = false;
			dataGridView.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = "RecordID", HeaderText = "ID" });
			dataGridView.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = "Score", HeaderText = "Score" });
			// Binds the still-null list, so the grid starts empty until Results is set.
			OnResultsChanged();
		}

		#region Private methods

		private void OnResultsChanged()
		{
			dataGridView.DataSource = results;
		}

		#endregion

		#region Public properties

		public IList<MatchingResult> Results
		{
			get
			{
				return results;
			}
			set
			{
				// Setting the same list reference again does not rebind the grid.
				if (results != value)
				{
					results = value;
					OnResultsChanged();
				}
			}
		}

		#endregion
	}
}
