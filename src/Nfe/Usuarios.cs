/*
 * Lists the Usuarios table (Id, Nome and Cpf_Cnpj) in a read-only grid and opens the
 * CadastroUsuario form to edit or create a record. Load fills the grid. Enter or a double-click
 * calls Editar, which reads the full row by Id, fills the form's fields and combos and shows it
 * modally. The new-record button shows the same form with defaults. In both cases the grid is
 * reloaded only when the dialog reports Modificou.
 */
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;
using ACBrLib.NFe;
using BrinoNor.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;

namespace BrinoNor.Nfe
{
    public partial class Usuarios : Form
    {
        public Usuarios()
        {
            // Styling runs after InitializeComponent because the grid and button must exist first.
            InitializeComponent();
            Tela.EstilizarGrid(dataGridView1, true);
            Tela.EstilizarBotao(BtCadastar, Tela.Verde);
        }

        private void DataGridView1_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter || dataGridView1.CurrentRow == null)
                return;

            // Marks Enter as handled and suppressed so it is not processed further, then edits the
            // row that was current.
            e.Handled = e.SuppressKeyPress = true;
            Editar(dataGridView1.CurrentRow.Index);
        }

        private void Usuarios_Load(object? sender, EventArgs e)
        {
            AtualizarDataGrid();
        }

        private void AtualizarDataGrid()
        {
            string sql = "select Id,Nome,Cpf_Cnpj from Usuarios";
            DataTable Dt = MySql.ReadMySql(sql, 1);
            // A result with no columns leaves the grid as it was instead of clearing it.
            if (Dt.Columns.Count == 0) return;

            dataGridView1.Rows.Clear();
            // The grid was just cleared and does not allow user-added rows, so grid row x matches
            // table row x.
            for (int x = 0; x < Dt.Rows.Count; x++)
            {
                dataGridView1.Rows.Add();
                dataGridView1["Codigo", x].Value = Dt.Rows[x]["Id"].ToString();
                dataGridView1["Nome", x].Value = Dt.Rows[x]["Nome"].ToString();
                dataGridView1["Cnpj", x].Value = Dt.Rows[x]["Cpf_Cnpj"].ToString();
            }
        }

        private void DataGridView1_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the column header, which has nothing to edit.
            if (e.RowIndex < 0) return;
            Editar(e.RowIndex);
        }

        private void Editar(int linha)
        {
            string codigo = dataGridView1["Codigo", linha].Value?.ToString() ?? string.Empty;
            // A non-numeric or empty code returns before any query, so only an integer reaches the
            // concatenated SQL below.
            if (!int.TryParse(codigo, out int idEdicao)) return;

            CadastroUsuario cadastro = new();

            string sql = "select * from Usuarios where Id = " + codigo;
            DataTable Dt = MySql.ReadMySql(sql, 1);
            if (MySql.Error || Dt.Rows.Count == 0) return;

            cadastro.TxtApelido.Text = Dt.Rows[0]["NomeFantasia"].ToString();
            cadastro.TxtNome.Text = Dt.Rows[0]["Nome"].ToString();
            cadastro.TxtEnder.Text = Dt.Rows[0]["Ender"].ToString();
            cadastro.TxtBairro.Text = Dt.Rows[0]["Bairro"].ToString();
            cadastro.TxtCidade.Text = Dt.Rows[0]["Municipio"].ToString();
            cadastro.TxtTel.Text = Dt.Rows[0]["Tel"].ToString();
            cadastro.TxtCep.Text = Dt.Rows[0]["Cep"].ToString();
            cadastro.TxtEmail.Text = Dt.Rows[0]["Email"].ToString();
            cadastro.TxtNumero.Text = Dt.Rows[0]["Numero"].ToString();
            cadastro.TxtCodMun.Text = Dt.Rows[0]["cMun"].ToString();
            cadastro.TxtBeneficio.Text = Dt.Rows[0]["Beneficio"].ToString();
            cadastro.TxtAlicota.Text = Dt.Rows[0]["Alicota"].ToString(); 
            cadastro.TxtAlicotaCbs.Text = Dt.Rows[0]["vlCbs"].ToString();
            cadastro.TxtAlicotaIsb.Text = Dt.Rows[0]["vlIbs"].ToString();
            cadastro.TxtClasseIbsCbs.Text = Dt.Rows[0]["ClasseIbsCbs"].ToString();
            cadastro.TxtIncrissaoEstadual.Text = Dt.Rows[0]["Ie"].ToString();

            // A document of exactly 11 characters checks the person box; any other length leaves
            // the box as the form set it.
            if (Dt.Rows[0]["Cpf_Cnpj"].ToString()?.Length == 11)
                cadastro.CbPessoaFisica.Checked = true;

            cadastro.TxtCpf.Text = Dt.Rows[0]["Cpf_Cnpj"].ToString();
            // Lists and data sources are loaded before the selections below, which look up entries
            // in them.
            cadastro.CbCstSimplesNacional.DataSource = TiposCstIcms.CstSimpleNacional;
            cadastro.CbCstNormal.DataSource = TiposCstIcms.CstNormal;
            cadastro.CbTribPis.Items.AddRange([.. TiposCstIcms.CST_PIS_COFINS]);
            cadastro.CbTribCofins.Items.AddRange([.. TiposCstIcms.CST_PIS_COFINS]);
            cadastro.CbCrt.DataSource = Enum.GetValues(typeof(CRT));
            cadastro.CbMdIcms.DataSource = Enum.GetValues(typeof(MotivoDesoneracaoICMS));
            cadastro.CbCstIpi.DataSource = Enum.GetValues(typeof(CSTIPI));
            cadastro.CmbCstIbsCbs.DataSource = Enum.GetValues(typeof(CSTIBSCBS));

            cadastro.TxtSerie.Text = Dt.Rows[0]["Serie"].ToString();
            cadastro.TxtPis.Text = Dt.Rows[0]["vlPis"].ToString();
            cadastro.TxtCofins.Text = Dt.Rows[0]["vlCofins"].ToString();

            string Tpis = Dt.Rows[0]["tPis"].ToString();
            string Tcofins = Dt.Rows[0]["tCofins"].ToString();
            string CstIcms = Dt.Rows[0]["CstIcms"].ToString();

            // Picks the first entry that starts with the stored code; FindIndex gives -1 when none
            // matches, which leaves the combo with no selection.
            cadastro.CbTribPis.SelectedIndex = TiposCstIcms.CST_PIS_COFINS.FindIndex(x => x.StartsWith(Tpis));
            cadastro.CbTribCofins.SelectedIndex = TiposCstIcms.CST_PIS_COFINS.FindIndex(x => x.StartsWith(Tcofins));
            cadastro.CbCrt.SelectedItem = (CRT)Convert.ToInt32(Dt.Rows[0]["Crt"]);
            cadastro.CbMdIcms.SelectedItem = (MotivoDesoneracaoICMS)Convert.ToInt32(Dt.Rows[0]["Md_Icms"]);
            cadastro.CbCstIpi.SelectedItem = (CSTIPI)Convert.ToInt32(Dt.Rows[0]["CstIpi"]);

            // A two-character CstIcms is looked up in the normal list and a three-character one in
            // the Simples Nacional list, each showing only its own combo; other lengths make
            // neither visible here.
            if (CstIcms.Length == 2)
            {
                cadastro.CbCstNormal.Visible = true;
                cadastro.CbCstNormal.SelectedIndex =
                    TiposCstIcms.CstNormal.FindIndex(x => x.StartsWith(CstIcms));
            }
            else if (CstIcms.Length == 3)
            {
                cadastro.CbCstSimplesNacional.Visible = true;
                cadastro.CbCstSimplesNacional.SelectedIndex =
                    TiposCstIcms.CstSimpleNacional.FindIndex(x => x.StartsWith(CstIcms));
            }

            cadastro.CbUf.SelectedItem = Dt.Rows[0]["Uf"].ToString();
            // Edicao and IdUsuario tell the form it is editing the record with this Id rather than
            // creating one.
            cadastro.Edicao = true;
            cadastro.IdUsuario = Convert.ToInt32(codigo);

            Sombra.ShowDialogComSombra(cadastro, this);
            if (cadastro.Modificou)
                AtualizarDataGrid();
        }

        private void BtCadastar_Click(object? sender, EventArgs e)
        {
            // Only the normal CST combo is made visible for a new record. The defaults set below
            // are mdiOutros, the first PIS and COFINS entries and UF RJ, and Edicao is not set.
            CadastroUsuario cadastro = new()
            {
                CbCstSimplesNacional = { DataSource = TiposCstIcms.CstSimpleNacional },
                CbCstNormal = { DataSource = TiposCstIcms.CstNormal, Visible = true }
            };
            cadastro.CbTribPis.Items.AddRange([.. TiposCstIcms.CST_PIS_COFINS]);
            cadastro.CbTribCofins.Items.AddRange([.. TiposCstIcms.CST_PIS_COFINS]);

            cadastro.CbCrt.DataSource = Enum.GetValues(typeof(CRT));
            cadastro.CbMdIcms.DataSource = Enum.GetValues(typeof(MotivoDesoneracaoICMS));
            cadastro.CbMdIcms.SelectedItem = MotivoDesoneracaoICMS.mdiOutros;
            cadastro.CbCstIpi.DataSource = Enum.GetValues(typeof(CSTIPI));
            cadastro.CmbCstIbsCbs.DataSource = Enum.GetValues(typeof(CSTIBSCBS));

            cadastro.CbTribPis.SelectedIndex = 0;
            cadastro.CbTribCofins.SelectedIndex = 0;
            cadastro.CbUf.SelectedItem = "RJ";

            Sombra.ShowDialogComSombra(cadastro, this);
            if (cadastro.Modificou)
                AtualizarDataGrid();
        }
    }
}
