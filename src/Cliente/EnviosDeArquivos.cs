/*
 * Lists, adds, edits and deletes the automatic-delivery contacts of one client, each stored as a
 * JSON-serialized ViewContatoCliente in the Contato column of a ContatosClientesAuto row. Load
 * fills the grid from the table. The Cadastrar button validates the inputs, then inserts or
 * updates depending on whether a row was double-clicked first. The Delete key removes the selected
 * row from the table and the grid. Editar, IdEditar and RowDgvPessoa carry the edit state from the
 * double-click handler to EditarContato, which resets them after a successful save.
 */
using System;
using System.Text.Json;
using System.Windows.Forms;

namespace BrinoNor.Cliente
{
    public partial class EnviosDeArquivos : Form
    {
        public EnviosDeArquivos(int _IdCliente, string _Nome)
        {
            // The controls exist only after InitializeComponent, so it must come before the Tela
            // styling calls and the LbNome assignment.
            InitializeComponent();
            Tela.EstilizarDialogo(this, BtCadastrar, BtSair, Tela.Azul, false, true);
            Tela.EstilizarGrid(DgvPessoas, false);
            IdCliente = _IdCliente;
            LbNome.Text = "CLIENTE: " + _Nome;
        }

        /// <summary>
        /// These hold -1 and false except between a double-click on a row and a successful save.
        /// RowDgvPessoa is the grid row that EditarContato rewrites.
        /// </summary>
        private int IdEditar = -1;
        private int RowDgvPessoa = -1;
        private readonly int IdCliente = -1;
        private bool Editar = false;

        private void EnviosDeArquivos_Load(object sender, EventArgs e)
        {
            var read = MySql.ReadMySql($"select * from ContatosClientesAuto where IdCliente = {IdCliente}", 1);
            // On a read error the grid stays empty.
            if (MySql.Error)
                return;

            int rowIndex = 0;
            foreach (System.Data.DataRow row in read.Rows)
            {
                // A null result from deserialization becomes an empty view, so the row still
                // appears with default values.
                var Deserialize = JsonSerializer.Deserialize<ViewContatoCliente>((string)row["Contato"]) ?? new ViewContatoCliente();

                // The grid starts empty on load, so the counter always matches the index of the
                // row just added.
                DgvPessoas.Rows.Add();
                DgvPessoas["Id", rowIndex].Value = (int)row["Id"];
                DgvPessoas["Pessoa", rowIndex].Value = Deserialize.Pessoa;
                DgvPessoas["Email", rowIndex].Value = Deserialize.Email;
                DgvPessoas["WhatsApp", rowIndex].Value = Deserialize.WhatsApp;
                DgvPessoas["Danf", rowIndex].Value = Deserialize.Danf ? "SIM" : "NÃO";
                DgvPessoas["Xml", rowIndex].Value = Deserialize.Xml ? "SIM" : "NÃO";
                DgvPessoas["Boleto", rowIndex].Value = Deserialize.Boleto ? "SIM" : "NÃO";
                rowIndex++;

            }
        }

        private void BtCadastrar_Click(object sender, EventArgs e)
        {
            if (TxtPessoa.Text.Length < 2)
            {
                Global.Aviso("Preencha o nome da pessoa.");
                TxtPessoa.Focus();
                return;
            }

            // The mask literals are stripped to count digits. For example, "(11)98765-4321"
            // becomes "11987654321", which has 11 digits.
            string whatsapp = TxtWhatsApp.Text.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");
            // Passes if either the e-mail is valid or the number has at least 10 digits.
            if (!Global.ValidaEnderecoEmail(TxtEmail.Text) && whatsapp.Length < 10)
            {
                Global.Aviso("Preencha o e-mail ou WhatsApp.");
                return;
            }

            if (!CbDanf.Checked && !CbXml.Checked && !CbBoleto.Checked)
            {
                Global.Aviso("Selecione pelo menos uma opção de envio.");
                return;
            }

            // Rejects a partly typed number even when the e-mail is valid. For example, 8 digits
            // is rejected here, while 0 digits is accepted.
            if (whatsapp.Length > 0 && whatsapp.Length < 10)
            {
                Global.Aviso("Verifique o numero de WhatsApp");
                return;
            }

            // The stored number keeps its mask literals, for example "(11)98765-4321". An empty
            // number is stored as "".
            if (whatsapp.Length >= 10)
                whatsapp = TxtWhatsApp.Text;
            else
                whatsapp = "";

            ViewContatoCliente view = new()
            {
                Pessoa = TxtPessoa.Text.TrimEnd(),
                Email = TxtEmail.Text.TrimEnd(),
                WhatsApp = whatsapp,
                Danf = CbDanf.Checked,
                Xml = CbXml.Checked,
                Boleto = CbBoleto.Checked
            };

            if (Editar)
                EditarContato(view);
            else
                CadastrarContato(view);
        }

        private void CadastrarContato(ViewContatoCliente view)
        {
            // An Id below 1 means the insert failed, so the grid and the inputs stay unchanged.
            // The serialized JSON is escaped before it is placed in the SQL literal.
            long Id = MySql.WriteMySqlGetId($"insert into ContatosClientesAuto(IdCliente,Contato)values({IdCliente}, '{MySqlConnector.MySqlHelper.EscapeString(JsonSerializer.Serialize(view))}')", 1);
            if (Id < 1)
                return;

            DgvPessoas.Rows.Add();
            // AllowUserToAddRows is false, so there is no placeholder row, and the added row is
            // the last one.
            int rowIndex = DgvPessoas.Rows.Count - 1;
            DgvPessoas["Id", rowIndex].Value = Convert.ToInt32(Id);
            DgvPessoas["Pessoa", rowIndex].Value = view.Pessoa;
            DgvPessoas["Email", rowIndex].Value = view.Email;
            DgvPessoas["WhatsApp", rowIndex].Value = view.WhatsApp;
            DgvPessoas["Danf", rowIndex].Value = view.Danf ? "SIM" : "NÃO";
            DgvPessoas["Xml", rowIndex].Value = view.Xml ? "SIM" : "NÃO";
            DgvPessoas["Boleto", rowIndex].Value = view.Boleto ? "SIM" : "NÃO";

            // Only the text fields are cleared. The check boxes keep their state for the next
            // contact.
            Global.Aviso("Contato cadastrado com sucesso.");
            TxtEmail.Text = "";
            TxtWhatsApp.Text = "";
            TxtPessoa.Text = "";
        }

        private void EditarContato(ViewContatoCliente view)
        {
            // If the update fails, the edit state is kept so the user can try to save again.
            if (!MySql.WriteMySql($"update ContatosClientesAuto set Contato = '{MySqlConnector.MySqlHelper.EscapeString(JsonSerializer.Serialize(view))}' where Id = {IdEditar}", 1))
                return;

            DgvPessoas["Pessoa", RowDgvPessoa].Value = view.Pessoa;
            DgvPessoas["Email", RowDgvPessoa].Value = view.Email;
            DgvPessoas["WhatsApp", RowDgvPessoa].Value = view.WhatsApp;
            DgvPessoas["Danf", RowDgvPessoa].Value = view.Danf ? "SIM" : "NÃO";
            DgvPessoas["Xml", RowDgvPessoa].Value = view.Xml ? "SIM" : "NÃO";
            DgvPessoas["Boleto", RowDgvPessoa].Value = view.Boleto ? "SIM" : "NÃO";

            Global.Aviso("Contato editado com sucesso.");
            TxtEmail.Text = "";
            TxtWhatsApp.Text = "";
            TxtPessoa.Text = "";
            // Returns the form to add mode, and restores the button caption and icon.
            RowDgvPessoa = -1;
            Editar = false;
            IdEditar = -1;
            BtCadastrar.Text = "Cadastrar";
            BtCadastrar.Image = Properties.Resources.add_20x20;
        }

        private void DgvPessoas_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the column header reports row -1.
            if (e.RowIndex < 0)
                return;
            RowDgvPessoa = e.RowIndex;
            // The Id cell always holds a boxed int, set either by Load or by CadastrarContato, so
            // this cast matches.
            IdEditar = (int)DgvPessoas["Id", e.RowIndex].Value;
            Editar = true;
            TxtPessoa.Text = (string)DgvPessoas["Pessoa", e.RowIndex].Value;
            TxtEmail.Text = (string)DgvPessoas["Email", e.RowIndex].Value;
            // The stored masked text is fed back into the mask. An empty stored value clears the
            // box.
            TxtWhatsApp.Text = (string)DgvPessoas["WhatsApp", e.RowIndex].Value;
            CbDanf.Checked = (string)DgvPessoas["Danf", e.RowIndex].Value == "SIM";
            CbBoleto.Checked = (string)DgvPessoas["Boleto", e.RowIndex].Value == "SIM";
            CbXml.Checked = (string)DgvPessoas["Xml", e.RowIndex].Value == "SIM";
            BtCadastrar.Text = "Salvar alteração";
            BtCadastrar.Image = Properties.Resources.editar_25x25;
        }

        private void BtSair_Click(object sender, EventArgs e) => Close();

        private void DgvPessoas_KeyDown(object sender, KeyEventArgs e)
        {
            // MultiSelect is false, so at most one row can be selected. Any other key is ignored.
            if (DgvPessoas.SelectedRows.Count != 1) return;
            if (e.KeyCode != Keys.Delete) return;
            if (MessageBox.Show("Tem certeza que deseja excluir este contato?", "Atenção", MessageBoxButtons.YesNo) == DialogResult.No)
                return;

            int Id = (int)DgvPessoas.SelectedRows[0].Cells["Id"].Value;
            if (!MySql.WriteMySql($"delete from ContatosClientesAuto where Id = {Id}", 1))
                return;

            // The row leaves the grid only after the delete statement succeeds.
            DgvPessoas.Rows.Remove(DgvPessoas.SelectedRows[0]);
        }
    }
}
