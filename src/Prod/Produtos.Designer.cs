using System.Windows.Forms;

namespace BrinoNor.Prod
{
    partial class Produtos
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtLocalizar;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox CbGrupoFiltro;
        private System.Windows.Forms.Button BtCadastar;
        private System.Windows.Forms.DataGridViewTextBoxColumn Codigo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Unidade;
        private System.Windows.Forms.DataGridViewTextBoxColumn Descriçao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Grupo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Preco;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label LbDica;
        private System.Windows.Forms.Label LbTotal;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TxtLocalizar = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CbGrupoFiltro = new System.Windows.Forms.ComboBox();
            this.BtCadastar = new System.Windows.Forms.Button();
            this.BtImportarIbsCbs = new System.Windows.Forms.Button();
            this.Codigo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Unidade = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Descriçao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Grupo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Preco = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.LbDica = new System.Windows.Forms.Label();
            this.LbTotal = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            //
            // groupBox1 — barra de filtros
            //
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.TxtLocalizar);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.CbGrupoFiltro);
            this.groupBox1.Controls.Add(this.BtImportarIbsCbs);
            this.groupBox1.Controls.Add(this.BtCadastar);
            this.groupBox1.ForeColor = System.Drawing.Color.White;
            this.groupBox1.Location = new System.Drawing.Point(9, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1102, 92);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Filtros";
            //
            // label1 (LOCALIZAR [F2])
            //
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.ForeColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(14, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "LOCALIZAR   [F2]";
            //
            // TxtLocalizar
            //
            this.TxtLocalizar.BackColor = System.Drawing.Color.White;
            this.TxtLocalizar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtLocalizar.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtLocalizar.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.TxtLocalizar.Location = new System.Drawing.Point(14, 49);
            this.TxtLocalizar.Name = "TxtLocalizar";
            this.TxtLocalizar.PlaceholderText = "DESCRIÇÃO OU CÓDIGO";
            this.TxtLocalizar.Size = new System.Drawing.Size(420, 34);
            this.TxtLocalizar.TabIndex = 0;
            this.TxtLocalizar.TextChanged += new System.EventHandler(this.TxtLocalizar_TextChanged);
            //
            // label2 (GRUPO)
            //
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.ForeColor = System.Drawing.Color.Silver;
            this.label2.Location = new System.Drawing.Point(448, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "GRUPO";
            //
            // CbGrupoFiltro
            //
            this.CbGrupoFiltro.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CbGrupoFiltro.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.CbGrupoFiltro.FormattingEnabled = true;
            this.CbGrupoFiltro.Location = new System.Drawing.Point(448, 48);
            this.CbGrupoFiltro.Name = "CbGrupoFiltro";
            this.CbGrupoFiltro.Size = new System.Drawing.Size(260, 36);
            this.CbGrupoFiltro.TabIndex = 1;
            //
            // BtCadastar (NOVO PRODUTO – Verde; estilizado no construtor)
            //
            this.BtCadastar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.BtCadastar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtCadastar.ForeColor = System.Drawing.Color.White;
            this.BtCadastar.Image = global::BrinoNor.Properties.Resources.add_20x20;
            this.BtCadastar.Location = new System.Drawing.Point(897, 38);
            this.BtCadastar.Name = "BtCadastar";
            this.BtCadastar.Size = new System.Drawing.Size(195, 40);
            this.BtCadastar.TabIndex = 3;
            this.BtCadastar.Text = "NOVO PRODUTO";
            this.BtCadastar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtCadastar.UseVisualStyleBackColor = false;
            this.BtCadastar.Click += new System.EventHandler(this.BtCadastar_Click);
            //
            // BtImportarIbsCbs
            //
            this.BtImportarIbsCbs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.BtImportarIbsCbs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtImportarIbsCbs.ForeColor = System.Drawing.Color.White;
            this.BtImportarIbsCbs.Location = new System.Drawing.Point(716, 38);
            this.BtImportarIbsCbs.Name = "BtImportarIbsCbs";
            this.BtImportarIbsCbs.Size = new System.Drawing.Size(175, 40);
            this.BtImportarIbsCbs.TabIndex = 2;
            this.BtImportarIbsCbs.Text = "IBS/CBS (PLANILHA)";
            this.BtImportarIbsCbs.UseVisualStyleBackColor = false;
            this.BtImportarIbsCbs.Click += new System.EventHandler(this.BtImportarIbsCbs_Click);
            //
            // grid de produtos
            //
            this.Codigo.DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter };
            this.Codigo.HeaderText = "Código";
            this.Codigo.MinimumWidth = 6;
            this.Codigo.Name = "Codigo";
            this.Codigo.ReadOnly = true;
            this.Codigo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Codigo.Width = 80;
            //
            // Unidade
            //
            this.Unidade.DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter };
            this.Unidade.HeaderText = "UN";
            this.Unidade.MinimumWidth = 6;
            this.Unidade.Name = "Unidade";
            this.Unidade.ReadOnly = true;
            this.Unidade.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Unidade.Width = 60;
            //
            // Descriçao
            //
            this.Descriçao.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Descriçao.HeaderText = "Descrição";
            this.Descriçao.MinimumWidth = 160;
            this.Descriçao.Name = "Descriçao";
            this.Descriçao.ReadOnly = true;
            this.Descriçao.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            // Grupo
            //
            this.Grupo.HeaderText = "Grupo";
            this.Grupo.MinimumWidth = 6;
            this.Grupo.Name = "Grupo";
            this.Grupo.ReadOnly = true;
            this.Grupo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Grupo.Width = 220;
            //
            // Preco
            //
            this.Preco.DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight, Format = "N2" };
            this.Preco.HeaderText = "Preço";
            this.Preco.MinimumWidth = 6;
            this.Preco.Name = "Preco";
            this.Preco.ReadOnly = true;
            this.Preco.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Preco.Width = 120;
            //
            // dataGridView1 — GRID
            //
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.Codigo, this.Unidade, this.Descriçao, this.Grupo, this.Preco });
            this.dataGridView1.Location = new System.Drawing.Point(9, 104);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 45;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(1102, 526);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DataGridView1_CellMouseDoubleClick);
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataGridView1_KeyDown);
            //
            // LbDica — atalhos do grid
            //
            this.LbDica.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.LbDica.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.LbDica.ForeColor = System.Drawing.Color.Gray;
            this.LbDica.Location = new System.Drawing.Point(9, 636);
            this.LbDica.Name = "LbDica";
            this.LbDica.Size = new System.Drawing.Size(760, 26);
            this.LbDica.TabIndex = 1;
            this.LbDica.Text = "Duplo clique ou Enter: editar o produto  •  Ctrl+N: novo produto";
            this.LbDica.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // LbTotal — total de produtos
            //
            this.LbTotal.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.LbTotal.Font = new System.Drawing.Font("Segoe UI", 10.5F);
            this.LbTotal.Location = new System.Drawing.Point(771, 636);
            this.LbTotal.Name = "LbTotal";
            this.LbTotal.Size = new System.Drawing.Size(340, 26);
            this.LbTotal.TabIndex = 0;
            this.LbTotal.Text = "0 PRODUTOS";
            this.LbTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //
            // Produtos
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(14, 14, 14);
            this.ClientSize = new System.Drawing.Size(1120, 672);
            this.Controls.Add(this.LbTotal);
            this.Controls.Add(this.LbDica);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(1000, 500);
            this.Name = "Produtos";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.Produtos_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Produtos_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }
        private System.Windows.Forms.Button BtImportarIbsCbs;

        #endregion
    }
}
