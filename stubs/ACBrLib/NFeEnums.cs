// Stand-in for the ACBrLib.NFe .NET wrapper (native ACBrNFe library): the enums the code uses; values are SEFAZ's codes.
namespace ACBrLib.Core.DFe
{
    public enum TipoAmbiente { taProducao = 1, taHomologacao = 2 }
    /// <summary>
    /// This stub lists only teNormal, while ACBrLib's TipoEmissao also has the contingency forms of
    /// emission.
    /// </summary>
    public enum TipoEmissao { teNormal = 1 }
    public enum ProcessoEmissao { peAplicativoContribuinte = 0 }
    public enum IndicadorIE { inContribuinte = 1, inIsento = 2, inNaoContribuinte = 9 }
    public enum OrigemMercadoria { oeNacional = 0, oeEstrangeiraImportacaoDireta = 1, oeEstrangeiraAdquiridaBrasil = 2, oeNacionalConteudoImportacaoSuperior40 = 3, oeNacionalProcessosBasicos = 4, oeNacionalConteudoImportacaoInferiorIgual40 = 5, oeEstrangeiraImportacaoDiretaSemSimilar = 6, oeEstrangeiraAdquiridaBrasilSemSimilar = 7, oeNacionalConteudoImportacaoSuperior70 = 8 }
    public enum CSTIcms { cst00 = 0, cst10 = 10, cst20 = 20, cst30 = 30, cst40 = 40, cst41 = 41, cst50 = 50, cst51 = 51, cst60 = 60, cst70 = 70, cst90 = 90 }
    public enum CSOSNIcms { csosn101 = 101, csosn102 = 102, csosn103 = 103, csosn201 = 201, csosn202 = 202, csosn203 = 203, csosn300 = 300, csosn400 = 400, csosn500 = 500, csosn900 = 900 }
    public enum CSTPIS { pis01 = 1, pis02, pis03, pis04, pis05, pis06, pis07, pis08, pis09, pis49 = 49, pis50, pis51, pis52, pis53, pis54, pis55, pis56, pis60 = 60, pis61, pis62, pis63, pis64, pis65, pis66, pis67, pis70 = 70, pis71, pis72, pis73, pis74, pis75, pis98 = 98, pis99 }
    public enum CSTCofins { cof01 = 1, cof02, cof03, cof04, cof05, cof06, cof07, cof08, cof09, cof49 = 49, cof50, cof51, cof52, cof53, cof54, cof55, cof56, cof60 = 60, cof61, cof62, cof63, cof64, cof65, cof66, cof67, cof70 = 70, cof71, cof72, cof73, cof74, cof75, cof98 = 98, cof99 }
    public enum CSTIBSCBS { cst000 = 0, cst010 = 10, cst011 = 11, cst200 = 200, cst210 = 210, cst220 = 220, cst221 = 221, cst222 = 222, cst400 = 400, cst410 = 410, cst510 = 510, cst515 = 515, cst550 = 550, cst620 = 620, cst800 = 800, cst810 = 810, cst811 = 811, cst820 = 820, cst830 = 830 }
    public enum SSLType { LT_all = 0, LT_SSLv2, LT_SSLv3, LT_TLSv1, LT_TLSv1_1, LT_TLSv1_2, LT_SSHv2 }
    public enum SSLCryptLib { cryNone = 0, cryOpenSSL, cryCapicom, cryWinCrypt }
    public enum SSLHttpLib { httpNone = 0, httpWinINet, httpWinHttp, httpOpenSSL, httpIndy }
    public enum SSLXmlSignLib { xsNone = 0, xsXmlSec, xsMsXml, xsMsXmlCapicom, xsLibXml2 }
    public enum DistSchema { schDesconhecido = 0, schResNFe, schResEvento, schProcNFe, schProcEventoNFe }
}

namespace ACBrLib.Core.NFe
{
    public enum ModeloNFe { moNFe = 55, moNFCe = 65 }
    public enum VersaoNFe { ve200 = 200, ve300 = 300, ve310 = 310, ve400 = 400 }
    public enum TipoNFe { tnEntrada = 0, tnSaida = 1 }
    public enum TipoDANFE { tiSemGeracao = 0, tiRetrato = 1, tiPaisagem = 2 }
    public enum CRT { crtSimplesNacional = 1, crtSimplesExcessoReceita = 2, crtRegimeNormal = 3, crtMEI = 4 }
}

namespace ACBrLib.NFe
{
    public enum IndicadorPagamento { ipVista = 0, ipPrazo = 1, ipOutras = 2, ipNenhum = 3 }
    public enum FinalidadeNFe { fnNormal = 1, fnComplementar = 2, fnAjuste = 3, fnDevolucao = 4 }
    public enum ConsumidorFinal { cfNao = 0, cfConsumidorFinal = 1 }
    public enum PresencaComprador { pcNao = 0, pcPresencial = 1 }
    public enum IndIntermed { iiOperacaoSemIntermediador = 0, iiOperacaoComIntermediador = 1 }
    public enum DestinoOperacao { doInterna = 1, doInterestadual = 2, doExterior = 3 }
    public enum IndicadorTotal { itNaoSomaTotalNFe = 0, itSomaTotalNFe = 1 }
    public enum CSTIPI { ipi00 = 0, ipi01, ipi02, ipi03, ipi04, ipi05, ipi49 = 49, ipi50, ipi51, ipi52, ipi53, ipi54, ipi55, ipi99 = 99 }
    public enum MotivoDesoneracaoICMS { mdiTaxi = 1, mdiProdutorAgropecuario = 3, mdiFrotistaLocadora = 4, mdiDiplomaticoConsular = 5, mdiAmazoniaLivreComercio = 6, mdiSuframa = 7, mdiVendaOrgaosPublicos = 8, mdiOutros = 9, mdiDeficienteCondutor = 10, mdiDeficienteNaoCondutor = 11, mdiOrgaoFomento = 12, mdiSolicitadoFisco = 90 }
    public enum FormaPagamento { fpDinheiro = 1, fpCheque = 2, fpCartaoCredito = 3, fpCartaoDebito = 4, fpCreditoLoja = 5, fpBoletoBancario = 15, fpSemPagamento = 90, fpOutro = 99 }
    public enum ModalidadeFrete { mfContaEmitente = 0, mfContaDestinatario = 1, mfContaTerceiros = 2, mfSemFrete = 9 }
    /// <summary>
    /// This stub has only three event types, while ACBrLib also defines others, such as the
    /// correction letter, 110110.
    /// </summary>
    public enum TipoEventoNFe { teCancelamento = 110111, teManifDestCiencia = 210210, teManifDestConfirmacao = 210200 }
}
