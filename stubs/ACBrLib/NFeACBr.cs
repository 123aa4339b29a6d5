// Stand-in for the ACBrLib.NFe .NET wrapper (ACBrNFe) and SEFAZ behind it: answers as SEFAZ's test environment, keeping the notes it answered for.
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ACBrLib.Core;
using ACBrLib.Core.ACBrException;
using ACBrLib.Core.DFe;
using ACBrLib.Core.SSL;

namespace ACBrLib.Core.ACBrException
{
    public class ACBrLibException : Exception { public ACBrLibException(string msg) : base(msg) { } }
}

namespace ACBrLib.Core.SSL
{
    public class InfoCertificado
    {
        public string NumeroSerie { get; set; } = "";
        public string RazaoSocial { get; set; } = "";
        public string CNPJ { get; set; } = "";
        public DateTime DataVenc { get; set; }
    }
}

namespace ACBrLib.Core.DFe
{
    public class ResDFeResposta
    {
        public string NSU { get; set; } = "";
        public DistSchema schema { get; set; }
        public string chDFe { get; set; } = "";
        public string xNome { get; set; } = "";
        public DateTime dhEmi { get; set; }
        public decimal vNF { get; set; }
        public string XML { get; set; } = "";
    }
    public class InfEventoResposta<T> { public string chDFe { get; set; } = ""; public T tpEvento { get; set; } }
    public class DistribuicaoDFeResposta<T>
    {
        public int CStat { get; set; }
        public string XMotivo { get; set; } = "";
        public string ultNSU { get; set; } = "";
        public string maxNSU { get; set; } = "";
        public string Resposta { get; set; } = "";
        public List<ResDFeResposta> ResDFeResposta { get; set; }
        public List<InfEventoResposta<T>> InfEventoResposta { get; set; }
    }
}

namespace ACBrLib.NFe
{
    public class EnvioResposta { public int CStat { get; set; } public string Msg { get; set; } = ""; public string NRec { get; set; } = ""; }
    public class RetornoItemResposta { public int cStat { get; set; } public string chDFe { get; set; } = ""; public string xMotivo { get; set; } = ""; public string nProt { get; set; } = ""; }
    public class RetornoResposta { public int CStat { get; set; } public string xMsg { get; set; } = ""; public List<RetornoItemResposta> Items { get; set; } = new(); }
    public class EnvioRetornoResposta { public EnvioResposta Envio { get; set; } public RetornoResposta Retorno { get; set; } public string Resposta { get; set; } = ""; }
    public class ConsultaNFeResposta { public int CStat { get; set; } public string XMotivo { get; set; } = ""; public string NProt { get; set; } = ""; public string Resposta { get; set; } = ""; }
    public class CancelamentoResposta { public int CStat { get; set; } public string XMotivo { get; set; } = ""; public string NProt { get; set; } = ""; public string Resposta { get; set; } = ""; }
    public class InutilizarNFeResposta { public int CStat { get; set; } public string XMotivo { get; set; } = ""; public string NProt { get; set; } = ""; public string Xml { get; set; } = ""; public string NomeArquivo { get; set; } = ""; }
    public class StatusServicoResposta { public int CStat { get; set; } public string XMotivo { get; set; } = ""; public string Resposta { get; set; } = ""; }
    public class EventoItemResposta { public int CStat { get; set; } public string XMotivo { get; set; } = ""; public string chNFe { get; set; } = ""; public string nProt { get; set; } = ""; }
    public class EventoResposta { public int CStat { get; set; } public string XMotivo { get; set; } = ""; public string Resposta { get; set; } = ""; public List<EventoItemResposta> Items { get; set; } = new(); }

    public class ACBrNFe : IDisposable
    {
        string arquivoIni;
        ACBrIniFile ini = new();
        readonly List<XDocument> notas = new();
        readonly List<Dictionary<string, string>> eventos = new();
        public NFeConfig Config { get; } = new();

        /// <summary>
        /// The second argument is accepted but ignored in this stub.
        /// </summary>
        public ACBrNFe(string eArqConfig = "", string eChaveCrypt = "") { arquivoIni = eArqConfig ?? ""; }
        /// <summary>
        /// Only empties the loaded notes; nothing else is released.
        /// </summary>
        public void Dispose() { notas.Clear(); }

        /// <summary>Reads the ini file (the given one, or the one named when created).</summary>
        public void ConfigLer(string eArqConfig = "")
        {
            if (!string.IsNullOrEmpty(eArqConfig)) arquivoIni = eArqConfig;
            ini = File.Exists(arquivoIni) ? ACBrIniFile.Parse(File.ReadAllText(arquivoIni)) : new ACBrIniFile();
            ini.Ler("NFe", Config);
        }

        public void ConfigGravar(string eArqConfig = "")
        {
            if (!string.IsNullOrEmpty(eArqConfig)) arquivoIni = eArqConfig;
            if (arquivoIni == "") throw new ACBrLibException("Arquivo de configuração não informado");
            ini.Gravar("NFe", Config);
            File.WriteAllText(arquivoIni, ini.ToString());
        }

        public void LimparLista() => notas.Clear();
        public void CarregarINI(string eArquivoOuIni) => notas.Add(NFeXml.DoIni(File.Exists(eArquivoOuIni) ? File.ReadAllText(eArquivoOuIni) : eArquivoOuIni));
        public void CarregarXML(string eArquivoOuXml) => notas.Add(File.Exists(eArquivoOuXml) ? XDocument.Load(new MemoryStream(File.ReadAllBytes(eArquivoOuXml))) : XDocument.Parse(eArquivoOuXml));
        public string ObterXml(int aIndex) => Nota(aIndex).ToString(SaveOptions.DisableFormatting);

        XDocument Nota(int i) => i >= 0 && i < notas.Count ? notas[i] : throw new ACBrLibException($"Índice {i} inválido: há {notas.Count} NF-e carregada(s)");
        static XElement InfNFe(XDocument d) => d.Descendants(NFeXml.Ns + "infNFe").FirstOrDefault() ?? throw new ACBrLibException("XML não é uma NF-e");
        static string Chave(XDocument d) => ((string)InfNFe(d).Attribute("Id") ?? "").Replace("NFe", "");
        static string Campo(XElement e, string g, string c) => e?.Descendants(NFeXml.Ns + g).FirstOrDefault()?.Element(NFeXml.Ns + c)?.Value ?? "";

        /// <summary>The loaded note as a NotaFiscal: identification, issuer, recipient and the protocol.</summary>
        public NotaFiscal ObterNFe(int aIndex)
        {
            var d = Nota(aIndex);
            var inf = InfNFe(d);
            var nf = new NotaFiscal();
            nf.InfNFe.ID = (string)inf.Attribute("Id") ?? "";
            nf.Identificacao.nNF = int.TryParse(Campo(inf, "ide", "nNF"), out var n) ? n : 0;
            nf.Identificacao.cNF = int.TryParse(Campo(inf, "ide", "cNF"), out var c) ? c : 0;
            nf.Identificacao.natOp = Campo(inf, "ide", "natOp");
            nf.Identificacao.Serie = Campo(inf, "ide", "serie");
            nf.Identificacao.dhEmi = DateTimeOffset.TryParse(Campo(inf, "ide", "dhEmi"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var dh) ? dh.DateTime : default;
            nf.Emitente.xNome = Campo(inf, "emit", "xNome");
            nf.Emitente.CNPJCPF = Campo(inf, "emit", "CNPJ") + Campo(inf, "emit", "CPF");
            nf.Destinatario.xNome = Campo(inf, "dest", "xNome");
            nf.Destinatario.CNPJCPF = Campo(inf, "dest", "CNPJ") + Campo(inf, "dest", "CPF");
            nf.Destinatario.Email = Campo(inf, "dest", "email");
            nf.Total.vNF = NFeXml.Dec(Campo(inf, "total", "vNF") is var v && v != "" ? v : inf.Descendants(NFeXml.Ns + "vNF").FirstOrDefault()?.Value);
            var prot = d.Descendants(NFeXml.Ns + "infProt").FirstOrDefault();
            nf.ProcNFe.chNFe = prot?.Element(NFeXml.Ns + "chNFe")?.Value ?? Chave(d);
            nf.ProcNFe.nProt = prot?.Element(NFeXml.Ns + "nProt")?.Value ?? "";
            nf.ProcNFe.cStat = int.TryParse(prot?.Element(NFeXml.Ns + "cStat")?.Value, out var cs) ? cs : 0;
            nf.ProcNFe.xMotivo = prot?.Element(NFeXml.Ns + "xMotivo")?.Value ?? "";
            return nf;
        }

        /// <summary>Loads the certificate (DadosPFX in base64, else ArquivoPFX) with the password, as ACBr does before signing.</summary>
        X509Certificate2 Certificado()
        {
            try
            {
                if (Config.DFe.DadosPFX != "") return new X509Certificate2(Convert.FromBase64String(Config.DFe.DadosPFX), Config.DFe.Senha, X509KeyStorageFlags.Exportable);
                if (Config.DFe.ArquivoPFX != "" && File.Exists(Config.DFe.ArquivoPFX)) return new X509Certificate2(Config.DFe.ArquivoPFX, Config.DFe.Senha, X509KeyStorageFlags.Exportable);
            }
            catch (Exception ex) { throw new ACBrLibException("Erro ao carregar o certificado: " + ex.Message); }
            throw new ACBrLibException("Certificado digital não informado");
        }

        public InfoCertificado[] ObterCertificados()
        {
            var c = Certificado();
            return new[] { new InfoCertificado { NumeroSerie = c.SerialNumber, RazaoSocial = c.GetNameInfo(X509NameType.SimpleName, false), DataVenc = c.NotAfter } };
        }

        /// <summary>Signs infNFe (enveloped, C14N, RSA-SHA1) as the NF-e 4.00 schema asks.</summary>
        static XDocument Assinar(XDocument nota, X509Certificate2 cert)
        {
            var xd = new XmlDocument { PreserveWhitespace = true };
            xd.LoadXml(nota.Root.ToString(SaveOptions.DisableFormatting));
            foreach (XmlNode s in xd.GetElementsByTagName("Signature")) { s.ParentNode.RemoveChild(s); break; }
            var sx = new SignedXml(xd) { SigningKey = cert.PrivateKey };
            sx.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
            var r = new Reference("#NFe" + Chave(nota)) { DigestMethod = SignedXml.XmlDsigSHA1Url };
            r.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            r.AddTransform(new XmlDsigC14NTransform());
            sx.AddReference(r);
            var ki = new KeyInfo();
            ki.AddClause(new KeyInfoX509Data(cert));
            sx.KeyInfo = ki;
            sx.ComputeSignature();
            xd.DocumentElement.AppendChild(xd.ImportNode(sx.GetXml(), true));
            return XDocument.Parse(xd.OuterXml);
        }

        public EnvioRetornoResposta Enviar(int aLote, bool imprimir = false, bool sincrono = false, bool zipado = false)
        {
            if (notas.Count == 0) throw new ACBrLibException("Nenhuma NF-e carregada");
            var cert = Certificado();
            var itens = new List<RetornoItemResposta>();
            var resp = new StringBuilder();
            for (int i = 0; i < notas.Count; i++)
            {
                notas[i] = Assinar(notas[i], cert);
                // Each note is signed and then answered at once by the local Sefaz class below,
                // which stores it in files, not by a remote SEFAZ web service.
                var item = Sefaz.Autorizar(notas[i], (int)Config.Ambiente, out var proc);
                itens.Add(item);
                if (proc != null) { notas[i] = proc; Salvar(proc, item.chDFe); }
                resp.Append($"[NFe{Campo(InfNFe(notas[i]), "ide", "nNF")}]\ntpAmb={(int)Config.Ambiente}\nchDFe={item.chDFe}\nnProt={item.nProt}\ncStat={item.cStat}\nxMotivo={item.xMotivo}\n\n");
            }
            if (sincrono && notas.Count == 1)
                return new EnvioRetornoResposta { Envio = new EnvioResposta { CStat = 104, Msg = "Lote processado" }, Resposta = $"[Envio]\nCStat=104\nXMotivo=Lote processado\nnLote={aLote}\n\n" + resp };
            string rec = Sefaz.Agora().ToString("yyMMddHHmmssfff");
            return new EnvioRetornoResposta
            {
                Envio = new EnvioResposta { CStat = 103, Msg = "Lote recebido com sucesso", NRec = rec },
                Retorno = new RetornoResposta { CStat = 104, xMsg = "Lote processado", Items = itens },
                Resposta = $"[Envio]\nCStat=103\nXMotivo=Lote recebido com sucesso\nnRec={rec}\n\n[Retorno]\nCStat=104\nXMotivo=Lote processado\n\n" + resp
            };
        }

        /// <summary>Saves the authorised note where ACBr does: PathNFe[\CNPJ][\NFe][\yyyyMM]\{chave}-nfe.xml.</summary>
        void Salvar(XDocument proc, string chave)
        {
            if (!Config.SalvarArq) return;
            string pasta = Config.PathNFe != "" ? Config.PathNFe : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Docs");
            if (Config.SepararPorCNPJ) pasta = Path.Combine(pasta, Campo(InfNFe(proc), "emit", "CNPJ") + Campo(InfNFe(proc), "emit", "CPF"));
            if (Config.SepararPorModelo) pasta = Path.Combine(pasta, "NFe");
            if (Config.SepararPorMes) pasta = Path.Combine(pasta, DateTime.Now.ToString("yyyyMM"));
            Directory.CreateDirectory(pasta);
            proc.Save(Path.Combine(pasta, chave + "-nfe.xml"), SaveOptions.DisableFormatting);
        }

        public ConsultaNFeResposta Consultar(string eChaveOuNFe, bool AExtrairEventos = false)
        {
            string chave = File.Exists(eChaveOuNFe) ? Chave(XDocument.Load(new MemoryStream(File.ReadAllBytes(eChaveOuNFe)))) : NFeXml.Digitos(eChaveOuNFe);
            if (chave.Length != 44) return new ConsultaNFeResposta { CStat = 236, XMotivo = "Rejeição: Chave de Acesso com dígito verificador inválido" };
            var (cStat, motivo, prot) = Sefaz.Situacao(chave);
            return new ConsultaNFeResposta { CStat = cStat, XMotivo = motivo, NProt = prot, Resposta = $"[Consulta]\nCStat={cStat}\nXMotivo={motivo}\nchNFe={chave}\nnProt={prot}\n" };
        }

        public CancelamentoResposta Cancelar(string eChave, string eJustificativa, string eCNPJ, int aLote)
        {
            var (cStat, motivo, prot) = Sefaz.Cancelar(NFeXml.Digitos(eChave), eJustificativa ?? "", NFeXml.Digitos(eCNPJ));
            return new CancelamentoResposta { CStat = cStat, XMotivo = motivo, NProt = prot, Resposta = $"[Cancelamento]\nCStat={cStat}\nXMotivo={motivo}\nnProt={prot}\n" };
        }

        public InutilizarNFeResposta Inutilizar(string ACNPJ, string AJustificativa, int Ano, int modelo, int serie, int numeroInicial, int numeroFinal)
            => Sefaz.Inutilizar(NFeXml.Digitos(ACNPJ), AJustificativa ?? "", Ano, modelo, serie, numeroInicial, numeroFinal, (int)Config.Ambiente, Config.DFe.UF);

        public StatusServicoResposta StatusServico()
        {
            Certificado();
            // The status answer is fixed at 107 with a one-second average time, and no server is
            // contacted. Only the certificate loading above can make it fail.
            string r = $"[Status]\nVersao=4.00\ntpAmb={(int)Config.Ambiente}\nVerAplic=ACBrLib-StandIn\nCStat=107\nXMotivo=Servico em Operacao\nUF={Config.DFe.UF}\nDhRecbto={Sefaz.Agora():dd/MM/yyyy HH:mm:ss}\nTMed=1\n";
            return new StatusServicoResposta { CStat = 107, XMotivo = "Servico em Operacao", Resposta = r };
        }

        /// <summary>Sends the XML (and its DANFE when asked) by e-mail through the SMTP server of Config.Email.</summary>
        public void EnviarEmail(string ePara, string eArquivoXml, bool aEnviaPDF, string eAssunto, string eMensagem)
        {
            var e = Config.Email;
            using var msg = new MailMessage { From = new MailAddress(e.Conta, e.Nome), Subject = eAssunto ?? "", Body = eMensagem ?? "" };
            msg.To.Add(ePara);
            msg.Attachments.Add(new Attachment(eArquivoXml));
            string pdf = null;
            if (aEnviaPDF)
            {
                pdf = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(eArquivoXml) + ".pdf");
                BrinoNor.Nfe.GerarPdfDanf.GerarPdf(eArquivoXml, pdf);
                msg.Attachments.Add(new Attachment(pdf));
            }
            using var smtp = new SmtpClient(e.Servidor, int.TryParse(e.Porta, out var p) ? p : 25) { EnableSsl = e.SSL || e.TLS, DeliveryMethod = SmtpDeliveryMethod.Network };
            if (e.Usuario != "") smtp.Credentials = new NetworkCredential(e.Usuario, e.Senha);
            smtp.Send(msg);
        }

        /// <summary>Writes the DANFE of each loaded note to DANFe.PathPDF\{chave}-nfe.pdf.</summary>
        public void ImprimirPDF()
        {
            foreach (var d in notas)
            {
                string pasta = Config.DANFe.PathPDF != "" ? Config.DANFe.PathPDF : Path.GetTempPath();
                Directory.CreateDirectory(pasta);
                string xml = Path.Combine(Path.GetTempPath(), Chave(d) + "-nfe.xml");
                d.Save(xml);
                BrinoNor.Nfe.GerarPdfDanf.GerarPdf(xml, Path.Combine(pasta, Chave(d) + "-nfe.pdf"));
            }
        }

        public void CarregarEventoINI(string eArquivoOuIni)
        {
            var ev = ACBrIniFile.Parse(File.Exists(eArquivoOuIni) ? File.ReadAllText(eArquivoOuIni) : eArquivoOuIni);
            foreach (var s in ev.Secoes.Where(s => s.Key.StartsWith("EVENTO", StringComparison.OrdinalIgnoreCase) && s.Key.Length > 6)) eventos.Add(s.Value);
        }

        public EventoResposta EnviarEvento(int aLote)
        {
            if (eventos.Count == 0) throw new ACBrLibException("Nenhum evento carregado");
            if (eventos.Count > 20) return new EventoResposta { CStat = 491, XMotivo = "Rejeição: Lote com mais de 20 eventos" };
            var r = new EventoResposta { CStat = 128, XMotivo = "Lote de Evento Processado" };
            foreach (var ev in eventos)
            {
                ev.TryGetValue("chNFe", out var ch);
                ev.TryGetValue("tpEvento", out var tp);
                ev.TryGetValue("CNPJ", out var cnpj);
                var (cStat, motivo, prot) = Sefaz.Manifestar(ch ?? "", tp ?? "", NFeXml.Digitos(cnpj));
                r.Items.Add(new EventoItemResposta { chNFe = ch ?? "", CStat = cStat, XMotivo = motivo, nProt = prot });
            }
            eventos.Clear();
            r.Resposta = $"[Evento]\nCStat=128\nXMotivo=Lote de Evento Processado\n\n" + string.Concat(r.Items.Select((x, i) => $"[Evento{i + 1:000}]\nchNFe={x.chNFe}\ncStat={x.CStat}\nxMotivo={x.XMotivo}\n\n"));
            return r;
        }

        public DistribuicaoDFeResposta<TipoEventoNFe> DistribuicaoDFePorUltNSU(int acUFAutor, string eCNPJCPF, string eultNSU)
            => Sefaz.Distribuir(NFeXml.Digitos(eCNPJCPF), long.TryParse(eultNSU, out var n) ? n : 0, null);

        public DistribuicaoDFeResposta<TipoEventoNFe> DistribuicaoDFePorChave(int acUFAutor, string eCNPJCPF, string echNFe)
            => Sefaz.Distribuir(NFeXml.Digitos(eCNPJCPF), 0, NFeXml.Digitos(echNFe));
    }

    /// <summary>SEFAZ as the stand-in answers it: the notes, cancellations, voided ranges and manifests it received are kept in files under the user's application-data folder.</summary>
    internal static class Sefaz
    {
        static readonly object trava = new();
        /// <summary>
        /// Everything the stub SEFAZ knows lives in this folder: {key}.xml holds the authorised
        /// nfeProc, and {key}.st holds "100;prot" or, after cancelling, "101;prot". A
        /// num-{cnpj}-{serie}-{nNF} file holds either the key or "inut" for a voided number,
        /// {key}.{tpEvento} holds a manifest, and distribuicao.txt holds recipient;key lines.
        /// </summary>
        internal static string Pasta => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ACBrLibSefaz")).FullName;
        internal static DateTime Agora() => DateTime.Now;
        static string Prot(int tpAmb) => $"{tpAmb}{Agora():yyMMddHHmmssfff}".PadRight(15, '0').Substring(0, 15);
        static string Arq(string chave, string ext) => Path.Combine(Pasta, chave + ext);
        static string Num(string cnpj, string serie, string nNF) => Path.Combine(Pasta, $"num-{cnpj}-{int.Parse(serie)}-{int.Parse(nNF)}");

        internal static RetornoItemResposta Autorizar(XDocument nota, int tpAmbConfig, out XDocument proc)
        {
            lock (trava)
            {
                var inf = nota.Descendants(NFeXml.Ns + "infNFe").First();
                string chave = ((string)inf.Attribute("Id")).Substring(3);
                string V(string g, string c) => inf.Element(NFeXml.Ns + g)?.Element(NFeXml.Ns + c)?.Value ?? "";
                string cnpj = V("emit", "CNPJ") + V("emit", "CPF"), serie = V("ide", "serie"), nNF = V("ide", "nNF");
                int tpAmb = int.Parse(V("ide", "tpAmb"));
                proc = null;
                RetornoItemResposta R(int c, string m) => new() { cStat = c, xMotivo = m, chDFe = chave };
                // Checks run in this order before anything is written: environment, key check
                // digit, a duplicate key, then the same CNPJ/serie/number already used or voided.
                if (tpAmb != tpAmbConfig) return R(252, "Rejeição: Ambiente informado diverge do Ambiente de recebimento");
                if (NFeXml.DigitoChave(chave.Substring(0, 43)).ToString() != chave.Substring(43)) return R(502, "Rejeição: Erro na Chave de Acesso - Campo Id não corresponde à concatenação dos campos correspondentes");
                if (File.Exists(Arq(chave, ".xml"))) return R(204, "Rejeição: Duplicidade de NF-e");
                if (File.Exists(Num(cnpj, serie, nNF)))
                    return File.ReadAllText(Num(cnpj, serie, nNF)) == "inut" ? R(206, "Rejeição: NF-e já está inutilizada na Base de dados da SEFAZ") : R(539, "Rejeição: Duplicidade de NF-e com diferença na Chave de Acesso");
                string prot = Prot(tpAmb);
                string digVal = nota.Descendants().FirstOrDefault(e => e.Name.LocalName == "DigestValue")?.Value ?? "";
                proc = new XDocument(new XDeclaration("1.0", "UTF-8", null), new XElement(NFeXml.Ns + "nfeProc", new XAttribute("versao", "4.00"), nota.Root,
                    new XElement(NFeXml.Ns + "protNFe", new XAttribute("versao", "4.00"), new XElement(NFeXml.Ns + "infProt",
                        new XElement(NFeXml.Ns + "tpAmb", tpAmb), new XElement(NFeXml.Ns + "verAplic", "ACBrLib-StandIn"), new XElement(NFeXml.Ns + "chNFe", chave),
                        new XElement(NFeXml.Ns + "dhRecbto", NFeXml.DataXml(Agora())), new XElement(NFeXml.Ns + "nProt", prot), new XElement(NFeXml.Ns + "digVal", digVal),
                        new XElement(NFeXml.Ns + "cStat", 100), new XElement(NFeXml.Ns + "xMotivo", "Autorizado o uso da NF-e")))));
                proc.Save(Arq(chave, ".xml"), SaveOptions.DisableFormatting);
                File.WriteAllText(Arq(chave, ".st"), "100;" + prot);
                File.WriteAllText(Num(cnpj, serie, nNF), chave);
                string dest = V("dest", "CNPJ") + V("dest", "CPF");
                if (dest != "") File.AppendAllText(Path.Combine(Pasta, "distribuicao.txt"), dest + ";" + chave + "\n");
                return new RetornoItemResposta { cStat = 100, xMotivo = "Autorizado o uso da NF-e", chDFe = chave, nProt = prot };
            }
        }

        internal static (int, string, string) Situacao(string chave)
        {
            if (!File.Exists(Arq(chave, ".st"))) return (217, "Rejeição: NF-e não consta na base de dados da SEFAZ", "");
            var st = File.ReadAllText(Arq(chave, ".st")).Split(';');
            return st[0] == "101" ? (101, "Cancelamento de NF-e homologado", st[1]) : (100, "Autorizado o uso da NF-e", st[1]);
        }

        internal static (int, string, string) Cancelar(string chave, string just, string cnpj)
        {
            lock (trava)
            {
                var (st, _, _) = Situacao(chave);
                if (st == 217) return (217, "Rejeição: NF-e não consta na base de dados da SEFAZ", "");
                if (st == 101) return (218, "Rejeição: NF-e já está cancelada na base de dados da SEFAZ", "");
                if (chave.Substring(6, 14) != cnpj.PadLeft(14, '0')) return (489, "Rejeição: CNPJ informado inválido (DV ou zeros)", "");
                if (just.Trim().Length < 15) return (215, "Rejeição: Falha no schema XML (xJust com menos de 15 caracteres)", "");
                string prot = Prot(2);
                File.WriteAllText(Arq(chave, ".st"), "101;" + prot);
                return (135, "Evento registrado e vinculado a NF-e", prot);
            }
        }

        internal static InutilizarNFeResposta Inutilizar(string cnpj, string just, int ano, int modelo, int serie, int ini, int fim, int tpAmb, string uf)
        {
            lock (trava)
            {
                if (just.Trim().Length < 15) return new InutilizarNFeResposta { CStat = 215, XMotivo = "Rejeição: Falha no schema XML (xJust com menos de 15 caracteres)" };
                if (ini > fim || ini < 1) return new InutilizarNFeResposta { CStat = 242, XMotivo = "Rejeição: Número inicial maior que o número final" };
                var usados = Enumerable.Range(ini, fim - ini + 1).Select(n => Num(cnpj, serie.ToString(), n.ToString())).Where(File.Exists).ToList();
                if (usados.Count > 0 && usados.All(f => File.ReadAllText(f) == "inut")) return new InutilizarNFeResposta { CStat = 563, XMotivo = "Rejeição: Já existe pedido de inutilização com a mesma faixa de inutilização" };
                if (usados.Any(f => File.ReadAllText(f) != "inut")) return new InutilizarNFeResposta { CStat = 241, XMotivo = "Rejeição: Um número da faixa já foi utilizado" };
                foreach (var n in Enumerable.Range(ini, fim - ini + 1)) File.WriteAllText(Num(cnpj, serie.ToString(), n.ToString()), "inut");
                string prot = Prot(tpAmb), cUF = UfCodigo(uf);
                string id = $"ID{cUF}{ano % 100:00}{cnpj.PadLeft(14, '0')}{modelo:00}{serie:000}{ini:000000000}{fim:000000000}";
                var ns = NFeXml.Ns;
                var xml = new XElement(ns + "ProcInutNFe", new XAttribute("versao", "4.00"),
                    new XElement(ns + "inutNFe", new XAttribute("versao", "4.00"), new XElement(ns + "infInut", new XAttribute("Id", id),
                        new XElement(ns + "tpAmb", tpAmb), new XElement(ns + "xServ", "INUTILIZAR"), new XElement(ns + "cUF", cUF), new XElement(ns + "ano", ano % 100),
                        new XElement(ns + "CNPJ", cnpj), new XElement(ns + "mod", modelo), new XElement(ns + "serie", serie), new XElement(ns + "nNFIni", ini),
                        new XElement(ns + "nNFFin", fim), new XElement(ns + "xJust", just))),
                    new XElement(ns + "retInutNFe", new XAttribute("versao", "4.00"), new XElement(ns + "infInut",
                        new XElement(ns + "tpAmb", tpAmb), new XElement(ns + "cStat", 102), new XElement(ns + "xMotivo", "Inutilização de número homologado"),
                        new XElement(ns + "dhRecbto", NFeXml.DataXml(Agora())), new XElement(ns + "nProt", prot))));
                return new InutilizarNFeResposta { CStat = 102, XMotivo = "Inutilização de número homologado", NProt = prot, Xml = xml.ToString(SaveOptions.DisableFormatting), NomeArquivo = id.Substring(2) + "-procInutNFe.xml" };
            }
        }

        internal static (int, string, string) Manifestar(string chave, string tpEvento, string cnpj)
        {
            lock (trava)
            {
                if (!File.Exists(Arq(chave, ".st"))) return (650, "Rejeição: Evento de \"Ciência da Emissão\" para NF-e Cancelada ou Denegada", "");
                if (Situacao(chave).Item1 == 101) return (650, "Rejeição: Evento de \"Ciência da Emissão\" para NF-e Cancelada ou Denegada", "");
                string arq = Arq(chave, "." + tpEvento);
                if (File.Exists(arq)) return (573, "Rejeição: Duplicidade de evento", "");
                string prot = Prot(2);
                File.WriteAllText(arq, cnpj + ";" + prot);
                return (135, "Evento registrado e vinculado a NF-e", prot);
            }
        }

        /// <summary>Distribution of the notes issued to a CNPJ: by last NSU (the line of the index) or by access key.</summary>
        internal static DistribuicaoDFeResposta<TipoEventoNFe> Distribuir(string cnpj, long ultNsu, string chave)
        {
            var linhas = File.Exists(Path.Combine(Pasta, "distribuicao.txt")) ? File.ReadAllLines(Path.Combine(Pasta, "distribuicao.txt")) : new string[0];
            // A document's NSU is its 1-based line number in distribuicao.txt, so the third line
            // recorded has NSU 3. A query by NSU returns at most 50 lines after ultNsu.
            var minhas = linhas.Select((l, i) => (nsu: i + 1L, p: l.Split(';'))).Where(x => x.p[0] == cnpj).ToList();
            string max = (minhas.Count > 0 ? minhas.Max(x => x.nsu) : ultNsu).ToString("000000000000000");
            var docs = minhas.Where(x => chave == null ? x.nsu > ultNsu : x.p[1] == chave).Take(50).ToList();
            if (chave != null && docs.Count == 0)
                return new DistribuicaoDFeResposta<TipoEventoNFe> { CStat = File.Exists(Arq(chave, ".xml")) ? 640 : 632, XMotivo = File.Exists(Arq(chave, ".xml")) ? "Rejeição: CNPJ/CPF do interessado não possui permissão para consultar esta NF-e" : "Rejeição: Solicitação fora de prazo, a NF-e não está mais disponível para download", ultNSU = ultNsu.ToString("000000000000000"), maxNSU = max };
            if (docs.Count == 0)
                return new DistribuicaoDFeResposta<TipoEventoNFe> { CStat = 137, XMotivo = "Nenhum documento localizado para o Destinatário", ultNSU = max, maxNSU = max, Resposta = "[DistribuicaoDFe]\nCStat=137\n" };
            var res = docs.Select(x =>
            {
                var xml = XDocument.Load(Arq(x.p[1], ".xml"));
                var inf = xml.Descendants(NFeXml.Ns + "infNFe").First();
                return new ResDFeResposta
                {
                    NSU = x.nsu.ToString("000000000000000"), schema = DistSchema.schProcNFe, chDFe = x.p[1], XML = xml.ToString(SaveOptions.DisableFormatting),
                    xNome = Campo(inf, "emit", "xNome"), vNF = NFeXml.Dec(inf.Descendants(NFeXml.Ns + "vNF").FirstOrDefault()?.Value),
                    dhEmi = DateTimeOffset.TryParse(Campo(inf, "ide", "dhEmi"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.DateTime : default
                };
            }).ToList();
            return new DistribuicaoDFeResposta<TipoEventoNFe> { CStat = 138, XMotivo = "Documento localizado", ultNSU = chave == null ? res.Last().NSU : ultNsu.ToString("000000000000000"), maxNSU = max, ResDFeResposta = res, Resposta = "[DistribuicaoDFe]\nCStat=138\n" };
        }

        static string Campo(XElement e, string g, string c) => e.Element(NFeXml.Ns + g)?.Element(NFeXml.Ns + c)?.Value ?? "";

        /// <summary>IBGE code of a state, e.g. SP → 35.</summary>
        static string UfCodigo(string uf)
        {
            string[] ufs = { "RO11", "AC12", "AM13", "RR14", "PA15", "AP16", "TO17", "MA21", "PI22", "CE23", "RN24", "PB25", "PE26", "AL27", "SE28", "BA29", "MG31", "ES32", "RJ33", "SP35", "PR41", "SC42", "RS43", "MS50", "MT51", "GO52", "DF53" };
            return ufs.FirstOrDefault(u => u.StartsWith((uf ?? "").ToUpper()) && (uf ?? "").Length == 2)?.Substring(2) ?? "91";
        }
    }
}
