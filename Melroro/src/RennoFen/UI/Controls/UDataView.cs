/*
 * Shows the first row of a DataTable as a two-column, read-only property sheet. Registered column
 * descriptors pick which source fields appear and under what label. Bind turns each descriptor
 * into one Property/Value row of an internal table that the grid is bound to, so columns must be
 * added before Bind is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace RennoFen.UI.Controls
{
    public class UDataView : UserControl
    {
        private DataTable dt;
        private System.ComponentModel.IContainer components;
        private DataGridView dgvView;

        public DataGridView GridView
        {
            get { return dgvView; }
        }

        private List<UDataViewColumn> columns = new List<UDataViewColumn>();
        public UDataView()
        {
            InitializeComponent();
            dt = new DataTable();
            dt.Columns.Add("Property", typeof(string));
            dt.Columns.Add("Value", typeof(string));
            dgvView.DataSource = dt;
            // Styles the Property column like control chrome and keeps those colors when a cell is
            // selected, so labels read as headings rather than data; the column's width follows
            // its displayed text.
            dgvView.Columns[0].DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dgvView.Columns[0].DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Control;
            dgvView.Columns[0].DefaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            dgvView.Columns[0].DefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dgvView.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
        }

        public void AddColumn(string header, string dataIndex,int displayIndex)
        {
            columns.Add(new UDataViewColumn(header, dataIndex,displayIndex));
        }

        /// <summary>
        /// Adds one row per registered descriptor, in registration order. Value stays empty when
        /// the source lacks the field or has no rows, and only row 0 of the source is read. Rows
        /// already in the table are kept, so a second call appends another full set.
        /// </summary>
        public void Bind(DataTable odt)
        {
            foreach (UDataViewColumn column in columns)
            {
                DataRow dr = dt.NewRow();
                dr["Property"] = column.Header;
                if (odt.Columns.Contains(column.DataIndex) && odt.Rows.Count>0)
                {
                    dr["Value"] = odt.Rows[0][column.DataIndex];
                }
                dt.Rows.Add(dr);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgvView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvView)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvView
            // 
            this.dgvView.AllowUserToAddRows = false;
            this.dgvView.AllowUserToDeleteRows = false;
            this.dgvView.AllowUserToResizeRows = false;
            this.dgvView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvView.BackgroundColor = System.Drawing.Color.White;
            this.dgvView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
            this.dgvView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvView.ColumnHeadersVisible = false;
            this.dgvView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvView.Location = new System.Drawing.Point(0, 0);
            this.dgvView.Name = "dgvView";
            this.dgvView.ReadOnly = true;
            this.dgvView.RowHeadersVisible = false;
            this.dgvView.RowTemplate.Height = 23;
            this.dgvView.Size = new System.Drawing.Size(150, 150);
            this.dgvView.TabIndex = 0;
            // 
            // UDataView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvView);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "UDataView";
            ((System.ComponentModel.ISupportInitialize)(this.dgvView)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
