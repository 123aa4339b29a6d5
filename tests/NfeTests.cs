/*
 * Integration tests that drive NF-e issuance end to end against the MySQL database, the ACBr
 * library and the program's WinForms screens. Each test instance points the configuration at one
 * temporary folder and connects the UI helper. On first use, the instance seeds an issuer, a
 * customer and a product, an openssl-made certificate and the issuer's ACBr ini, and keeps their
 * ids in static fields that every test shares. Most tests issue a note through Emitir and then
 * check the NfeRelatorios row, the XML on disk, the DANFE PDF, or screen grids reached by
 * reflection, polling with Ui.Esperar while the screens and background tasks work. The last tests
 * call the rule helpers directly, although the inutilização test still issues a note first.
 */
using System.Reflection;
using System.Xml.Linq;
using ACBrLib.NFe;
using BrinoNor;
using BrinoNor.Conf;
using BrinoNor.Nfe;

namespace BrinoNor.Tests
{
    public class NfeTests
    {
        /// <summary>
        /// Static and built once, so the folder name carries a single GUID for the whole test run.
        /// Every ini, certificate, XML and PDF the tests create lands under it.
        /// </summary>
        static readonly string pasta = Path.Combine(Path.GetTempPath(), "nfe-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The NF-e elements sit in this default namespace, so Descendants needs the namespaced
        /// name or it finds nothing.
        /// </summary>
        static readonly XNamespace ns = "http://www.portalfiscal.inf.br/nfe";
        /// <summary>
        /// Zero until Cadastrar assigns them. Because they are static, every later test instance
        /// reuses the same seeded rows.
        /// </summary>
        static int idEmissor, idCliente, idProd;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test.
        /// CreateDirectory does nothing when the folder already exists, and the configuration is
        /// reset each time.
        /// </summary>
        public NfeTests()
        {
            Directory.CreateDirectory(pasta);
            // The program writes its per-issuer ACBrLib{id}.ini files here, which is why the tests
            // look for them in pasta.
            Global.DiretorioConfigInterno = pasta;
            Config.OpçaoAcess = new OpçaoAcess();
            Ui.Conectar();
            Ui.FecharDialogos();
            // Seeds only on the first instance, because idEmissor stays non-zero afterwards.
            if (idEmissor == 0) Cadastrar();
        }

        /// <summary>The issuer (with its ACBr ini and a self-signed certificate), a customer and a product.</summary>
        static void Cadastrar()
        {
            AtualizarBanco.CriarBanco();
            AtualizarBanco.Rodar();
            // Random.Next's upper bound is exclusive, so nNF runs from 1 to 899999999. cNF is its
            // last seven digits: for example, 123456789 % 10000000 = 3456789.
            int nNF = new Random().Next(1, 900000000);
            // The first test's expectations come from these columns: CstIcms '102' gives CSOSN
            // 102, tPis 7 gives PIS CST 07, CstIbsCbs 200 with class '200014' gives the IBS/CBS
            // CST, and vlCbs 0.90 gives the CBS rate.
            idEmissor = (int)MySql.WriteMySqlGetId("insert into usuarios(Nome,NomeFantasia,Cpf_Cnpj,Ender,Numero,Bairro,Cep,Ie,Uf,Municipio,cMun,cUf,Crt,CstIcms,tPis,tCofins,CstIpi,Serie,vlCbs,vlIbs,CstIbsCbs,ClasseIbsCbs,nNF,cNF)" +
                $"value('EMPRESA TESTE LTDA','EMPRESA','11222333000181','RUA A','1','CENTRO','01001000','111111111111','SP','SAO PAULO','3550308',35,1,'102',7,7,53,1,0.90,0.10,200,'200014',{nNF},{nNF % 10000000});", 0);
            idCliente = (int)MySql.WriteMySqlGetId("insert into clientes(nome,apelido,cpf,tel,ender,compl,numero,bairro,cidade,estado,ie,cep,cMun,email)" +
                "value('JOAO DA SILVA','JOAO','529.982.247-25','1133334444','RUA B','','10','CENTRO','SAO PAULO','SP','','01001-000','3550308','');", 0);
            // Price 12.50 with cFOP 5102 for sales inside the state and cFopExt 6102 for sales
            // outside it. The customer is in SP like the issuer, so notes carry 5102.
            idProd = (int)MySql.WriteMySqlGetId("insert into produtos(descricao,unidade,grupo,preco,Ncm,Cest,cFOP,cFopExt,cFopSR,Origem)value('BANANA PRATA','KG',1,12.50,'08039000','','5102','6102','5949',0);", 0);

            // A self-signed A1 certificate made by openssl, in a PFX the runtime reads (SHA1/3DES).
            string pem = Path.Combine(pasta, "cert"), pfx = Path.Combine(pasta, "cert.pfx");
            // The two openssl runs happen in order, each awaited, so the key and certificate exist
            // before packing and cert.pfx exists before Ini reads it. The subject carries the same
            // CNPJ as the issuer row. Process.Start throws if openssl cannot be started.
            foreach (string args in new[] {
                $"req -x509 -newkey rsa:2048 -nodes -days 365 -subj /CN=EMPRESA_TESTE:11222333000181 -keyout {pem}.key -out {pem}.crt",
                $"pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass:1234 -inkey {pem}.key -in {pem}.crt -out {pfx}" })
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true }).WaitForExit();
            // Ini must come after the PFX is written, because it reads the file's bytes.
            Ini(idEmissor);
        }

        /// <summary>The user's ACBrLib{id}.ini, with the test certificate, in homologação.</summary>
        static void Ini(int id)
        {
            // Opens the ACBr configuration stored at the given ini path for this user id.
            var acbr = new ACBrNFe(Path.Combine(pasta, $"ACBrLib{id}.ini"), "");
            // Loads the current settings first, so ConfigGravar writes them back with only the
            // fields set below changed.
            acbr.ConfigLer("");
            // The certificate goes into the ini as base64 data together with the PFX password, not
            // as a file path.
            acbr.Config.DFe.DadosPFX = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(pasta, "cert.pfx")));
            acbr.Config.DFe.Senha = "1234";
            acbr.Config.DFe.UF = "SP";
            // Homologação makes the notes test documents, which is why the DANFE test expects "SEM
            // VALOR FISCAL".
            acbr.Config.Ambiente = ACBrLib.Core.DFe.TipoAmbiente.taHomologacao;
            // Authorised XML files go under pasta/xml, split into subfolders by CNPJ, model and
            // month. The CaminhoXml values the tests read point into this tree.
            acbr.Config.PathNFe = Path.Combine(pasta, "xml");
            acbr.Config.SepararPorCNPJ = acbr.Config.SepararPorModelo = acbr.Config.SepararPorMes = true;
            acbr.ConfigGravar("");
        }

        /// <summary>An order of 2 kg at 12,50 with 2,50 off, issued by the automatic path; returns its NfeRelatorios row.</summary>
        static System.Data.DataRow Emitir(out List<string> erros, int cliente = 0)
        {
            // 2 × 12.50 = 25.00 with 2.50 off, so the expected note total vNF is 22.50. A cliente
            // of 0 falls back to the seeded customer.
            long venda = MySql.WriteMySqlGetId($"insert into vendasPed(IdCliente,VlNota,VlDesc)value({(cliente > 0 ? cliente : idCliente)},25.00,2.50);", 0);
            // The returned order id doubles as the item's Codigo, which links the item to the
            // order.
            MySql.WriteMySql($"insert into vendasItens(Codigo,IdProd,Quant,Preco)value({venda},{idProd},2,12.50);", 0);
            using var form = new Form();
            // An empty list means success, which is what the tests assert.
            erros = EmissaoNfe.EmitirNfeAutomatico(venda.ToString(), form, idEmissor, "SP", true);
            // The note is found through its NfeCodVendas link to this order.
            var t = MySql.ReadMySql($"select NfeRelatorios.* from NfeRelatorios join NfeCodVendas on NfeCodVendas.IdNfe = NfeRelatorios.Id where CodVenda = {venda}", 0);
            // Returns null unless exactly one note is linked, so no note at all and a doubled note
            // both show up as null.
            return t.Rows.Count == 1 ? t.Rows[0] : null;
        }

        /// <summary>
        /// Reads any instance field by name, public or private, to reach designer-built controls. A
        /// wrong name throws on the null-forgiving dereference, and a wrong T throws on the cast.
        /// </summary>
        static T Campo<T>(object dono, string nome) =>
            (T)dono.GetType().GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)!.GetValue(dono)!;

        /// <summary>
        /// Checks the grid up to 200 times with Ui.Esperar(50) between checks, about 10 s in all,
        /// and returns null if no row ever matches.
        /// </summary>
        static DataGridViewRow Esperar(DataGridView grid, Func<DataGridViewRow, bool> achar)
        {
            for (int i = 0; i < 200; i++)
            {
                var r = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(achar);
                if (r != null) return r;
                Ui.Esperar(50);
            }
            return null;
        }

        // ---------- jobs ----------

        [Fact]
        public void Nota_do_pedido_autorizada_guardada_com_os_tributos_do_pedido()
        {
            // The counter is read before issuing, so it can be checked to have risen by exactly
            // one.
            int nNF = Convert.ToInt32(MySql.ReadMySql($"select nNF from usuarios where Id = {idEmissor}", 0).Rows[0][0]);
            var nota = Emitir(out var erros);

            Assert.True(erros.Count == 0, string.Join("\n", erros));
            Assert.NotNull(nota);
            // 100 is the NF-e status for an authorised note.
            Assert.Equal(100, Convert.ToInt32(nota["Status"]));
            Assert.Equal(nNF + 1, Convert.ToInt32(MySql.ReadMySql($"select nNF from usuarios where Id = {idEmissor}", 0).Rows[0][0]));
            // V takes the first matching element. For vDesc that is the item's discount, since the
            // items come before the totals in the NF-e layout.
            var xml = XDocument.Load((string)nota["CaminhoXml"]);
            string V(string n) => xml.Descendants(ns + n).First().Value;
            Assert.Equal("100", V("cStat"));
            Assert.Equal((string)nota["ChaveNfe"], V("chNFe"));
            Assert.Equal("5102", V("CFOP"));                 // same state as the issuer
            Assert.Equal("2.50", V("vDesc"));                // the order's discount spread on the item
            Assert.Equal("22.50", V("vNF"));
            Assert.Equal("102", V("CSOSN"));
            Assert.Equal("07", xml.Descendants(ns + "PISNT").First().Element(ns + "CST").Value);
            Assert.Equal("200", xml.Descendants(ns + "IBSCBS").First().Element(ns + "CST").Value); // the company's CST
            Assert.Equal("22.50", xml.Descendants(ns + "gIBSCBS").First().Element(ns + "vBC").Value);
            // 22.50 × 0.90% = 0.2025, which the XML writes as 0.20 with two decimals.
            Assert.Equal("0.20", V("vCBS"));                 // 22,50 x 0,90%
        }

        [Fact]
        public void Nota_emitida_sem_envio_automatico_nao_fica_marcada_para_email()
        {
            // This customer has an email address, so the flag checked below could only be 0
            // because issuing left it unset.
            int cliente = (int)MySql.WriteMySqlGetId("insert into clientes(nome,apelido,cpf,tel,ender,compl,numero,bairro,cidade,estado,ie,cep,cMun,email)" +
                "value('MARIA SOUZA','MARIA','529.982.247-25','1133334444','RUA B','','10','CENTRO','SAO PAULO','SP','','01001-000','3550308','maria@exemplo.com.br');", 0);
            var nota = Emitir(out var erros, cliente);       // the automatic path, without automatic sending

            Assert.True(erros.Count == 0, string.Join("\n", erros));
            Assert.Equal(0, Convert.ToInt32(nota["EnviarEmail"]));   // EnviarNotasEmail mails every note marked 1
        }

        [Fact]
        public void Pedidos_com_e_sem_nota_emitidos_juntos_so_o_sem_nota_recebe_uma_nota()
        {
            // comNota is the order this issuance just gave a note.
            var nota = Emitir(out _);
            long comNota = Convert.ToInt64(MySql.ReadMySql($"select CodVenda from NfeCodVendas where IdNfe = {nota["Id"]}", 0).Rows[0][0]);
            long semNota = long.Parse(comNota + "1");        // a code that holds the other's digits, as 12 and 121
            // Two statements go in one call. The second order gets an explicit Codigo and no
            // discount.
            MySql.WriteMySql($"insert into vendasPed(Codigo,IdCliente,VlNota,VlDesc)value({semNota},{idCliente},25.00,0);" +
                $"insert into vendasItens(Codigo,IdProd,Quant,Preco)value({semNota},{idProd},2,12.50);", 0);
            using var form = new Form();
            form.Show();

            // As Acertos' ENVIAR NF-E runs it; the question about the existing note is answered
            // with Cancel (keep it and print it).
            var emissao = Task.Run(() => EmissaoNfe.EmitirNfe($"{semNota},{comNota}", form, idEmissor, "SP", new OutrasInforNfe()));
            // Allows up to 600 × 50 ms = 30 s. Wait then rethrows any exception from the task,
            // wrapped in an AggregateException.
            for (int i = 0; i < 600 && !emissao.IsCompleted; i++) Ui.Esperar(50);
            emissao.Wait();

            // Exactly one link row for the order without a note shows it got a single new note.
            Assert.Equal(1, Convert.ToInt32(MySql.ReadMySql($"select count(*) from NfeCodVendas where CodVenda = {semNota}", 0).Rows[0][0]));
            // The order that already had a note keeps its original link.
            Assert.Equal(nota["Id"].ToString(), MySql.ReadMySql($"select IdNfe from NfeCodVendas where CodVenda = {comNota}", 0).Rows[0][0].ToString());
        }

        [Fact]
        public void Danfe_em_pdf_lido_de_volta_traz_chave_produto_e_total()
        {
            var nota = Emitir(out _);
            string pdf = Path.Combine(pasta, "danfe.pdf");

            GerarPdfDanf.GerarPdf((string)nota["CaminhoXml"], pdf);

            using var doc = UglyToad.PdfPig.PdfDocument.Open(pdf);
            // PdfPig returns words, and joining them with spaces gives a flat text in which the
            // assertions look for substrings.
            string texto = string.Join(" ", doc.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
            string chave = (string)nota["ChaveNfe"];
            // The 44-digit key is printed in 11 groups of four. Substring(i * 4, 4) takes
            // characters 0–3, 4–7, …, 40–43.
            Assert.True(texto.Contains(string.Join(" ", Enumerable.Range(0, 11).Select(i => chave.Substring(i * 4, 4)))), texto);
            Assert.True(texto.Contains("BANANA"), texto);
            // The total is printed with the pt-BR decimal comma.
            Assert.True(texto.Contains("22,50"), texto);
            Assert.True(texto.Contains("SEM VALOR FISCAL"), texto);      // homologação
        }

        [Fact]
        public void Relatorios_lista_a_nota_do_dia_manda_o_danfe_pelo_WhatsApp_e_cancela_a_selecionada()
        {
            // A local Whapi server stub, disposed at the end of the test. WhapiApi.Endereco points
            // the client at it.
            using var whapi = Stubs.WhapiServidor.Iniciar();
            WhatsApp.WhapiApi.Endereco = whapi.Endereco;
            Config.ConfigWhatsApp.ApiKey = "chave-vendas";
            // The stub then receives the message under this mobile number with 55 in front, which
            // is the key the lookups below use.
            MySql.WriteMySql($"update clientes set cel = '66977776666' where codigo = {idCliente}", 0);
            var nota = Emitir(out _);
            string chave = (string)nota["ChaveNfe"];
            using var tela = new RelatoriosNfe();
            tela.Show();
            var grid = Campo<DataGridView>(tela, "dataGridView1");
            // Waits until the report screen has loaded a row carrying the new note's key.
            var linha = Esperar(grid, r => r.Cells["ChaveNfe"].Value?.ToString() == chave);
            Assert.NotNull(linha);
            Assert.Equal("Autorizada", linha.Cells["Status"].Value?.ToString());

            grid.ClearSelection();
            linha.Selected = true;
            // Clicks the menu item with only the note's row selected, so only that note is sent.
            Campo<ToolStripMenuItem>(tela, "MnWhatsCliente").PerformClick();
            // Polls for up to 10 s until the stub has recorded a message for the number.
            for (int i = 0; i < 200 && whapi.MensagensDe("5566977776666").Count == 0; i++) Ui.Esperar(50);
            // The attachment name is built from the customer's apelido and the note number.
            Assert.Equal($"Danf - JOAO - {nota["nNfe"]}.pdf", (string)whapi.MensagensDe("5566977776666").Single()["document"]["filename"]);
            // Ui.Resposta answers the cancel confirmation with Yes. The finally block puts back
            // Cancel, the answer the other tests rely on.
            Ui.Resposta = DialogResult.Yes;
            try { Campo<ToolStripMenuItem>(tela, "cANCELARNFEToolStripMenuItem").PerformClick(); }
            finally { Ui.Resposta = DialogResult.Cancel; }
            // Polls for up to 10 s until the row reaches status 101, the NF-e code for an approved
            // cancellation.
            for (int i = 0; i < 200 && Convert.ToInt32(MySql.ReadMySql($"select Status from NfeRelatorios where ChaveNfe = '{chave}'", 0).Rows[0][0]) != 101; i++)
                Ui.Esperar(50);
            Assert.Equal(101, Convert.ToInt32(MySql.ReadMySql($"select Status from NfeRelatorios where ChaveNfe = '{chave}'", 0).Rows[0][0]));
        }

        [Fact]
        public void Envio_programado_da_nota_cujo_xml_nao_esta_neste_pc_nao_prende_a_rodada()
        {
            int cliente = (int)MySql.WriteMySqlGetId("insert into clientes(nome,apelido,cpf,tel,ender,compl,numero,bairro,cidade,estado,ie,cep,cMun,email)" +
                "value('MARIA DA SILVA','MARIA','529.982.247-25','1133334444','RUA B','','10','CENTRO','SAO PAULO','SP','','01001-000','3550308','');", 0);
            // Emptying EnviosProgramados first makes the count below refer only to this note. The
            // contact JSON asks for the DANFE by WhatsApp.
            MySql.WriteMySql("delete from EnviosProgramados; insert into ContatosClientesAuto(IdCliente,Contato) values(" + cliente + ",'{\"Danf\":true,\"WhatsApp\":\"(66) 97777-5555\"}')", 0);
            long venda = MySql.WriteMySqlGetId($"insert into vendasPed(IdCliente,VlNota,VlDesc)value({cliente},25.00,2.50);", 0);
            MySql.WriteMySql($"insert into vendasItens(Codigo,IdProd,Quant,Preco)value({venda},{idProd},2,12.50);", 0);
            using (var form = new Form())
                Assert.Empty(EmissaoNfe.EmitirNfeAutomatico(venda.ToString(), form, idEmissor, "SP"));   // the DANFE goes into the scheduled sends
            Assert.Equal(1, Convert.ToInt32(MySql.ReadMySql("select count(*) from EnviosProgramados where Tipo = 'nf'", 0).Rows[0][0]));
            // The note was issued on another PC of the same database: its XML is not on this one.
            File.Delete((string)MySql.ReadMySql($"select CaminhoXml from NfeRelatorios where IdCliente = {cliente}", 0).Rows[0][0]);
            Ui.Esperar(1000);   // due once the server's clock passes the time the send was scheduled

            // Looks up the private static method by reflection. Task.Run with a Task-returning
            // delegate gives a task that completes when the inner task does.
            var rodada = Task.Run(() => (Task)typeof(Principal).GetMethod("EnviarArquivoAutomatico", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!);
            // Wait returns false after 30 s if the run is still going, which fails the test.
            Assert.True(rodada.Wait(30000));
        }

        [Fact]
        public void Produto_cadastrado_aparece_na_lista_com_precos_dos_clientes()
        {
            // Inserts a group only when the table is empty, so the group combo gets at least one
            // item.
            MySql.WriteMySql("insert into grupoProd(Nome) select 'FRUTAS' from dual where not exists(select 1 from grupoProd);", 0);
            // Reloads Config.ListGrupos so that it includes the inserted group.
            Config.Atualizar_grupos();
            // A six-character hex suffix makes the description unique, so the grid lookup matches
            // only this product.
            string nome = "MACA " + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            using (var cad = new BrinoNor.Prod.Cadastro())          // as Produtos' CADASTRAR opens it
            {
                // These settings mirror what the caller sets on the form before showing it.
                cad.CbUn.SelectedIndex = 0;
                cad.CbGrupo.Items.AddRange(Config.ListGrupos.Select(x => x.Nome).ToArray());
                cad.CbGrupo.SelectedIndex = 0;
                cad.Edicao = false;
                cad.CbRotaForn.Items.Add("ROTA PADRÃO");
                cad.CbRotaForn.SelectedIndex = 0;
                cad.Fiscal = BrinoNor.Prod.DadosFiscais.Padrao();
                cad.Show();
                cad.TxtDesc.Text = nome;
                Campo<Button>(cad, "BtSalvar").PerformClick();
            }
            using var painel = new Panel();
            // Produtos takes the panel it is hosted in.
            using var lista = new BrinoNor.Prod.Produtos(painel);   // as Inicio opens it
            lista.Show();
            var linha = Esperar(Campo<DataGridView>(lista, "dataGridView1"), r => r.Cells["Descriçao"].Value?.ToString() == nome);
            Assert.NotNull(linha);

            using var precos = new BrinoNor.Prod.PrecosDoProduto(Convert.ToInt32(linha.Cells["Codigo"].Value), nome);
            precos.Show();
            // The prices screen lists one row for each customer in the database.
            Assert.Equal(Convert.ToInt32(MySql.ReadMySql("select count(*) from clientes", 0).Rows[0][0]), precos.DgvClientes.Rows.Count);
        }

        [Fact]
        public void Rodada_do_servidor_traz_e_manifesta_a_nota_de_compra_agenda_a_proxima_consulta_e_o_manifesto_imprime_o_danfe()
        {
            // The buyer: a second user (own ini, NSU already started, query due) that is also the issuer's customer.
            string cnpj = "99" + new Random().Next(100000000, 999999999) + "000";
            // Both next-query times are set a minute in the past, so the run finds this user due
            // for both queries.
            int idComprador = (int)MySql.WriteMySqlGetId("insert into usuarios(Nome,Cpf_Cnpj,UltNsu,dhProxConsulta,dhProxConsDFePorChave)" +
                $"value('COMPRADOR LTDA','{cnpj}',1,now() - interval 1 minute,now() - interval 1 minute);", 0);
            Ini(idComprador);
            // The customer's cpf field carries the buyer's CNPJ, so notes to this customer are
            // addressed to the buyer.
            int cliente = (int)MySql.WriteMySqlGetId("insert into clientes(nome,apelido,cpf,tel,ender,compl,numero,bairro,cidade,estado,ie,cep,cMun,email)" +
                $"value('COMPRADOR LTDA','COMPRADOR','{cnpj}','1133334444','RUA C','','20','CENTRO','SAO PAULO','SP','','01001-000','3550308','');", 0);
            Emitir(out _);      // the stand-in numbers NSUs over all recipients: one note before keeps ours above UltNsu 1
            string chave = (string)Emitir(out var erros, cliente)["ChaveNfe"];
            Assert.True(erros.Count == 0, string.Join("\n", erros));

            // The current flag is saved so the finally block can restore it.
            bool servidor = Config.ConfigSistema.PcServidor;
            try
            {
                Config.ConfigSistema.PcServidor = true;
                using var principal = new Principal();
                // Reading Handle creates the window handle, which Control.Invoke requires even
                // though the form is never shown.
                _ = principal.Handle;       // its labels are updated by Invoke, as on the shown screen (not shown: no Load)
                var metodo = typeof(Principal).GetMethod("RodadaAutomatica", BindingFlags.NonPublic | BindingFlags.Instance)!;
                var rodada = Task.Run(() => (Task)metodo.Invoke(principal, null)!);      // as its timer runs it
                // Pumps for up to 30 s while the run works, then checks it finished.
                for (int i = 0; i < 600 && !rodada.IsCompleted; i++) Ui.Esperar(50);
                Assert.True(rodada.IsCompleted);
                rodada.Wait();

                var t = MySql.ReadMySql($"select * from distrNfeNsu where ChaveDF = '{chave}'", 0);
                Assert.Equal(1, t.Rows.Count);
                var n = t.Rows[0];
                // A single tuple comparison checks the recipient CNPJ, the issuer name, the value
                // and the complete-XML flag at once.
                Assert.Equal((cnpj, "EMPRESA TESTE LTDA", 22.50m, true), ((string)n["CnpjDest"], (string)n["Nome"], (decimal)n["VlNota"], Convert.ToBoolean(n["XmlCompleto"])));
                Assert.Equal(1, Convert.ToInt32(n["IdManifesto"]));                                  // ciência da emissão registered
                // The stored path has ';' in place of '\', so the characters are swapped back
                // before reading.
                var xml = XDocument.Parse(File.ReadAllText(((string)n["CaminhoXml"]).Replace(';', '\\')));
                Assert.Equal(chave, xml.Descendants(ns + "chNFe").First().Value);                   // the authorised nfeProc
                Assert.Equal("100", xml.Descendants(ns + "cStat").First().Value);
                // The note came complete: no download by key was needed.
                Assert.Equal(0L, MySql.ReadMySql($"select count(*) from sefaz_consultas where Servico = 'chave' and Chave = '{chave}'", 0).Rows[0][0]);

                // timestampdiff gives the minutes from now until the next scheduled query.
                var u = MySql.ReadMySql($"select UltNsu, timestampdiff(minute, now(), dhProxConsulta) from usuarios where Id = {idComprador}", 0).Rows[0];
                Assert.Equal(Convert.ToInt64(n["NSU"]), Convert.ToInt64(u[0]));                     // next query from the note's NSU
                Assert.InRange(Convert.ToInt32(u[1]), 60, 65);                                       // last document reached: 1 hour with slack

                // MANIFESTO › IMPRIMIR DANF prints the downloaded note: its DANFE carries the item and the total.
                Config.AtualizarEmissoresNfe();
                using var tela = new ManifestoDest();
                tela.Show();
                // Selecting the buyer in the combo makes the grid show that user's downloaded
                // notes. FindIndex returns -1 if the buyer is missing.
                Campo<ComboBox>(tela, "CbEmissorNfe").SelectedIndex = Config.ListEmissorNfe.FindIndex(x => x.Id == idComprador);
                var grid = Campo<DataGridView>(tela, "DgvManif");
                var linha = Esperar(grid, r => r.Cells["ChaveDF"].Value?.ToString() == chave);
                grid.ClearSelection();
                linha.Selected = true;
                // NoModal returns the viewer that the click opens, and that viewer must hold
                // exactly one PDF path.
                string pdf = Ui.NoModal<Boletos.VisualizadorPdf>(() => Campo<Button>(tela, "BtImprimirDanf").PerformClick()).ListcaminhosPdf.Single();
                using var doc = UglyToad.PdfPig.PdfDocument.Open(pdf);
                string texto = string.Join(" ", doc.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
                Assert.True(texto.Contains("BANANA") && texto.Contains("22,50"), texto);
            }
            finally
            {
                Config.ConfigSistema.PcServidor = servidor;
            }
        }

        [Fact]
        public void Emitente_novo_guarda_a_uf_da_nfe_e_a_mantem_ao_editar()
        {
            using var lista = new Usuarios();
            lista.Show();
            // Reads the UF from the ini of the highest user id, which is the issuer the screen has
            // just saved.
            string Uf() { var n = new ACBrNFe(Path.Combine(pasta, $"ACBrLib{MySql.ReadMySql("select max(Id) from usuarios", 0).Rows[0][0]}.ini"), ""); n.ConfigLer(""); return n.Config.DFe.UF; }
            Ui.NoModal<CadastroUsuario>(() => Campo<Button>(lista, "BtCadastar").PerformClick(), c =>
            {
                c.TxtApelido.Text = "EMISSOR UF";
                // MT differs from the SP used elsewhere, so a value left over from another issuer
                // cannot pass the check.
                Campo<ComboBox>(c, "cmbUfDestino").SelectedItem = "MT";
                Campo<Button>(c, "BtSalvar").PerformClick();
            });
            Assert.Equal("MT", Uf());
            var grid = Campo<DataGridView>(lista, "dataGridView1");
            // Invokes the private Editar method on the last grid row and saves without changing
            // anything. The UF must survive that round trip.
            Ui.NoModal<CadastroUsuario>(() => typeof(Usuarios).GetMethod("Editar", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(lista, [grid.RowCount - 1]),
                c => Campo<Button>(c, "BtSalvar").PerformClick());
            Assert.Equal("MT", Uf());
        }

        /// <summary>NOVO EMITENTE opened from the issuers' list (Configurações › NF-e), with acao done in it.</summary>
        static void NovoEmitente(Action<CadastroUsuario> acao)
        {
            // Opens the issuers' list, clicks its register button and runs acao on the
            // CadastroUsuario dialog that opens.
            using var lista = new Usuarios();
            lista.Show();
            Ui.NoModal<CadastroUsuario>(() => Campo<Button>(lista, "BtCadastar").PerformClick(), acao);
        }

        /// <summary>
        /// Assumes the most recently saved issuer has the highest Id.
        /// </summary>
        static int UltimoEmitente() => Convert.ToInt32(MySql.ReadMySql("select max(Id) from usuarios", 0).Rows[0][0]);

        /// <summary>
        /// Reads back the ACBr configuration saved for the given issuer.
        /// </summary>
        static NFeConfig IniDe(int id) { var n = new ACBrNFe(Path.Combine(pasta, $"ACBrLib{id}.ini"), ""); n.ConfigLer(""); return n.Config; }

        [Fact]
        public void Emitente_novo_que_o_banco_recusa_deixa_o_ini_do_ultimo_emitente_como_estava()
        {
            // This row becomes the latest issuer, whose ini must stay untouched when the next save
            // fails.
            int ultimo = (int)MySql.WriteMySqlGetId("insert into usuarios(Nome,NomeFantasia)value('ULTIMO EMITENTE','ULTIMO');", 0);
            Ini(ultimo);
            string ini = Path.Combine(pasta, $"ACBrLib{ultimo}.ini"), antes = File.ReadAllText(ini);
            NovoEmitente(c =>
            {
                c.TxtApelido.Text = "EMISSOR RECUSADO";
                c.TxtPis.Text = "1.000,65";     // a number to the form (the point groups thousands in pt-BR), not to the SQL
                Campo<Button>(c, "BtSalvar").PerformClick();
            });
            Assert.Equal(ultimo, UltimoEmitente());     // no row was inserted
            // The ini text must be unchanged, character for character.
            Assert.Equal(antes, File.ReadAllText(ini));
        }

        [Fact]
        public void Dois_emitentes_cadastrados_na_mesma_tela_guardam_cada_um_o_seu_certificado()
        {
            // Both issuers are saved from the same open dialog. Each id is read right after its
            // save.
            var ids = new List<int>();
            NovoEmitente(c =>
            {
                foreach (string nome in new[] { "EMISSOR UM", "EMISSOR DOIS" })
                {
                    c.TxtApelido.Text = nome;
                    Campo<TextBox>(c, "txtCertPath").Text = Path.Combine(pasta, nome + ".pfx");
                    Campo<Button>(c, "BtSalvar").PerformClick();
                    ids.Add(UltimoEmitente());
                }
            });
            // Each issuer's ini must point at its own PFX path.
            Assert.Equal(Path.Combine(pasta, "EMISSOR UM.pfx"), IniDe(ids[0]).DFe.ArquivoPFX);
            Assert.Equal(Path.Combine(pasta, "EMISSOR DOIS.pfx"), IniDe(ids[1]).DFe.ArquivoPFX);
        }

        [Fact]
        public void Emitente_novo_guarda_a_logomarca_escolhida()
        {
            string logo = Path.Combine(pasta, "logo.png");
            NovoEmitente(c =>
            {
                c.TxtApelido.Text = "EMISSOR LOGO";
                Campo<TextBox>(c, "txtLogomarca").Text = logo;      // as the "..." button's file dialog leaves it
                Campo<Button>(c, "BtSalvar").PerformClick();
            });
            Assert.Equal(logo, IniDe(UltimoEmitente()).DANFe.PathLogo);
        }

        [Fact]
        public void Emitente_novo_guarda_o_email()
        {
            NovoEmitente(c =>
            {
                c.TxtApelido.Text = "EMISSOR EMAIL";
                c.TxtEmail.Text = "nfe@emissor.com.br";
                Campo<Button>(c, "BtSalvar").PerformClick();
            });
            // The email is stored in upper case.
            Assert.Equal("NFE@EMISSOR.COM.BR", MySql.ReadMySql($"select Email from usuarios where Id = {UltimoEmitente()}", 0).Rows[0][0]);
        }

        // ---------- rules ----------

        [Fact]
        public void Chave_de_acesso_confere_digito_e_modelo()
        {
            // The input uses newline, ';' and ',' as separators, and the spaced copy of the first
            // key must reduce to the same key.
            var (validas, invalidas) = ChaveAcesso.Ler("35230111222333000181550010000001231100000126\n" +
                "3523 0111 2223 3300 0181 5500 1000 0001 2311 0000 0126;" +     // the same key, spaced: once
                "35230111222333000181550010000001231100000127," +              // wrong digit
                "35230111222333000181650010000001231100000129,123");            // NFC-e (65); short
            // The duplicate key appears once among the valid keys.
            Assert.Equal("35230111222333000181550010000001231100000126", string.Join(",", validas));
            // The three invalid entries are the wrong check digit, the model-65 key and "123". The
            // duplicate is not counted as invalid.
            Assert.Equal(3, invalidas.Count);
        }

        [Fact]
        public void Ibs_cbs_regra_do_cfop_remessa_produto_e_empresa()
        {
            // Case by case: a CFOP 5910 rule overrides the company's CST 200 and gives CST 410,
            // class 410001, without values.
            var cfop = TributacaoIbsCbs.Resolver("5910", 200, "200014", 100, 100, -1, "", false);
            Assert.Equal(("410", "410001", false), (cfop.Cst, cfop.ClassTrib, cfop.ComValores));
            // With the last flag true, the class becomes 410999 instead of the company's class.
            Assert.Equal("410999", TributacaoIbsCbs.Resolver("5102", 200, "200014", 0, 0, -1, "", true).ClassTrib);
            // The product's class text "200014 - Hortícolas" reduces to the code 200014, and its
            // 60/40 reductions are kept.
            var prod = TributacaoIbsCbs.Resolver("5102", -1, "200014 - Hortícolas", 60, 40, 410, "410999", false);
            Assert.Equal(("200", "200014", 60m, 40m, true), (prod.Cst, prod.ClassTrib, prod.RedIbs, prod.RedCbs, prod.ComReducao));
            var empresa = TributacaoIbsCbs.Resolver("5102", -1, "", 60, 40, 200, "200014", false);
            Assert.Equal((0m, 0m), (empresa.RedIbs, empresa.RedCbs));     // the product's reductions don't follow the company's CST
            // With no CFOP, product or company rule, Resolver returns an empty CST and no values.
            var nada = TributacaoIbsCbs.Resolver("5102", -1, "", 0, 0, -1, "", false);
            Assert.Equal(("", false), (nada.Cst, nada.ComValores));
            // 1 × (1 − 60/100) = 0.4: the effective rate after a 60% reduction.
            Assert.Equal(0.4m, TributacaoIbsCbs.Efetiva(1m, 60m));
            // Converting a code to its position and back gives the same code, and an unknown code
            // maps to -1.
            Assert.Equal("410", TributacaoIbsCbs.CstCodigo(TributacaoIbsCbs.CstOrdinal("410")));
            Assert.Equal(-1, TributacaoIbsCbs.CstOrdinal("999"));
            // PIS and COFINS must offer the same set of CSTs.
            Assert.True(PisCofins.CstPis.Keys.SequenceEqual(PisCofins.CstCofinsMap.Keys));
        }

        [Fact]
        public void Inutilizacao_junta_faixas_e_inutiliza_a_faixa_livre()
        {
            // Faixas sorts the numbers, drops the duplicate and the 0, and joins consecutive
            // numbers: {5,3,4,4,9,0} gives 3–5 and 9.
            Assert.Equal("3 a 5, 9", Inutilizacao.Lista(Inutilizacao.Faixas(new[] { 5, 3, 4, 4, 9, 0 })));
            var nota = Emitir(out _);
            int n = Convert.ToInt32(nota["nNfe"]);
            int ano = DateTime.Now.Year;

            // The range n+500 to n+501 lies above the note just issued, in the current year, model
            // 55, series 1, so it has not been used.
            var livre = Inutilizacao.Inutilizar(idEmissor, "11222333000181", ano, 55, 1, new Inutilizacao.Faixa(n + 500, n + 501), Inutilizacao.JustificativaPadrao);

            // Ok is the result checked here, with Mensagem as the failure text.
            Assert.True(livre.Ok, livre.Mensagem);
            Assert.Contains("<cStat>102</cStat>", File.ReadAllText(livre.Xml));     // its XML kept in C:\BrinoNor\Inutilizacoes
        }
    }
}
