// Stand-in for the ACBrLib .NET wrapper: its ini file and the settings the code writes and reads (kept in ACBrLib{Id}.ini).
using System.Globalization;
using System.Reflection;
using System.Text;
using ACBrLib.Core.Config;
using ACBrLib.Core.DFe;
using ACBrLib.Core.NFe;
using ACBrLib.NFe;

namespace ACBrLib.Core
{
    /// <summary>An INI file: sections of key=value lines, names compared without case; unknown keys are kept.</summary>
    public class ACBrIniFile
    {
        public readonly Dictionary<string, Dictionary<string, string>> Secoes = new(StringComparer.OrdinalIgnoreCase);

        public static ACBrIniFile Parse(string texto)
        {
            var ini = new ACBrIniFile();
            Dictionary<string, string> atual = null;
            foreach (var bruta in (texto ?? "").Split('\n'))
            {
                var l = bruta.TrimEnd('\r');
                if (l.Trim().StartsWith("[") && l.Trim().EndsWith("]")) { atual = ini[l.Trim().Trim('[', ']')]; continue; }
                int i = l.IndexOf('=');
                if (atual != null && i > 0) atual[l.Substring(0, i).Trim()] = l.Substring(i + 1);
            }
            return ini;
        }

        public Dictionary<string, string> this[string secao] =>
            Secoes.TryGetValue(secao, out var s) ? s : Secoes[secao] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Ler(string secao, string chave) => Secoes.TryGetValue(secao, out var s) && s.TryGetValue(chave, out var v) ? v : "";

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var s in Secoes)
            {
                sb.Append('[').Append(s.Key).Append("]\r\n");
                foreach (var kv in s.Value) sb.Append(kv.Key).Append('=').Append(kv.Value).Append("\r\n");
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>Copies the public settings of an object into a section (nested objects into their own section), or back.</summary>
        internal void Gravar(string secao, object o)
        {
            foreach (var p in o.GetType().GetProperties())
            {
                var v = p.GetValue(o);
                if (p.PropertyType.IsClass && p.PropertyType != typeof(string)) Gravar(p.Name, v);
                else this[secao][p.Name] = v is Enum ? Convert.ToInt32(v).ToString() : v is bool b ? (b ? "1" : "0") : Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }

        internal void Ler(string secao, object o)
        {
            foreach (var p in o.GetType().GetProperties())
            {
                if (p.PropertyType.IsClass && p.PropertyType != typeof(string)) { Ler(p.Name, p.GetValue(o)); continue; }
                if (!Secoes.TryGetValue(secao, out var s) || !s.TryGetValue(p.Name, out var t) || !p.CanWrite) continue;
                try
                {
                    p.SetValue(o, p.PropertyType.IsEnum ? Enum.ToObject(p.PropertyType, int.Parse(t))
                        : p.PropertyType == typeof(bool) ? t == "1" || t.Equals("true", StringComparison.OrdinalIgnoreCase)
                        : Convert.ChangeType(t, p.PropertyType, CultureInfo.InvariantCulture));
                }
                catch (FormatException) { }
            }
        }
    }
}

namespace ACBrLib.Core.Config
{
    public class PrincipalConfig { public string LogPath { get; set; } = ""; }
    public class EmailConfig
    {
        public string Nome { get; set; } = "";
        public string Conta { get; set; } = "";
        public string Usuario { get; set; } = "";
        public string Senha { get; set; } = "";
        public string Servidor { get; set; } = "";
        public string Porta { get; set; } = "";
        public bool SSL { get; set; }
        public bool TLS { get; set; }
    }
    public class ProxyConfig
    {
        public string Servidor { get; set; } = "";
        public string Porta { get; set; } = "";
        public string Usuario { get; set; } = "";
        public string Senha { get; set; } = "";
    }
}

namespace ACBrLib.Core.DFe
{
    public class DFeConfig
    {
        public string UF { get; set; } = "SP";
        public string ArquivoPFX { get; set; } = "";
        public string DadosPFX { get; set; } = "";
        public string Senha { get; set; } = "";
        public string NumeroSerie { get; set; } = "";
        public SSLCryptLib SSLCryptLib { get; set; }
        public SSLHttpLib SSLHttpLib { get; set; }
        public SSLXmlSignLib SSLXmlSignLib { get; set; }
    }
    public class DownloadConfig { public string PathDownload { get; set; } = ""; }
}

namespace ACBrLib.Core.NFe
{
    public class LogoMarcaConfig { public int Altura { get; set; } public int Largura { get; set; } }
    public class DANFeConfig
    {
        public TipoDANFE TipoDANFE { get; set; } = TipoDANFE.tiRetrato;
        public string PathLogo { get; set; } = "";
        public string PathPDF { get; set; } = "";
        public bool MostraStatus { get; set; } = true;
        public LogoMarcaConfig LogoMarca { get; } = new();
    }
}

namespace ACBrLib.NFe
{
    /// <summary>The [NFe] section and the sections it holds.</summary>
    public class NFeConfig
    {
        /// <summary>
        /// Every setting in this stub is a plain in-memory property with a fixed starting value. In
        /// ACBrLib, NFeConfig properties read and write the native library's configuration, so a
        /// value set here reaches no library until it is copied out.
        /// </summary>
        public TipoAmbiente Ambiente { get; set; } = TipoAmbiente.taHomologacao;
        public TipoEmissao FormaEmissao { get; set; } = TipoEmissao.teNormal;
        public ModeloNFe ModeloDF { get; set; } = ModeloNFe.moNFe;
        public VersaoNFe VersaoDF { get; set; } = VersaoNFe.ve400;
        public SSLType SSLType { get; set; }
        public bool AtualizarXMLCancelado { get; set; }
        public bool ExibirErroSchema { get; set; }
        public string FormatoAlerta { get; set; } = "";
        public bool RetirarAcentos { get; set; }
        public bool SalvarWS { get; set; }
        public bool SalvarGer { get; set; }
        public bool SalvarArq { get; set; } = true;
        public string PathSalvar { get; set; } = "";
        public string PathSchemas { get; set; } = "";
        public string IdCSC { get; set; } = "";
        public string CSC { get; set; } = "";
        public int Timeout { get; set; } = 5000;
        public bool Visualizar { get; set; }
        public bool AjustaAguardaConsultaRet { get; set; }
        public int AguardarConsultaRet { get; set; }
        public int Tentativas { get; set; } = 5;
        public int IntervaloTentativas { get; set; } = 1000;
        public bool SepararPorMes { get; set; }
        public bool SepararPorCNPJ { get; set; }
        public bool SepararPorModelo { get; set; }
        public bool AdicionarLiteral { get; set; }
        public bool EmissaoPathNFe { get; set; }
        public bool ValidarDigest { get; set; }
        public string PathNFe { get; set; } = "";
        public string PathInu { get; set; } = "";
        public string PathEvento { get; set; } = "";
        public DFeConfig DFe { get; } = new();
        public DANFeConfig DANFe { get; } = new();
        public EmailConfig Email { get; } = new();
        public ProxyConfig Proxy { get; } = new();
        public PrincipalConfig Principal { get; } = new();
        public DownloadConfig Download { get; } = new();
    }
}
