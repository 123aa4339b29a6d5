/*
 * Lists the memories kept per client, filters them as the user types, deletes selected ones after
 * confirmation and saves new ones by hand. On load, the type combo is set, the client and product
 * combos are filled from MySQL, and Carregar runs. Carregar ensures the table exists, replaces
 * Todas with a fresh copy and calls Preencher, which rebuilds the grid from Todas. Every
 * successful save or delete reloads from storage instead of editing Todas in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BrinoNor.FenbeRo;

namespace BrinoNor.WhatsApp;

/// <summary>
/// Agenda de memórias: mostra, busca, apaga e grava na mão.
/// </summary>
public class TelaMemorias : Form
{
    private IContainer components;
    private Panel Painel;
    private Label LbTitulo;
    private Label LbDica;
    private TextBox TxtBusca;
    private DataGridView Grid;
    private DataGridViewTextBoxColumn ColCliente;
    private DataGridViewTextBoxColumn ColTipo;
    private DataGridViewTextBoxColumn ColMemoria;
    private DataGridViewTextBoxColumn ColOrigem;
    private DataGridViewTextBoxColumn ColData;
    private DataGridViewTextBoxColumn ColId;
    private Label LbTotal;
    private Label LbNova;
    private ComboBox CmbCliente;
    private ComboBox CmbTipo;
    private ComboBox CmbProduto;
    private NumericUpDown NumValor;
    private TextBox TxtTexto;
    private Button BtAdicionar;
    private Label LbStatus;
    private Button BtExcluir;
    private Button BtFechar;

    /// <summary>
    /// Snapshot from the last Carregar; Preencher shows a filtered view of it, and deletion maps
    /// grid rows back to it by Id.
    /// </summary>
    private List<Memoria> Todas = new();

    public TelaMemorias()
    {
        InitializeComponent();

        Tela.EstilizarGrid(Grid, true);
        Grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        // The close button's color is captured before EstilizarDialogo receives the button, then
        // passed to EstilizarBotao afterwards.
        var bgFechar = BtFechar.BackColor;
        Tela.EstilizarBotao(BtAdicionar, BtAdicionar.BackColor);
        Tela.EstilizarBotao(BtExcluir, BtExcluir.BackColor);
        Tela.EstilizarDialogo(this, null, BtFechar, null, false, true);
        Tela.EstilizarBotao(BtFechar, bgFechar);
    }

    private void TelaMemorias_Load(object sender, EventArgs e)
    {
        // Runs before Carregar; setting the index fires CmbTipo_SelectedIndexChanged, which shows
        // the product and quantity inputs.
        CmbTipo.SelectedIndex = 0; // caixa
        CarregarListas();
        Carregar();
    }

    private void BtFechar_Click(object sender, EventArgs e) => Close();

    private void TxtBusca_TextChanged(object sender, EventArgs e) => Preencher();

    private void CmbTipo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Index 2 is the free-text note; its text box sits at the same position as the product
        // combo, so one of them shows at a time.
        var nota = CmbTipo.SelectedIndex == 2;
        CmbProduto.Visible = NumValor.Visible = !nota;
        TxtTexto.Visible = nota;
    }

    private void BtExcluir_Click(object sender, EventArgs e)
    {
        // Each selected row's hidden Id cell is looked up in Todas; an Id not found gives null,
        // which OfType drops, so the list can be shorter than the selection.
        var escolhidas = Grid.SelectedRows.Cast<DataGridViewRow>()
            .Select(r => Todas.FirstOrDefault(m => m.Id == Convert.ToInt32(r.Cells[ColId.Index].Value)))
            .OfType<Memoria>().ToList();
        if (escolhidas.Count == 0) return;

        // At most 8 lines are listed; with 11 selected, 8 are shown followed by "… e mais 3".
        var lista = string.Join("\n", escolhidas.Take(8).Select(m => "• " + m.NomeCliente + ": " + m.Descricao()))
            + (escolhidas.Count > 8 ? $"\n… e mais {escolhidas.Count - 8}" : "");
        if (MessageBox.Show("Apagar da memória?\n\n" + lista, "CalteNia avisa",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        // Deletes one at a time, then reloads once at the end.
        foreach (var m in escolhidas)
            MemoriaCliente.Excluir(m.Id, m.IdCliente);
        Carregar();
    }

    private void BtAdicionar_Click(object sender, EventArgs e)
    {
        // The code is read from the combo text, so free typing without the "(#n)" suffix gives 0
        // and stops here.
        int codigo = CodigoDe(CmbCliente.Text);
        if (codigo <= 0) { Aviso("Escolha o cliente na lista."); CmbCliente.Focus(); return; }

        if (CmbTipo.SelectedIndex == 2)
        {
            var texto = TxtTexto.Text.Trim();
            // Text shorter than 4 characters after trimming is rejected; a false from SalvarNota
            // covers both a duplicate and a write failure.
            if (texto.Length < 4) { Aviso("Escreva o que a IA deve lembrar deste cliente."); TxtTexto.Focus(); return; }
            if (!MemoriaCliente.SalvarNota(codigo, texto, "manual")) { Aviso("Essa nota já estava guardada (ou não deu para gravar)."); return; }
        }
        else
        {
            int produto = CodigoDe(CmbProduto.Text);
            if (produto <= 0) { Aviso("Escolha o produto na lista."); CmbProduto.Focus(); return; }
            // Index 1 is saved as "molho" and index 0 as "caixa"; the quantity must be at least 2,
            // and NumValor caps it at 1000.
            if (NumValor.Value < 2) { Aviso("Quantas unidades vêm na embalagem? (2 ou mais)"); NumValor.Focus(); return; }
            if (!MemoriaCliente.SalvarEmbalagem(codigo, produto,
                CmbTipo.SelectedIndex == 1 ? "molho" : "caixa", (double)NumValor.Value, "manual"))
            { Aviso("Não deu para gravar no banco."); return; }
        }

        // Only the note text is cleared; the client and product stay selected so several entries
        // can be added in a row.
        TxtTexto.Clear();
        LbStatus.ForeColor = Color.FromArgb(120, 220, 140);
        LbStatus.Text = "Guardado ✔";
        Carregar();
    }

    private void Aviso(string msg)
    {
        LbStatus.ForeColor = Color.FromArgb(255, 215, 90);
        LbStatus.Text = msg;
    }

    /// <summary>A combo mostra "NOME (#123)" — o código está dentro do parêntese.</summary>
    private static int CodigoDe(string texto)
    {
        // Anchored at the end, allowing trailing spaces: "ALFACE (#123)" gives 123, while "ALFACE"
        // gives 0.
        var m = Regex.Match(texto ?? "", @"\(#(\d+)\)\s*$");
        return m.Success ? int.Parse(m.Groups[1].Value) : 0;
    }

    /// <summary>As listas (AutoComplete) na ordem alfabética.</summary>
    private void CarregarListas()
    {
        // Items are built as "name (#code)" to match CodigoDe; any exception is swallowed, leaving
        // the lists as far as they got.
        try
        {
            var clientes = MySql.ReadMySql("select codigo, apelido from clientes order by apelido", 0)
                .Rows.Cast<DataRow>().Select(r => $"{Convert.ToString(r["apelido"])?.Trim()} (#{r["codigo"]})").ToArray();
            CmbCliente.Items.AddRange(clientes);
            CmbCliente.AutoCompleteCustomSource.AddRange(clientes);

            var produtos = MySql.ReadMySql("select codigo, descricao from produtos order by descricao", 0)
                .Rows.Cast<DataRow>().Select(r => $"{Convert.ToString(r["descricao"])?.Trim()} (#{r["codigo"]})").ToArray();
            CmbProduto.Items.AddRange(produtos);
            CmbProduto.AutoCompleteCustomSource.AddRange(produtos);
        }
        catch { }
    }

    private void Carregar()
    {
        // Checked on every reload; on failure, Todas and the grid keep their previous contents.
        if (!MemoriaCliente.CriarTabela())
        {
            Aviso("Não foi possível criar a tabela de memórias no banco (verifique a permissão do usuário do MySQL).");
            return;
        }
        Todas = MemoriaCliente.Todas();
        Preencher();
    }

    private void Preencher()
    {
        // The query and each row's name plus description both go through Norm before Contains; an
        // empty query shows everything.
        string q = InterpretadorPedido.Norm(TxtBusca.Text.Trim());
        Grid.Rows.Clear();
        foreach (var m in Todas)
        {
            var texto = m.Descricao();
            if (q.Length > 0 && !InterpretadorPedido.Norm(m.NomeCliente + " " + texto).Contains(q)) continue;

            string tipo = m.Tipo == "embalagem" ? (m.Unidade == "molho" ? "Molho / amarrado" : "Caixa") : "Nota";
            // Any origin other than "manual" is shown quoted as the client's own words.
            string origem = m.Origem == "manual" ? "posto à mão" : "ele escreveu: \"" + m.Origem + "\"";
            // Cell order must follow the column order; Id goes last into the hidden ColId read by
            // BtExcluir. An empty name falls back to "#IdCliente", and a MinValue date is left
            // blank.
            Grid.Rows.Add(
                m.NomeCliente.Length > 0 ? m.NomeCliente : "#" + m.IdCliente,
                tipo,
                texto,
                origem,
                m.Criado == DateTime.MinValue ? "" : m.Criado.ToString("dd/MM/yy HH:mm"),
                m.Id);
        }

        Grid.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);

        // An empty grid tells apart "nothing stored" from "filter matched nothing".
        LbTotal.Text = Grid.Rows.Count == 0
            ? (Todas.Count == 0 ? "Nada guardado ainda. A IA guarda sozinha quando o cliente conta algo que vale para os próximos pedidos."
                                : "Nada encontrado.")
            : $"{Grid.Rows.Count} memória(s)";
        BtExcluir.Enabled = Grid.Rows.Count > 0;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-style layout; the handlers wired here are search text, type change, the three
    /// buttons and Load.
    /// </summary>
    private void InitializeComponent()
    {
        Painel = new Panel();
        LbTitulo = new Label();
        LbDica = new Label();
        TxtBusca = new TextBox();
        Grid = new DataGridView();
        ColCliente = new DataGridViewTextBoxColumn();
        ColTipo = new DataGridViewTextBoxColumn();
        ColMemoria = new DataGridViewTextBoxColumn();
        ColOrigem = new DataGridViewTextBoxColumn();
        ColData = new DataGridViewTextBoxColumn();
        ColId = new DataGridViewTextBoxColumn();
        LbTotal = new Label();
        LbNova = new Label();
        CmbCliente = new ComboBox();
        CmbTipo = new ComboBox();
        CmbProduto = new ComboBox();
        NumValor = new NumericUpDown();
        TxtTexto = new TextBox();
        BtAdicionar = new Button();
        LbStatus = new Label();
        BtExcluir = new Button();
        BtFechar = new Button();
        Painel.SuspendLayout();
        ((ISupportInitialize)Grid).BeginInit();
        ((ISupportInitialize)NumValor).BeginInit();
        SuspendLayout();

        // Painel
        Painel.BackColor = Color.FromArgb(14, 14, 14);
        Painel.Controls.Add(LbTitulo);
        Painel.Controls.Add(LbDica);
        Painel.Controls.Add(TxtBusca);
        Painel.Controls.Add(Grid);
        Painel.Controls.Add(LbTotal);
        Painel.Controls.Add(LbNova);
        Painel.Controls.Add(CmbCliente);
        Painel.Controls.Add(CmbTipo);
        Painel.Controls.Add(CmbProduto);
        Painel.Controls.Add(NumValor);
        Painel.Controls.Add(TxtTexto);
        Painel.Controls.Add(BtAdicionar);
        Painel.Controls.Add(LbStatus);
        Painel.Controls.Add(BtExcluir);
        Painel.Controls.Add(BtFechar);
        Painel.Dock = DockStyle.Fill;
        Painel.Location = new Point(2, 2);
        Painel.Name = "Painel";
        Painel.Size = new Size(1000, 620);
        Painel.TabIndex = 0;

        // LbTitulo
        LbTitulo.AutoSize = true;
        LbTitulo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
        LbTitulo.ForeColor = Color.White;
        LbTitulo.Location = new Point(16, 14);
        LbTitulo.Name = "LbTitulo";
        LbTitulo.Size = new Size(268, 32);
        LbTitulo.TabIndex = 0;
        LbTitulo.Text = "MEMÓRIA DOS CLIENTES";

        // LbDica
        LbDica.AutoSize = true;
        LbDica.Font = new Font("Segoe UI", 9f);
        LbDica.ForeColor = Color.Silver;
        LbDica.Location = new Point(18, 48);
        LbDica.Name = "LbDica";
        LbDica.Size = new Size(690, 20);
        LbDica.TabIndex = 1;
        LbDica.Text = "O que a IA aprendeu nas conversas e usa nos próximos pedidos. Apague o que não serve; acrescente o que quiser que ela saiba.";

        // TxtBusca
        TxtBusca.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        TxtBusca.BackColor = Color.FromArgb(32, 32, 32);
        TxtBusca.BorderStyle = BorderStyle.FixedSingle;
        TxtBusca.ForeColor = Color.White;
        TxtBusca.Location = new Point(740, 18);
        TxtBusca.Name = "TxtBusca";
        TxtBusca.PlaceholderText = "Buscar cliente ou texto...";
        TxtBusca.Size = new Size(244, 30);
        TxtBusca.TabIndex = 2;
        TxtBusca.TextChanged += TxtBusca_TextChanged;

        // Grid
        Grid.AllowUserToAddRows = false;
        Grid.AllowUserToDeleteRows = false;
        Grid.AllowUserToResizeRows = false;
        Grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        Grid.BackgroundColor = Color.FromArgb(28, 28, 28);
        Grid.BorderStyle = BorderStyle.None;
        Grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        Grid.Columns.AddRange(new DataGridViewColumn[] { ColCliente, ColTipo, ColMemoria, ColOrigem, ColData, ColId });
        Grid.Location = new Point(16, 80);
        Grid.Name = "Grid";
        Grid.ReadOnly = true;
        Grid.RowHeadersVisible = false;
        Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        Grid.Size = new Size(968, 370);
        Grid.TabIndex = 3;

        // ColCliente
        ColCliente.FillWeight = 18f;
        ColCliente.HeaderText = "CLIENTE";
        ColCliente.Name = "ColCliente";
        ColCliente.ReadOnly = true;

        // ColTipo
        ColTipo.FillWeight = 11f;
        ColTipo.HeaderText = "TIPO";
        ColTipo.Name = "ColTipo";
        ColTipo.ReadOnly = true;

        // ColMemoria
        ColMemoria.FillWeight = 37f;
        ColMemoria.HeaderText = "O QUE A IA SABE";
        ColMemoria.Name = "ColMemoria";
        ColMemoria.ReadOnly = true;

        // ColOrigem
        ColOrigem.FillWeight = 23f;
        ColOrigem.HeaderText = "DE ONDE VEIO";
        ColOrigem.Name = "ColOrigem";
        ColOrigem.ReadOnly = true;

        // ColData
        ColData.FillWeight = 11f;
        ColData.HeaderText = "QUANDO";
        ColData.Name = "ColData";
        ColData.ReadOnly = true;

        // ColId
        ColId.HeaderText = "Id";
        ColId.Name = "ColId";
        ColId.ReadOnly = true;
        ColId.Visible = false;

        // LbTotal
        LbTotal.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        LbTotal.AutoSize = true;
        LbTotal.Font = new Font("Segoe UI", 9f);
        LbTotal.ForeColor = Color.Silver;
        LbTotal.Location = new Point(16, 456);
        LbTotal.Name = "LbTotal";
        LbTotal.Size = new Size(0, 20);
        LbTotal.TabIndex = 4;

        // LbNova
        LbNova.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        LbNova.AutoSize = true;
        LbNova.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        LbNova.ForeColor = Color.White;
        LbNova.Location = new Point(16, 488);
        LbNova.Name = "LbNova";
        LbNova.Size = new Size(470, 21);
        LbNova.TabIndex = 5;
        LbNova.Text = "NOVA MEMÓRIA — cliente, tipo e produto/quantidade (ou o texto)";

        // CmbCliente
        CmbCliente.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        CmbCliente.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        CmbCliente.AutoCompleteSource = AutoCompleteSource.ListItems;
        CmbCliente.BackColor = Color.FromArgb(32, 32, 32);
        CmbCliente.FlatStyle = FlatStyle.Flat;
        CmbCliente.ForeColor = Color.White;
        CmbCliente.Location = new Point(16, 514);
        CmbCliente.Name = "CmbCliente";
        CmbCliente.Size = new Size(260, 31);
        CmbCliente.TabIndex = 6;

        // CmbTipo
        CmbTipo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        CmbTipo.BackColor = Color.FromArgb(32, 32, 32);
        CmbTipo.DropDownStyle = ComboBoxStyle.DropDownList;
        CmbTipo.FlatStyle = FlatStyle.Flat;
        CmbTipo.ForeColor = Color.White;
        CmbTipo.Items.AddRange(new object[] { "Caixa (unidades)", "Molho / amarrado (unidades)", "Nota (texto livre)" });
        CmbTipo.Location = new Point(284, 514);
        CmbTipo.Name = "CmbTipo";
        CmbTipo.Size = new Size(190, 31);
        CmbTipo.TabIndex = 7;
        CmbTipo.SelectedIndexChanged += CmbTipo_SelectedIndexChanged;

        // CmbProduto
        CmbProduto.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        CmbProduto.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
        CmbProduto.AutoCompleteSource = AutoCompleteSource.ListItems;
        CmbProduto.BackColor = Color.FromArgb(32, 32, 32);
        CmbProduto.FlatStyle = FlatStyle.Flat;
        CmbProduto.ForeColor = Color.White;
        CmbProduto.Location = new Point(482, 514);
        CmbProduto.Name = "CmbProduto";
        CmbProduto.Size = new Size(250, 31);
        CmbProduto.TabIndex = 8;

        // NumValor
        NumValor.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        NumValor.BackColor = Color.FromArgb(32, 32, 32);
        NumValor.BorderStyle = BorderStyle.FixedSingle;
        NumValor.ForeColor = Color.White;
        NumValor.Location = new Point(740, 514);
        NumValor.Maximum = 1000;
        NumValor.Name = "NumValor";
        NumValor.Size = new Size(90, 30);
        NumValor.TabIndex = 9;
        NumValor.TextAlign = HorizontalAlignment.Right;

        // TxtTexto
        TxtTexto.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        TxtTexto.BackColor = Color.FromArgb(32, 32, 32);
        TxtTexto.BorderStyle = BorderStyle.FixedSingle;
        TxtTexto.ForeColor = Color.White;
        TxtTexto.Location = new Point(482, 514);
        TxtTexto.MaxLength = 200;
        TxtTexto.Name = "TxtTexto";
        TxtTexto.PlaceholderText = "Ex.: quando ele fala crespa é a roxa";
        TxtTexto.Size = new Size(348, 30);
        TxtTexto.TabIndex = 10;
        TxtTexto.Visible = false;

        // BtAdicionar
        BtAdicionar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        BtAdicionar.BackColor = Color.FromArgb(22, 163, 74);
        BtAdicionar.Cursor = Cursors.Hand;
        BtAdicionar.FlatAppearance.BorderSize = 0;
        BtAdicionar.FlatStyle = FlatStyle.Flat;
        BtAdicionar.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        BtAdicionar.ForeColor = Color.White;
        BtAdicionar.Location = new Point(838, 510);
        BtAdicionar.Name = "BtAdicionar";
        BtAdicionar.Size = new Size(146, 38);
        BtAdicionar.TabIndex = 11;
        BtAdicionar.Text = "+ GUARDAR";
        BtAdicionar.UseVisualStyleBackColor = false;
        BtAdicionar.Click += BtAdicionar_Click;

        // LbStatus
        LbStatus.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        LbStatus.AutoSize = true;
        LbStatus.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        LbStatus.ForeColor = Color.FromArgb(255, 215, 90);
        LbStatus.Location = new Point(16, 574);
        LbStatus.Name = "LbStatus";
        LbStatus.Size = new Size(0, 21);
        LbStatus.TabIndex = 12;

        // BtExcluir
        BtExcluir.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        BtExcluir.BackColor = Color.FromArgb(185, 28, 28);
        BtExcluir.Cursor = Cursors.Hand;
        BtExcluir.FlatAppearance.BorderSize = 0;
        BtExcluir.FlatStyle = FlatStyle.Flat;
        BtExcluir.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        BtExcluir.ForeColor = Color.White;
        BtExcluir.Location = new Point(690, 566);
        BtExcluir.Name = "BtExcluir";
        BtExcluir.Size = new Size(140, 38);
        BtExcluir.TabIndex = 13;
        BtExcluir.Text = "APAGAR";
        BtExcluir.UseVisualStyleBackColor = false;
        BtExcluir.Click += BtExcluir_Click;

        // BtFechar
        BtFechar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        BtFechar.BackColor = Color.FromArgb(45, 45, 48);
        BtFechar.Cursor = Cursors.Hand;
        BtFechar.FlatAppearance.BorderSize = 0;
        BtFechar.FlatStyle = FlatStyle.Flat;
        BtFechar.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        BtFechar.ForeColor = Color.White;
        BtFechar.Location = new Point(838, 566);
        BtFechar.Name = "BtFechar";
        BtFechar.Size = new Size(146, 38);
        BtFechar.TabIndex = 14;
        BtFechar.Text = "FECHAR";
        BtFechar.UseVisualStyleBackColor = false;
        BtFechar.Click += BtFechar_Click;

        // TelaMemorias
        AutoScaleDimensions = new SizeF(9f, 23f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(37, 99, 235);
        ClientSize = new Size(1004, 624);
        Controls.Add(Painel);
        Font = new Font("Segoe UI", 10f);
        FormBorderStyle = FormBorderStyle.None;
        Name = "TelaMemorias";
        Padding = new Padding(2);
        StartPosition = FormStartPosition.CenterParent;
        Text = "Memória dos clientes";
        Load += TelaMemorias_Load;
        Painel.ResumeLayout(false);
        Painel.PerformLayout();
        ((ISupportInitialize)Grid).EndInit();
        ((ISupportInitialize)NumValor).EndInit();
        ResumeLayout(false);
    }
}
