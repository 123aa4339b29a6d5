/*
 * Builds Brazilian NF-e invoices for sales orders with ACBrLib, records them in MySQL, transmits
 * them, and then prints DANFE PDFs and emails the stored XMLs. EmitirNfe is the entry point. It
 * handles orders that already have notes, validates client and product data, turns each order row
 * (or each client group) into a NotaFiscal with PrencherNota, and passes the list to EnviarNfe.
 * EnviarNfe loads all notes into one ACBrNFe instance, saves the emitter's next counters, writes
 * the report rows through AdicionarBanco, and only then sends. Thread-static flags set by
 * EmitirNfeAutomatico redirect every warning from Avisar into a returned list instead of message
 * boxes. The static NotaComErro and CaminhosXmlImprimir are reset per emission and filled during
 * sending. The remaining methods print, email or re-query notes that are already stored.
 */
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;
using ACBrLib.NFe;
using BrinoNor.Boletos;
using BrinoNor.Cliente;
using BrinoNor.Conf;
using static BrinoNor.Conf.ConfigGerais;
using BrinoNor.Impressao;
using BrinoNor.Prod;
using PdfiumViewer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using MessageBox = System.Windows.Forms.MessageBox;

namespace BrinoNor.Nfe
{
    // CStat
    // 100 -> Nota Autorizada
    // 101 -> Nota Cancelada
    // 103 -> Lote recebido com sucesso
    // 105 -> Lote em processamento

    public class EmissaoNfe
    {
        /// <summary>
        /// Because the field is ThreadStatic, each thread keeps its own value, which defaults to
        /// false. It is true only while EmitirNfeAutomatico runs on that thread, and it switches
        /// Avisar, the duplicate handling, the dialogs and the email flag into unattended
        /// behaviour.
        /// </summary>
        [ThreadStatic]
        private static bool Automatico;
        /// <summary>
        /// This per-thread field starts as null on every thread. It is replaced with a fresh list
        /// at the start of each automatic run, and Avisar also creates it lazily if needed.
        /// </summary>
        [ThreadStatic]
        private static List<string> ErrosAutomatico;
        [ThreadStatic]
        private static bool SemEnvioAutomatico; // quando true, nao envia email nem grava na fila de envios programados
        [ThreadStatic]
        private static bool ForcarNova;          // quando true, ignora nota existente e cria uma nova
        /// <summary>
        /// Runs the whole emission without user interaction for a comma-separated list of order
        /// codes and returns the collected warnings. The flags are set before EmitirNfe and are
        /// cleared in finally, so a later manual call on the same thread shows message boxes again.
        /// The returned list is not cleared, so the caller keeps it. An empty list only means that
        /// nothing went through Avisar; it does not prove that every note was authorized.
        /// </summary>
        public static List<string> EmitirNfeAutomatico(string ListCodVenda, Form Form, int IdEmissor, string UfDestino, bool semEnvioAutomatico = false, bool forcarNova = false)
        {
            Automatico = true;
            SemEnvioAutomatico = semEnvioAutomatico;
            ForcarNova = forcarNova;
            ErrosAutomatico = new List<string>();
            try
            {
                // A default OutrasInforNfe is passed, so automatic notes are never simple
                // remittances and carry no plate or extra observation. The Form is still passed on
                // because some calls in EmitirNfe use it even though Avisar ignores it in this
                // mode.
                EmitirNfe(ListCodVenda, Form, IdEmissor, UfDestino, new OutrasInforNfe());
                return ErrosAutomatico;
            }
            finally
            {
                Automatico = false;
                SemEnvioAutomatico = false;
                ForcarNova = false;
            }
        }

        /// <summary>
        /// In automatic mode, the warning becomes one string, "title: message", or just the message
        /// when the title is empty, and nothing is shown. For example, the title "Erro interno"
        /// with the message "Tente novamente." is stored as "Erro interno: Tente novamente.".
        /// Otherwise, a message box is shown, marshalled through form.Invoke when a form is
        /// supplied so that callers on worker threads display it on the UI thread.
        /// </summary>
        private static void Avisar(Form form, string msg, string titulo, MessageBoxIcon icone = MessageBoxIcon.Warning)
        {
            if (Automatico)
            {
                (ErrosAutomatico ??= new List<string>()).Add(titulo.Length > 0 ? $"{titulo}: {msg}" : msg);
                return;
            }
            if (form != null)
                form.Invoke(new MethodInvoker(() => { MessageBox.Show(msg, titulo, MessageBoxButtons.OK, icone); }));
            else
                MessageBox.Show(msg, titulo, MessageBoxButtons.OK, icone);
        }

        /// <summary>
        /// Shared by every thread, unlike the ThreadStatic flags. It is cleared at the start of
        /// each EmitirNfe, and AdicionarBanco appends each XML path whose database rows were
        /// written successfully.
        /// </summary>
        private static readonly List<string> CaminhosXmlImprimir = new();
        /// <summary>
        /// Reset to false at the start of each EmitirNfe. EnviarNfe sets it when saving the
        /// counters fails, when inserting the report rows fails, when a returned status is an
        /// error, or when sending throws. EmitirNfe then uses it to choose between the print dialog
        /// and a warning.
        /// </summary>
        private static bool NotaComErro = false;
        /// <summary>
        /// ListCodVenda is a comma-separated list of order codes that is placed directly into SQL
        /// IN clauses. UnicaNota merges each client's orders into one note. When nNfe is zero, both
        /// numbers come from the emitter row. ReiviarNota skips the duplicate check, the counter
        /// update, the database insert and all post-send prompts.
        /// </summary>
        public static void EmitirNfe(string ListCodVenda, Form Form, int IdEmissor, string UfDestino, OutrasInforNfe outrasInfor, bool UnicaNota = false, int nNfe = 0, int cNfe = 0, bool ReiviarNota = false)
        {
            bool SimplesRemessa = outrasInfor.SimplesRemessa;
            // Finds existing notes for the listed orders. A note counts only when it is linked to
            // exactly one order (count = 1) and its status is not 101 (cancelled). Notes that
            // group several orders are therefore not returned, so their orders can be emitted
            // again here.
            DataTable NfeStatus = MySql.ReadMySql($@"SELECT CaminhoXml,Tb1.CodVenda,Status FROM nfeRelatorios 
                JOIN 
                (   
                    SELECT NfeCodVendas.nNfe'nNfe',NfeCodVendas.CodVenda 'CodVenda',subquery.nf_count 'Count'
                    FROM NfeCodVendas JOIN (SELECT nNfe,COUNT(nNfe) AS nf_count FROM NfeCodVendas GROUP BY nNfe) AS subquery ON NfeCodVendas.nNfe = subquery.nNfe 
                    WHERE NfeCodVendas.codVenda IN ({ListCodVenda})
                )as Tb1 ON nfeRelatorios.nNfe = Tb1.nNfe AND count = 1 AND Status != 101");
            // On a query error, the manual path uses Global.Aviso instead of Avisar, while the
            // automatic path records the message. Either way nothing is emitted.
            if (MySql.Error)
            {
                if (Automatico)
                    Avisar(null, "Erro ao consultar as notas do pedido.", "Erro interno", MessageBoxIcon.Warning);
                else
                    Global.Aviso("Erro interno, tente novamente e se não funcionar entre em contato.");
                return;
            }

            // modo automatico: se ja existe nota para o pedido, nao emite de novo (evita duplicidade).
            // exceção: forcarNova=true descarta a nota existente e gera uma nova
            if (Automatico && ForcarNova)
            {
                // With forcarNova, the found notes are dropped, so every listed order goes through
                // emission and the interactive branch below is skipped.
                NfeStatus.Rows.Clear();
            }

            // Automatic mode removes only the orders that already have a note and keeps emitting
            // the rest. For example, with "10, 11,12" and an existing note for 11, the list
            // becomes "10,12". Trimming and the empty-entry filter also normalise spaces and stray
            // commas.
            if (Automatico && !ReiviarNota && NfeStatus.Rows.Count > 0)
            {
                // pedidos que ja possuem nota (em vez de abortar o lote inteiro)
                var jaTemNota = NfeStatus.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["CodVenda"]) ?? "").ToList();
                // emitir apenas os que ainda nao tem nota
                ListCodVenda = string.Join(",", ListCodVenda.Split(',').Select(c => c.Trim())
                    .Where(c => c.Length > 0 && !jaTemNota.Contains(c)));
                // If every order already had a note, there is nothing left to emit, so the method
                // returns without building notes or printing.
                if (ListCodVenda.Length == 0)
                    return; // todos os pedidos ja possuem nota
                // Clearing the rows keeps the interactive branch below from running in automatic
                // mode, which is why that branch can show dialogs freely.
                NfeStatus.Rows.Clear();
            }

            // Manual path for orders that already have notes. The user sees the list of order
            // codes, and that one answer applies to every found order: either keep the existing
            // notes and reprint them, or emit new ones for all listed orders.
            if (!ReiviarNota && NfeStatus.Rows.Count > 0)
            {
                string PossuiNota = "";
                foreach (DataRow row in NfeStatus.Rows)
                {
                    PossuiNota += $"{(int)row["CodVenda"]},";
                }
                // Removes the trailing comma. The string cannot be empty here because at least one
                // row exists.
                PossuiNota = PossuiNota[0..^1];
                string PerguntarGenarNova = NfeStatus.Rows.Count == 1 ? "Já existe uma nota fiscal gerada para a venda" : "Já existem notas fiscais geradas para as vendas";
                PerguntarImprimir Perguntar = new PerguntarImprimir($"{PerguntarGenarNova} {PossuiNota}. O que deseja fazer?", NfeStatus.Rows.Count);

                // The dialog is shown through Form.Invoke on the UI thread, so the manual path
                // needs a non-null Form.
                Form.Invoke(new MethodInvoker(() =>
                {
                    Perguntar.ShowDialog();
                }));

                List<InfEnvioNfe> ListNfeImp = new List<InfEnvioNfe>();

                foreach (DataRow row in NfeStatus.Rows)
                {
                    int codVenda = (int)row["CodVenda"];
                    string codVendaStr = codVenda.ToString();
                    string CaminhoXml = (string)row["CaminhoXml"];

                    // When the user declines a new note, the order is removed from ListCodVenda so
                    // it is not emitted again, and its stored XML is queued for reprinting.
                    if (Perguntar.GerarNovaNotaFiscal == false)
                    {
                        ListCodVenda = string.Join(",", ListCodVenda.Split(',').Select(c => c.Trim()).Where(c => c.Length > 0 && c != codVendaStr));
                        ListNfeImp.Add(new InfEnvioNfe { CaminhoXml = CaminhoXml });
                    }
                }

                if (Perguntar.GerarNovaNotaFiscal == false)
                {

                    // Reprints the kept notes from their stored XML before any new emission
                    // begins.
                    Form.Invoke(new MethodInvoker(() =>
                    {
                        new ImpressaoNfe(ListNfeImp, IdEmissor).ShowDialog();
                    }));

                }

                // If every listed order kept its existing note, the method stops here.
                if (ListCodVenda.Length == 0)
                    return;
            }


            //Pegando a configuraçao da NFe  
            var ACBrNFe = new ACBrNFe(Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdEmissor}.ini"));
            // A separate ACBr instance reads the emitter's own ini (ACBrLib{IdEmissor}.ini) only
            // to learn the configured environment, then it is disposed. EnviarNfe opens its own
            // instance later.
            ACBrNFe.ConfigLer();
            // The shared error flag and print list are reset here, before any note is built, so
            // state from a previous emission does not leak into this one.
            NotaComErro = false;
            CaminhosXmlImprimir.Clear();
            TipoAmbiente tipoAmbiente = ACBrNFe.Config.Ambiente;
            ACBrNFe.Dispose();

            List<InfEnvioNfe> ListNfe = new List<InfEnvioNfe>();

            // Returns one row per order with the client's data, due date, total, discount and a
            // sale observation. The left join plus coalesce guarantees that Obs is a string even
            // when no observation exists. Rows are ordered by order code, descending.
            string sql = $"select apelido,nome,cpf,tel,ender,Compl,bairro,cidade,estado,ie,cep,numero,cMun,vendasPed.codigo as 'CodVenda',kg,DataVenc,Email,clientes.codigo as 'CodCliente',VlDesc,VlNota,coalesce(Descricao, '') 'Obs' from clientes join vendasPed on clientes.codigo = vendasPed.idCliente left join obs ON vendasPed.codigo = obs.Codigo and Venda = true where vendasPed.codigo in({ListCodVenda}) order by vendasPed.codigo desc";

            if (UnicaNota)
            {
                // Grouped query that produces one row per client. CodVenda becomes group_concat of
                // that client's orders, for example "12,15". VlNota and VlDesc are sums, and
                // DataMin/DataMax give the sale date span. It has no DataVenc or Obs columns, so
                // PrencherNota skips them when UnicaNota is set.
                sql = $"select apelido,nome,cpf,tel,ender,Compl,bairro,cidade,estado,ie,cep,numero,cMun,prazo,t.DataMin,t.DataMax,kg,Email,t.CodVenda,t.VlNota,t.VlDesc,clientes.codigo as 'CodCliente' from clientes join vendasPed on clientes.codigo = vendasPed.idCliente" +
                    $" join (select IdCliente,group_concat(codigo) as 'CodVenda',sum(vlNota) 'VlNota',sum(vlDesc) 'VlDesc', min(DataVenda)'DataMin',max(DataVenda)'DataMax' from vendasPed where codigo in({ListCodVenda}) group by vendasped.IdCliente) as t on t.IdCliente = clientes.codigo" +
                    $" where vendasPed.codigo in({ListCodVenda}) group by clientes.Codigo order by clientes.apelido";
            }


            DataTable ListNotas = MySql.ReadMySql(sql);
            DataTable DadosEmitente = MySql.ReadMySql($"SELECT * FROM Usuarios where Id={IdEmissor}");
            // The process needs exactly one emitter row and at least one order row; anything else
            // aborts before numbering.
            if (DadosEmitente.Rows.Count != 1 || ListNotas.Rows.Count == 0)
            {
                Avisar(Form, "Tente novamente.", "Erro interno");
                return;
            }
            // True when the emitter's crt column is 4.
            bool Mei = (int)DadosEmitente.Rows[0]["crt"] == 4;

            // Both numbers are taken from the emitter together, so a caller that supplies nNfe
            // must also supply a matching cNfe.
            if (nNfe == 0)
            {
                nNfe = (int)DadosEmitente.Rows[0]["nNF"];
                cNfe = (int)DadosEmitente.Rows[0]["cNF"];
            }

            // Both validations run before any note is built, and one invalid client or product
            // aborts the whole batch.
            if (!ValidarClienteNfe(ListNotas, Form))
                return;

            if (!ValidarProdNfe(ListCodVenda, Form))
                return;

            // Numbers are assigned consecutively. For example, if the emitter stores nNF 500 and
            // there are three rows, the notes get 500, 501 and 502, and nNfe ends at 503, which
            // EnviarNfe saves as the next number. A row that comes back with NNfe 0 is skipped and
            // does not consume a number.
            for (int i = 0; i < ListNotas.Rows.Count; i++)
            {
                InfEnvioNfe Rt = PrencherNota(ListNotas.Rows[i], Form, DadosEmitente, UnicaNota, UfDestino, tipoAmbiente, outrasInfor, Mei, ListCodVenda, nNfe, cNfe, ReiviarNota);
                if (Rt.NNfe > 0)
                {
                    ListNfe.Add(Rt);
                    nNfe++;
                    cNfe++;
                }
            }

            // The counters passed here have already been advanced past the last note built, so
            // they are the values to store as the emitter's next numbers.
            if (ListNfe.Count > 0)
                EnviarNfe(Form, ListNfe, nNfe, cNfe, IdEmissor, UfDestino, (string)DadosEmitente.Rows[0]["Cpf_Cnpj"], ReiviarNota, SimplesRemessa);

            // A resend ends here, with no printing, warnings or boleto prompt.
            if (ReiviarNota)
                return;

            // In manual mode, when several notes were built and none had an error, they are
            // offered in the print dialog. When there were several notes, or none, and an error
            // was flagged, a warning is shown instead. A single note with an error gets no warning
            // here.
            if (!Automatico && NotaComErro == false && ListNfe.Count > 1)
            {
                Form.Invoke(new MethodInvoker(() =>
                {
                    new ImpressaoNfe(ListNfe, IdEmissor).ShowDialog();
                }));
            }
            else if (ListNfe.Count != 1 && NotaComErro == true)
            {
                Avisar(Form, "Algumas notas NÃO foram enviadas com sucesso, Verifique-as em Nfe Relatorios.", "Atenção...");
            }

            // A single note in manual mode is previewed directly, whether or not NotaComErro was
            // set.
            if (ListNfe.Count == 1 && !Automatico)
            {
                List<string> Lista = new() { ListNfe[0].CaminhoXml };

                ImprimirDanf(Lista, IdEmissor.ToString());
            }

            //Perguntar se deseja gerar boleto da nota fiscal

            if (!Automatico && ConfigGeral.Config_Boleto.PerguntarGerarBoletoDepoisNfe)
            {
                // The boleto prompt uses plural words when the remaining list has a comma. Orders
                // that kept their existing notes were already removed from ListCodVenda, so
                // boletos cover only the newly emitted orders.
                Form.Invoke(new MethodInvoker(() =>
                {
                    string SS = ListCodVenda.Contains(',') ? "s" : "";
                    string NFs = ListCodVenda.Contains(',') ? "Fiscais" : "Fiscal";

                    if (MessageBox.Show($"Deseja gerar boleto{SS} desta{SS} Nota{SS} {NFs}?", "Atenção...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;

                    EmitirBoleto emitirBoleto = new EmitirBoleto(ListCodVenda);
                    emitirBoleto.ShowDialog();
                }));
            }


        }

        /// <summary>
        /// Turns one order row (or one client group) and the emitter row into an ACBrLib
        /// NotaFiscal. It fetches the order's items, builds one product per item with its CFOP,
        /// discount, ICMS, PIS/COFINS and IBS/CBS data, then fills the totals, payment and
        /// complementary text. The result goes back as INI text in an InfEnvioNfe. If loading the
        /// client contacts fails, it returns an empty InfEnvioNfe whose NNfe is zero.
        /// </summary>
        private static InfEnvioNfe PrencherNota(DataRow row, Form Form, DataTable TbConfig, bool UnicaNota, string UfDestino, TipoAmbiente ambiente, OutrasInforNfe OutrasInfor, bool Mei, string ListCodVenda = "", int nNfe = 0, int cNfe = 0, bool ReiviarNota = false)
        {
            string CodVenda = row["CodVenda"].ToString();
            int CodCliente = (int)row["CodCliente"];
            string Nome = (string)row["Nome"];
            string Apelido = (string)row["Apelido"];
            string Ender = (string)row["Ender"];
            string Compl = (string)row["Compl"];
            string Numero = (string)row["Numero"];
            string Bairro = (string)row["Bairro"];
            string Cidade = (string)row["Cidade"];
            string Estado = (string)row["estado"];
            string Email = (string)row["Email"];
            string Ie = (string)row["Ie"];
            string Cep = (string)row["Cep"];
            // Strips punctuation, so "12.345.678/0001-90" becomes "12345678000190". The 11- or
            // 14-digit length was already checked by ValidarClienteNfe.
            string Cpf = ((string)row["Cpf"]).Replace(".", "").Replace("-", "").Replace("/", "");
            string Tel = (string)row["Tel"];
            // DataVenc exists only in the per-order query, so grouped notes carry an empty due
            // date.
            string DataVenc = !UnicaNota ? Convert.ToDateTime(row["DataVenc"]).ToString("dd/MM/yyyy") : "";

            decimal VlNota = (decimal)row["VlNota"];
            decimal VlDesc = (decimal)row["VlDesc"];

            // The municipality code is stored as text. A parse failure leaves zero, and the
            // decimal is truncated to int, so "1234567" becomes 1234567. ValidarClienteNfe has
            // already rejected codes that are not seven digits.
            _ = decimal.TryParse((string)row["cMun"], out decimal TryReceib);
            int cMun = (int)TryReceib;

            // When Kg is set, every item's commercial and tax unit becomes "KG" instead of the
            // product's own unit.
            bool Kg = (bool)row["Kg"];
            bool SimplesRemessa = OutrasInfor.SimplesRemessa;


            ACBrLib.NFe.DestinoOperacao IdDest;
            // Compares the client's state with the emitter's UF. An equal value makes the
            // operation internal; anything else makes it interstate. This also chooses the CFOP
            // column for each item.
            if (((string)row["estado"]).Equals((string)TbConfig.Rows[0]["UF"]))
                IdDest = ACBrLib.NFe.DestinoOperacao.doInterna;
            else
                IdDest = ACBrLib.NFe.DestinoOperacao.doInterestadual;

            // The result of GarantirIbsCbs decides whether the four IBS/CBS product columns are
            // selected. When it is false, the reads below fall back to -1, an empty string and
            // zero.
            bool CamposIbsCbs = DadosFiscais.GarantirIbsCbs();
            string SelIbsCbs = CamposIbsCbs ? ",CstIbsCbs,ClassTrib,pRedIbs,pRedCbs" : "";
            // Lists the order's items that have a price above zero, so zero-priced items never
            // appear on the note. SubTotal is rounded to two places per item row.
            string sql = $"select round(Quant,2) as 'Quant',Unidade,Descricao,vendasItens.Preco as 'Preco',round(sum(Quant*vendasItens.Preco),2) as 'SubTotal',Id,Produtos.Codigo as 'Codigo',cFop,cFopExt,cFopSR,Cest,Ncm,TribPis,TribCofins,Origem,vlPis,vlCofins{SelIbsCbs} from vendasItens join produtos on vendasItens.IdProd = produtos.codigo join vendasped on vendasitens.codigo = vendasped.Codigo where vendasItens.codigo = {CodVenda} and vendasItens.Preco > 0 group by Id order by Descricao";

            if (UnicaNota)
            {
                // In grouped mode, quantities are summed per product and price across the client's
                // orders. The same product sold at two prices therefore becomes two items. Within
                // a group every price is equal, so avg returns that price.
                sql = $"select sum(round(Quant,2)) as 'Quant',Unidade,Descricao,avg(vendasItens.Preco) as 'Preco',round(sum(Quant*vendasItens.Preco),2) as 'SubTotal',Produtos.Codigo as 'Codigo',cFop,cFopExt,cFopSR,Cest,Ncm,TribPis,TribCofins,Origem,vlPis,vlCofins{ SelIbsCbs} from vendasItens join produtos on vendasItens.IdProd = produtos.codigo join vendasped on vendasitens.codigo = vendasped.Codigo" +
                        $" where IdCliente = {CodCliente} and vendasItens.codigo in({ListCodVenda}) and vendasItens.Preco > 0" +
                        $" group by IdProd,vendasItens.Preco order by Descricao";
            }


            DataTable ProdEmf = MySql.ReadMySql(sql);


            // Fixed identification choices: layout 4.0, model NF-e, outgoing note, normal
            // emission, final consumer, no intermediary. dhSaiEnt is moved one day ahead when
            // ProximoDia is set. natOp switches to "Simples Remessa" for remittances. Country
            // 1058/BRASIL is used for both parties. The recipient is marked as a contributor when
            // it has an IE, otherwise as exempt.
            var NotFiscal = new ACBrLib.NFe.NotaFiscal
            {
                InfNFe = { Versao = "4.0" },
                Identificacao =
                {
                    cNF = cNfe,
                    natOp = !SimplesRemessa ? "Venda de Mercadoria" : "Simples Remessa",
                    indPag = ACBrLib.NFe.IndicadorPagamento.ipNenhum,
                    modelo = ACBrLib.Core.NFe.ModeloNFe.moNFe,
                    Serie = TbConfig.Rows[0]["Serie"].ToString(),
                    nNF = nNfe,
                    dhEmi = DateTime.Now,
                    dhSaiEnt = Conf.Config.ConfvendaCompra.ProximoDia ? DateTime.Now.AddDays(1) : DateTime.Now,
                    tpNF = ACBrLib.Core.NFe.TipoNFe.tnSaida,
                    tpAmb = ambiente,
                    tpImp = ACBrLib.Core.NFe.TipoDANFE.tiRetrato,
                    tpEmis = ACBrLib.Core.DFe.TipoEmissao.teNormal,
                    finNFe = ACBrLib.NFe.FinalidadeNFe.fnNormal,
                    indFinal = ACBrLib.NFe.ConsumidorFinal.cfConsumidorFinal,
                    indPres = ACBrLib.NFe.PresencaComprador.pcNao,
                    procEmi = ACBrLib.Core.DFe.ProcessoEmissao.peAplicativoContribuinte,
                    indIntermed = ACBrLib.NFe.IndIntermed.iiOperacaoSemIntermediador,
                    verProc = "ACBrNFe",
                    idDest = IdDest,
                },

                Emitente =
                {
                    CRT = (ACBrLib.Core.NFe.CRT)Convert.ToInt32(TbConfig.Rows[0]["Crt"]),
                    CNPJCPF = TbConfig.Rows[0]["Cpf_Cnpj"].ToString(),
                    xNome = TbConfig.Rows[0]["Nome"].ToString(),
                    xFant = TbConfig.Rows[0]["NomeFantasia"].ToString(),
                    IE = TbConfig.Rows[0]["Ie"].ToString(),
                    IEST = "",
                    IM = "",
                    CNAE = "",
                    xLgr = TbConfig.Rows[0]["Ender"].ToString(),
                    nro = TbConfig.Rows[0]["Numero"].ToString(),
                    xCpl = "",
                    xBairro = TbConfig.Rows[0]["Bairro"].ToString(),
                    cMun = Convert.ToInt32(TbConfig.Rows[0]["cMun"]),
                    xMun = TbConfig.Rows[0]["Municipio"].ToString(),
                    cUF = TbConfig.Rows[0]["cUF"].ToString(),
                    UF = TbConfig.Rows[0]["UF"].ToString(),
                    CEP = TbConfig.Rows[0]["Cep"].ToString(),
                    cPais = 1058,
                    xPais = "BRASIL",
                    Fone = "",
                },

                Destinatario =
                {
                    idEstrangeiro = "",
                    CNPJCPF = Cpf,
                    xNome = Nome,
                    indIEDest = Ie.Length > 0 ? ACBrLib.Core.DFe.IndicadorIE.inContribuinte : ACBrLib.Core.DFe.IndicadorIE.inIsento,
                    IE = Ie,
                    ISUF = "",
                    cMun = cMun,
                    Email = Email,
                    xLgr = Ender,
                    nro = Numero,
                    xCpl = Compl,
                    xBairro = Bairro,
                    xMun = Cidade,
                    UF = Estado,
                    CEP = Cep,
                    cPais = 1058,
                    xPais = "BRASIL",
                    Fone = Tel
                },
            };

            // The stored ICMS rate is a percentage and is turned into a fraction, so 18 becomes
            // 0.18 for the desoneration formula below.
            string BeneficioGuardado = TbConfig.Rows[0]["Beneficio"].ToString();
            decimal AlicotaGuardada = (decimal)TbConfig.Rows[0]["Alicota"];

            if (AlicotaGuardada > 0)
                AlicotaGuardada = AlicotaGuardada / 100;

            // Configuration-level IBS/CBS rates, CST and class are read only when the column
            // exists and is not null. Otherwise the fallback is 0, -1 or an empty string, and
            // TributacaoIbsCbs.Resolver receives those fallbacks.
            decimal valCbsCfg = TbConfig.Columns.Contains("vlCbs") && TbConfig.Rows[0]["vlCbs"] != DBNull.Value ? Convert.ToDecimal(TbConfig.Rows[0]["vlCbs"]) : 0m;
            decimal valIbsCfg = TbConfig.Columns.Contains("vlIbs") && TbConfig.Rows[0]["vlIbs"] != DBNull.Value ? Convert.ToDecimal(TbConfig.Rows[0]["vlIbs"]) : 0m;
            int CstIbsCbsCfg = TbConfig.Columns.Contains("CstIbsCbs") && TbConfig.Rows[0]["CstIbsCbs"] != DBNull.Value ? Convert.ToInt32(TbConfig.Rows[0]["CstIbsCbs"]) : -1;
            string ClasseCfg = TbConfig.Columns.Contains("ClasseIbsCbs") ? Convert.ToString(TbConfig.Rows[0]["ClasseIbsCbs"]) ?? "" : "";
            // True only when the emitter's CRT is 3. It is passed to the IBS/CBS resolution.
            bool CrtDaConfig = Convert.ToInt32(TbConfig.Rows[0]["Crt"]) == 3;

            decimal ValTotalNota = 0, ValTotalDesc = 0;

            // The order discount is expressed as a percentage of the order value and applied to
            // each item. For example, VlNota 200 and VlDesc 10 give 5, so an item with a subtotal
            // of 80 gets vDesc 4.00.
            decimal ValorDescUnico = VlDesc > 0 ? (VlDesc / VlNota) * 100 : 0;

            for (int i = 0; i < ProdEmf.Rows.Count; i++)
            {
                var Produto = new ACBrLib.NFe.ProdutoNFe();

                var Quantidade = Convert.ToDecimal(ProdEmf.Rows[i]["Quant"]);
                var Preco = Convert.ToDecimal(ProdEmf.Rows[i]["Preco"]);
                var SubTotal = Convert.ToDecimal(ProdEmf.Rows[i]["SubTotal"]);
                string NomeProd = (string)ProdEmf.Rows[i]["Descricao"];
                string uCom = Kg ? "KG" : (string)ProdEmf.Rows[i]["Unidade"];

                // Accumulates the gross product total, before discounts, which becomes vProd.
                ValTotalNota += SubTotal;
                string cfop = "";
                string infAdProd = "";

                // Internal operations use cFop and interstate ones use cFopExt. A simple
                // remittance overrides both with cFopSR.
                if (IdDest == ACBrLib.NFe.DestinoOperacao.doInterna)
                    cfop = (string)ProdEmf.Rows[i]["cFop"];
                else
                    cfop = (string)ProdEmf.Rows[i]["cFopExt"];

                if (SimplesRemessa == true)
                    cfop = (string)ProdEmf.Rows[i]["cFopSR"];

                // Item numbers are 1-based and follow the query order (by description).
                Produto.nItem = i + 1;
                Produto.cProd = ProdEmf.Rows[i]["Codigo"].ToString();
                Produto.xProd = NomeProd;
                Produto.infAdProd = infAdProd;
                // Dots are removed from the codes. ValidarProdNfe has already required eight NCM
                // digits and, when present, seven CEST digits.
                Produto.NCM = ProdEmf.Rows[i]["Ncm"].ToString().Replace(".", "");
                Produto.CEST = ProdEmf.Rows[i]["Cest"].ToString().Replace(".", "");
                Produto.EXTIPI = "";
                Produto.CFOP = cfop;
                Produto.uCom = uCom;
                Produto.qCom = Quantidade;
                Produto.vUnCom = Preco;
                Produto.vProd = SubTotal;
                Produto.uTrib = uCom;
                Produto.qTrib = Quantidade;
                Produto.vUnTrib = Preco;
                Produto.vOutro = 0;
                Produto.vFrete = 0;
                Produto.vSeg = 0;
                Produto.indTot = ACBrLib.NFe.IndicadorTotal.itSomaTotalNFe;
                Produto.ICMS.orig = (ACBrLib.Core.DFe.OrigemMercadoria)Convert.ToInt32(ProdEmf.Rows[i]["Origem"]);

                // Each item discount is rounded to cents on its own, so their sum can differ from
                // the order's VlDesc by a few cents. That is why VlDesc is recomputed from the
                // items after the loop.
                Produto.vDesc = Math.Round(ValorDescUnico > 0 ? (SubTotal / 100) * ValorDescUnico : 0, 2);

                // IPI, PIS and COFINS situation codes come from the emitter configuration.
                // PIS/COFINS codes go through the PisCofins maps, and an unmapped value leaves the
                // CST unset. All PIS/COFINS bases and values are zeroed.
                Produto.IPI.CST = (ACBrLib.NFe.CSTIPI)Convert.ToInt32(TbConfig.Rows[0]["CstIpi"]);

                if (PisCofins.CstPis.TryGetValue((int)TbConfig.Rows[0]["tPis"], out ACBrLib.Core.DFe.CSTPIS CstPis))
                    Produto.PIS.CST = CstPis;

                if (PisCofins.CstCofinsMap.TryGetValue((int)TbConfig.Rows[0]["tCofins"], out ACBrLib.Core.DFe.CSTCofins CstCofins))
                    Produto.COFINS.CST = CstCofins;

                Produto.PIS.pPIS = 0;
                Produto.PIS.vPIS = 0;
                Produto.PIS.vBC = 0;
                Produto.PIS.vAliqProd = 0;
                Produto.PIS.qBCProd = 0;

                Produto.COFINS.pCOFINS = 0;
                Produto.COFINS.vCOFINS = 0;
                Produto.COFINS.vBC = 0;
                Produto.COFINS.vAliqProd = 0;
                Produto.COFINS.qBCProd = 0;

                // RTC (Reforma Tributária): CST e cClassTrib do IBS/CBS por produto
                string cfopProdIbs = cfop;
                // Combines the product's own IBS/CBS settings with the configuration fallbacks,
                // the simple-remittance flag and the CRT flag. The result gives the CST,
                // classification, reduction percentages and whether values and reductions should
                // be written.
                TributacaoIbsCbs.Resultado TribProd = TributacaoIbsCbs.Resolver(
                    cfopProdIbs,
                    CamposIbsCbs ? Convert.ToInt32(ProdEmf.Rows[i]["CstIbsCbs"]) : -1,
                    CamposIbsCbs ? Convert.ToString(ProdEmf.Rows[i]["ClassTrib"]) ?? "" : "",
                    CamposIbsCbs ? Convert.ToDecimal(ProdEmf.Rows[i]["pRedIbs"]) : 0m,
                    CamposIbsCbs ? Convert.ToDecimal(ProdEmf.Rows[i]["pRedCbs"]) : 0m,
                    CstIbsCbsCfg, ClasseCfg,
                    SimplesRemessa, CrtDaConfig);
                int CstIbs = TributacaoIbsCbs.CstOrdinal(TribProd.Cst);
                // The IBSCBS group is filled only when the resolved CST maps to a positive
                // ordinal. Otherwise the item carries no IBS/CBS data and adds nothing to the
                // totals.
                if (CstIbs > 0)
                {
                    Produto.IBSCBS.CST = (ACBrLib.Core.DFe.CSTIBSCBS)CstIbs;
                    Produto.IBSCBS.cClassTrib = TribProd.ClassTrib;
                    if (TribProd.ComValores)     // sem valores ficam so com CST e cClassTrib
                    {
                        var Ibs = Produto.IBSCBS.gIBSCBS;
                        // The base is the subtotal minus the item discount, and the rate comes
                        // from TributacaoIbsCbs.Efetiva. For example, a subtotal of 80 with a
                        // discount of 4 gives a base of 76; at an effective rate of 0.1, vIbs is
                        // 76 × 0.1 / 100 = 0.076, rounded to 0.08.
                        decimal vBCProd = Math.Round(SubTotal - (Produto.vDesc ?? 0), 2);
                        decimal IbsEfet = TributacaoIbsCbs.Efetiva(valIbsCfg, TribProd.RedIbs);
                        decimal CbsEfet = TributacaoIbsCbs.Efetiva(valCbsCfg, TribProd.RedCbs);
                        decimal vIbs = Math.Round(vBCProd * IbsEfet / 100, 2);
                        decimal vCbs = Math.Round(vBCProd * CbsEfet / 100, 2);
                        Ibs.vBC = vBCProd;
                        // The p fields record the configured full rates, while the v fields use
                        // the effective rates. The municipal IBS share is always zero, so vIBS
                        // equals the state share.
                        Ibs.gIBSUF.pIBSUF = valIbsCfg;
                        Ibs.gIBSUF.vIBSUF = vIbs;
                        Ibs.gIBSMun.pIBSMun = 0;
                        Ibs.gIBSMun.vIBSMun = 0;
                        Ibs.vIBS = vIbs;
                        Ibs.gCBS.pCBS = valCbsCfg;
                        Ibs.gCBS.vCBS = vCbs;
                        // Reduction percentages and effective rates are written only when the
                        // resolution reports a reduction.
                        if (TribProd.ComReducao)
                        {
                            Ibs.gIBSUF.pRedAliq = TribProd.RedIbs;
                            Ibs.gIBSUF.pAliqEfet = IbsEfet;          // efetivamente cobrada (normal menos reducao)
                            Ibs.gIBSMun.pRedAliq = TribProd.RedIbs;
                            Ibs.gIBSMun.pAliqEfet = 0;
                            Ibs.gCBS.pRedAliq = TribProd.RedCbs;
                            Ibs.gCBS.pAliqEfet = CbsEfet;
                        }
                    }
                }

                Produto.cBenef = BeneficioGuardado;
                // Simple remittance forces ICMS code "90". A three-character code is stored as a
                // CSOSN, and a two-character code as a CST. Any other length sets neither.
                string cstIcms = !SimplesRemessa ? (string)TbConfig.Rows[0]["CstIcms"] : "90";
                if (cstIcms.Length == 3)
                    Produto.ICMS.CSOSN = (ACBrLib.Core.DFe.CSOSNIcms)Convert.ToInt32(cstIcms);
                else if (cstIcms.Length == 2)
                    Produto.ICMS.CST = (ACBrLib.Core.DFe.CSTIcms)Convert.ToInt32(cstIcms);


                // Outside a simple remittance, CST 30 or 40 records the desoneration reason from
                // the configuration and a waived ICMS that grosses up the subtotal. For example, a
                // subtotal of 100 at 18% gives 100 / 0.82 × 0.18 = 21.95. With a zero rate the
                // value is 0.
                if (!SimplesRemessa && cstIcms.Length == 2 && (Convert.ToInt32(cstIcms) == 30 || Convert.ToInt32(cstIcms) == 40))
                {
                    Produto.ICMS.motDesICMS = (ACBrLib.NFe.MotivoDesoneracaoICMS)Convert.ToInt32(TbConfig.Rows[0]["MD_ICMS"]);

                    decimal Icms = decimal.Round(SubTotal / (1 - AlicotaGuardada) * AlicotaGuardada, 2);

                    Produto.ICMS.vICMSDeson = Icms;
                    ValTotalDesc += Icms;
                }

                NotFiscal.Produtos.Add(Produto);
            }

            // Replaces the order discount with the sum of the rounded item discounts, so the
            // totals and the payment match the items exactly. Sum over nullable decimals yields
            // zero, not null, when no product exists.
            VlDesc = NotFiscal.Produtos.Sum(x => x.vDesc).Value;
            NotFiscal.Total.vProd = Math.Round(ValTotalNota, 2);
            // The note value is gross products minus discounts. The desonerated ICMS is reported
            // in its own total but is not subtracted.
            NotFiscal.Total.vNF = Math.Round(ValTotalNota - VlDesc, 2);
            NotFiscal.Total.vDesc = Math.Round(VlDesc, 2);
            NotFiscal.Total.vICMSDeson = Math.Round(ValTotalDesc, 2);
            NotFiscal.Total.IBSCBSTot.vBCIBSCBS = Math.Round(NotFiscal.Produtos.Sum(x => x.IBSCBS.gIBSCBS.vBC), 2);
            NotFiscal.Total.IBSCBSTot.gIBS.gIBSUF.vIBSUF = Math.Round(NotFiscal.Produtos.Sum(x => x.IBSCBS.gIBSCBS.gIBSUF.vIBSUF), 2);
            NotFiscal.Total.IBSCBSTot.gIBS.gIBSMun.vIBSMun = Math.Round(NotFiscal.Produtos.Sum(x => x.IBSCBS.gIBSCBS.gIBSMun.vIBSMun), 2);

            // The IBS total is the sum of the already-rounded state and municipal totals, and the
            // municipal total is always zero here.
            NotFiscal.Total.IBSCBSTot.gIBS.vIBS = NotFiscal.Total.IBSCBSTot.gIBS.gIBSUF.vIBSUF + NotFiscal.Total.IBSCBSTot.gIBS.gIBSMun.vIBSMun;
            NotFiscal.Total.IBSCBSTot.gCBS.vCBS = Math.Round(NotFiscal.Produtos.Sum(x => x.IBSCBS.gIBSCBS.gCBS.vCBS), 2);

            // One payment is recorded for the full net value, as store credit.
            NotFiscal.Pagamentos.Add(new ACBrLib.NFe.PagamentoNFe
            {
                vPag = Math.Round(ValTotalNota - VlDesc, 2),
                tPag = ACBrLib.NFe.FormaPagamento.fpCreditoLoja,
            });

            NotFiscal.Transportador.Placa = OutrasInfor.Placa;
            NotFiscal.Transportador.modFrete = ACBrLib.NFe.ModalidadeFrete.mfContaEmitente;

            // Builds semicolon-separated complementary text. For example, "Venda referente 12,15;"
            // is followed by the optional observation, the client's alias and, for single orders
            // only, the due date.
            NotFiscal.DadosAdicionais.infCpl = "Venda referente " + CodVenda + ";";

            if (OutrasInfor.Obs.Length > 0)
                NotFiscal.DadosAdicionais.infCpl += OutrasInfor.Obs + ";";

            if (Conf.Config.ConfvendaCompra.MostrarApelidoVencNfe)
            {
                NotFiscal.DadosAdicionais.infCpl += "Nome Fantasia: " + Apelido + ";";

                if (!UnicaNota)
                    NotFiscal.DadosAdicionais.infCpl += "Vencimento: " + DataVenc + ";";
            }

            if (UnicaNota)
            {
                // The MMM format gives the month abbreviation of the current culture, so the
                // period text follows the machine's language.
                string DataMin = ((DateTime)row["DataMin"]).ToString("dd/MMM/yyyy");
                string DataMax = ((DateTime)row["DataMax"]).ToString("dd/MMM/yyyy");

                NotFiscal.DadosAdicionais.infCpl += "Periodo: " + DataMin + " Até " + DataMax;
            }
            else if (!UnicaNota && ((string)row["Obs"]).Length > 0)
            {
                NotFiscal.DadosAdicionais.infCpl += "Obs: " + (string)row["Obs"];
            }

            // CARREGAR CONTATOS
            ViewContatoCliente ContatoView = new ViewContatoCliente();

            // Only the first contact row is used. A database error discards the whole built note
            // by returning an InfEnvioNfe with NNfe zero, which EmitirNfe skips without consuming
            // a number.
            DataTable TbContato = MySql.ReadMySql($"SELECT contato FROM ContatosClientesAuto where IdCliente = {CodCliente}");
            if (MySql.Error)
                return new InfEnvioNfe();

            if (TbContato.Rows.Count > 0)
                ContatoView = JsonSerializer.Deserialize<ViewContatoCliente>((string)TbContato.Rows[0]["Contato"]) ?? new ViewContatoCliente();

            // NotaFiscal.ToString() yields the INI text that EnviarNfe later loads with
            // CarregarINI. VlNota is the net value, and CaminhoXml is filled later by
            // AdicionarBanco.
            return new InfEnvioNfe { Nfe = NotFiscal.ToString(), NNfe = NotFiscal.Identificacao.nNF, CodVenda = CodVenda ?? "", Email = Email, VlNota = ValTotalNota - VlDesc, IdCliente = CodCliente, Contato = ContatoView, UfDestino = UfDestino, cNfe = cNfe };
        }

        /// <summary>
        /// Sends every built note as one lot through a single ACBr instance whose UF is set to the
        /// destination. Order matters: the emitter's next counters are saved and the report rows
        /// written before transmission. The numbers are therefore consumed even if sending then
        /// fails, and any status written here overwrites the initial zero.
        /// </summary>
        private static void EnviarNfe(Form Form, List<InfEnvioNfe> ListNfe, int nNfe, int cNfe, int IdEmissor, string UfDestino, string CpfEmissor, bool ReenviarNota, bool SimplesRemessa)
        {
            var ACBrNFe = new ACBrNFe(Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdEmissor}.ini"));
            ACBrNFe.ConfigLer();
            ACBrNFe.Config.DFe.UF = UfDestino;

            // Clearing the list ensures that the loaded notes sit at indexes 0..n-1 in the same
            // order as ListNfe, which AdicionarBanco and ObterNFe(0) rely on.
            ACBrNFe.LimparLista();
            foreach (InfEnvioNfe Nfe in ListNfe)

            {
                ACBrNFe.CarregarINI(Nfe.Nfe);
            }

            // When the counter update fails, the method flags the error and stops before anything
            // is recorded or sent.
            if (ReenviarNota == false)
                if (!MySql.WriteMySql($"update Usuarios set cNF={cNfe},nNF={nNfe} where Id={IdEmissor};"))
                {
                    NotaComErro = true;
                    ACBrNFe.Dispose();
                    return;
                }

            // Report rows are created before sending so that every transmitted note has a row
            // whose status can be updated below.
            if (ReenviarNota == false && AdicionarBanco(ACBrNFe, ListNfe, CpfEmissor, SimplesRemessa) == false)
            {
                NotaComErro = true;
                ACBrNFe.Dispose();
                return;
            }

            int qtdNota = ListNfe.Count;

            try
            {
                // Always sent as lot 1. The third argument is true only when a single note is
                // sent.
                var retorno = ACBrNFe.Enviar(1, false, qtdNota == 1 ? true : false, false);

                //Avisar para Notas Feitas em Lote
                if (qtdNota > 1 && retorno.Envio != null && retorno.Envio.CStat != 103)
                {
                    Avisar(Form, retorno.Envio.Msg, "Erro de envio", MessageBoxIcon.None);
                }

                //Avisar CStat acima de 200
                if (retorno.Retorno != null && (retorno.Retorno.CStat > 200))
                {
                    Avisar(Form, retorno.Retorno.xMsg, "Erro de resposta", MessageBoxIcon.None);
                }

                // Informar Status da NFe nos Relatorios caso não esteja em Lote
                if (qtdNota == 1)
                {
                    // A single note's status is read from the raw response text. The lowercase key
                    // is tried first, then the capitalised one, so "cStat=100" yields "100". The
                    // access key comes from the loaded note's ID with "nfe" removed, which matches
                    // how AdicionarBanco stored it.
                    string Cstat = Regex.Match(retorno.Resposta, @"cStat=(\d+)").Groups[1].Value;
                    string ChaveNfe = ACBrNFe.ObterNFe(0).InfNFe.ID.ToLower().Replace("nfe", "");

                    if (string.IsNullOrEmpty(Cstat))
                        Cstat = Regex.Match(retorno.Resposta, @"CStat=(\d+)").Groups[1].Value;

                    MySql.WriteMySql($"update NfeRelatorios set  Status={Cstat} where chaveNfe='{ChaveNfe}';");

                    // For a single note, a reception status of 200 or more marks the emission as
                    // failed.
                    if (retorno.Envio.CStat >= 200)
                        NotaComErro = true;
                }

                // Informar Status da NFe nos Relatorios caso esteja em Lote
                if (qtdNota > 1 && retorno.Retorno != null)
                {
                    // In a lot, each returned item updates its own row by access key, and any item
                    // at 200 or more marks the emission as failed.
                    foreach (var item in retorno.Retorno.Items)
                    {
                        MySql.WriteMySql($"update NfeRelatorios set Status={item.cStat} where ChaveNfe='{item.chDFe}';");

                        if (item.cStat >= 200)
                            NotaComErro = true;
                    }
                }
            }
            catch (Exception ex)
            { //trata erro interno caso o ENVIAR gere TIMEOUT ou outro erro, as exceptions geradas pelo ENVIAR devem ser tratadas aqui.  
                // Any exception from sending or from the status updates flags an error, and the
                // message is shown under a title that asks the user to check the connection.
                NotaComErro = true;
                Avisar(Form, ex.Message, "Verifique sua conexão com a internet.", MessageBoxIcon.Error);
            }

            ACBrNFe.Dispose();
        }

        /// <summary>
        /// For each loaded note, this reads the generated XML to get the access key, derives where
        /// the XML file is stored, inserts the report row with status 0, relinks the orders in
        /// NfeCodVendas and queues scheduled sends. All of these run as one multi-statement write
        /// per note. It stops at the first failure and returns false, leaving notes already written
        /// in place.
        /// </summary>
        private static bool AdicionarBanco(ACBrNFe ACBrNFe, List<InfEnvioNfe> ListNfe, string CpfEmissor, bool SimplesRemessa)
        {

            DateTime DataEmissao = DateTime.Now;
            // The recorded exit date is always one day after now, whatever the ProximoDia setting
            // used for the XML's dhSaiEnt.
            DateTime DataSaida = DateTime.Now.AddDays(1);

            try
            {

                for (int i = 0; i < ListNfe.Count; i++)
                {
                    string XmlEnviar = ACBrNFe.ObterXml(i);
                    int nNfe = ListNfe[i].NNfe;
                    int idCliente = ListNfe[i].IdCliente;
                    string codVenda = ListNfe[i].CodVenda;
                    // The email flag is 1 when the note has an address, unless this is an
                    // automatic run with sending disabled. EnviarNotasEmail later picks up flagged
                    // rows once their status is 100.
                    int Email = ListNfe[i].Email.Length > 0 && !(Automatico && SemEnvioAutomatico) ? 1 : 0;
                    string UfDestino = ListNfe[i].UfDestino;
                    int cNfe = ListNfe[i].cNfe;


                    // pegando somente o conteudo das tags que serao guardadas no banco
                    var XmlDoc = new XmlDocument();
                    XmlDoc.LoadXml(XmlEnviar);
                    XmlNamespaceManager Ns = new XmlNamespaceManager(XmlDoc.NameTable);
                    Ns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");
                    // The NF-e namespace must be registered for XPath to find infNFe, because the
                    // document's elements are in that namespace.
                    XmlNode vNode = XmlDoc.SelectSingleNode("//nfe:infNFe", Ns) ?? new XmlDocument();

                    if (vNode == null)
                        return false;
                    // Contato automatico do cliente
                    DataTable TbContato = MySql.ReadMySql($"SELECT contato FROM ContatosClientesAuto where IdCliente = {idCliente}");
                    if (MySql.Error)
                        return false;


                    // The key is the Id attribute lowercased with "nfe" removed, for example
                    // "NFe3519..." becomes "3519...". EnviarNfe uses the same form to update
                    // statuses.
                    string ChaveNfe = vNode.Attributes["Id"].Value.ToLower().Trim().Replace("nfe", "");
                    // The path is built from the configured NFe folder with forward slashes, the
                    // emitter's CPF/CNPJ, the current year and month, and the key, ending in
                    // "-nfe.xml".
                    string CaminhoXml = $"{ACBrNFe.Config.PathNFe.Replace("\\", "/")}/{CpfEmissor}/NFe/{DateTime.Now:yyyyMM}/{ChaveNfe}-nfe.xml";
                    ListNfe[i].CaminhoXml = CaminhoXml;

                    // decimal.ToString uses the current culture, so a comma decimal separator is
                    // swapped for a dot before going into SQL. For example, "1234,5" becomes
                    // 1234.5.
                    string VlNota = ListNfe[i].VlNota.ToString().Replace(',', '.');

                    string sql = $"Insert Into NfeRelatorios(CaminhoXml,ChaveNfe,nNfe,DataEmissao,DataSaida,Emissor,Status,EnviarEmail,VlNota,IdCliente,SR,UfDestino,cNfe)value(" +
                                $"'{CaminhoXml}','{ChaveNfe}',{nNfe}," +
                                $"'{DataEmissao.ToString("yyyy-MM-dd HH:mm:ss")}'," +
                                $"'{DataSaida.ToString("yyyy-MM-dd HH:mm:ss")}'," +
                                $"'{CpfEmissor}',0,{Email},{VlNota},{idCliente},{(SimplesRemessa ? 1 : 0)},'{UfDestino}',{cNfe});";


                    // Each order's previous links are deleted before the new one is inserted, so
                    // an order always points to its latest note. A grouped note such as "12,15"
                    // creates two links sharing one nNfe, which makes the earlier duplicate query
                    // count it as a multi-order note.
                    if (!codVenda.Contains(','))
                    {
                        sql += $"delete from NfeCodVendas where CodVenda = {codVenda};";
                        sql += $"insert into NfeCodVendas(nNfe,CodVenda,IdNfe)value" +
                                $"({nNfe},{codVenda},(select Id from NfeRelatorios where ChaveNfe = '{ChaveNfe}'));";
                    }
                    else
                    {
                        // group_concat output has no spaces, so a plain split on commas yields
                        // clean codes.
                        foreach (string cod in codVenda.Split(','))
                        {
                            sql += $"delete from NfeCodVendas where CodVenda = {cod};";
                            sql += $"insert into NfeCodVendas(nNfe,CodVenda,IdNfe)value" +
                                    $"({nNfe},{cod},(select Id from NfeRelatorios where ChaveNfe = '{ChaveNfe}'));";
                        }
                    }


                    // Envios Programados Automaticos (em modo automatico, respeita o SemEnvioAutomatico)
                    foreach (DataRow row in TbContato.Rows)
                    {
                        // Automatic runs with sending disabled queue no scheduled sends for this
                        // note.
                        if (Automatico && SemEnvioAutomatico)
                            break;
                        string ContatoJson = (string)row["Contato"];
                        if (ContatoJson.Length == 0)
                            continue;

                        // Only contacts that request the DANFE are queued. Each qualifying contact
                        // row adds one EnviosProgramados record of type 'nf' with status false,
                        // keyed by the access key. Its JSON carries the XML choice plus the
                        // WhatsApp and email contacts, and never a boleto.
                        ViewContatoCliente Contact = JsonSerializer.Deserialize<ViewContatoCliente>((string)row["Contato"]) ?? new ViewContatoCliente();

                        if (Contact.Danf == false)
                            continue;

                        string JsonConfig = JsonSerializer.Serialize(new ViewEnvioProgramado
                        {
                            Danf = true,
                            Boleto = false,
                            Xml = Contact.Xml,
                            WhatsApp = new ViewTipoEnvio { Contato = Contact.WhatsApp },
                            Email = new ViewTipoEnvio { Contato = Contact.Email }
                        });

                        sql += $"insert into EnviosProgramados(IdEnvio,Contato,Tipo,Status)value" +
                                $"('{ChaveNfe}','{JsonConfig}','nf',false);";
                    }

                    // The note's insert, order links and queued sends are written together. A
                    // failure returns false without recording this note's path.
                    if (!MySql.WriteMySql(sql))
                        return false;

                    // Only notes whose database write succeeded enter the shared print list.
                    CaminhosXmlImprimir.Add(CaminhoXml);

                }

                return true;

            }
            catch (Exception ex)
            {
                // Exceptions are reported with the outer message and, when present, the inner one.
                // In automatic mode both become entries in the error list.
                Avisar(null, ex.Message, "Exceção banco", MessageBoxIcon.None);
                if (ex.InnerException != null)
                    Avisar(null, "Exceção Interna: " + ex.InnerException.Message, "", MessageBoxIcon.None);

                return false;
            }
        }

        //GERAR O PDF DO DANF
        public static void ImprimirDanf(List<string> CaminhosXml, string IdEmissor, bool Visualizar = true, string NomeImpressora = "")
        {

            // With Visualizar true, the PDFs are generated and shown in a viewer; otherwise they
            // go straight to the printer.
            if (Visualizar)
            {
                ImprimirVisualizarDanf(CaminhosXml, IdEmissor, NomeImpressora);
                return;
            }

            ImprimirNaoVisualizarDanf(CaminhosXml, IdEmissor, NomeImpressora);
        }
        public static void ImprimirVisualizarDanf(List<string> CaminhosXml, string IdEmissor, string NomeImpressora = "")
        {
            // Each XML gets a PDF in a fixed Danf folder, named after the XML file without its
            // extension, and all the resulting paths are opened in one viewer dialog.
            List<string> ListCaminhosPdf = new();

            // The output folder is created on first use so that GerarPdf always has somewhere to
            // write.
            if (!Directory.Exists(@"C:\BrinoNor\Pdf\Danf"))
                Directory.CreateDirectory(@"C:\BrinoNor\Pdf\Danf");

            foreach (string item in CaminhosXml)
            {
                string NomePdf = $@"C:\BrinoNor\Pdf\Danf\" + Path.GetFileNameWithoutExtension(item) + ".pdf";

                GerarPdfDanf.GerarPdf(item, NomePdf);

                ListCaminhosPdf.Add(NomePdf);
            }

            VisualizadorPdf visualizador = new(true);
            visualizador.ListcaminhosPdf.AddRange(ListCaminhosPdf.ToArray());
            visualizador.ShowDialog();
        }

        public static void ImprimirNaoVisualizarDanf(List<string> CaminhosXml, string IdEmissor, string NomeImpressora = "")
        {
            // Prints without a preview. Only PDFs that exist after generation are printed, each on
            // the configured normal printer with A4 paper and zero margins.
            List<string> ListCaminhosPdf = new();

            if (!Directory.Exists(@"C:\BrinoNor\Pdf\Danf"))
                Directory.CreateDirectory(@"C:\BrinoNor\Pdf\Danf");

            foreach (string item in CaminhosXml)
            {
                string NomePdf = $@"C:\BrinoNor\Pdf\Danf\" + Path.GetFileNameWithoutExtension(item) + ".pdf";

                GerarPdfDanf.GerarPdf(item, NomePdf);

                if (System.IO.File.Exists(NomePdf))
                    ListCaminhosPdf.Add(NomePdf);
            }

            foreach (string item in ListCaminhosPdf)
            {
                // PaperSize dimensions are in hundredths of an inch, so 827 × 1169 is 8.27 × 11.69
                // inches, which is A4.
                PaperSize paperSize = new PaperSize("A4", 827, 1169);

                using (var document = PdfDocument.Load(item))
                using (var printDocument = document.CreatePrintDocument())
                {
                    printDocument.PrinterSettings.PrinterName = ConfigImpr.ImprNormal.NomeImpressora;
                    printDocument.DefaultPageSettings.PaperSize = paperSize;
                    // StandardPrintController prints without showing the progress dialog that the
                    // default controller displays.
                    printDocument.PrintController = new StandardPrintController();
                    printDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

                    printDocument.Print();
                }

            }
        }

        // Enviar Email do proprio emissor para o cliente
        public static bool EnviarEmail(ACBrLib.NFe.NotaFiscal Nf, string CaminhoXml, ACBrNFe ACBrNFe, string CodVenda = "000001")
        {
            // The recipients come from the note's email field. A field with semicolons is split,
            // keeping only valid addresses; otherwise a single valid address is used. Failing
            // both, the user is asked to type one, and cancelling or typing an invalid address
            // returns false without sending.
            List<string> DestinatarioEmail = new List<string>();
            string assunto = "";
            string mensagemEmail = "";

            try
            {
                //configuraçao do email
                ACBrNFe.Config.Email.Nome = Conf.Config.ConfigEmail.Nome;
                ACBrNFe.Config.Email.Conta = Conf.Config.ConfigEmail.Email;
                ACBrNFe.Config.Email.Usuario = Conf.Config.ConfigEmail.Usuario;
                ACBrNFe.Config.Email.Senha = Conf.Config.ConfigEmail.Senha;
                ACBrNFe.Config.Email.Servidor = Conf.Config.ConfigEmail.Host;
                ACBrNFe.Config.Email.Porta = Conf.Config.ConfigEmail.Porta.ToString();
                ACBrNFe.Config.Email.SSL = Conf.Config.ConfigEmail.SSL;
                ACBrNFe.Config.Email.TLS = Conf.Config.ConfigEmail.TLS;


                //Pegando o email do destinatario
                if (Nf.Destinatario.Email == null)
                    Nf.Destinatario.Email = "";
                if (Nf.Destinatario.Email.Contains(';'))
                {
                    foreach (string email in Nf.Destinatario.Email.Split(';'))
                    {
                        if (Global.ValidaEnderecoEmail(email))
                            DestinatarioEmail.Add(email);
                    }
                }
                else if (Global.ValidaEnderecoEmail(Nf.Destinatario.Email))
                {
                    DestinatarioEmail.Add(Nf.Destinatario.Email);
                }
                else
                {
                    string RetornoEmail = "";
                    if (InputBox.Show("Email do destinario", "Digite o Email", true, ref RetornoEmail) != DialogResult.OK)
                        return false;

                    if (!Global.ValidaEnderecoEmail(RetornoEmail))
                        return false;

                    DestinatarioEmail.Add(RetornoEmail);
                }

                // Subject and body carry the note number, order code, emission date in long
                // format, the access key prefixed with NFe, and the authorization protocol from
                // ProcNFe.
                assunto = $"NOTA FISCAL ELETRONICA N {Nf.Identificacao.nNF}...";
                mensagemEmail = $@"Prezado(a): {Nf.Destinatario.xNome}. Foi emitida uma NFe (Nota Fiscal eletrônica)" +
                $" nº {Nf.Identificacao.nNF} referente ao seu pedido nº " +
                $"{CodVenda}," +
                $" realizado em {Nf.Identificacao.dhEmi.ToString("dd MMMM yyyy")}." +
                $"\nChave de Acesso: NFe{Nf.ProcNFe.chNFe}" +
                $"\nNúmero do protocolo: {Nf.ProcNFe.nProt}" +
                $"\n\n*** POR FAVOR NÃO RESPONDA ESTE E-MAIL. ESTA É UMA MENSAGEM GERADA AUTOMATICAMENTE.***" +
                $"\n\nAtenciosamente, {Nf.Emitente.xNome}.";

            }
            catch (Exception ex)
            {
                // A failure while preparing is only logged. Execution still reaches the sending
                // block with whatever recipients, subject and body were set before the failure.
                Global.Log($"Data: {DateTime.Now} PRENCHER EMAIL\n----\n{ex.Message}\n----\n", "EnvioEmailNfe");
            }


            try
            {
                // One email is sent per recipient with the note's XML. If no recipient was
                // collected, nothing is sent and true is still returned.
                foreach (string email in DestinatarioEmail)
                {
                    ACBrNFe.EnviarEmail(email, CaminhoXml, true, assunto, mensagemEmail);
                }

                return true;
            }
            catch (Exception ex)
            {
                Global.Log($"Data: {DateTime.Now} PRENCHER EMAIL\n----\n{ex.Message}\n----\n", "EnvioEmailNfe");
                return false;
            }

        }

        public static bool EnviarMeuEmail(ACBrLib.NFe.NotaFiscal Nf, string CaminhoXml, ACBrNFe ACBrNFe, string CodVenda = "000001")
        {

            //configuraçao do email
            ACBrNFe.Config.Email.Nome = Conf.Config.ConfigEmail.Nome;
            ACBrNFe.Config.Email.Conta = Conf.Config.ConfigEmail.Email;
            ACBrNFe.Config.Email.Usuario = Conf.Config.ConfigEmail.Usuario;
            ACBrNFe.Config.Email.Senha = Conf.Config.ConfigEmail.Senha;
            ACBrNFe.Config.Email.Servidor = Conf.Config.ConfigEmail.Host;
            ACBrNFe.Config.Email.Porta = Conf.Config.ConfigEmail.Porta.ToString();
            ACBrNFe.Config.Email.SSL = Conf.Config.ConfigEmail.SSL;
            ACBrNFe.Config.Email.TLS = Conf.Config.ConfigEmail.TLS;

            // The copy goes to the address in the general configuration, so an invalid address
            // there stops the method with a warning.
            if (Global.ValidaEnderecoEmail(Conf.Config.ConfGerais.Email) == false)
            {
                Global.Aviso("Email não cadastrado.");
                return false;
            }


            // Uses the same message template as EnviarEmail, sent to one fixed address.
            string assunto = $"NOTA FISCAL ELETRONICA N {Nf.Identificacao.nNF}...";
            string mensagemEmail = $@"Prezado(a): {Nf.Destinatario.xNome}. Foi emitida uma NFe (Nota Fiscal eletrônica)" +
                                        $" nº {Nf.Identificacao.nNF} referente ao seu pedido nº " +
                                        $"{CodVenda}," +
                                        $" realizado em {Nf.Identificacao.dhEmi.ToString("dd MMMM yyyy")}." +
                                        $"\nChave de Acesso: NFe{Nf.ProcNFe.chNFe}" +
                                        $"\nNúmero do protocolo: {Nf.ProcNFe.nProt}" +
                                        $"\n\n*** POR FAVOR NÃO RESPONDA ESTE E-MAIL. ESTA É UMA MENSAGEM GERADA AUTOMATICAMENTE.***" +
                                        $"\n\nAtenciosamente, {Nf.Emitente.xNome}.";

            try
            {
                ACBrNFe.EnviarEmail(Conf.Config.ConfGerais.Email, CaminhoXml, true, assunto, mensagemEmail);
                return true;
            }
            catch
            {
                return false;
            }
        }
        // Envia email automatico cadastrados no cliente
        public static bool EnviarEmailAuto(string CaminhoXml, string Email, int IdUsuario)
        {
            // Opens a fresh ACBr instance with the user's ini, loads the stored XML so the message
            // can be built from it, and sends the email to every semicolon-separated address
            // without validating them. The instance is disposed on both the success and the
            // failure path of the sending block.
            string assunto = "";
            string mensagemEmail = "";

            var ACBrNFe = new ACBrNFe(Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdUsuario}.ini"));
            ACBrNFe.ConfigLer();

            try
            {
                ACBrNFe.LimparLista();
                ACBrNFe.CarregarXML(CaminhoXml);

                //configuraçao do email
                ACBrNFe.Config.Email.Nome = Conf.Config.ConfigEmail.Nome;
                ACBrNFe.Config.Email.Conta = Conf.Config.ConfigEmail.Email;
                ACBrNFe.Config.Email.Usuario = Conf.Config.ConfigEmail.Usuario;
                ACBrNFe.Config.Email.Senha = Conf.Config.ConfigEmail.Senha;
                ACBrNFe.Config.Email.Servidor = Conf.Config.ConfigEmail.Host;
                ACBrNFe.Config.Email.Porta = Conf.Config.ConfigEmail.Porta.ToString();
                ACBrNFe.Config.Email.SSL = Conf.Config.ConfigEmail.SSL;
                ACBrNFe.Config.Email.TLS = Conf.Config.ConfigEmail.TLS;

                var Nf = ACBrNFe.ObterNFe(0);

                assunto = $"NOTA FISCAL ELETRONICA N {Nf.Identificacao.nNF}...";
                // This body omits the order code, because only the stored XML is available here.
                mensagemEmail = $@"Prezado(a): {Nf.Destinatario.xNome}. Foi emitida uma NFe (Nota Fiscal eletrônica)" +
                $" nº {Nf.Identificacao.nNF}," +
                $" realizado em {Nf.Identificacao.dhEmi.ToString("dd MMMM yyyy")}." +
                $"\nChave de Acesso: NFe{Nf.ProcNFe.chNFe}" +
                $"\nNúmero do protocolo: {Nf.ProcNFe.nProt}" +
                $"\n\n*** POR FAVOR NÃO RESPONDA ESTE E-MAIL. ESTA É UMA MENSAGEM GERADA AUTOMATICAMENTE.***" +
                $"\n\nAtenciosamente, {Nf.Emitente.xNome}.";

            }
            catch (Exception ex)
            {
                Global.Log($"Data: {DateTime.Now} ENVIAR EMAIL AUTO\n----\n{ex.Message}\n----\n", "EnvioEmailNfe");
            }

            try
            {
                // An exception on any address stops the remaining sends, logs the error and
                // returns false.
                foreach (string email in Email.Split(';'))
                {
                    ACBrNFe.EnviarEmail(email, CaminhoXml, true, assunto, mensagemEmail);
                }

                ACBrNFe.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                Global.Log($"Data: {DateTime.Now} ENVIAR EMAIL AUTO\n----\n{ex.Message}\n----\n", "EnvioEmailNfe");
                ACBrNFe.Dispose();
                return false;
            }

        }

        public static bool ValidarClienteNfe(DataTable Tb, Form form)
        {
            // Collects problems from every row before reporting, so the user sees all of them in
            // one warning. The messages do not say which order or client failed.
            string AVISO = "";

            foreach (DataRow row in Tb.Rows)
            {
                string CodVenda = row["CodVenda"].ToString();
                int CodCliente = (int)row["CodCliente"];
                string Nome = (string)row["Nome"];
                string Apelido = (string)row["Apelido"];
                string Ender = (string)row["Ender"];
                string Compl = (string)row["Compl"];
                string Numero = (string)row["Numero"];
                string Bairro = (string)row["Bairro"];
                string Cidade = (string)row["Cidade"];
                string Estado = (string)row["estado"];
                string Email = (string)row["Email"];
                string Cep = (string)row["Cep"];
                string Cpf = ((string)row["Cpf"]).Replace(".", "").Replace("-", "").Replace("/", "");

                _ = decimal.TryParse((string)row["cMun"], out decimal TryReceib);
                int cMun = (int)TryReceib;


                // After punctuation is removed, the document must have 11 digits (CPF) or 14
                // (CNPJ).
                if (Cpf.Length != 11 && Cpf.Length != 14)
                    AVISO += "Cpf ou Cnpj do destinatario invalido\n";

                if (Ender.Length == 0)
                    AVISO += "Endereço do destinatario invalido\n";

                if (Numero.Length == 0)
                    AVISO += "Numero rua do destinatario invalido\n";

                if (Bairro.Length == 0)
                    AVISO += "Bairro do destinatario invalido\n";

                // The CEP must have eight digits once dots and dashes are removed.
                if (Cep.Replace(".", "").Replace("-", "").Length != 8)
                    AVISO += "Cep do destinatario invalido\n";

                if (Cidade.Length == 0)
                    AVISO += "Municipio do destinatario invalido\n";

                // An unparsable or empty code becomes 0, whose text has length 1, so it fails this
                // seven-digit check.
                if (cMun.ToString().Length != 7)
                    AVISO += "Codigo Municipio(IBGE) do destinatario invalido\n";
            }

            if (AVISO.Length > 0)
            {
                Avisar(form, AVISO, "Erro na nota fiscal", MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private static bool ValidarProdNfe(string listCodVenda, Form form)
        {
            // Lists each distinct product used by the listed orders. A query error or an empty
            // result returns false without any warning.
            DataTable Tb = MySql.ReadMySql(@$"select distinct produtos.codigo,ncm,cest,descricao from produtos 
                                    join vendasitens  on produtos.codigo = vendasitens.IdProd
                                    join vendasped on vendasitens.Codigo = vendasped.Codigo
                                    where vendasped.Codigo in ({listCodVenda})");

            if (MySql.Error || Tb.Rows.Count == 0)
                return false;

            string AVISO = "";

            foreach (DataRow row in Tb.Rows)
            {
                string Cod = ((int)row["codigo"]).ToString();
                string NCM = ((string)row["ncm"]).Replace(".", "");
                string CEST = ((string)row["cest"]).Replace(".", "");
                string Descricao = (string)row["descricao"];

                // The NCM must have eight digits once dots are removed. The CEST is optional but
                // must have seven digits when present.
                if (NCM.Length != 8)
                    AVISO += $"Produto {Descricao} com NCM invalido\n";

                if (CEST.Length > 0 && CEST.Length != 7)
                    AVISO += $"Produto {Descricao} com CEST invalido\n";
            }


            if (AVISO.Length > 0)
            {
                Avisar(form, AVISO, "Erro na nota fiscal", MessageBoxIcon.Error);
                return false;
            }


            return true;
        }

        public static Task<bool> EnviarNotasEmail()
        {
            // Selects authorized notes (status 100) still flagged for email, joined to their
            // emitter by CPF/CNPJ to find the right ini. It returns false only when nothing is
            // pending. The work runs synchronously, and the task returned is already completed.
            DataTable Tb = MySql.ReadMySql("select nfeRelatorios.Id as 'Id',CaminhoXml,usuarios.Id as 'IdEmissor' from nfeRelatorios join usuarios on nfeRelatorios.Emissor = usuarios.Cpf_Cnpj where enviarEmail = true and Status = 100");
            if (Tb.Rows.Count == 0)
                return Task.FromResult(false);


            // One ACBr instance is reused for every row, and its configuration is re-read from
            // each emitter's ini before that emitter's XML is loaded.
            var ACBr = new ACBrNFe("", "");
            try
            {
                foreach (DataRow row in Tb.Rows)
                {

                    string CaminhoXml = (string)row["CaminhoXml"];
                    int Id = (int)row["Id"];
                    int IdEmissor = (int)row["IdEmissor"];

                    // A row whose XML file no longer exists is unflagged so it is not retried.
                    if (!File.Exists(CaminhoXml))
                    {
                        MySql.WriteMySql($"update nfeRelatorios set EnviarEmail = false where id = {Id}");
                        continue;
                    }

                    ACBr.ConfigLer(Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdEmissor}.ini"));
                    ACBr.LimparLista();
                    ACBr.CarregarXML(CaminhoXml);

                    // EnviarEmail may ask the user for an address when the note has none. On
                    // success the flag is cleared; on failure it stays set, so the note is retried
                    // on the next run after a 500 ms pause.
                    if (EnviarEmail(ACBr.ObterNFe(0), CaminhoXml, ACBr))
                    {
                        MySql.WriteMySql($"update nfeRelatorios set EnviarEmail = false where id = {Id}");
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(500);
                        continue;
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining rows and is appended to a fixed log file; the
                // instance is still disposed afterwards.
                File.AppendAllText(@"C:\Microsoft Explorer\LogBrinoNor.txt", $"Data: {DateTime.Now} INICIO EMAIL\n----\n{ex.Message}\n----\n");
            }

            ACBr.Dispose();
            return Task.FromResult(true);
        }

        public static void VerificarNotasPendentes()
        {
            // Selects notes still at status 105 (lot in processing) that are flagged for email.
            // The query runs on the caller's thread, while the consultations run in a background
            // task the caller does not wait for.
            string sql = "select nfeRelatorios.Id as 'Id',CaminhoXml,usuarios.Id as 'IdEmissor' from nfeRelatorios join usuarios on nfeRelatorios.Emissor = usuarios.Cpf_Cnpj where enviarEmail = true and Status = 105";
            DataTable Tb = MySql.ReadMySql(sql);
            if (Tb.Rows.Count == 0)
                return;

            Task.Run(() =>
            {
                foreach (DataRow row in Tb.Rows)
                {
                    string CaminhoXml = (string)row["CaminhoXml"];
                    int Id = (int)row["Id"];
                    int IdEmissor = (int)row["IdEmissor"];

                    if (File.Exists(CaminhoXml))
                    {
                        var ACBr = new ACBrNFe(Path.Combine(Global.DiretorioConfigInterno, $"ACBrLib{IdEmissor}.ini"));
                        ACBr.ConfigLer();

                        try
                        {
                            // Each stored XML is consulted, and the returned status overwrites the
                            // row's status. Once it becomes 100, EnviarNotasEmail will pick the
                            // row up. A failed consultation is skipped, leaving the row at 105.
                            var Resposta = ACBr.Consultar(CaminhoXml);
                            MySql.WriteMySql($"update nfeRelatorios set Status = {Resposta.CStat} where id = {Id}");
                            ACBr.Dispose();
                        }
                        catch
                        {
                            ACBr.Dispose();
                            continue;
                        }
                    }
                }
            });
        }

        //Teste de envio de email 
        public static bool EnviarEmail(List<string> xml, string destinatario)
        {

            // Builds a fixed message through System.Net.Mail from the configured account. The host
            // given to the constructor is replaced by the configured host before sending, with SSL
            // on and explicit credentials. The attachments, message and client are disposed on
            // both paths, and the method returns whether Send completed.
            MailMessage mMailMessage = new MailMessage();
            SmtpClient mSmtpClient = new SmtpClient(Conf.Config.ConfigEmail.Email);
            try
            {
                //remetente
                mMailMessage.From = new MailAddress(Conf.Config.ConfigEmail.Email);
                //destinatario
                mMailMessage.To.Add(destinatario);
                //assunto
                mMailMessage.Subject = "Pdf ";
                //corpo da mensagem
                mMailMessage.Body = "Não responder este email.\n\nBuy Sell - (00)00000-0000";

                mMailMessage.Attachments.Add(new Attachment(""));

                mSmtpClient.Port = Conf.Config.ConfigEmail.Porta;
                mSmtpClient.Host = Conf.Config.ConfigEmail.Host;
                mSmtpClient.EnableSsl = true;
                mSmtpClient.UseDefaultCredentials = false;

                mSmtpClient.Credentials = new NetworkCredential(Conf.Config.ConfigEmail.Usuario, Conf.Config.ConfigEmail.Senha);

                mSmtpClient.Send(mMailMessage);

                if (mMailMessage.Attachments != null)
                    foreach (Attachment item in mMailMessage.Attachments)
                        item.Dispose();

                mMailMessage.Dispose();
                mSmtpClient.Dispose();
                return true;
            }
            catch
            {
                if (mMailMessage.Attachments != null)
                    foreach (Attachment item in mMailMessage.Attachments)
                        item.Dispose();
                mMailMessage.Dispose();
                mSmtpClient.Dispose();
                return false;
            }

        }
        public static bool EnviarEmail(string xml, string destinatario)
        {
            // Delegates to EnviarServidor with an empty list and an empty recipient, ignoring both
            // of its own arguments.
            return EnviarServidor(new List<string>(), "");
        }
        private static bool EnviarServidor(List<string> xml, string destinatario)
        {

            // Same sending steps as the list overload of EnviarEmail: configured sender, host,
            // port and credentials, with SSL on, and disposal on both success and failure.
            MailMessage mMailMessage = new MailMessage();
            SmtpClient mSmtpClient = new SmtpClient(Conf.Config.ConfigEmail.Email);
            try
            {
                //remetente
                mMailMessage.From = new MailAddress(Conf.Config.ConfigEmail.Email);
                //destinatario
                mMailMessage.To.Add(destinatario);
                //assunto
                mMailMessage.Subject = "Pdf ";
                //corpo da mensagem
                mMailMessage.Body = "Não responder este email.\n\nBuy Sell - (00)00000-0000";

                mMailMessage.Attachments.Add(new Attachment(""));

                mSmtpClient.Port = Conf.Config.ConfigEmail.Porta;
                mSmtpClient.Host = Conf.Config.ConfigEmail.Host;
                mSmtpClient.EnableSsl = true;
                mSmtpClient.UseDefaultCredentials = false;

                mSmtpClient.Credentials = new NetworkCredential(Conf.Config.ConfigEmail.Usuario, Conf.Config.ConfigEmail.Senha);

                mSmtpClient.Send(mMailMessage);

                if (mMailMessage.Attachments != null)
                    foreach (Attachment item in mMailMessage.Attachments)
                        item.Dispose();

                mMailMessage.Dispose();
                mSmtpClient.Dispose();
                return true;
            }
            catch
            {
                if (mMailMessage.Attachments != null)
                    foreach (Attachment item in mMailMessage.Attachments)
                        item.Dispose();
                mMailMessage.Dispose();
                mSmtpClient.Dispose();
                return false;
            }

        }

    }
}
