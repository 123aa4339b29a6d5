/*
 * Shows a modal dialog that combines one person's sales and purchases of a day into a single
 * document and sends it to the printer, to a PDF or to a PNG image. The constructor reads the
 * day's totals from ParDoDia to show sale, purchase and balance, and preselects the paper from the
 * print configuration. Each button calls Documento, which has PedidoDetalhado.Montar build a new
 * DocumentoImpressao and shows the returned error text when the result is null. Montar reads one
 * registration row for client and supplier plus the item rows of each side, adds a group, the
 * items and a subtotal for the sale and then for the purchase, and ends with one block of totals
 * and the balance. VisualImpressao_Erros sizes an error text box inside a panel in one of two
 * layouts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using BrinoNor.Conf;
using static BrinoNor.Conf.ConfigGerais;
using PdfSharp.Pdf;

namespace BrinoNor.Impressao
{
    internal static class VisualImpressao_Erros
    {
        /// <summary>
        /// Leaves a 12-pixel margin on the sides. With final set, the box starts at the top and
        /// fills the panel except 80 pixels. Otherwise it starts at 152 and loses 216 pixels of
        /// height. For a 600x500 panel that gives (12, 12, 576, 420) or (12, 152, 576, 284).
        /// </summary>
        public static void Posicionar(Panel painel, RichTextBox erros, bool final)
        {
            var largura = painel.ClientSize.Width - 24;

            if (final)
            {
                erros.Bounds = new Rectangle(12, 12, largura, painel.ClientSize.Height - 80);
            }
            else
            {
                erros.Bounds = new Rectangle(12, 152, largura, painel.ClientSize.Height - 216);
            }
        }
    }
    // ---------------------------------------------------------------
    // IMPRIMIR DETALHADO - parte VENDA e parte COMPRA em 1 documento
    // ---------------------------------------------------------------
    // Usa ImpressaoDocumentos/DocumentoImpressao (impressão térmica, A4 e A5) e o
    // GeradorDocumento (PDF e foto).
    internal sealed class ImprimirDetalhado : Form
    {
        /// <summary>
        /// Day pair whose sales and purchases make up the document. Montar reads it again on every
        /// click.
        /// </summary>
        private readonly ParDoDia par;
        /// <summary>
        /// The paper choices are fields so that Imprimir can read their checked state after the
        /// constructor ends.
        /// </summary>
        private readonly RadioButton rbTermica = new() { Text = "TÉRMICA 80 mm" };
        private readonly RadioButton rbA4 = new() { Text = "A4" };
        private readonly RadioButton rbA5 = new() { Text = "A5" };
        private readonly CheckBox cbVisualizar = new() { Text = "VISUALIZAR ANTES DE IMPRIMIR" };

        /// <summary>
        /// The using declaration disposes the form when Abrir returns, so each call builds a new
        /// dialog from the pair it receives.
        /// </summary>
        public static void Abrir(Control dono, ParDoDia par)
        {
            using var f = new ImprimirDetalhado(par);
            Sombra.ShowDialogComSombra(f, dono);
        }

        private ImprimirDetalhado(ParDoDia par)
        {
            this.par = par;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(620, 430);
            Font = new Font("Segoe UI", 10F);

            var corpo = new Panel { BackColor = Tela.FundoPainel, Location = new Point(2, 2), Size = new Size(616, 426) };

            // The totals are computed once here for display only. The labels below do not refresh
            // if the orders change while the dialog is open.
            var totalVenda = par.TotalVendas();
            var totalCompra = par.TotalCompras();
            var saldo = ParDoDia.Saldo(totalVenda, totalCompra);

            Label tituloJanela = Texto("PEDIDO DETALHADO  •  VENDA + COMPRA", new Point(18, 14),
                new Font("Segoe UI", 13F, FontStyle.Bold), Color.White);
            Label pessoa = Texto($"{par.Nome}   •   {par.Data:dd/MM/yyyy}", new Point(18, 48),
                new Font("Segoe UI", 11F, FontStyle.Bold), Tela.ValorAzul);
            Label vendaCompra = Texto(
                $"Venda   R$ {Tela.Moeda(totalVenda.Liquido)}     Compra   R$ {Tela.Moeda(totalCompra.Liquido)}",
                new Point(18, 82), new Font("Segoe UI", 10.5F), Color.Gainsboro);
            // The amount is shown as an absolute value because the sign is already in the text
            // from RotuloSaldo. The colour follows the sign: white for zero, green for positive,
            // orange for negative. A balance of -50 shows "SALDO  •  VOCÊ PAGA A ELE" and R$ 50 in
            // orange.
            Label saldoLabel = Texto($"{PedidoDetalhado.RotuloSaldo(saldo)}   R$ {Tela.Moeda(Math.Abs(saldo))}", new Point(18, 110),
                new Font("Segoe UI", 14F, FontStyle.Bold), saldo == 0 ? Tela.ValorBranco : (saldo > 0 ? Tela.ValorVerde : Tela.ValorLaranja));
            Label aviso = Texto("Sai um documento só, com os itens da venda, os itens da compra e o saldo. " +
                "As impressões normais do pedido continuam como estavam.", new Point(18, 150),
                new Font("Segoe UI", 9.5F), Tela.TextoSuave);
            // AutoSize is turned off so the two sentences wrap inside a fixed 580x40 box instead
            // of running past the panel edge.
            aviso.AutoSize = false;
            aviso.Size = new Size(580, 40);

            Label papelTitulo = Texto("PAPEL", new Point(18, 204), new Font("Segoe UI", 9F, FontStyle.Bold), Tela.TextoSuave);
            // Começa no papel configurado para a impressão do pedido.
            int tipo = ConfigImpr.TpImpr_Ter_A4_A5.Pedidos;
            // Configured values 0, 1 and 2 map to thermal, A4 and A5. Any other value leaves all
            // three unchecked, and the next line then falls back to thermal so exactly one option
            // is selected.
            rbTermica.Checked = tipo == 0;
            rbA4.Checked = tipo == 1;
            rbA5.Checked = tipo == 2;
            if (!rbTermica.Checked && !rbA4.Checked && !rbA5.Checked) rbTermica.Checked = true;
            Posicionar(rbTermica, new Point(18, 228), 170);
            Posicionar(rbA4, new Point(196, 228), 90);
            Posicionar(rbA5, new Point(294, 228), 90);
            cbVisualizar.ForeColor = Color.White;
            cbVisualizar.AutoSize = true;
            cbVisualizar.Location = new Point(18, 266);

            Button btImprimir = Botao("IMPRIMIR", new Point(18, 322), new Size(190, 56), Tela.Verde);
            Button btPdf = Botao("GERAR PDF", new Point(220, 322), new Size(130, 56), Tela.Azul);
            Button btFoto = Botao("GERAR FOTO", new Point(362, 322), new Size(130, 56), Tela.Azul);
            Button btSair = Botao("SAIR", new Point(504, 322), new Size(94, 56), Tela.BotaoNeutro);

            btImprimir.Click += (_, _) => Imprimir();
            btPdf.Click += (_, _) => Gerar(foto: false);
            btFoto.Click += (_, _) => Gerar(foto: true);
            btSair.Click += (_, _) => Close();

            corpo.Controls.AddRange(new Control[] { tituloJanela, pessoa, vendaCompra, saldoLabel, aviso, papelTitulo,
                rbTermica, rbA4, rbA5, cbVisualizar, btImprimir, btPdf, btFoto, btSair });
            Controls.Add(corpo);
            // Runs after every control has been added to the panel, so the DPI scaling reaches all
            // of them.
            Tela.EscalarPorDpi(this);

            Tela.EstilizarDialogo(this, btImprimir, btSair, null, true, true);
        }

        /// <summary>
        /// Builds the document again on each click, so it reflects the database at that moment. On
        /// failure the user sees the message from Montar and callers get null.
        /// </summary>
        private DocumentoImpressao Documento()
        {
            var doc = PedidoDetalhado.Montar(par, out var erro);
            if (doc == null) Global.Aviso(erro);
            return doc;
        }

        private void Imprimir()
        {
            // A null document means the warning has already been shown, so printing just stops.
            var doc = Documento();
            if (doc == null) return;

            bool termica = rbTermica.Checked;
            bool a5 = rbA5.Checked;

            // PaperSize takes hundredths of an inch, so A4 827x1169 and A5 583x827 are the
            // portrait sheet sizes. The thermal roll uses a narrow custom size.
            var impressao = new ImpressaoDocumentos
            {
                DocumentosProntos = new List<DocumentoImpressao> { doc },
                Termica = termica,
                Papel = termica ? new PaperSize("Custom", 280, 13200)
                        : a5 ? new PaperSize("A5", 583, 827)
                        : new PaperSize("A4", 827, 1169),
                // A5 em paisagem só se a configuração PaisagemHorizontal_A5 estiver ligada.
                Paisagem = !termica && a5 && ConfigImpr.TpImpr_Ter_A4_A5.PaisagemHorizontal_A5,
                Visualizar = cbVisualizar.Checked,
                Tela = this
            };
            // Any failure inside Executar becomes a warning with the exception message instead of
            // ending the dialog.
            try
            {
                impressao.Executar();
            }
            catch (Exception ex)
            {
                Global.Aviso("Não foi possível imprimir: " + ex.Message);
            }
        }

        /// <summary>
        /// foto picks the PNG path, otherwise the PDF path. Either file is written to the
        /// configured PDF folder and then opened.
        /// </summary>
        private void Gerar(bool foto)
        {
            var doc = Documento();
            if (doc == null) return;
            try
            {
                // When the configured folder does not exist, a fixed folder is created and stored
                // as the new path, and the configuration is saved, so later calls find it.
                if (!Directory.Exists(BrinoNor.Conf.Config.ConfigSistema.CaminhoPdf))
                {
                    Directory.CreateDirectory("C:\\BrinoNor\\Pdf");
                    BrinoNor.Conf.Config.ConfigSistema.CaminhoPdf = "C:\\BrinoNor\\Pdf";
                    ConfigSistema.SerealizarConfig();
                }
                // Every character that is invalid in a file name becomes '_'. A person name with
                // '/' therefore still yields a usable file name.
                string nome = string.Concat(doc.NomeArquivo.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
                string arquivo = Path.Combine(BrinoNor.Conf.Config.ConfigSistema.CaminhoPdf, nome + (foto ? ".png" : ".pdf"));

                if (foto)
                {
                    using var bmp = GeradorDocumento.GerarFoto(doc);
                    bmp.Save(arquivo, System.Drawing.Imaging.ImageFormat.Png);
                }
                else
                {
                    using var pdf = new PdfDocument();
                    // Numero is empty for this document, so Trim removes the trailing space and
                    // the title is just the document title.
                    pdf.Info.Title = (doc.Titulo + " " + doc.Numero).Trim();
                    GeradorDocumento.AdicionarPdf(pdf, doc);
                    pdf.Save(arquivo);
                }
                // UseShellExecute opens the new file in whatever program the system associates
                // with its extension.
                Process.Start(new ProcessStartInfo(arquivo) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Global.Aviso("Não foi possível gerar " + (foto ? "a foto" : "o PDF") + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Labels get a transparent background so the panel colour shows behind them, and they size
        /// to their text.
        /// </summary>
        private static Label Texto(string texto, Point local, Font fonte, Color cor)
        {
            return new Label { Text = texto, Location = local, Font = fonte, ForeColor = cor, AutoSize = true, BackColor = Color.Transparent };
        }

        /// <summary>
        /// Gives the three paper options the same height, font and white text, so only the position
        /// and width differ per call.
        /// </summary>
        private static void Posicionar(RadioButton rb, Point local, int largura)
        {
            rb.Location = local;
            rb.Size = new Size(largura, 28);
            rb.ForeColor = Color.White;
            rb.Font = new Font("Segoe UI", 10.5F, FontStyle.Bold);
        }

        /// <summary>
        /// Sets the shared bold font and then passes the colour to Tela.EstilizarBotao for the rest
        /// of the button style.
        /// </summary>
        private static Button Botao(string texto, Point local, Size tamanho, Color cor)
        {
            var b = new Button { Text = texto, Location = local, Size = tamanho, Font = new Font("Segoe UI", 10F, FontStyle.Bold) };
            Tela.EstilizarBotao(b, cor);
            return b;
        }
    }
    // ---------------------------------------------------------------
    // MONTAGEM DO DOCUMENTO DETALHADO
    // ---------------------------------------------------------------
    // Uma parte VENDA e uma parte COMPRA no mesmo documento, uma tabela depois da outra.
    // Os totais saem uma única vez, no final: o que ELE te paga (venda) e o que VOCÊ paga
    // a ele (compra) antes do saldo.
    internal static class PedidoDetalhado
    {
        // Monta o documento do dia par: cliente é quem compra (ele te paga), fornecedor é de quem você
        // compra (você paga). DocumentoImpressao + itens em DataTable.
        public static DocumentoImpressao? Montar(ParDoDia par, out string erro)
        {
            // Stays empty on success. Every null return below sets a message first.
            erro = "";

            // Uma linha só do cadastro: nome e endereço de cada um.
            var dados = MySql.ReadMySql(
                "select c.apelido as Ape, c.Ender, c.Numero, c.Bairro, c.Cidade, c.Estado, c.Email, c.Cel, c.Kg as KgCli, " +
                $"f.Ender as FEnder, f.Numero as FNumero, f.Bairro as FBairro, f.Cidade as FCidade, f.Estado as FEstado, f.Kg as KgForn" +
                $" from clientes c join fornecedores f on f.codigo = {par.Forn} where c.codigo = {par.Cliente}");
            // The inner join needs both a client and a supplier with the given codes. If either is
            // missing there are no rows and the method stops with the registration message.
            if (MySql.Error || dados.Rows.Count == 0)
            {
                erro = "Não foi possível ler o cadastro da pessoa.";
                return null;
            }
            DataRow row = dados.Rows[0];
            // The Kg flags of client and supplier decide separately whether each side prints KG
            // instead of the product unit.
            bool kgCli = Convert.ToBoolean(row["KgCli"]);
            bool kgForn = Convert.ToBoolean(row["KgForn"]);

            DataTable itensVenda = Itens("vendasitens", par.ListaVendas);
            DataTable itensCompra = Itens("comprasitens", par.ListaCompras);
            // Itens returns null on a query error. Both sides must load, or no document is built.
            if (itensVenda == null || itensCompra == null)
            {
                erro = "Não foi possível ler os itens dos pedidos.";
                return null;
            }

            var venda = par.TotalVendas();
            var compra = par.TotalCompras();

            // The same trimmed code-and-name text is used as recipient and nickname. Only its
            // first 35 characters go into the file name.
            string apelido = $"{par.Cliente} {par.Nome}".Trim();
            string cabec = apelido.Length > 35 ? apelido.Substring(0, 35) : apelido;
            // O endereço vai no cabeçalho é o do cliente (quem recebe a entrega) e, se ele não tiver
            // endereço cadastrado, o do fornecedor (de quem você recebe o que comprou).
            string end = Endereco(row, "");
            // Endereco with an empty prefix reads the client columns, and "F" reads the supplier
            // aliases selected above.
            string enderecoDoc = end.Length > 0 ? end : Endereco(row, "F");

            var doc = new DocumentoImpressao
            {
                Titulo = "PEDIDO DETALHADO",
                Numero = "", // os pedidos saem dentro do próprio documento
                RotuloDestinatario = "CLIENTE E FORNECEDOR",
                Destinatario = apelido,
                Apelido = apelido,
                Endereco = enderecoDoc,
                Email = Txt(row, "Email"),
                Cel = Txt(row, "Cel"),
                RotuloData = "DATA",
                Data = DataLonga(par.Data),
                NomeArquivo = $"PedidoDetalhado_{cabec}_{par.Data:yyyyMMdd}",
                TextoWhats = $"{par.Data.ToString("ddd,dd/MMM/yyyy", Br)}",
                Assinatura = false,
                Colunas = new List<ColunaDoc>
                {
                    new("QUANT", AlinhaDoc.Direita),
                    new("UN", AlinhaDoc.Centro),
                    new("DESCRIÇÃO", AlinhaDoc.Esquerda, true),
                    new("PREÇO", AlinhaDoc.Direita),
                    new("TOTAL", AlinhaDoc.Direita)
                }
            };

            // ---------------------------------------------------------------
            // PARTE 1 - VENDA: tabela de itens, subtotal e totais da venda
            // ---------------------------------------------------------------
            Lado(doc, "VENDA " + Lista(par.Vendas) + "  •  VOCÊ VENDEU", itensVenda, kgCli, "Total da venda", venda);

            // ---------------------------------------------------------------
            // PARTE 2 - COMPRA: tabela de itens, subtotal e totais da compra
            // ---------------------------------------------------------------
            Lado(doc, "COMPRA " + Lista(par.Compras) + "  •  VOCÊ COMPROU", itensCompra, kgForn, "Total da compra", compra);

            // UM ÚNICO bloco de totais no fim: cada parte (venda e compra) traz o bruto e o desconto e
            // aqui se resume o dia - o que ELE te paga, o que VOCÊ paga a ele e o saldo.
            doc.Totais = Totais(venda, compra);
            // The document is marked paid only when both the sale and the purchase are settled.
            doc.Pago = venda.Quitado && compra.Quitado;

            // The item count adds the rows of both tables, so with 3 sale items and 2 purchase
            // items the summary shows 5.
            doc.Resumo.Add(("ITENS", (itensVenda.Rows.Count + itensCompra.Rows.Count).ToString()));
            return doc;
        }

        // Itens dos pedidos de uma parte: com ProdOrdemAlfabetica ordena por descrição,
        // senão pela ordem de entrada.
        private static DataTable Itens(string tabela, string pedidos)
        {
            // Items are always grouped by order code first. Within an order they follow the
            // description when alphabetical order is configured, otherwise the item Id.
            string ordemItens = ConfigGeral.Config_CompraVenda.ProdOrdemAlfabetica ? "Descricao" : $"{tabela}.Id";
            DataTable itens = MySql.ReadMySql(
                $"select round(Quant,1) as Quant, Unidade, Descricao, {tabela}.Preco as Preco, round(Quant * {tabela}.Preco, 2) as SubTotal" +
                $" from {tabela} join produtos on {tabela}.IdProd = produtos.codigo" +
                $" where {tabela}.codigo in({pedidos}) order by {tabela}.codigo, {ordemItens}");
            // Returns null on a database error, so Montar can tell it apart from an order list
            // with no items.
            return MySql.Error ? null : itens;
        }

        // Linhas (grupo, itens e subtotal) de uma parte do documento; kg troca a unidade por KG.
        private static void Lado(DocumentoImpressao doc, string titulo, DataTable itens, bool kg, string rotuloTotal, ParDoDia.Valores valores)
        {
            // Writes a group heading, one row per item and a subtotal, in that order, so the sale
            // and purchase tables appear one after the other in doc.Linhas.
            doc.Linhas.Add(new LinhaDoc { Tipo = TipoLinhaDoc.Grupo, Texto = titulo });
            foreach (DataRow it in itens.Rows)
                doc.Linhas.Add(new LinhaDoc
                {
                    Valores = new[]
                    {
                        EstiloDoc.Qtd(Dec(it, "Quant")),
                        kg ? "KG" : Txt(it, "Unidade"),
                        Txt(it, "Descricao"),
                        EstiloDoc.Numero(Dec(it, "Preco")),
                        EstiloDoc.Numero(Dec(it, "SubTotal"))
                    }
                });
            // The subtotal shows valores.Bruto from ParDoDia and is not a sum of the rows printed
            // above.
            doc.Linhas.Add(new LinhaDoc { Tipo = TipoLinhaDoc.Subtotal, Texto = rotuloTotal, Valor = EstiloDoc.Numero(valores.Bruto) });
        }

        // Bruto dos itens, desconto/pago de cada lado e o saldo (o que ELE te paga - o que VOCÊ paga a ele).
        internal static List<TotalDoc> Totais(ParDoDia.Valores venda, ParDoDia.Valores compra)
        {
            // Sale lines come first, then purchase lines, then the balance. Discount and
            // already-paid lines appear only when greater than zero. A sale with gross 100 and
            // discount 10, and a purchase with gross 40, give four lines before the balance.
            var totais = new List<TotalDoc>
            {
                new("Total da venda (a receber)", EstiloDoc.Moeda(venda.Bruto)),
            };
            if (venda.Desconto > 0) totais.Add(new TotalDoc("Desconto na venda", "- " + EstiloDoc.Moeda(venda.Desconto)));
            if (venda.Pago > 0) totais.Add(new TotalDoc("Já pago na venda", "- " + EstiloDoc.Moeda(venda.Pago)));

            totais.Add(new TotalDoc("Total da compra (a pagar)", EstiloDoc.Moeda(compra.Bruto)));
            if (compra.Desconto > 0) totais.Add(new TotalDoc("Desconto na compra", "- " + EstiloDoc.Moeda(compra.Desconto)));
            if (compra.Pago > 0) totais.Add(new TotalDoc("Já pago na compra", "- " + EstiloDoc.Moeda(compra.Pago)));

            decimal saldo = ParDoDia.Saldo(venda, compra);
            // The amount is absolute, and the direction comes from TextoSaldo, the same split used
            // by the dialog label.
            totais.Add(new TotalDoc(TextoSaldo(saldo), EstiloDoc.Moeda(Math.Abs(saldo)), true));
            return totais;
        }

        // "ELE PAGA A VOCÊ" quando sobra o que receber da venda (saldo positivo),
        // "VOCÊ PAGA A ELE" quando falta (saldo negativo), "SALDO ZERADO" quando zera.
        internal static string TextoSaldo(decimal saldo)
            => saldo > 0 ? "ELE PAGA A VOCÊ" : saldo < 0 ? "VOCÊ PAGA A ELE" : "SALDO ZERADO";

        // Rótulo do saldo na janela - saldo zerado sai só como "SALDO ZERADO".
        internal static string RotuloSaldo(decimal saldo)
            => saldo == 0 ? TextoSaldo(saldo) : "SALDO  •  " + TextoSaldo(saldo);

        // "Nº 12" ou "Nºs 12, 13, 14" - o código origem de cada parte dentro do documento
        private static string Lista(IReadOnlyList<int> codigos)
            => (codigos.Count == 1 ? "Nº " : "Nºs ") + string.Join(", ", codigos);

        // Data por extenso: "Quarta-feira, 17 de julho de 2026" - começando em maiúsculo.
        private static readonly CultureInfo Br = EstiloDoc.Br;
        /// <summary>
        /// Formats the weekday, day, month and year in the pt-BR culture. The first letter is then
        /// uppercased because the culture writes weekday names in lowercase.
        /// </summary>
        private static string DataLonga(DateTime d)
        {
            string s = d.ToString("dddd, dd 'de' MMMM 'de' yyyy", Br);
            // The length check stops an empty string from failing on s[0].
            return s.Length == 0 ? s : char.ToUpper(s[0]) + s[1..];
        }

        // Texto da coluna, vazio se ela não existe ou é nula
        private static string Txt(DataRow row, string coluna)
        {
            // A missing column or a database null both become an empty string, and other values
            // are trimmed.
            if (!row.Table.Columns.Contains(coluna)) return "";
            object v = row[coluna];
            return v == DBNull.Value ? "" : v.ToString()?.Trim() ?? "";
        }

        /// <summary>
        /// Same rule as Txt for numbers: a missing column or null becomes 0, and other values go
        /// through Convert.ToDecimal.
        /// </summary>
        private static decimal Dec(DataRow row, string coluna)
        {
            if (!row.Table.Columns.Contains(coluna)) return 0;
            object v = row[coluna];
            return v == DBNull.Value ? 0 : Convert.ToDecimal(v);
        }

        /// <summary>
        /// prefixo chooses which set of columns to read. Empty parts are skipped, so the result can
        /// be an empty string, which makes Montar fall back to the supplier address.
        /// </summary>
        private static string Endereco(DataRow row, string prefixo)
        {
            string cidade = Txt(row, prefixo + "Cidade");
            string estado = Txt(row, prefixo + "Estado");
            string numero = Txt(row, prefixo + "Numero");
            string rua = Txt(row, prefixo + "Ender");
            string bairro = Txt(row, prefixo + "Bairro");
            // The number is kept when it is non-empty and is either not numeric or not zero. "0"
            // is dropped, while "12" and non-numeric text stay. Street "Rua A" with number "0",
            // district "Centro" and a city with no state gives "Rua A - Centro - city".
            bool temNumero = numero.Length > 0 && (!decimal.TryParse(numero, out decimal n) || n != 0);
            var partes = new List<string>();
            if (rua.Length > 0) partes.Add(rua + (temNumero ? ", " + numero : ""));
            if (bairro.Length > 0) partes.Add(bairro);
            if (cidade.Length > 0) partes.Add(cidade + (estado.Length > 0 ? " - " + estado : ""));
            return string.Join(" - ", partes);
        }
    }
}
