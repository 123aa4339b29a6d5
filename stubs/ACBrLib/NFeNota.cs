// Stand-in for the ACBrLib.NFe .NET wrapper: the note model (NotaFiscal) the code fills; ToString() gives the INI that CarregarINI loads.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;

namespace ACBrLib.NFe
{
    public class NotaFiscal
    {
        public InfNFe InfNFe { get; } = new();
        public IdentificacaoNFe Identificacao { get; } = new();
        public EmitenteNFe Emitente { get; } = new();
        public DestinatarioNFe Destinatario { get; } = new();
        public List<ProdutoNFe> Produtos { get; } = new();
        public TotalNFe Total { get; } = new();
        public TransportadorNFe Transportador { get; } = new();
        public List<PagamentoNFe> Pagamentos { get; } = new();
        public DadosAdicionaisNFe DadosAdicionais { get; } = new();
        public ProcNFe ProcNFe { get; } = new();

        /// <summary>The note as ACBr's INI: one section per group, lists numbered 001, 002...</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var p in GetType().GetProperties())
            {
                if (p.Name == nameof(ProcNFe)) continue;
                var v = p.GetValue(this);
                if (v is IList l)
                    for (int i = 0; i < l.Count; i++) Secao(sb, (p.Name == nameof(Produtos) ? "Produto" : "pag") + (i + 1).ToString("000"), l[i], (i + 1).ToString("000"));
                else Secao(sb, p.Name == nameof(InfNFe) ? "infNFe" : p.Name, v, "");
            }
            return sb.ToString();
        }

        static void Secao(StringBuilder sb, string nome, object o, string sufixo)
        {
            sb.Append('[').Append(nome).Append("]\n");
            var filhos = new List<PropertyInfo>();
            foreach (var p in o.GetType().GetProperties())
            {
                var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (t.IsClass && t != typeof(string)) { filhos.Add(p); continue; }
                var v = p.GetValue(o);
                if (v != null) sb.Append(p.Name).Append('=').Append(Texto(v)).Append('\n');
            }
            sb.Append('\n');
            foreach (var p in filhos) Secao(sb, p.Name + sufixo, p.GetValue(o), sufixo);
        }

        /// <summary>Enums become SEFAZ's code: the digits of the name (pis01 → 01, cst000 → 000) or the value.</summary>
        internal static string Texto(object v) => v switch
        {
            Enum e => Regex.Match(e.ToString(), @"^[a-z]+(\d+)$") is { Success: true } m ? m.Groups[1].Value : Convert.ToInt32(e).ToString(),
            DateTime d => d.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            decimal m => m.ToString(CultureInfo.InvariantCulture),
            bool b => b ? "1" : "0",
            _ => Convert.ToString(v, CultureInfo.InvariantCulture)
        };
    }

    public class InfNFe { public string ID { get; set; } = ""; public string Versao { get; set; } = "4.00"; }

    public class IdentificacaoNFe
    {
        public int cNF { get; set; }
        public string natOp { get; set; } = "";
        public IndicadorPagamento indPag { get; set; } = IndicadorPagamento.ipNenhum;
        public ModeloNFe modelo { get; set; } = ModeloNFe.moNFe;
        public string Serie { get; set; } = "1";
        public int nNF { get; set; }
        public DateTime dhEmi { get; set; }
        public DateTime dhSaiEnt { get; set; }
        public TipoNFe tpNF { get; set; } = TipoNFe.tnSaida;
        public DestinoOperacao idDest { get; set; } = DestinoOperacao.doInterna;
        public TipoAmbiente tpAmb { get; set; } = TipoAmbiente.taHomologacao;
        public TipoDANFE tpImp { get; set; } = TipoDANFE.tiRetrato;
        public TipoEmissao tpEmis { get; set; } = TipoEmissao.teNormal;
        public FinalidadeNFe finNFe { get; set; } = FinalidadeNFe.fnNormal;
        public ConsumidorFinal indFinal { get; set; }
        public PresencaComprador indPres { get; set; }
        public IndIntermed indIntermed { get; set; }
        public ProcessoEmissao procEmi { get; set; }
        public string verProc { get; set; } = "";
    }

    public class EmitenteNFe
    {
        public CRT CRT { get; set; } = CRT.crtSimplesNacional;
        public string CNPJCPF { get; set; } = "";
        public string xNome { get; set; } = "";
        public string xFant { get; set; } = "";
        public string IE { get; set; } = "";
        public string IEST { get; set; } = "";
        public string IM { get; set; } = "";
        public string CNAE { get; set; } = "";
        public string xLgr { get; set; } = "";
        public string nro { get; set; } = "";
        public string xCpl { get; set; } = "";
        public string xBairro { get; set; } = "";
        public int cMun { get; set; }
        public string xMun { get; set; } = "";
        public string cUF { get; set; } = "";
        public string UF { get; set; } = "";
        public string CEP { get; set; } = "";
        public int cPais { get; set; } = 1058;
        public string xPais { get; set; } = "BRASIL";
        public string Fone { get; set; } = "";
    }

    public class DestinatarioNFe
    {
        public string idEstrangeiro { get; set; } = "";
        public string CNPJCPF { get; set; } = "";
        public string xNome { get; set; } = "";
        public IndicadorIE indIEDest { get; set; } = IndicadorIE.inNaoContribuinte;
        public string IE { get; set; } = "";
        public string ISUF { get; set; } = "";
        public string Email { get; set; } = "";
        public string xLgr { get; set; } = "";
        public string nro { get; set; } = "";
        public string xCpl { get; set; } = "";
        public string xBairro { get; set; } = "";
        public int cMun { get; set; }
        public string xMun { get; set; } = "";
        public string UF { get; set; } = "";
        public string CEP { get; set; } = "";
        public int cPais { get; set; } = 1058;
        public string xPais { get; set; } = "BRASIL";
        public string Fone { get; set; } = "";
    }

    public class ProdutoNFe
    {
        public int nItem { get; set; }
        public string cProd { get; set; } = "";
        public string xProd { get; set; } = "";
        public string NCM { get; set; } = "";
        public string CEST { get; set; } = "";
        public string cBenef { get; set; } = "";
        public string EXTIPI { get; set; } = "";
        public string CFOP { get; set; } = "";
        public string uCom { get; set; } = "";
        public decimal qCom { get; set; }
        public decimal vUnCom { get; set; }
        public decimal vProd { get; set; }
        public string uTrib { get; set; } = "";
        public decimal qTrib { get; set; }
        public decimal vUnTrib { get; set; }
        public decimal vFrete { get; set; }
        public decimal vSeg { get; set; }
        public decimal? vDesc { get; set; }
        public decimal vOutro { get; set; }
        public IndicadorTotal indTot { get; set; } = IndicadorTotal.itSomaTotalNFe;
        public string infAdProd { get; set; } = "";
        public ICMSProduto ICMS { get; } = new();
        public IPIProduto IPI { get; } = new();
        public PISProduto PIS { get; } = new();
        public COFINSProduto COFINS { get; } = new();
        public IBSCBSProduto IBSCBS { get; } = new();
    }

    public class ICMSProduto
    {
        public OrigemMercadoria orig { get; set; }
        public CSTIcms? CST { get; set; }
        public CSOSNIcms? CSOSN { get; set; }
        public decimal vICMSDeson { get; set; }
        public MotivoDesoneracaoICMS? motDesICMS { get; set; }
    }
    public class IPIProduto { public CSTIPI? CST { get; set; } }
    public class PISProduto
    {
        public CSTPIS? CST { get; set; }
        public decimal vBC { get; set; }
        public decimal pPIS { get; set; }
        public decimal vPIS { get; set; }
        public decimal qBCProd { get; set; }
        public decimal vAliqProd { get; set; }
    }
    public class COFINSProduto
    {
        public CSTCofins? CST { get; set; }
        public decimal vBC { get; set; }
        public decimal pCOFINS { get; set; }
        public decimal vCOFINS { get; set; }
        public decimal qBCProd { get; set; }
        public decimal vAliqProd { get; set; }
    }
    public class IBSCBSProduto
    {
        public CSTIBSCBS? CST { get; set; }
        public string cClassTrib { get; set; } = "";
        public GrupoIBSCBS gIBSCBS { get; } = new();
    }
    public class GrupoIBSCBS
    {
        public decimal vBC { get; set; }
        public GrupoIBSUF gIBSUF { get; } = new();
        public GrupoIBSMun gIBSMun { get; } = new();
        public decimal vIBS { get; set; }
        public GrupoCBS gCBS { get; } = new();
    }
    public class GrupoIBSUF { public decimal pIBSUF { get; set; } public decimal pRedAliq { get; set; } public decimal pAliqEfet { get; set; } public decimal vIBSUF { get; set; } }
    public class GrupoIBSMun { public decimal pIBSMun { get; set; } public decimal pRedAliq { get; set; } public decimal pAliqEfet { get; set; } public decimal vIBSMun { get; set; } }
    public class GrupoCBS { public decimal pCBS { get; set; } public decimal pRedAliq { get; set; } public decimal pAliqEfet { get; set; } public decimal vCBS { get; set; } }

    public class TotalNFe
    {
        public decimal vProd { get; set; }
        public decimal vDesc { get; set; }
        public decimal vICMSDeson { get; set; }
        public decimal vNF { get; set; }
        public IBSCBSTotNFe IBSCBSTot { get; } = new();
    }
    public class IBSCBSTotNFe
    {
        public decimal vBCIBSCBS { get; set; }
        public TotIBS gIBS { get; } = new();
        public TotCBS gCBS { get; } = new();
    }
    public class TotIBS { public TotIBSUF gIBSUF { get; } = new(); public TotIBSMun gIBSMun { get; } = new(); public decimal vIBS { get; set; } }
    public class TotIBSUF { public decimal vIBSUF { get; set; } }
    public class TotIBSMun { public decimal vIBSMun { get; set; } }
    public class TotCBS { public decimal vCBS { get; set; } }

    public class TransportadorNFe { public ModalidadeFrete modFrete { get; set; } = ModalidadeFrete.mfSemFrete; public string Placa { get; set; } = ""; }
    public class PagamentoNFe { public FormaPagamento tPag { get; set; } public decimal vPag { get; set; } }
    public class DadosAdicionaisNFe { public string infCpl { get; set; } = ""; }
    public class ProcNFe { public string chNFe { get; set; } = ""; public string nProt { get; set; } = ""; public int cStat { get; set; } public string xMotivo { get; set; } = ""; }
}
