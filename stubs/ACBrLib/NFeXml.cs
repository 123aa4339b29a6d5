// Stand-in for the ACBrLib.NFe .NET wrapper: builds the NF-e 4.00 XML from the note's INI, as ACBr's CarregarINI does.
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ACBrLib.Core;

namespace ACBrLib.NFe
{
    internal static class NFeXml
    {
        internal static readonly XNamespace Ns = "http://www.portalfiscal.inf.br/nfe";
        const string Homologacao = "NF-E EMITIDA EM AMBIENTE DE HOMOLOGACAO - SEM VALOR FISCAL";

        /// <summary>Digit of the access key: modulo 11 with weights 2..9 from the right.</summary>
        internal static int DigitoChave(string chave43)
        {
            int soma = 0, peso = 2;
            for (int i = chave43.Length - 1; i >= 0; i--) { soma += (chave43[i] - '0') * peso; peso = peso == 9 ? 2 : peso + 1; }
            int r = soma % 11;
            return r < 2 ? 0 : 11 - r;
        }

        internal static XDocument DoIni(string texto)
        {
            var ini = ACBrIniFile.Parse(texto);
            string V(string s, string k) => ini.Ler(s, k);
            if (!ini.Secoes.ContainsKey("Identificacao") || !ini.Secoes.ContainsKey("Emitente"))
                throw new Core.ACBrException.ACBrLibException("INI da NF-e inválido: faltam [Identificacao] ou [Emitente]");

            DateTime dhEmi = Data(V("Identificacao", "dhEmi"));
            string cnpjEmit = Digitos(V("Emitente", "CNPJCPF")).PadLeft(14, '0');
            string chave43 = Digitos(V("Emitente", "cUF")).PadLeft(2, '0') + dhEmi.ToString("yyMM") + cnpjEmit
                + V("Identificacao", "modelo").PadLeft(2, '0') + Digitos(V("Identificacao", "Serie")).PadLeft(3, '0')
                + V("Identificacao", "nNF").PadLeft(9, '0') + V("Identificacao", "tpEmis") + V("Identificacao", "cNF").PadLeft(8, '0');
            if (!Regex.IsMatch(chave43, @"^\d{43}$"))
                throw new Core.ACBrException.ACBrLibException("Dados da NF-e inválidos para a chave de acesso: " + chave43);
            string cDV = DigitoChave(chave43).ToString();
            bool homolog = V("Identificacao", "tpAmb") == "2";

            XElement G(string nome, params object[] c) => new(Ns + nome, c);
            XElement E(string nome, string valor, bool opcional = false) => opcional && (valor == "" || valor == "0" || Dec(valor) == 0 && Regex.IsMatch(nome, "^(v|q|p)[A-Z]")) ? null : new XElement(Ns + nome, Formatar(nome, valor));
            XElement[] Campos(string secao, bool opcional, params string[] nomes) => nomes.Select(n => E(n, V(secao, n), opcional)).ToArray();
            XElement Doc(string tag, string doc) => E(Digitos(doc).Length == 11 ? "CPF" : "CNPJ", Digitos(doc));

            var ide = G("ide", E("cUF", V("Emitente", "cUF")), E("cNF", V("Identificacao", "cNF").PadLeft(8, '0')), E("natOp", V("Identificacao", "natOp")),
                E("mod", V("Identificacao", "modelo")), E("serie", V("Identificacao", "Serie")), E("nNF", V("Identificacao", "nNF")),
                E("dhEmi", DataXml(dhEmi)), E("dhSaiEnt", DataXml(Data(V("Identificacao", "dhSaiEnt")))), E("tpNF", V("Identificacao", "tpNF")),
                E("idDest", V("Identificacao", "idDest")), E("cMunFG", V("Emitente", "cMun")), E("tpImp", V("Identificacao", "tpImp")),
                E("tpEmis", V("Identificacao", "tpEmis")), E("cDV", cDV), E("tpAmb", V("Identificacao", "tpAmb")), E("finNFe", V("Identificacao", "finNFe")),
                E("indFinal", V("Identificacao", "indFinal")), E("indPres", V("Identificacao", "indPres")), E("indIntermed", V("Identificacao", "indIntermed")),
                E("procEmi", V("Identificacao", "procEmi")), E("verProc", V("Identificacao", "verProc")));

            XElement Ender(string secao, string tag) => G(tag, Campos(secao, false, "xLgr", "nro"), E("xCpl", V(secao, "xCpl"), true), Campos(secao, false, "xBairro", "cMun", "xMun", "UF"),
                E("CEP", Digitos(V(secao, "CEP"))), Campos(secao, false, "cPais", "xPais"), E("fone", Digitos(V(secao, "Fone")), true));
            var emit = G("emit", Doc("emit", V("Emitente", "CNPJCPF")), E("xNome", V("Emitente", "xNome")), E("xFant", V("Emitente", "xFant"), true),
                Ender("Emitente", "enderEmit"), E("IE", V("Emitente", "IE")), E("CRT", V("Emitente", "CRT")));
            var dest = G("dest", Doc("dest", V("Destinatario", "CNPJCPF")), E("xNome", homolog ? Homologacao : V("Destinatario", "xNome")),
                Ender("Destinatario", "enderDest"), E("indIEDest", V("Destinatario", "indIEDest")), E("IE", V("Destinatario", "IE"), true),
                E("email", V("Destinatario", "Email"), true));

            var infNFe = G("infNFe", new XAttribute("versao", "4.00"), new XAttribute("Id", "NFe" + chave43 + cDV), ide, emit, dest);
            bool temIbsCbs = false;
            for (int i = 1; ini.Secoes.ContainsKey("Produto" + i.ToString("000")); i++)
            {
                string n = i.ToString("000"), p = "Produto" + n;
                // Every item's cEAN and cEANTrib are written as "SEM GTIN" in this stub, whatever
                // the INI holds, while ACBr's CarregarINI reads them from the product section's
                // cEAN and cEANTrib keys.
                var prod = G("prod", E("cProd", V(p, "cProd")), E("cEAN", "SEM GTIN"), E("xProd", V(p, "xProd")), E("NCM", V(p, "NCM")),
                    E("CEST", V(p, "CEST"), true), E("cBenef", V(p, "cBenef"), true), E("EXTIPI", V(p, "EXTIPI"), true), Campos(p, false, "CFOP", "uCom", "qCom", "vUnCom", "vProd"),
                    E("cEANTrib", "SEM GTIN"), Campos(p, false, "uTrib", "qTrib", "vUnTrib"), Campos(p, true, "vFrete", "vSeg", "vDesc", "vOutro"), E("indTot", V(p, "indTot")));

                string cst = V("ICMS" + n, "CST"), csosn = V("ICMS" + n, "CSOSN");
                string grupo = csosn != "" ? "ICMSSN" + (csosn is "102" or "103" or "300" or "400" ? "102" : csosn is "202" or "203" ? "202" : csosn)
                    : "ICMS" + (cst is "41" or "50" ? "40" : cst);
                var icms = G(grupo, E("orig", V("ICMS" + n, "orig")), csosn != "" ? E("CSOSN", csosn) : E("CST", cst),
                    E("vICMSDeson", V("ICMS" + n, "vICMSDeson"), true), V("ICMS" + n, "vICMSDeson") is var d && Dec(d) > 0 ? E("motDesICMS", V("ICMS" + n, "motDesICMS")) : null);
                var imposto = G("imposto", G("ICMS", icms));
                // In this stub cEnq is always "999", and an IPITrib group always gets zero vBC,
                // pIPI and vIPI. ACBr reads cEnq and these values from the item's IPI section of
                // the INI.
                if (V("IPI" + n, "CST") is var cstIpi && cstIpi != "")
                    imposto.Add(G("IPI", E("cEnq", "999"), cstIpi is "00" or "49" or "50" or "99"
                        ? G("IPITrib", E("CST", cstIpi), E("vBC", "0"), E("pIPI", "0"), E("vIPI", "0")) : G("IPINT", E("CST", cstIpi))));
                imposto.Add(PisCofins("PIS", V("PIS" + n, "CST"), ini["PIS" + n]), PisCofins("COFINS", V("COFINS" + n, "CST"), ini["COFINS" + n]));
                if (V("IBSCBS" + n, "CST") is var cstIbs && cstIbs != "")
                {
                    temIbsCbs = true;
                    string g = "gIBSCBS" + n;
                    XElement Red(string s) => Dec(V(s, "pRedAliq")) > 0 ? G("gRed", E("pRedAliq", V(s, "pRedAliq")), E("pAliqEfet", V(s, "pAliqEfet"))) : null;
                    imposto.Add(G("IBSCBS", E("CST", cstIbs), E("cClassTrib", V("IBSCBS" + n, "cClassTrib")),
                        Dec(V(g, "vBC")) <= 0 ? null : G("gIBSCBS", E("vBC", V(g, "vBC")),
                            G("gIBSUF", E("pIBSUF", V("gIBSUF" + n, "pIBSUF")), Red("gIBSUF" + n), E("vIBSUF", V("gIBSUF" + n, "vIBSUF"))),
                            G("gIBSMun", E("pIBSMun", V("gIBSMun" + n, "pIBSMun")), Red("gIBSMun" + n), E("vIBSMun", V("gIBSMun" + n, "vIBSMun"))),
                            E("vIBS", V(g, "vIBS")),
                            G("gCBS", E("pCBS", V("gCBS" + n, "pCBS")), Red("gCBS" + n), E("vCBS", V("gCBS" + n, "vCBS"))))));
                }
                infNFe.Add(G("det", new XAttribute("nItem", i), prod, imposto, E("infAdProd", V(p, "infAdProd"), true)));
            }
            if (!infNFe.Elements(Ns + "det").Any())
                throw new Core.ACBrException.ACBrLibException("NF-e sem produtos: o INI não tem [Produto001]");

            // Of the ICMSTot fields, only vICMSDeson, vProd, vDesc and vNF come from [Total] in
            // this stub, and every other total is written as zero. ACBr's CarregarINI takes each
            // of these totals from the [Total] section.
            var tot = G("ICMSTot", E("vBC", "0"), E("vICMS", "0"), E("vICMSDeson", V("Total", "vICMSDeson")), E("vFCP", "0"), E("vBCST", "0"), E("vST", "0"),
                E("vFCPST", "0"), E("vFCPSTRet", "0"), E("vProd", V("Total", "vProd")), E("vFrete", "0"), E("vSeg", "0"), E("vDesc", V("Total", "vDesc")),
                E("vII", "0"), E("vIPI", "0"), E("vIPIDevol", "0"), E("vPIS", "0"), E("vCOFINS", "0"), E("vOutro", "0"), E("vNF", V("Total", "vNF")));
            var total = G("total", tot);
            if (temIbsCbs)
                total.Add(G("IBSCBSTot", E("vBCIBSCBS", V("IBSCBSTot", "vBCIBSCBS")),
                    G("gIBS", G("gIBSUF", E("vDif", "0"), E("vDevTrib", "0"), E("vIBSUF", V("gIBSUF", "vIBSUF"))),
                        G("gIBSMun", E("vDif", "0"), E("vDevTrib", "0"), E("vIBSMun", V("gIBSMun", "vIBSMun"))), E("vIBS", V("gIBS", "vIBS")), E("vCredPres", "0"), E("vCredPresCondSus", "0")),
                    G("gCBS", E("vDif", "0"), E("vDevTrib", "0"), E("vCBS", V("gCBS", "vCBS")), E("vCredPres", "0"), E("vCredPresCondSus", "0"))));
            infNFe.Add(total);
            infNFe.Add(G("transp", E("modFrete", V("Transportador", "modFrete")),
                V("Transportador", "Placa") != "" ? G("veicTransp", E("placa", V("Transportador", "Placa")), E("UF", V("Emitente", "UF"))) : null));
            var pag = G("pag");
            for (int i = 1; ini.Secoes.ContainsKey("pag" + i.ToString("000")); i++)
                pag.Add(G("detPag", E("tPag", V("pag" + i.ToString("000"), "tPag").PadLeft(2, '0')), E("vPag", V("pag" + i.ToString("000"), "vPag"))));
            if (!pag.HasElements) pag.Add(G("detPag", E("tPag", "90"), E("vPag", "0")));
            infNFe.Add(pag);
            if (V("DadosAdicionais", "infCpl") != "") infNFe.Add(G("infAdic", E("infCpl", V("DadosAdicionais", "infCpl"))));
            return new XDocument(new XDeclaration("1.0", "UTF-8", null), G("NFe", infNFe));
        }

        static XElement PisCofins(string imposto, string cst, Dictionary<string, string> s)
        {
            if (cst == "") return null;
            string aliq = imposto == "PIS" ? "pPIS" : "pCOFINS", valor = imposto == "PIS" ? "vPIS" : "vCOFINS";
            XElement E(string n) => new(Ns + n, Formatar(n, s.TryGetValue(n, out var v) ? v : "0"));
            var g = cst is "01" or "02" ? new XElement(Ns + imposto + "Aliq", new XElement(Ns + "CST", cst), E("vBC"), E(aliq), E(valor))
                : cst is "04" or "05" or "06" or "07" or "08" or "09" ? new XElement(Ns + imposto + "NT", new XElement(Ns + "CST", cst))
                : new XElement(Ns + imposto + "Outr", new XElement(Ns + "CST", cst), E("vBC"), E(aliq), E(valor));
            return new XElement(Ns + imposto, g);
        }

        static string Formatar(string nome, string valor)
        {
            if (!Regex.IsMatch(nome, "^(v|q|p)[A-Z]")) return valor;
            decimal d = Dec(valor);
            return d.ToString(nome.StartsWith("q") || nome.StartsWith("vUn") || nome.StartsWith("p") ? "0.0000" : "0.00", CultureInfo.InvariantCulture);
        }
        internal static decimal Dec(string s) => decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : 0;
        internal static string Digitos(string s) => new((s ?? "").Where(char.IsDigit).ToArray());
        static DateTime Data(string s) => DateTime.TryParseExact(s, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.Now;
        internal static string DataXml(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + new DateTimeOffset(d).ToString("zzz", CultureInfo.InvariantCulture);
    }
}
