using BrinoNor.Properties;

namespace BrinoNor.Acertos
{
    partial class EditarPedidos
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrinoNor.Acertos.EditarPedidos));
            this.panel1 = new System.Windows.Forms.Panel();
            this.CbAlterarPreçoHoje = new System.Windows.Forms.CheckBox();
            this.ImageCarregando = new System.Windows.Forms.PictureBox();
            this.BtCancelar = new System.Windows.Forms.Button();
            this.BtSalvar = new System.Windows.Forms.Button();
            this.LbTotal = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.LbVLinvalidoPreço = new System.Windows.Forms.Label();
            this.LbVLinvalidoProd = new System.Windows.Forms.Label();
            this.LbVLinvalidoQuant = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.TxtPreço = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.TxtProd = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.TxtQuant = new System.Windows.Forms.TextBox();
            this.DgvProd = new System.Windows.Forms.DataGridView();
            this.Quant = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Descricao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Preço = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SubTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CodProd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TxtNumeroVenda = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.TxtCliente = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.DataVenda = new System.Windows.Forms.DateTimePicker();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImageCarregando)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvProd)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.panel1.Controls.Add(this.CbAlterarPreçoHoje);
            this.panel1.Controls.Add(this.ImageCarregando);
            this.panel1.Controls.Add(this.BtCancelar);
            this.panel1.Controls.Add(this.BtSalvar);
            this.panel1.Controls.Add(this.LbTotal);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.DgvProd);
            this.panel1.Controls.Add(this.TxtNumeroVenda);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.TxtCliente);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.DataVenda);
            this.panel1.ForeColor = System.Drawing.Color.White;
            this.panel1.Location = new System.Drawing.Point(4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(782, 569);
            this.panel1.TabIndex = 0;
            // 
            // CbAlterarPreçoHoje
            // 
            this.CbAlterarPreçoHoje.AutoSize = true;
            this.CbAlterarPreçoHoje.Location = new System.Drawing.Point(15, 145);
            this.CbAlterarPreçoHoje.Name = "CbAlterarPreçoHoje";
            this.CbAlterarPreçoHoje.Size = new System.Drawing.Size(280, 32);
            this.CbAlterarPreçoHoje.TabIndex = 58;
            this.CbAlterarPreçoHoje.Text = "Alterar preço somente hoje?";
            this.CbAlterarPreçoHoje.UseVisualStyleBackColor = true;
            // 
            // ImageCarregando
            // 
            this.ImageCarregando.Image = global::BrinoNor.Properties.Resources.carregandoAnimado;
            this.ImageCarregando.Location = new System.Drawing.Point(0, 0);
            this.ImageCarregando.Name = "ImageCarregando";
            this.ImageCarregando.Size = new System.Drawing.Size(0, 0);
            this.ImageCarregando.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.ImageCarregando.TabIndex = 20;
            this.ImageCarregando.TabStop = false;
            this.ImageCarregando.Visible = false;
            // 
            // BtCancelar
            // 
            this.BtCancelar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtCancelar.Image = global::BrinoNor.Properties.Resources.Close_32;
            this.BtCancelar.Location = new System.Drawing.Point(15, 505);
            this.BtCancelar.Name = "BtCancelar";
            this.BtCancelar.Size = new System.Drawing.Size(184, 48);
            this.BtCancelar.TabIndex = 19;
            this.BtCancelar.Text = " CANCELAR";
            this.BtCancelar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtCancelar.UseVisualStyleBackColor = true;
            this.BtCancelar.Click += new System.EventHandler(this.BtCancelar_Click);
            // 
            // BtSalvar
            // 
            this.BtSalvar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtSalvar.Image = global::BrinoNor.Properties.Resources.Salvar_32;
            this.BtSalvar.Location = new System.Drawing.Point(252, 505);
            this.BtSalvar.Name = "BtSalvar";
            this.BtSalvar.Size = new System.Drawing.Size(176, 48);
            this.BtSalvar.TabIndex = 18;
            this.BtSalvar.Text = " SALVAR";
            this.BtSalvar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.BtSalvar.UseVisualStyleBackColor = true;
            this.BtSalvar.Click += new System.EventHandler(this.BtSalvar_Click);
            // 
            // LbTotal
            // 
            this.LbTotal.Font = new System.Drawing.Font("Segoe UI", 18F);
            this.LbTotal.ForeColor = System.Drawing.Color.White;
            this.LbTotal.Location = new System.Drawing.Point(434, 496);
            this.LbTotal.Name = "LbTotal";
            this.LbTotal.Size = new System.Drawing.Size(329, 59);
            this.LbTotal.TabIndex = 17;
            this.LbTotal.Text = "TOTAL: 0,00";
            this.LbTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.LbVLinvalidoPreço);
            this.panel2.Controls.Add(this.LbVLinvalidoProd);
            this.panel2.Controls.Add(this.LbVLinvalidoQuant);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.TxtPreço);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.TxtProd);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.TxtQuant);
            this.panel2.Location = new System.Drawing.Point(15, 58);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(748, 86);
            this.panel2.TabIndex = 9;
            // 
            // LbVLinvalidoPreço
            // 
            this.LbVLinvalidoPreço.AutoSize = true;
            this.LbVLinvalidoPreço.Font = new System.Drawing.Font("Segoe UI", 7F);
            this.LbVLinvalidoPreço.ForeColor = System.Drawing.Color.Red;
            this.LbVLinvalidoPreço.Location = new System.Drawing.Point(593, 65);
            this.LbVLinvalidoPreço.Name = "LbVLinvalidoPreço";
            this.LbVLinvalidoPreço.Size = new System.Drawing.Size(98, 15);
            this.LbVLinvalidoPreço.TabIndex = 27;
            this.LbVLinvalidoPreço.Text = "VALOR INVALIDO";
            this.LbVLinvalidoPreço.Visible = false;
            // 
            // LbVLinvalidoProd
            // 
            this.LbVLinvalidoProd.AutoSize = true;
            this.LbVLinvalidoProd.Font = new System.Drawing.Font("Segoe UI", 7F);
            this.LbVLinvalidoProd.ForeColor = System.Drawing.Color.Red;
            this.LbVLinvalidoProd.Location = new System.Drawing.Point(260, 65);
            this.LbVLinvalidoProd.Name = "LbVLinvalidoProd";
            this.LbVLinvalidoProd.Size = new System.Drawing.Size(115, 15);
            this.LbVLinvalidoProd.TabIndex = 26;
            this.LbVLinvalidoProd.Text = "PRODUTO INVALIDO";
            this.LbVLinvalidoProd.Visible = false;
            // 
            // LbVLinvalidoQuant
            // 
            this.LbVLinvalidoQuant.AutoSize = true;
            this.LbVLinvalidoQuant.Font = new System.Drawing.Font("Segoe UI", 7F);
            this.LbVLinvalidoQuant.ForeColor = System.Drawing.Color.Red;
            this.LbVLinvalidoQuant.Location = new System.Drawing.Point(23, 65);
            this.LbVLinvalidoQuant.Name = "LbVLinvalidoQuant";
            this.LbVLinvalidoQuant.Size = new System.Drawing.Size(98, 15);
            this.LbVLinvalidoQuant.TabIndex = 25;
            this.LbVLinvalidoQuant.Text = "VALOR INVALIDO";
            this.LbVLinvalidoQuant.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label6.Location = new System.Drawing.Point(593, 5);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(54, 20);
            this.label6.TabIndex = 24;
            this.label6.Text = "PREÇO";
            // 
            // TxtPreço
            // 
            this.TxtPreço.Location = new System.Drawing.Point(593, 28);
            this.TxtPreço.Name = "TxtPreço";
            this.TxtPreço.Size = new System.Drawing.Size(93, 34);
            this.TxtPreço.TabIndex = 3;
            this.TxtPreço.Text = "0,00";
            this.TxtPreço.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtPreço.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtPreço_KeyDown);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label5.Location = new System.Drawing.Point(153, 5);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 20);
            this.label5.TabIndex = 22;
            this.label5.Text = "PRODUTO ";
            // 
            // TxtProd
            // 
            this.TxtProd.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TxtProd.Location = new System.Drawing.Point(153, 28);
            this.TxtProd.Name = "TxtProd";
            this.TxtProd.Size = new System.Drawing.Size(385, 34);
            this.TxtProd.TabIndex = 2;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label7.Location = new System.Drawing.Point(23, 5);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(63, 20);
            this.label7.TabIndex = 20;
            this.label7.Text = "QUANT ";
            // 
            // TxtQuant
            // 
            this.TxtQuant.Location = new System.Drawing.Point(23, 28);
            this.TxtQuant.Name = "TxtQuant";
            this.TxtQuant.Size = new System.Drawing.Size(93, 34);
            this.TxtQuant.TabIndex = 1;
            this.TxtQuant.Text = "0,00";
            this.TxtQuant.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtQuant.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtQuant_KeyDown);
            // 
            // DgvProd
            // 
            this.DgvProd.AllowUserToAddRows = false;
            this.DgvProd.AllowUserToDeleteRows = false;
            this.DgvProd.AllowUserToResizeRows = false;
            this.DgvProd.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.DgvProd.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Quant,
            this.UN,
            this.Descricao,
            this.Preço,
            this.SubTotal,
            this.CodProd,
            this.Id});
            this.DgvProd.Location = new System.Drawing.Point(15, 180);
            this.DgvProd.MultiSelect = false;
            this.DgvProd.Name = "DgvProd";
            this.DgvProd.RowHeadersVisible = false;
            this.DgvProd.RowHeadersWidth = 45;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            this.DgvProd.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.DgvProd.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.DgvProd.ShowCellErrors = false;
            this.DgvProd.ShowCellToolTips = false;
            this.DgvProd.ShowEditingIcon = false;
            this.DgvProd.ShowRowErrors = false;
            this.DgvProd.Size = new System.Drawing.Size(748, 308);
            this.DgvProd.TabIndex = 8;
            this.DgvProd.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView1_CellValueChanged);
            this.DgvProd.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataGridView1_KeyDown);
            // 
            // Quant
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.Format = "N2";
            dataGridViewCellStyle3.NullValue = "0";
            this.Quant.DefaultCellStyle = dataGridViewCellStyle3;
            this.Quant.HeaderText = "Quant";
            this.Quant.MaxInputLength = 8;
            this.Quant.MinimumWidth = 6;
            this.Quant.Name = "Quant";
            this.Quant.Width = 125;
            // 
            // UN
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.NullValue = " ";
            this.UN.DefaultCellStyle = dataGridViewCellStyle4;
            this.UN.HeaderText = "UN";
            this.UN.MaxInputLength = 2;
            this.UN.MinimumWidth = 6;
            this.UN.Name = "UN";
            this.UN.ReadOnly = true;
            this.UN.Width = 50;
            // 
            // Descricao
            // 
            dataGridViewCellStyle5.NullValue = " ";
            this.Descricao.DefaultCellStyle = dataGridViewCellStyle5;
            this.Descricao.HeaderText = "Descricao";
            this.Descricao.MaxInputLength = 128;
            this.Descricao.MinimumWidth = 6;
            this.Descricao.Name = "Descricao";
            this.Descricao.ReadOnly = true;
            this.Descricao.Width = 330;
            // 
            // Preço
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.Format = "N2";
            dataGridViewCellStyle6.NullValue = "0";
            this.Preço.DefaultCellStyle = dataGridViewCellStyle6;
            this.Preço.FillWeight = 80F;
            this.Preço.HeaderText = "Preço";
            this.Preço.MaxInputLength = 16;
            this.Preço.MinimumWidth = 6;
            this.Preço.Name = "Preço";
            this.Preço.Width = 120;
            // 
            // SubTotal
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.Format = "N2";
            dataGridViewCellStyle7.NullValue = "0";
            this.SubTotal.DefaultCellStyle = dataGridViewCellStyle7;
            this.SubTotal.HeaderText = "SubTotal";
            this.SubTotal.MaxInputLength = 20;
            this.SubTotal.MinimumWidth = 6;
            this.SubTotal.Name = "SubTotal";
            this.SubTotal.ReadOnly = true;
            this.SubTotal.Width = 110;
            // 
            // CodProd
            // 
            dataGridViewCellStyle8.Format = "N0";
            dataGridViewCellStyle8.NullValue = "-1";
            this.CodProd.DefaultCellStyle = dataGridViewCellStyle8;
            this.CodProd.HeaderText = "CodProd";
            this.CodProd.MaxInputLength = 32;
            this.CodProd.MinimumWidth = 6;
            this.CodProd.Name = "CodProd";
            this.CodProd.Visible = false;
            this.CodProd.Width = 110;
            // 
            // Id
            // 
            dataGridViewCellStyle1.Format = "N0";
            dataGridViewCellStyle1.NullValue = "-1";
            this.Id.DefaultCellStyle = dataGridViewCellStyle1;
            this.Id.HeaderText = "Id";
            this.Id.MaxInputLength = 12;
            this.Id.MinimumWidth = 6;
            this.Id.Name = "Id";
            this.Id.ReadOnly = true;
            this.Id.Visible = false;
            this.Id.Width = 110;
            // 
            // TxtNumeroVenda
            // 
            this.TxtNumeroVenda.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.TxtNumeroVenda.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.TxtNumeroVenda.ForeColor = System.Drawing.Color.White;
            this.TxtNumeroVenda.Location = new System.Drawing.Point(676, 23);
            this.TxtNumeroVenda.Name = "TxtNumeroVenda";
            this.TxtNumeroVenda.ReadOnly = true;
            this.TxtNumeroVenda.Size = new System.Drawing.Size(72, 30);
            this.TxtNumeroVenda.TabIndex = 7;
            this.TxtNumeroVenda.Text = "000000";
            this.TxtNumeroVenda.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label3.Location = new System.Drawing.Point(676, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 20);
            this.label3.TabIndex = 6;
            this.label3.Text = "N VENDA";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label2.Location = new System.Drawing.Point(535, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "DATA";
            // 
            // TxtCliente
            // 
            this.TxtCliente.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.TxtCliente.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.TxtCliente.ForeColor = System.Drawing.Color.White;
            this.TxtCliente.Location = new System.Drawing.Point(15, 23);
            this.TxtCliente.Name = "TxtCliente";
            this.TxtCliente.ReadOnly = true;
            this.TxtCliente.Size = new System.Drawing.Size(452, 30);
            this.TxtCliente.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.label1.Location = new System.Drawing.Point(15, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "CLIENTE";
            // 
            // DataVenda
            // 
            this.DataVenda.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.DataVenda.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.DataVenda.Location = new System.Drawing.Point(503, 23);
            this.DataVenda.Name = "DataVenda";
            this.DataVenda.Size = new System.Drawing.Size(142, 30);
            this.DataVenda.TabIndex = 57;
            // 
            // EditarPedidos
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 28F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Red;
            this.ClientSize = new System.Drawing.Size(789, 578);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "EditarPedidos";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.EditarPedidos_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImageCarregando)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvProd)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView DgvProd;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label LbVLinvalidoPreço;
        private System.Windows.Forms.Label LbVLinvalidoProd;
        private System.Windows.Forms.Label LbVLinvalidoQuant;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox TxtPreço;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TxtProd;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox TxtQuant;
        private System.Windows.Forms.Button BtCancelar;
        private System.Windows.Forms.Button BtSalvar;
        private System.Windows.Forms.Label LbTotal;
        public System.Windows.Forms.TextBox TxtNumeroVenda;
        public System.Windows.Forms.TextBox TxtCliente;
        private System.Windows.Forms.PictureBox ImageCarregando;
        public System.Windows.Forms.DateTimePicker DataVenda;
        private System.Windows.Forms.CheckBox CbAlterarPreçoHoje;
        private System.Windows.Forms.DataGridViewTextBoxColumn Quant;
        private System.Windows.Forms.DataGridViewTextBoxColumn UN;
        private System.Windows.Forms.DataGridViewTextBoxColumn Descricao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Preço;
        private System.Windows.Forms.DataGridViewTextBoxColumn SubTotal;
        private System.Windows.Forms.DataGridViewTextBoxColumn CodProd;
        private System.Windows.Forms.DataGridViewTextBoxColumn Id;
    }
}
