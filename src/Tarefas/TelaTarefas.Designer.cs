using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrinoNor.Tarefas
{
    public partial class TelaTarefas
    {
        private IContainer components = null;

        private Panel PanelTopo;
        private FlowLayoutPanel FlowBotoes;
        private Button BtExcluir;
        private Button BtExecutar;
        private Button BtEditar;
        private Button BtNova;
        private Label LbTitulo;
        private Label LbDica;
        private Label LbStatus;
        private SplitContainer Divisao;
        private DataGridView GridTarefas;
        private DataGridViewCheckBoxColumn ColAtiva;
        private DataGridViewTextBoxColumn ColNome;
        private DataGridViewTextBoxColumn ColCliente;
        private DataGridViewTextBoxColumn ColQuando;
        private DataGridViewTextBoxColumn ColAcoes;
        private DataGridViewTextBoxColumn ColUltima;
        private DataGridViewTextBoxColumn ColResultado;
        private DataGridViewTextBoxColumn ColId;
        private DataGridView GridHistorico;
        private DataGridViewTextBoxColumn ColHData;
        private DataGridViewTextBoxColumn ColHTarefa;
        private DataGridViewTextBoxColumn ColHOk;
        private DataGridViewTextBoxColumn ColHMensagem;
        private Label LbHistorico;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            PanelTopo = new Panel();
            FlowBotoes = new FlowLayoutPanel();
            BtExcluir = new Button();
            BtExecutar = new Button();
            BtEditar = new Button();
            BtNova = new Button();
            LbTitulo = new Label();
            LbDica = new Label();
            LbStatus = new Label();
            Divisao = new SplitContainer();
            GridTarefas = new DataGridView();
            ColAtiva = new DataGridViewCheckBoxColumn();
            ColNome = new DataGridViewTextBoxColumn();
            ColCliente = new DataGridViewTextBoxColumn();
            ColQuando = new DataGridViewTextBoxColumn();
            ColAcoes = new DataGridViewTextBoxColumn();
            ColUltima = new DataGridViewTextBoxColumn();
            ColResultado = new DataGridViewTextBoxColumn();
            ColId = new DataGridViewTextBoxColumn();
            GridHistorico = new DataGridView();
            ColHData = new DataGridViewTextBoxColumn();
            ColHTarefa = new DataGridViewTextBoxColumn();
            ColHOk = new DataGridViewTextBoxColumn();
            ColHMensagem = new DataGridViewTextBoxColumn();
            LbHistorico = new Label();
            PanelTopo.SuspendLayout();
            FlowBotoes.SuspendLayout();
            ((ISupportInitialize)Divisao).BeginInit();
            Divisao.Panel1.SuspendLayout();
            Divisao.Panel2.SuspendLayout();
            Divisao.SuspendLayout();
            ((ISupportInitialize)GridTarefas).BeginInit();
            ((ISupportInitialize)GridHistorico).BeginInit();
            SuspendLayout();
            //
            // PanelTopo
            //
            PanelTopo.BackColor = Color.FromArgb(14, 14, 14);
            PanelTopo.Controls.Add(FlowBotoes);
            PanelTopo.Controls.Add(LbTitulo);
            PanelTopo.Controls.Add(LbDica);
            PanelTopo.Controls.Add(LbStatus);
            PanelTopo.Dock = DockStyle.Top;
            PanelTopo.Location = new Point(0, 0);
            PanelTopo.Name = "PanelTopo";
            PanelTopo.Padding = new Padding(16, 12, 16, 8);
            PanelTopo.Size = new Size(1100, 92);
            PanelTopo.TabIndex = 1;
            //
            // FlowBotoes
            //
            FlowBotoes.BackColor = Color.FromArgb(14, 14, 14);
            FlowBotoes.Controls.Add(BtExcluir);
            FlowBotoes.Controls.Add(BtExecutar);
            FlowBotoes.Controls.Add(BtEditar);
            FlowBotoes.Controls.Add(BtNova);
            FlowBotoes.Dock = DockStyle.Right;
            FlowBotoes.FlowDirection = FlowDirection.RightToLeft;
            FlowBotoes.Location = new Point(524, 12);
            FlowBotoes.Name = "FlowBotoes";
            FlowBotoes.Padding = new Padding(0, 6, 0, 0);
            FlowBotoes.Size = new Size(560, 72);
            FlowBotoes.TabIndex = 0;
            FlowBotoes.WrapContents = false;
            //
            // BtExcluir
            //
            BtExcluir.BackColor = Color.FromArgb(185, 60, 60);
            BtExcluir.Cursor = Cursors.Hand;
            BtExcluir.FlatAppearance.BorderSize = 0;
            BtExcluir.FlatStyle = FlatStyle.Flat;
            BtExcluir.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            BtExcluir.ForeColor = Color.White;
            BtExcluir.Location = new Point(460, 6);
            BtExcluir.Margin = new Padding(8, 0, 0, 0);
            BtExcluir.Name = "BtExcluir";
            BtExcluir.Size = new Size(100, 38);
            BtExcluir.TabIndex = 3;
            BtExcluir.Text = "EXCLUIR";
            BtExcluir.UseVisualStyleBackColor = false;
            BtExcluir.Click += BtExcluir_Click;
            //
            // BtExecutar
            //
            BtExecutar.BackColor = Color.FromArgb(37, 99, 235);
            BtExecutar.Cursor = Cursors.Hand;
            BtExecutar.FlatAppearance.BorderSize = 0;
            BtExecutar.FlatStyle = FlatStyle.Flat;
            BtExecutar.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            BtExecutar.ForeColor = Color.White;
            BtExecutar.Location = new Point(282, 6);
            BtExecutar.Margin = new Padding(8, 0, 0, 0);
            BtExecutar.Name = "BtExecutar";
            BtExecutar.Size = new Size(170, 38);
            BtExecutar.TabIndex = 2;
            BtExecutar.Text = "▶ EXECUTAR AGORA";
            BtExecutar.UseVisualStyleBackColor = false;
            BtExecutar.Click += BtExecutar_Click;
            //
            // BtEditar
            //
            BtEditar.BackColor = Color.FromArgb(45, 45, 48);
            BtEditar.Cursor = Cursors.Hand;
            BtEditar.FlatAppearance.BorderSize = 0;
            BtEditar.FlatStyle = FlatStyle.Flat;
            BtEditar.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            BtEditar.ForeColor = Color.White;
            BtEditar.Location = new Point(174, 6);
            BtEditar.Margin = new Padding(8, 0, 0, 0);
            BtEditar.Name = "BtEditar";
            BtEditar.Size = new Size(100, 38);
            BtEditar.TabIndex = 1;
            BtEditar.Text = "EDITAR";
            BtEditar.UseVisualStyleBackColor = false;
            BtEditar.Click += BtEditar_Click;
            //
            // BtNova
            //
            BtNova.BackColor = Color.FromArgb(22, 163, 74);
            BtNova.Cursor = Cursors.Hand;
            BtNova.FlatAppearance.BorderSize = 0;
            BtNova.FlatStyle = FlatStyle.Flat;
            BtNova.Font = new Font("Segoe UI", 9.5F, FontStyle.Bold);
            BtNova.ForeColor = Color.White;
            BtNova.Location = new Point(16, 6);
            BtNova.Margin = new Padding(8, 0, 0, 0);
            BtNova.Name = "BtNova";
            BtNova.Size = new Size(150, 38);
            BtNova.TabIndex = 0;
            BtNova.Text = "+ NOVA TAREFA";
            BtNova.UseVisualStyleBackColor = false;
            BtNova.Click += BtNova_Click;
            //
            // LbTitulo
            //
            LbTitulo.AutoSize = true;
            LbTitulo.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
            LbTitulo.ForeColor = Color.White;
            LbTitulo.Location = new Point(16, 10);
            LbTitulo.Name = "LbTitulo";
            LbTitulo.Size = new Size(290, 35);
            LbTitulo.TabIndex = 1;
            LbTitulo.Text = "TAREFAS AUTOMÁTICAS";
            //
            // LbDica
            //
            LbDica.AutoSize = true;
            LbDica.Font = new Font("Segoe UI", 9F);
            LbDica.ForeColor = Color.Silver;
            LbDica.Location = new Point(18, 42);
            LbDica.Name = "LbDica";
            LbDica.Size = new Size(820, 20);
            LbDica.TabIndex = 2;
            LbDica.Text = "Rodam sozinhas no horário com o BrinoNor aberto (se estiver fechado, rodam quando abrir no mesmo dia). Duplo clique para editar.";
            //
            // LbStatus
            //
            LbStatus.AutoSize = true;
            LbStatus.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            LbStatus.ForeColor = Color.FromArgb(255, 215, 90);
            LbStatus.Location = new Point(18, 64);
            LbStatus.Name = "LbStatus";
            LbStatus.Size = new Size(0, 20);
            LbStatus.TabIndex = 3;
            //
            // Divisao
            //
            Divisao.BackColor = Color.FromArgb(14, 14, 14);
            Divisao.Dock = DockStyle.Fill;
            Divisao.Location = new Point(0, 92);
            Divisao.Name = "Divisao";
            Divisao.Orientation = Orientation.Horizontal;
            Divisao.Panel1.Controls.Add(GridTarefas);
            Divisao.Panel1.Padding = new Padding(16, 0, 16, 0);
            Divisao.Panel2.Controls.Add(GridHistorico);
            Divisao.Panel2.Controls.Add(LbHistorico);
            Divisao.Panel2.Padding = new Padding(16, 0, 16, 16);
            Divisao.Size = new Size(1100, 560);
            Divisao.SplitterDistance = 280;
            Divisao.SplitterWidth = 6;
            Divisao.TabIndex = 0;
            //
            // GridTarefas
            //
            GridTarefas.AllowUserToAddRows = false;
            GridTarefas.AllowUserToDeleteRows = false;
            GridTarefas.AllowUserToResizeRows = false;
            GridTarefas.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            GridTarefas.BackgroundColor = Color.FromArgb(28, 28, 28);
            GridTarefas.BorderStyle = BorderStyle.None;
            GridTarefas.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            GridTarefas.Columns.AddRange(new DataGridViewColumn[] { ColAtiva, ColNome, ColCliente, ColQuando, ColAcoes, ColUltima, ColResultado, ColId });
            GridTarefas.Dock = DockStyle.Fill;
            GridTarefas.Location = new Point(16, 0);
            GridTarefas.MultiSelect = false;
            GridTarefas.Name = "GridTarefas";
            GridTarefas.RowHeadersVisible = false;
            GridTarefas.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            GridTarefas.Size = new Size(1068, 280);
            GridTarefas.TabIndex = 0;
            GridTarefas.CellDoubleClick += GridTarefas_CellDoubleClick;
            GridTarefas.CellValueChanged += GridTarefas_CellValueChanged;
            GridTarefas.CurrentCellDirtyStateChanged += GridTarefas_CurrentCellDirtyStateChanged;
            GridTarefas.SelectionChanged += GridTarefas_SelectionChanged;
            //
            // ColAtiva
            //
            ColAtiva.FillWeight = 7F;
            ColAtiva.HeaderText = "ATIVA";
            ColAtiva.Name = "ColAtiva";
            //
            // ColNome
            //
            ColNome.FillWeight = 22F;
            ColNome.HeaderText = "TAREFA";
            ColNome.Name = "ColNome";
            ColNome.ReadOnly = true;
            //
            // ColCliente
            //
            ColCliente.FillWeight = 15F;
            ColCliente.HeaderText = "CLIENTE";
            ColCliente.Name = "ColCliente";
            ColCliente.ReadOnly = true;
            //
            // ColQuando
            //
            ColQuando.FillWeight = 14F;
            ColQuando.HeaderText = "QUANDO";
            ColQuando.Name = "ColQuando";
            ColQuando.ReadOnly = true;
            //
            // ColAcoes
            //
            ColAcoes.FillWeight = 26F;
            ColAcoes.HeaderText = "AÇÕES";
            ColAcoes.Name = "ColAcoes";
            ColAcoes.ReadOnly = true;
            //
            // ColUltima
            //
            ColUltima.FillWeight = 11F;
            ColUltima.HeaderText = "ÚLTIMA VEZ";
            ColUltima.Name = "ColUltima";
            ColUltima.ReadOnly = true;
            //
            // ColResultado
            //
            ColResultado.FillWeight = 18F;
            ColResultado.HeaderText = "RESULTADO";
            ColResultado.Name = "ColResultado";
            ColResultado.ReadOnly = true;
            //
            // ColId
            //
            ColId.HeaderText = "Id";
            ColId.Name = "ColId";
            ColId.ReadOnly = true;
            ColId.Visible = false;
            //
            // GridHistorico
            //
            GridHistorico.AllowUserToAddRows = false;
            GridHistorico.AllowUserToDeleteRows = false;
            GridHistorico.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            GridHistorico.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            GridHistorico.BackgroundColor = Color.FromArgb(28, 28, 28);
            GridHistorico.BorderStyle = BorderStyle.None;
            GridHistorico.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            GridHistorico.Columns.AddRange(new DataGridViewColumn[] { ColHData, ColHTarefa, ColHOk, ColHMensagem });
            GridHistorico.Dock = DockStyle.Fill;
            GridHistorico.Location = new Point(16, 30);
            GridHistorico.Name = "GridHistorico";
            GridHistorico.ReadOnly = true;
            GridHistorico.RowHeadersVisible = false;
            GridHistorico.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            GridHistorico.Size = new Size(1068, 228);
            GridHistorico.TabIndex = 1;
            //
            // ColHData
            //
            ColHData.FillWeight = 12F;
            ColHData.HeaderText = "QUANDO";
            ColHData.Name = "ColHData";
            ColHData.ReadOnly = true;
            //
            // ColHTarefa
            //
            ColHTarefa.FillWeight = 16F;
            ColHTarefa.HeaderText = "TAREFA";
            ColHTarefa.Name = "ColHTarefa";
            ColHTarefa.ReadOnly = true;
            //
            // ColHOk
            //
            ColHOk.FillWeight = 4F;
            ColHOk.HeaderText = "";
            ColHOk.Name = "ColHOk";
            ColHOk.ReadOnly = true;
            //
            // ColHMensagem
            //
            ColHMensagem.FillWeight = 68F;
            ColHMensagem.HeaderText = "O QUE ACONTECEU";
            ColHMensagem.Name = "ColHMensagem";
            ColHMensagem.ReadOnly = true;
            //
            // LbHistorico
            //
            LbHistorico.Dock = DockStyle.Top;
            LbHistorico.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            LbHistorico.ForeColor = Color.FromArgb(110, 170, 255);
            LbHistorico.Location = new Point(16, 0);
            LbHistorico.Name = "LbHistorico";
            LbHistorico.Size = new Size(1068, 30);
            LbHistorico.TabIndex = 0;
            LbHistorico.Text = "HISTÓRICO";
            LbHistorico.TextAlign = ContentAlignment.BottomLeft;
            //
            // TelaTarefas
            //
            AutoScaleDimensions = new SizeF(9F, 23F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1100, 652);
            Controls.Add(Divisao);
            Controls.Add(PanelTopo);
            Font = new Font("Segoe UI", 10F);
            ForeColor = Color.White;
            Name = "TelaTarefas";
            Text = "Tarefas";
            BackColor = Color.FromArgb(14, 14, 14);
            FormClosed += TelaTarefas_FormClosed;
            Load += TelaTarefas_Load;
            PanelTopo.ResumeLayout(false);
            PanelTopo.PerformLayout();
            FlowBotoes.ResumeLayout(false);
            Divisao.Panel1.ResumeLayout(false);
            Divisao.Panel2.ResumeLayout(false);
            ((ISupportInitialize)Divisao).EndInit();
            Divisao.ResumeLayout(false);
            ((ISupportInitialize)GridTarefas).EndInit();
            ((ISupportInitialize)GridHistorico).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
