/*
 * Weekly purchase grid. Carregar loads tabcompras joined with routes, suppliers and products,
 * SomenteLeitura leaves only the price and day columns editable, and each edited cell is written
 * at once by SalvarCelula from TabVendas, pulled in with using static. Adding and editing go
 * through dialogs and then reload the whole grid. The toolbar also opens windows for generating
 * orders, printing and WhatsApp. On Load, today is recorded in veranotacaocompra and earlier
 * unmarked days are listed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using static BrinoNor.TabVendas.TabVendas;

namespace BrinoNor.TabCompra
{
    /// <summary>
    /// Tabela semanal de compras (tabcompras): a quantidade de cada produto de cada fornecedor,
    /// por rota, em cada dia da semana. Dela saem os pedidos de compra do dia (GerarCompras), a
    /// lista impressa por rota e dia (Impressao) e os pedidos aos fornecedores pelo WhatsApp.
    /// </summary>
    public class TabCompras : Form, ITelaResponsiva
    {
        /// <summary>
        /// FullRowSelect keeps selections as whole rows, which IdsSelecionados and Editar read
        /// through SelectedRows.
        /// </summary>
        internal readonly DataGridView Dgv = new() { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        private readonly FlowLayoutPanel Barra = new() { Dock = DockStyle.Top, Height = 54, Padding = new Padding(6), BackColor = Tela.FundoPainel };

        public TabCompras()
        {
            Text = "TAB. COMPRAS";
            BackColor = Tela.Fundo;
            FormBorderStyle = FormBorderStyle.None;
            Tela.EstilizarGrid(Dgv, true);
            Botao(Barra, "ADICIONAR", Tela.Verde, Adicionar);
            Botao(Barra, "EDITAR", Tela.Azul, Editar);
            Botao(Barra, "GERAR COMPRAS", Tela.Laranja, () => { using var f = new GerarCompras(); f.ShowDialog(); });
            Botao(Barra, "IMPRIMIR", Tela.BotaoNeutro, () => { using var f = new Impressao(); f.ShowDialog(); });
            Botao(Barra, "WHATSAPP", Tela.Verde, () => { using var f = new EnviarPedidoWhatsApp(); f.ShowDialog(); });
            Controls.Add(Dgv);
            Controls.Add(Barra);
            Dgv.CellEndEdit += (_, e) => SalvarCelula(Dgv, "tabcompras", e);
            // The grid is loaded before the modal warning, so the data is already in place behind
            // it.
            Load += (_, _) => { Carregar(); AvisarDiasSemGerar("veranotacaocompra", new MessageBox_AnotouCarga(), m => m.txt_msg, m => m.cb_nao_mostrar); };
        }

        internal void Carregar()
        {
            // The day columns come from Dias, so their names match the ones SalvarCelula and
            // SomenteLeitura check. The left joins keep rows whose route, supplier or product is
            // missing, with null names.
            Dgv.DataSource = MySql.ReadMySql("select t.Id, r.Nome Rota, f.nome Fornecedor, p.descricao Produto, t.Preco, " +
                string.Join(", ", Dias.Select(d => "t." + d)) + ", t.manha, t.tarde, t.sec from tabcompras t" +
                " left join fornecedores f on f.codigo = t.IdForn left join produtos p on p.codigo = t.IdProd" +
                " left join rotasforn r on r.Codigo = t.IdRota order by Rota, Fornecedor, Produto", 1);
            // This has to run after DataSource is set, because binding is what creates the
            // columns.
            SomenteLeitura(Dgv);
        }

        private void Adicionar()
        {
            using var f = new AddProdForn();
            f.ShowDialog();
            // Any negative code stops the insert without touching the database.
            if (f.CodForn < 0 || f.CodProd < 0 || f.CodRota < 0) return;
            // The price text is parsed with pt-BR rules, so "12,50" becomes 12.50. sec stores the
            // opposite of Primario.
            Executar("insert into tabcompras (IdProd, IdForn, Preco, manha, tarde, sec, IdRota) values (@prod, @pessoa, @preco, @manha, @tarde, @sec, @rota)",
                new("@prod", f.CodProd), new("@pessoa", f.CodForn), new("@preco", decimal.Parse(f.Preço, Tela.PtBr)),
                new("@manha", f.Manha), new("@tarde", f.Tarde), new("@sec", !f.Primario), new("@rota", f.CodRota));
            Carregar();
        }

        private void Editar()
        {
            var ids = IdsSelecionados(Dgv);
            if (ids.Length == 0) return;
            using var f = new EditarInfor();
            // The dialog is prefilled from the first selected row only, but the update below
            // applies to every selected Id.
            var linha = Dgv.SelectedRows[0];
            f.comboBox1.Items.AddRange(Conf.Config.ListRotasForn.Select(x => x.Nome).ToArray());
            // FindIndex gives -1 when the row's route is not in the configured list, which leaves
            // the combo with no selection.
            f.comboBox1.SelectedIndex = Conf.Config.ListRotasForn.FindIndex(x => x.Nome == linha.Cells["Rota"].Value?.ToString());
            f.CbManha.Checked = Convert.ToBoolean(linha.Cells["manha"].Value);
            f.CbTarde.Checked = Convert.ToBoolean(linha.Cells["tarde"].Value);
            f.RbSecundario.Checked = Convert.ToBoolean(linha.Cells["sec"].Value);
            f.RbPrimario.Checked = !f.RbSecundario.Checked;
            f.ShowDialog();
            // A negative route code stops the update.
            if (f.CodRota < 0) return;
            foreach (int id in ids)
                Executar("update tabcompras set IdRota = @rota, manha = @manha, tarde = @tarde, sec = @sec where Id = @id",
                    new("@rota", f.CodRota), new("@manha", f.Manha), new("@tarde", f.Tarde), new("@sec", !f.Primario), new("@id", id));
            Carregar();
        }
    }
}
