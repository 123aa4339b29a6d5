/*
 * Holds one product's fiscal fields with built-in defaults. Padrao fills PIS/COFINS from the first
 * usuarios row, and DaLinha reads every field from a product row. ParaInsert and ParaUpdate turn
 * the fields back into SQL fragments. GarantirIbsCbs adds the four IBS/CBS columns to produtos if
 * they are missing and caches whether they exist, under a lock, for the rest of the process. The
 * SQL builders add those four fields only when that cached answer is true. The row readers return
 * a default for a missing column or a null value instead of failing.
 */
using System;
using System.Data;
using BrinoNor.Nfe;

namespace BrinoNor.Prod
{
	/// <summary>Os campos fiscais de um produto: NCM, CEST, origem, CFOP e PIS/COFINS.</summary>
	public sealed class DadosFiscais
	{
		/// <summary>
		/// These initializers are the values of a bare new DadosFiscais. Padrao overrides only Cfop
		/// and CfopExt here, so its Ncm stays "20019000" and its CfopSR stays "5949".
		/// </summary>
		public string Ncm = "20019000";
		public string Cest = "";
		public int Origem = 0;
		public string Cfop = "5102", CfopExt = "6102", CfopSR = "5949";
		public int TribPis = 1, TribCofins = 1;
		public decimal VlPis, VlCofins;
		// Reforma tributária (LC 214): CST do IBS/CBS e a classificação tributária. -1 e vazio = cai no padrão da empresa.
		public int CstIbsCbs = -1;
		public string ClassTrib = "";
		// Redução de base do IBS e da CBS, em %.
		public decimal RedIbs, RedCbs;

		/// <summary>
		/// temIbsCbs is null until the first check. After that it holds true or false and is never
		/// checked again, even when that first check failed.
		/// </summary>
		private static readonly object trava = new object();
		private static bool? temIbsCbs;

		/// <summary>
		/// A shallow copy is enough for a full copy, because every field is a number or an
		/// immutable string.
		/// </summary>
		public DadosFiscais Copia() => (DadosFiscais)MemberwiseClone();

		/// <summary>Garante as 4 colunas da reforma na tabela produtos.</summary>
		public static bool GarantirIbsCbs()
		{
			// SHOW COLUMNS ... LIKE returns one row when the column exists, so a row count above
			// zero means the column is present.
			bool Tem(string coluna) => BrinoNor.MySql.ReadMySql("show columns from produtos like '" + coluna + "'", 0).Rows.Count > 0;
			lock (trava)
			{
				if (temIbsCbs != null)
					return (bool)temIbsCbs;
				try
				{
					if (!Tem("CstIbsCbs"))
						BrinoNor.MySql.WriteMySql("alter table produtos add column CstIbsCbs int not null default -1", 0);
					if (!Tem("ClassTrib"))
						BrinoNor.MySql.WriteMySql("alter table produtos add column ClassTrib varchar(6) not null default ''", 0);
					if (!Tem("pRedIbs"))
						BrinoNor.MySql.WriteMySql("alter table produtos add column pRedIbs decimal(6,2) not null default 0", 0);
					if (!Tem("pRedCbs"))
						BrinoNor.MySql.WriteMySql("alter table produtos add column pRedCbs decimal(6,2) not null default 0", 0);
					// The table is checked again after the ALTERs, so the cached answer reflects
					// the table as it now stands. Any exception caches false, and the four reform
					// fields are then left out of every INSERT and UPDATE.
					temIbsCbs = Tem("CstIbsCbs") && Tem("ClassTrib") && Tem("pRedIbs") && Tem("pRedCbs");
				}
				catch (Exception) { temIbsCbs = false; }
				return (bool)temIbsCbs;
			}
		}

		public static bool UsaFiscal()
		{
			// Returns true when usuarios has at least one row. Any error, such as a missing table,
			// gives false.
			try { return BrinoNor.MySql.ReadMySql("select 1 from usuarios limit 1", 0).Rows.Count > 0; }
			catch (Exception) { return false; }
		}

		/// <summary>
		/// Gives "" when the column is absent. Convert.ToString on DBNull also yields "", so null
		/// values end up empty too.
		/// </summary>
		private static string Txt(DataRow r, string c) => r.Table.Columns.Contains(c) ? (Convert.ToString(r[c])?.Trim() ?? "") : "";

		/// <summary>
		/// A missing column, a null, or text that does not parse gives padrao. For example, "abc"
		/// in TribPis becomes 1.
		/// </summary>
		private static int Int(DataRow r, string c, int padrao) => r.Table.Columns.Contains(c) && r[c] != DBNull.Value && int.TryParse(Convert.ToString(r[c]), out var v) ? v : padrao;

		/// <summary>
		/// A missing column or a null gives 0. Any other value goes through Convert.ToDecimal.
		/// </summary>
		private static decimal Dec(DataRow r, string c) => r.Table.Columns.Contains(c) && r[c] != DBNull.Value ? Convert.ToDecimal(r[c]) : 0;

		public static DadosFiscais Padrao()
		{
			// O CFOP de dentro e o de fora do estado vêm da lista de CFOP.
			var d = new DadosFiscais { Cfop = TiposCstIcms.CFop.Count > 0 ? TiposCstIcms.CFop[0].Substring(0, 4) : "5102", CfopExt = TiposCstIcms.CFop.Count > 0 ? TiposCstIcms.CFop[Math.Min(5, TiposCstIcms.CFop.Count - 1)].Substring(0, 4) : "6102" };
			try
			{
				var dt = BrinoNor.MySql.ReadMySql("select * from usuarios limit 1", 0);
				// If the read fails or the table is empty, TribPis and TribCofins stay at 1 and
				// VlPis and VlCofins stay at 0.
				if (!BrinoNor.MySql.Error && dt.Rows.Count > 0)
				{
					var r = dt.Rows[0];
					d.TribPis = Int(r, "tPis", 1);
					d.TribCofins = Int(r, "tCofins", 1);
					d.VlPis = Dec(r, "vlPis");
					d.VlCofins = Dec(r, "vlCofins");
				}
			}
			catch (Exception) { }
			return d;
		}

		/// <summary>Lido da linha de um produto (SELECT *).</summary>
		public static DadosFiscais DaLinha(DataRow r) => new DadosFiscais
		{
			Ncm = Txt(r, "Ncm"),
			Cest = Txt(r, "Cest"),
			Origem = Int(r, "Origem", 0),
			Cfop = Txt(r, "cFop"),
			CfopExt = Txt(r, "cFopExt"),
			CfopSR = Txt(r, "cFopSR"),
			TribPis = Int(r, "TribPis", 1),
			TribCofins = Int(r, "TribCofins", 1),
			VlPis = Dec(r, "vlPis"),
			VlCofins = Dec(r, "vlCofins"),
			CstIbsCbs = Int(r, "CstIbsCbs", -1),
			ClassTrib = Nfe.TributacaoIbsCbs.Normalizar(Txt(r, "ClassTrib")),
			RedIbs = Dec(r, "pRedIbs"),
			RedCbs = Dec(r, "pRedCbs")
		};

		/// <summary>
		/// Uses the invariant culture so decimals reach SQL with a dot: 1.65, not "1,65" as pt-BR
		/// would write it.
		/// </summary>
		private static string N(decimal v) => v.ToString(System.Globalization.CultureInfo.InvariantCulture);

		/// <summary>As colunas+valores prontos para o INSERT do produto.</summary>
		public (string cols, string vals) ParaInsert()
		{
			// Both strings start with a comma so the caller can append them after its own column
			// and value lists.
			var cols = ",Cest,Ncm,TribPis,TribCofins,Origem,cFop,cFopExt,cFopSR,vlPis,vlCofins";
			var vals = $",'{Tela.Sql(Cest)}','{Tela.Sql(Ncm)}',{TribPis},{TribCofins},{Origem},'{Tela.Sql(Cfop)}','{Tela.Sql(CfopExt)}','{Tela.Sql(CfopSR)}',{N(VlPis)},{N(VlCofins)}";
			// The reform columns and values are added together, so both lists stay the same
			// length: 10 entries, or 14 when the columns exist.
			if (GarantirIbsCbs())
			{
				cols += ",CstIbsCbs,ClassTrib,pRedIbs,pRedCbs";
				vals += $",{CstIbsCbs},'{Tela.Sql(ClassTrib)}',{N(RedIbs)},{N(RedCbs)}";
			}
			return (cols, vals);
		}

		/// <summary>Os campos para o UPDATE.</summary>
		public string ParaUpdate()
		{
			// Text fields are passed through Tela.Sql and quoted, while numeric fields are
			// inserted bare.
			var sql = $"Ncm='{Tela.Sql(Ncm)}',Cest='{Tela.Sql(Cest)}',Origem={Origem},cFop='{Tela.Sql(Cfop)}',cFopExt='{Tela.Sql(CfopExt)}',cFopSR='{Tela.Sql(CfopSR)}'," +
				$"TribPis={TribPis},TribCofins={TribCofins},vlPis={N(VlPis)},vlCofins={N(VlCofins)}";
			if (GarantirIbsCbs())
				sql += $",CstIbsCbs={CstIbsCbs},ClassTrib='{Tela.Sql(ClassTrib)}',pRedIbs={N(RedIbs)},pRedCbs={N(RedCbs)}";
			return sql;
		}

		/// <summary>
		/// ClassTrib takes precedence, then the CST when CstIbsCbs is 0 or more, then the company
		/// default. With the defaults this reads "NCM 20019000 · CFOP 5102 · IBS/CBS padrão da
		/// empresa", and an empty Ncm shows as "-".
		/// </summary>
		public string Resumo() => $"NCM {(Ncm.Length > 0 ? Ncm : "-")} · CFOP {Cfop} · IBS/CBS {(ClassTrib.Length > 0 ? ClassTrib : CstIbsCbs >= 0 ? "CST " + TributacaoIbsCbs.CstCodigo(CstIbsCbs) : "padrão da empresa")}";
	}
}
