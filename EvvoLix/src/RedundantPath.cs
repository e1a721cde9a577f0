/*
 * Shows a dialog that lists a chain of task relationships and lets the user delete one
 * relationship. The caller builds the form with the owning SITaskDetail and the signed UID to
 * remove, then calls Initialize to fill the grid before showing it. Each grid row names a
 * predecessor task with the relationship type and lag, and a last row names the final successor.
 * The delete button hands the stored UID to SITaskDetail.RemoveRelationship and reports OK, while
 * Cancel closes with the preset Cancel result.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace EvvoLix
{
    public class RedundantPath : System.Windows.Forms.Form
    {
        /// <summary>
        /// Kept only for the delete handler; the constructor stores these and does not act on them.
        /// </summary>
        private SITaskDetail m_sitd;
        private int m_nSignedUID;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label labelIntro;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.Button buttonDeleteRedundant;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnPredecessor;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLag;
        private System.Windows.Forms.Button buttonCancel;

        /// <summary>
        /// Create the redundant path dialog
        /// </summary>
        /// <param name="p_sitd">the task detail that removes the relationship</param>
        /// <param name="p_nSignedUID">signed UID of a relationship</param>
        public RedundantPath(SITaskDetail p_sitd, int p_nSignedUID)
        {
            m_sitd = p_sitd;
            m_nSignedUID = p_nSignedUID;

            InitializeComponent();
            CenterToParent();
            // Preset so that closing by the Cancel button or the window's close box reports
            // Cancel; only the delete handler switches it to OK.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Adds one row per relationship, showing its predecessor, so a list A→B, B→C gives rows
        /// "A", "=&gt; B" and then the closing row "=&gt; C".
        /// </summary>
        public void Initialize(string p_sIntro, List<Relationship> p_list, SITaskDetail p_caller)
        {
            labelIntro.Text = p_sIntro;
            DataGridViewRow row;
            int nRow;
            Relationship rel = null;
            Microsoft.Office.Interop.MSProject.Task task;

            for (int i = 0; i < p_list.Count; i++)
            {
                rel = p_list[i];
                nRow = dataGridView1.Rows.Add();
                row = dataGridView1.Rows[nRow];
                // The first row starts the chain, so it gets no arrow.
                if (i > 0)
                {
                    row.Cells[ColumnTo.Index].Value = "=>";
                }
                task = rel.GetPredecessor().GetTask();
                row.Cells[ColumnPredecessor.Index].Value = p_caller.GetUniqueString(task);
                row.Cells[ColumnType.Index].Value = rel.GetRelTypeStringSpecial();
                row.Cells[ColumnLag.Index].Value = Duration.DurationToString(rel.GetLag());
            }
            // On an empty list rel stays null and no closing row is added; otherwise the last
            // relationship's successor ends the chain, with no type or lag.
            if (rel != null)
            {
                nRow = dataGridView1.Rows.Add();
                row = dataGridView1.Rows[nRow];
                task = rel.GetSuccessor().GetTask();
                row.Cells[ColumnTo.Index].Value = "=>";
                row.Cells[ColumnPredecessor.Index].Value = p_caller.GetUniqueString(task);
            }
        }

        private void buttonDeleteRedundant_Click(object sender, EventArgs e)
        {
            m_sitd.RemoveRelationship(m_nSignedUID);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize fills cells by the Index of ColumnTo, ColumnPredecessor, ColumnType and
        /// ColumnLag, so these must stay in the grid's column set.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPredecessor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnLag = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelIntro = new System.Windows.Forms.Label();
            this.buttonDeleteRedundant = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnTo,
            this.ColumnPredecessor,
            this.ColumnType,
            this.ColumnLag});
            this.dataGridView1.Location = new System.Drawing.Point(12, 52);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(323, 170);
            this.dataGridView1.TabIndex = 0;
            // 
            // ColumnTo
            // 
            this.ColumnTo.HeaderText = "";
            this.ColumnTo.Name = "ColumnTo";
            this.ColumnTo.ReadOnly = true;
            this.ColumnTo.Width = 20;
            // 
            // ColumnPredecessor
            // 
            this.ColumnPredecessor.HeaderText = "Predecessor";
            this.ColumnPredecessor.Name = "ColumnPredecessor";
            this.ColumnPredecessor.ReadOnly = true;
            this.ColumnPredecessor.Width = 190;
            // 
            // ColumnType
            // 
            this.ColumnType.FillWeight = 10F;
            this.ColumnType.HeaderText = "Type";
            this.ColumnType.Name = "ColumnType";
            this.ColumnType.ReadOnly = true;
            this.ColumnType.Width = 40;
            // 
            // ColumnLag
            // 
            this.ColumnLag.FillWeight = 10F;
            this.ColumnLag.HeaderText = "Lag";
            this.ColumnLag.Name = "ColumnLag";
            this.ColumnLag.ReadOnly = true;
            this.ColumnLag.Width = 70;
            // 
            // labelIntro
            // 
            this.labelIntro.Location = new System.Drawing.Point(12, 8);
            this.labelIntro.Name = "labelIntro";
            this.labelIntro.Size = new System.Drawing.Size(323, 40);
            this.labelIntro.TabIndex = 1;
            this.labelIntro.Text = "label1";
            // 
            // buttonDeleteRedundant
            // 
            this.buttonDeleteRedundant.Location = new System.Drawing.Point(12, 228);
            this.buttonDeleteRedundant.Name = "buttonDeleteRedundant";
            this.buttonDeleteRedundant.Size = new System.Drawing.Size(180, 23);
            this.buttonDeleteRedundant.TabIndex = 2;
            this.buttonDeleteRedundant.Text = "Delete Redundant Relationship";
            this.buttonDeleteRedundant.UseVisualStyleBackColor = true;
            this.buttonDeleteRedundant.Click += new System.EventHandler(this.buttonDeleteRedundant_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Predecessor";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 20;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Type";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 190;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.FillWeight = 10F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Lag";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 40;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.FillWeight = 10F;
            this.dataGridViewTextBoxColumn4.HeaderText = "";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Width = 20;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(260, 228);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // RedundantPath
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(347, 262);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonDeleteRedundant);
            this.Controls.Add(this.labelIntro);
            this.Controls.Add(this.dataGridView1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(363, 300);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(363, 300);
            this.Name = "RedundantPath";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Redundant Path";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
