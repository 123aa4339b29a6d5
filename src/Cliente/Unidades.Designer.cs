using System.ComponentModel;

namespace BrinoNor.Cliente {
    partial class Unidades {

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            panel1 = new Panel();
            LbTitulo = new Label();
            label1 = new Label();
            TxtNova = new TextBox();
            BtAdicionar = new Button();
            Nome = new DataGridViewTextBoxColumn();
            Id = new DataGridViewTextBoxColumn();
            DgvUnidades = new DataGridView();
            LbDica = new Label();
            BtRetornar = new Button();
            BtSalvar = new Button();
            panel1.SuspendLayout();
            ((ISupportInitialize)DgvUnidades).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(LbTitulo);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(TxtNova);
            panel1.Controls.Add(BtAdicionar);
            panel1.Controls.Add(DgvUnidades);
            panel1.Controls.Add(LbDica);
            panel1.Controls.Add(BtRetornar);
            panel1.Controls.Add(BtSalvar);
            panel1.BackColor = Color.FromArgb(28, 28, 28);
            panel1.Location = new Point(2, 2);
            panel1.Size = new Size(440, 560);
            panel1.TabIndex = 0;
            panel1.Name = "panel1";
            // 
            // LbTitulo
            // 
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(14, 10);
            LbTitulo.Text = "UNIDADES DA ROTA";
            LbTitulo.Name = "LbTitulo";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 9F);
            label1.ForeColor = Color.Silver;
            label1.Location = new Point(16, 46);
            label1.Text = "NOVA UNIDADE";
            label1.Name = "label1";
            // 
            // TxtNova
            // 
            TxtNova.BackColor = Color.White;
            TxtNova.BorderStyle = BorderStyle.FixedSingle;
            TxtNova.CharacterCasing = CharacterCasing.Upper;
            TxtNova.Font = new Font("Segoe UI", 12F);
            TxtNova.Location = new Point(14, 64);
            TxtNova.Size = new Size(250, 34);
            TxtNova.TabIndex = 0;
            TxtNova.MaxLength = 60;
            TxtNova.KeyDown += TxtNova_KeyDown;
            TxtNova.Name = "TxtNova";
            // 
            // BtAdicionar
            // 
            BtAdicionar.FlatStyle = FlatStyle.Flat;
            BtAdicionar.ForeColor = Color.White;
            BtAdicionar.Image = Properties.Resources.add_20x20;
            BtAdicionar.Location = new Point(272, 63);
            BtAdicionar.Size = new Size(154, 36);
            BtAdicionar.TabIndex = 1;
            BtAdicionar.Text = "ADICIONAR";
            BtAdicionar.TextImageRelation = TextImageRelation.ImageBeforeText;
            BtAdicionar.UseVisualStyleBackColor = false;
            BtAdicionar.Click += BtAdicionar_Click;
            BtAdicionar.Name = "BtAdicionar";
            // 
            // Nome
            // 
            Nome.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Nome.HeaderText = "Unidade";
            Nome.MinimumWidth = 160;
            Nome.ReadOnly = true;
            Nome.SortMode = DataGridViewColumnSortMode.NotSortable;
            Nome.Name = "Nome";
            // 
            // Id
            // 
            Id.HeaderText = "Id";
            Id.MinimumWidth = 6;
            Id.ReadOnly = true;
            Id.SortMode = DataGridViewColumnSortMode.NotSortable;
            Id.Visible = false;
            Id.Width = 60;
            Id.Name = "Id";
            // 
            // DgvUnidades
            // 
            DgvUnidades.AllowUserToAddRows = false;
            DgvUnidades.AllowUserToDeleteRows = false;
            DgvUnidades.AllowUserToResizeColumns = false;
            DgvUnidades.AllowUserToResizeRows = false;
            DgvUnidades.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            DgvUnidades.Columns.AddRange(new DataGridViewColumn[] { Nome, Id });
            DgvUnidades.Location = new Point(14, 112);
            DgvUnidades.ReadOnly = true;
            DgvUnidades.RowHeadersVisible = false;
            DgvUnidades.RowHeadersWidth = 45;
            DgvUnidades.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvUnidades.Size = new Size(412, 356);
            DgvUnidades.TabIndex = 2;
            DgvUnidades.KeyDown += DgvUnidades_KeyDown;
            DgvUnidades.MouseDown += DataGridView1_MouseDown;
            DgvUnidades.MouseMove += DgvUnidades_MouseMove;
            DgvUnidades.MouseUp += DgvUnidades_MouseUp;
            DgvUnidades.Name = "DgvUnidades";
            // 
            // LbDica
            // 
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Gray;
            LbDica.Location = new Point(16, 474);
            LbDica.Size = new Size(410, 24);
            LbDica.Text = "Arraste para mudar a ordem  •  Delete exclui";
            LbDica.Name = "LbDica";
            // 
            // BtRetornar
            // 
            BtRetornar.FlatStyle = FlatStyle.Flat;
            BtRetornar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtRetornar.ForeColor = Color.White;
            BtRetornar.Location = new Point(14, 502);
            BtRetornar.Size = new Size(150, 44);
            BtRetornar.TabIndex = 4;
            BtRetornar.Text = "SAIR";
            BtRetornar.UseVisualStyleBackColor = false;
            BtRetornar.Click += BtRetornar_Click;
            BtRetornar.Name = "BtRetornar";
            // 
            // BtSalvar
            // 
            BtSalvar.FlatStyle = FlatStyle.Flat;
            BtSalvar.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            BtSalvar.ForeColor = Color.White;
            BtSalvar.Location = new Point(276, 502);
            BtSalvar.Size = new Size(150, 44);
            BtSalvar.TabIndex = 3;
            BtSalvar.Text = "SALVAR";
            BtSalvar.UseVisualStyleBackColor = false;
            BtSalvar.Click += BtSalvar_Click;
            BtSalvar.Name = "BtSalvar";
            // 
            // Unidades
            // 
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 99, 235);
            ClientSize = new Size(444, 564);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Load += Unidades_Load;
            Controls.Add(panel1);
            Name = "Unidades";
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((ISupportInitialize)DgvUnidades).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Panel panel1;
        private Label LbTitulo;
        private Label label1;
        private TextBox TxtNova;
        private Button BtAdicionar;
        private DataGridViewTextBoxColumn Nome;
        private DataGridViewTextBoxColumn Id;
        private DataGridView DgvUnidades;
        private Label LbDica;
        private Button BtRetornar;
        private Button BtSalvar;
    }
}
