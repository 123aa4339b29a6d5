using ACBrLib.Core.DFe;

namespace BrinoNor.Nfe;

/// <summary>
/// cClassTrib (IBSCBS) da NF-e — código de 6 dígitos, com o CST e as reduções de IBS/CBS.
/// </summary>
public sealed record ClassTribIbsCbs(string Codigo, string Cst, string Descricao, decimal RedIbs, decimal RedCbs)
{
	/// <summary>
	/// Used as the display text when the record is shown in a list.
	/// </summary>
	public override string ToString() => Codigo + " - " + Descricao;
}

/// <summary>
/// Como cada CFOP tributa IBS/CBS. Com <c>ComoOProduto</c>, o CST e o cClassTrib do item prevalecem.
/// </summary>
public sealed record RegraCfopIbsCbs(string Cst, string ClassTrib, bool ComoOProduto);

/// <summary>
/// Regras IBS/CBS para NF-e.
/// </summary>
public static class TributacaoIbsCbs
{
	/// <summary>CSTs de IBS/CBS com a descrição.</summary>
	public static readonly (string Codigo, string Descricao)[] Csts =
	[
		("000", "Tributação integral"),
		("010", "Tributação com alíquotas uniformes"),
		("011", "Tributação com alíquotas uniformes reduzidas"),
		("200", "Alíquota reduzida"),
		("210", "Redução de alíquota com redutor de base de cálculo"),
		("220", "Alíquota fixa"),
		("221", "Alíquota fixa proporcional"),
		("222", "Redução de base de cálculo"),
		("400", "Isenção"),
		("410", "Imunidade e não incidência"),
		("510", "Diferimento"),
		("515", "Diferimento com redução de alíquota"),
		("550", "Suspensão"),
		("620", "Tributação monofásica"),
		("800", "Transferência de crédito"),
		("810", "Ajuste de IBS na ZFM"),
		("811", "Ajustes"),
		("820", "Tributação em declaração de regime específico"),
		("830", "Exclusão de base de cálculo"),
	];

	/// <summary>Códigos de classificação comuns.</summary>
	public static readonly List<ClassTribIbsCbs> Comuns =
	[
		new("000001", "000", "Situações tributadas integralmente pelo IBS e CBS", 0, 0),
		new("200014", "200", "Produtos hortícolas, frutas e ovos do Anexo XV da LC 214/2025 (não cozidos): redução de 100%", 100, 100),
		new("410001", "410", "Bonificações que constem do documento fiscal e não dependam de evento posterior", 0, 0),
		new("410002", "410", "Transferências entre estabelecimentos do mesmo contribuinte", 0, 0),
		new("410003", "410", "Doações sem apropriação de créditos pelo doador", 0, 0),
		new("410004", "410", "Exportações de bens e serviços", 0, 0),
		new("410999", "410", "Operações não onerosas sem previsão de tributação, não especificadas", 0, 0),
		new("550001", "550", "Exportações de bens materiais (suspensão)", 0, 0),
		new("550021", "550", "Produtos agropecuários in natura para industrialização destinada a exportação", 0, 0),
	];

	/// <summary>
	/// Regras por CFOP. As marcadas como "como o produto" deixam o CST e o cClassTrib do item decidirem;
	/// as demais valem sobre o item.
	/// </summary>
	public static readonly Dictionary<string, RegraCfopIbsCbs> RegrasCfop = new()
	{
		["5151"] = new("410", "410002", false),
		["5152"] = new("410", "410002", false),
		["5153"] = new("410", "410002", false),
		["5154"] = new("410", "410002", false),
		["5155"] = new("410", "410002", false),
		["5156"] = new("410", "410002", false),
		["5157"] = new("410", "410002", false),
		["5201"] = new("000", "000001", true),
		["5202"] = new("000", "000001", true),
		["5205"] = new("000", "000001", true),
		["5206"] = new("000", "000001", true),
		["5207"] = new("000", "000001", true),
		["5208"] = new("000", "000001", true),
		["5209"] = new("000", "000001", true),
		["5210"] = new("000", "000001", true),
		["5408"] = new("410", "410002", false),
		["5409"] = new("410", "410002", false),
		["5410"] = new("000", "000001", true),
		["5411"] = new("000", "000001", true),
		["5412"] = new("000", "000001", true),
		["5413"] = new("000", "000001", true),
		["5414"] = new("000", "000001", true),
		["5415"] = new("000", "000001", true),
		["5910"] = new("410", "410001", false),
		["5911"] = new("410", "410003", false),
		["5912"] = new("410", "410999", false),
		["5913"] = new("410", "410999", false),
		["5914"] = new("410", "410999", false),
		["5915"] = new("410", "410999", false),
		["5916"] = new("410", "410999", false),
		["6151"] = new("410", "410002", false),
		["6152"] = new("410", "410002", false),
		["6153"] = new("410", "410002", false),
		["6154"] = new("410", "410002", false),
		["6155"] = new("410", "410002", false),
		["6156"] = new("410", "410002", false),
		["6157"] = new("410", "410002", false),
		["6201"] = new("000", "000001", true),
		["6202"] = new("000", "000001", true),
		["6205"] = new("000", "000001", true),
		["6206"] = new("000", "000001", true),
		["6207"] = new("000", "000001", true),
		["6208"] = new("000", "000001", true),
		["6209"] = new("000", "000001", true),
		["6210"] = new("000", "000001", true),
		["6408"] = new("410", "410002", false),
		["6409"] = new("410", "410002", false),
		["6410"] = new("000", "000001", true),
		["6411"] = new("000", "000001", true),
		["6412"] = new("000", "000001", true),
		["6413"] = new("000", "000001", true),
		["6414"] = new("000", "000001", true),
		["6415"] = new("000", "000001", true),
		["6910"] = new("410", "410001", false),
		["6911"] = new("410", "410003", false),
		["6912"] = new("410", "410999", false),
		["6913"] = new("410", "410999", false),
		["6914"] = new("410", "410999", false),
		["6915"] = new("410", "410999", false),
		["6916"] = new("410", "410999", false),
		["7101"] = new("410", "410004", false),
		["7102"] = new("410", "410004", false),
		["7105"] = new("410", "410004", false),
		["7106"] = new("410", "410004", false),
		["7127"] = new("550", "550021", false),
		["7501"] = new("550", "550001", false),
		["7504"] = new("550", "550001", false),
		["7930"] = new("410", "410004", false),
		["7949"] = new("410", "410027", false),
	};

	/// <summary>
	/// CSTs whose items carry no IBS/CBS amounts. Resolver uses this set to turn ComValores off.
	/// </summary>
	private static readonly HashSet<string> SemValores = ["400", "410", "550", "800", "810", "811", "820", "830"];
	/// <summary>
	/// Only these CSTs can carry a percentage reduction. For any other CST, Resolver discards the
	/// reductions.
	/// </summary>
	private static readonly HashSet<string> ComReducao = ["011", "200", "210", "515"];

	/// <summary>"400" → valor do enum do ACBr; -1 se o código não existir no enum.</summary>
	public static int CstOrdinal(string? codigo) =>
		Enum.TryParse<CSTIBSCBS>("cst" + (codigo ?? "").Trim(), out var cst) && cst != default ? (int)cst : -1;

	/// <summary>400 → "400" (inverso de <see cref="CstOrdinal"/>; o enum preserva o zero a esquerda).</summary>
	public static string CstCodigo(int ordinal) =>
		!Enum.IsDefined(typeof(CSTIBSCBS), ordinal) || ordinal <= 0 ? "" : ((CSTIBSCBS)ordinal).ToString().Replace("cst", "");

	/// <summary>
	/// cClassTrib exige exatamente 6 dígitos: corta no hífen, mantém só os dígitos e completa com
	/// zeros à esquerda.
	/// </summary>
	public static string Normalizar(string? classTrib) => new string((classTrib ?? "").TakeWhile(c => c != '-').Where(char.IsDigit).ToArray()) is { Length: > 0 } n
		? (n.Length < 6 ? n.PadLeft(6, '0') : n[..6])
		: "";

	/// <summary>O cClassTrib determina o CST: 000001 → CST 000, 410004 → CST 410.</summary>
	public static string CstDaClasse(string classTrib)
	{
		// "20014 - Hortícolas" becomes "020014" and then CST "020". "1234567" is cut to "123456".
		var p = Normalizar(classTrib);
		// The first three digits of the classification are the CST, so "410004" gives "410".
		return p?.Length == 6 ? p[..3] : "";
	}

	/// <summary>
	/// Regra do CFOP; senão simples remessa; senão CST/cClassTrib do produto; senão os da empresa.
	///
	/// <c>regimeNormal</c> cobre a empresa sem CST: sai como 000/000001.
	/// </summary>
	public static Resultado Resolver(string? cfop, int cstProduto, string? classProduto,
		decimal redIbs, decimal redCbs, int cstEmpresa, string? classEmpresa, bool simplesRemessa,
		bool regimeNormal = false)
	{
		// Rules with ComoOProduto set, and unknown, blank or null CFOPs, fall through to the
		// checks below. The CFOP is trimmed so " 5151" still matches.
		if (RegrasCfop.TryGetValue(cfop?.Trim() ?? "", out var regra) && !regra.ComoOProduto)
			return new(regra.Cst, regra.ClassTrib, 0, 0, !SemValores.Contains(regra.Cst), false, "regra do CFOP " + cfop);

		// A simple shipment overrides the product and company settings, but only after a CFOP rule
		// that is not ComoOProduto has had its chance.
		if (simplesRemessa) return new("410", "410999", 0, 0, false, false, "simples remessa");

		// Normalizar returns either six digits or an empty string, so a non-empty result here is
		// always a complete classification.
		var classificacao = Normalizar(classProduto);
		var cstManual = CstCodigo(cstProduto);
		string cst;
		string classTrib;
		string origem;
		// The product decides if it has either a classification or a valid CST. Otherwise the
		// company values apply.
		if (classificacao.Length == 6 || cstManual.Length > 0)
		{
			// A CST set by hand on the product wins, even when it disagrees with the CST implied
			// by the classification.
			cst = cstManual.Length > 0 ? cstManual : CstDaClasse(classificacao);
			// A product with only a CST borrows the company classification.
			classTrib = classificacao.Length > 0 ? classificacao : Normalizar(classEmpresa);
			origem = "produto";
		}
		else
		{
			// On the company path, the product reductions are zeroed below, so only CST and
			// classification come from the company.
			cst = CstCodigo(cstEmpresa);
			classTrib = cst.Length > 0 ? Normalizar(classEmpresa) : "";
			// With no company CST under the normal regime, the item is taxed in full as
			// 000/000001.
			if (cst.Length == 0 && regimeNormal) (cst, classTrib) = ("000", "000001");
			// Only CST 000 has a default classification. Any other CST without one leaves
			// ClassTrib empty.
			if (cst.Length > 0 && classTrib.Length == 0) classTrib = cst == "000" ? "000001" : "";
			(redIbs, redCbs) = (0, 0);
			origem = "empresa";
		}
		// Reductions survive only for CSTs in ComReducao. For example, CST 200 with 100/100 keeps
		// 100/100, while CST 000 with 60 becomes 0.
		var comRed = ComReducao.Contains(cst) && (redIbs > 0 || redCbs > 0);
		// ComValores is false when no CST was found or when the CST is in SemValores.
		return new(cst, classTrib, comRed ? redIbs : 0, comRed ? redCbs : 0,
			cst.Length > 0 && !SemValores.Contains(cst), comRed, origem);
	}

	/// <summary>CST, cClassTrib, reduções e origem decididos por <see cref="Resolver"/>.</summary>
	public sealed record Resultado(
		string Cst, string ClassTrib, decimal RedIbs, decimal RedCbs,
		bool ComValores, bool ComReducao, string Origem);

	/// <summary>
	/// Alíquota efetiva de um item: alíquota x (1 − redução%), em 4 casas.
	/// </summary>
	public static decimal Efetiva(decimal aliquota, decimal reducao) =>
		decimal.Round(aliquota * (1 - Math.Clamp(reducao, 0, 100) / 100), 4);
}
