/*
 * Shows one boleto as a two-column field and value list. It reads the boletos row joined to the
 * client name and lists its stored columns. If CaminhoTitulo names an existing file, it parses
 * that file as a JSON Titulo and adds the payer, the digitable line, the fine, the daily interest
 * and the instruction lines computed by JurosMulta. Any step that fails stops adding rows, and
 * rows already added stay on the list.
 */
using System.Data;
using BrinoNor.Boletos.Bancos;
using Newtonsoft.Json;

namespace BrinoNor.Boletos
{
    /// <summary>Detalhes de um boleto (duplo clique em BOLETOS): a linha de boletos e o título gravado.</summary>
    public class InformasçoesBoleto : Form
    {
        public readonly ListView LstInfor = new() { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Font = new Font("Segoe UI", 11F) };

        public InformasçoesBoleto(int idBoleto)
        {
            Text = "INFORMAÇÕES DO BOLETO";
            Size = new Size(760, 620);
            StartPosition = FormStartPosition.CenterParent;
            LstInfor.Columns.Add("Campo", 230);
            LstInfor.Columns.Add("Valor", 490);
            Controls.Add(LstInfor);
            // The left join keeps the boleto even when no client row matches, so NomeCliente can
            // be DBNull there.
            var dt = MySql.ReadMySql($"select boletos.*,clientes.Nome 'NomeCliente' from boletos left join clientes on boletos.IdCliente = clientes.codigo where boletos.Id = {idBoleto}", 1);
            // A database error or a missing Id leaves the form with only its two empty columns.
            if (MySql.Error || dt.Rows.Count == 0) return;
            DataRow r = dt.Rows[0];
            string[] status = ["NÃO REGISTRADO", "PENDENTE", "PAGO", "BAIXADO", "CANCELADO"];
            // A null Status counts as 0. A value outside 0–4 is shown as its number, so 7 shows
            // "7" instead of failing on the array index.
            int st = r["Status"] == DBNull.Value ? 0 : Convert.ToInt32(r["Status"]);
            Add("Número", r["NumBoleto"]);
            Add("Seu número", r["SeuNumero"]);
            Add("Cliente", r["Cliente"]);
            Add("Situação", st >= 0 && st < status.Length ? status[st] : st.ToString());
            Add("Valor", "R$ " + Tela.Moeda(Tela.Dec(r["VlBoleto"])));
            // Any value that is not a DateTime, DBNull included, leaves the due date blank.
            Add("Vencimento", r["Venc"] is DateTime v ? v.ToString("dd/MM/yyyy") : "");
            Add("Pedidos", r["IdVenda"]);
            Add("Nota fiscal", r["NotaFiscal"]);
            Add("Baixa", r["DescBaixa"]);
            Add("Última consulta", r["DhConsulta"]);
            string caminho = r["CaminhoTitulo"]?.ToString() ?? "";
            Add("Arquivo do título", caminho);
            Add("PDF", r["CaminhoPdf"]);
            // An empty path also fails this check, so the title rows are added only when the file
            // is really there.
            if (!File.Exists(caminho)) return;
            var t = JsonConvert.DeserializeObject<Titulo>(File.ReadAllText(caminho));
            if (t == null) return;
            Add("Pagador", t.Pagador.Nome + " - " + t.Pagador.CNPJCPF);
            Add("Endereço", $"{t.Pagador.Logradouro}, {t.Pagador.Numero} {t.Pagador.Complemento} - {t.Pagador.Bairro} - {t.Pagador.Cidade}/{t.Pagador.UF} - {t.Pagador.CEP}");
            Add("Linha digitável", t.LinhaDigitavel);
            Add("Multa", "R$ " + Tela.Moeda(JurosMulta.ValorMulta(t)));
            Add("Juros por dia", "R$ " + Tela.Moeda(JurosMulta.JurosPorDia(t)));
            foreach (var l in JurosMulta.InstrucoesPdf(t)) Add("Instrução", l);
        }

        /// <summary>
        /// DBNull and a null conversion both become empty text, so every item has exactly two
        /// cells.
        /// </summary>
        private void Add(string campo, object valor)
            => LstInfor.Items.Add(new ListViewItem([campo, valor == DBNull.Value ? "" : Convert.ToString(valor) ?? ""]));
    }
}
