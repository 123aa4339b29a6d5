/*
 * A modal dialog that creates or updates one row of the veiculos table. The caller sets Edição and
 * CodVeiculo beforehand when editing. Salvar picks an update or an insert from Edição and runs it
 * with parameters, all trimmed. After an insert, it stores the new key in CodVeiculo. Modificou
 * becomes true only after a successful save, so a caller checks it once the dialog has closed to
 * decide whether to reload.
 */
using MySqlConnector;

namespace BrinoNor.Gastos
{
    // Cadastro (ou edição, com Edição e CodVeiculo) de um veículo da tabela veiculos.
    public class CadastrarVeiculos : Form
    {
        public bool Modificou { get; private set; }
        public bool Edição { get; set; }
        /// <summary>
        /// Key of the row to update. After a new vehicle is inserted, it holds the generated key.
        /// </summary>
        public string CodVeiculo { get; set; } = "";

        internal readonly TextBox TxtNome = new() { Width = 300 };
        internal readonly TextBox TxtPlaca = new() { Width = 300, CharacterCasing = CharacterCasing.Upper };
        internal readonly TextBox TxtCodExterno = new() { Width = 300 };
        /// <summary>
        /// Keeps the default editable style, so CbCor.Text may hold a colour that is not in the
        /// list.
        /// </summary>
        internal readonly ComboBox CbCor = new() { Width = 300 };
        internal readonly Button BtSalvar = new() { Text = "Salvar", Width = 140, Height = 34 };
        private readonly Button BtCancelar = new() { Text = "Cancelar", Width = 140, Height = 34 };

        public CadastrarVeiculos()
        {
            Text = "Veículo";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 330);
            CbCor.Items.AddRange(new object[] { "BRANCO", "PRATA", "PRETO", "CINZA", "VERMELHO", "AZUL", "VERDE", "AMARELO" });
            var painel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(16) };
            // Each caption Label is added right before its field, so the top-down panel shows them
            // in pairs.
            foreach (var (rotulo, campo) in new (string, Control)[] { ("Nome", TxtNome), ("Placa", TxtPlaca), ("Cor", CbCor), ("Código externo", TxtCodExterno) })
            {
                painel.Controls.Add(new Label { Text = rotulo, AutoSize = true, ForeColor = Color.White });
                painel.Controls.Add(campo);
            }
            var botoes = new FlowLayoutPanel { AutoSize = true };
            botoes.Controls.AddRange(new Control[] { BtSalvar, BtCancelar });
            painel.Controls.Add(botoes);
            Controls.Add(painel);
            Tela.EstilizarDialogo(this, BtSalvar, BtCancelar);
            BtSalvar.Click += (s, e) => Salvar();
            BtCancelar.Click += (s, e) => Close();
        }

        private void Salvar()
        {
            // Only Nome is required. Cor, Placa and CodExterno may be saved as empty strings.
            if (TxtNome.Text.Trim().Length == 0) { Global.Aviso("Informe o nome do veículo."); return; }
            // The insert runs a second statement, select last_insert_id(), in the same batch, so
            // ExecuteScalar returns the new key. The update returns no result, so its scalar is
            // null.
            string sql = Edição
                ? "update veiculos set Nome=@n, Cor=@c, Placa=@p, CodExterno=@x where Codigo=@cod"
                : "insert into veiculos (Nome, Cor, Placa, CodExterno) values (@n, @c, @p, @x); select last_insert_id()";
            try
            {
                using var con = new MySqlConnection(MySql.ender_mysql);
                con.Open();
                using var cmd = new MySqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@n", TxtNome.Text.Trim());
                cmd.Parameters.AddWithValue("@c", CbCor.Text.Trim());
                cmd.Parameters.AddWithValue("@p", TxtPlaca.Text.Trim());
                cmd.Parameters.AddWithValue("@x", TxtCodExterno.Text.Trim());
                // The insert text has no @cod, so this value only matters for the update.
                cmd.Parameters.AddWithValue("@cod", CodVeiculo);
                object? novo = cmd.ExecuteScalar();
                // When editing, CodVeiculo is left as the caller set it.
                if (!Edição) CodVeiculo = Convert.ToString(novo) ?? "";
            }
            catch (Exception ex) { Global.Aviso("Não foi possível salvar o veículo: " + ex.Message); return; }
            Modificou = true;
            Close();
        }
    }
}
