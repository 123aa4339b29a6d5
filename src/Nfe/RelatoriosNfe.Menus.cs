/*
 * Holds part of the NFe report form: status colours for rows, the batch-send context menu, data
 * holders for invoice rows and generated DANF PDFs, and small grid-reading helpers. Each batch
 * menu entry calls EnviarLote with two flags, one for the format (ZIP or a single PDF) and one for
 * the recipient (the client or the user). Rows are read two ways: Celula reads a DataGridViewRow
 * by column name, while SituacaoLinha and ValorLinha read an object[] by position, where index 6
 * is the status text and index 5 the value. A separate static class holds fixed tax-code lists
 * whose entries are "code-description" strings.
 */
using ACBrLib.NFe;
using BrinoNor.Conf;
using BrinoNor.Properties;
using Newtonsoft.Json;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;




#region Relatorios NFe



namespace BrinoNor.Nfe
{
    public partial class RelatoriosNfe : Form, ITelaResponsiva
    {



        /// <summary>
        /// Background colours named after note states; being static readonly, every form instance
        /// shares the same four Color values.
        /// </summary>
        static readonly Color CorAutorizada = Color.White;
        static readonly Color CorCancelada = Color.FromArgb(215, 215, 215);
        static readonly Color CorNaoEnviada = Color.FromArgb(255, 240, 150);
        static readonly Color CorErro = Color.FromArgb(255, 200, 200);

        /// <summary>
        /// Shorthand so each menu entry fits on one line; a null image gives a text-only item.
        /// </summary>
        static ToolStripMenuItem Item(string texto, Image? imagem, EventHandler clique) =>
            new ToolStripMenuItem(texto, imagem, clique);

        /// <summary>
        /// Builds fresh items on every call, which matters because a ToolStripItem belongs to one
        /// strip at a time and would be moved if reused. The leading separator sets the block apart
        /// when it is appended after other items. EnviarLote(true, true) sends a ZIP to the client,
        /// and (false, false) sends one merged PDF to the user.
        /// </summary>
        ToolStripItem[] MenuEnviarLote() => new ToolStripItem[]
        {
            new ToolStripSeparator(),
            Item("TODAS EM .ZIP PRO CLIENTE", Resources.cadastro_clientes, (s, e) => EnviarLote(true, true)),
            Item("TODAS EM .ZIP PRA MIM", Resources.Retornar48x48, (s, e) => EnviarLote(true, false)),
            new ToolStripSeparator(),
            Item("TODAS EM UM PDF PRO CLIENTE", Resources.cadastro_clientes, (s, e) => EnviarLote(false, true)),
            Item("TODAS EM UM PDF PRA MIM",  Resources.Retornar48x48,(s, e) => EnviarLote(false, false)),
        };


        /// <summary>Linha da nota, pronta pro PDF/ZIP.</summary>
        sealed class LinhaNota
        {
            /// <summary>
            /// Fields default to empty strings so callers can concatenate or compare without null
            /// checks.
            /// </summary>
            public string CodVenda = "";
            public string NNfe = "", IdEmissor = "";
            public string Cliente = "", ChaveNfe = "", CpfEmissor = "", Emissor = "", Data = "", Obs = "";
            public int Status;
            public decimal VlNota;
        }

        /// <summary>Uma DANF já gerada, com o cliente pra quem vai cada PDF.</summary>
        sealed class DanfGerada
        {
            /// <summary>
            /// Identifies one generated DANF; Pdf holds that note's PDF and Cel the client's phone
            /// text, read alongside Cliente.
            /// </summary>
            public Guid Guid;
            /// <summary>
            /// Empty defaults mean a DANF with no client data still yields usable strings.
            /// </summary>
            public string NNfe = "", Cliente = "", Cel = "", Pdf = "";
        }

        /// <summary>Posição que centraliza o controle dentro da tabela.</summary>
        Point PosicaoCentro(Control c)
        {
            // Integer division centres the control in the grid's client area, and Math.Max stops
            // it going negative. For example, a width of 800 with a control of 300 gives 250,
            // while a control of 900 gives -50, which is clamped to 0 so the control sits at the
            // left edge instead of off-screen.
            return new Point(
                Math.Max(0, (dataGridView1.ClientSize.Width - c.Width) / 2),
                Math.Max(0, (dataGridView1.ClientSize.Height - c.Height) / 2));
        }
        /// <summary>Texto da célula, lida pelo nome da coluna, sem espaços nas pontas.</summary>
        static string Celula(DataGridViewRow r, string coluna) => r.Cells[coluna].Value?.ToString()?.Trim() ?? "";

        /// <summary>Status da nota (texto da coluna).</summary>
        static string SituacaoLinha(object[] l) => l[6]?.ToString() ?? "";

        /// <summary>Valor da nota; zero quando a coluna não vem como decimal.</summary>
        static decimal ValorLinha(object[] l) => l[5] is decimal v ? v : 0m;



    }



    /// <summary>
    /// Static lookup lists with entries in the form "code-description", where the code is the text
    /// before the first hyphen. The properties are get-only but the lists are ordinary
    /// List&lt;string&gt; instances, so any change made through one caller is seen by every other
    /// caller.
    /// </summary>
    public class TiposCstIcms
    {
        /// <summary>
        /// Eight entries with codes 0 to 7 in order, so here a list index equals the origin code.
        /// </summary>
        public static List<string> Origem { get; } = new List<string>
{
    "0-Nacional, exceto as indicadas nos códigos 3 a 5",
    "1-Estrangeira – Importação direta, exceto a indicada no código 6",
    "2-Estrangeira – Adquirida no mercado interno, exceto a indicada no código 7",
    "3-Nacional – mercadoria ou bem com Conteúdo de Importação superior a 40%.",
    "4-Nacional, cuja produção tenha sido feita em conformidade com os processos produtivos básicos de que tratam o Decreto-Lei nº 288/67 e as Leis nºs 8.248/91, 8.387/91, 10.176/01 e 11.484/07",
    "5-Nacional, mercadoria ou bem com Conteúdo de Importação inferior ou igual a 40%",
    "6-Estrangeira – Importação direta, sem similar nacional, constante em lista de Resolução CAMEX",
    "7-Estrangeira – Adquirida no mercado interno, sem similar nacional, constante em lista de Resolução CAMEX"
};

        /// <summary>
        /// Eleven two-digit codes from 00 to 90; the index does not equal the code, so finding an
        /// entry needs the prefix, not its position.
        /// </summary>
        public static List<string> CstNormal { get; } = new List<string>
{
    "00-Tributada integralmente",
    "10-Tributada e com cobrança do ICMS por substituição tributária",
    "20-Com redução de base de cálculo",
    "30-Isenta ou não tributada e com cobrança do ICMS por substituição tributária",
    "40-Isenta",
    "41-Não tributada",
    "50-Suspensão",
    "51-Diferimento",
    "60-ICMS cobrado anteriormente por substituição tributária",
    "70-Com redução de base de cálculo e cobrança do ICMS por substituição tributária",
    "90-Outras"
};



        /// <summary>
        /// Ten three-digit Simples Nacional codes from 101 to 900, also not matching list
        /// positions.
        /// </summary>
        public static List<string> CstSimpleNacional { get; } = new List<string>
{
    "101-Tributada pelo Simples Nacional com permissão de crédito",
    "102-Tributada pelo Simples Nacional sem permissão de crédito",
    "103-Isenção do ICMS no Simples Nacional para faixa de receita bruta",
    "201-Tributada pelo Simples Nacional com permissão de crédito e com cobrança do ICMS por substituição tributária",
    "202-Tributada pelo Simples Nacional sem permissão de crédito e com cobrança do ICMS por substituição tributária",
    "203-Isenção do ICMS no Simples Nacional para faixa de receita bruta e com cobrança do ICMS por substituição tributária",
    "300-Imune",
    "400-Não tributada pelo Simples Nacional",
    "500-ICMS cobrado anteriormente por substituição tributária (substituído) ou por antecipação",
    "900-Outros"
};





        /// <summary>
        /// Thirty-three entries. Codes 1 to 9 have no leading zero while the rest have two digits,
        /// so the prefix before the hyphen is one or two characters long.
        /// </summary>
        public static List<string> CST_PIS_COFINS { get; } = new List<string>
{
    "1-Operação Tributável com Alíquota Básica",
    "2-Operação Tributável com Alíquota Diferenciada",
    "3-Operação Tributável com Alíquota por Unidade de Medida de Produto",
    "4-Operação Tributável Monofásica – Revenda a Alíquota Zero",
    "5-Operação Tributável por Substituição Tributária",
    "6-Operação Tributável a Alíquota Zero",
    "7-Operação Isenta da Contribuição",
    "8-Operação sem Incidência da Contribuição",
    "9-Operação com Suspensão da Contribuição",
    "49-Outras Operações de Saída",
    "50-Operação com Direito a Crédito – Vinculada Exclusivamente a Receita Tributada no Mercado Interno",
    "51-Operação com Direito a Crédito – Vinculada Exclusivamente a Receita Não-Tributada no Mercado Interno",
    "52-Operação com Direito a Crédito – Vinculada Exclusivamente a Receita de Exportação",
    "53-Operação com Direito a Crédito – Vinculada a Receitas Tributadas e Não-Tributadas no Mercado Interno",
    "54-Operação com Direito a Crédito – Vinculada a Receitas Tributadas no Mercado Interno e de Exportação",
    "55-Operação com Direito a Crédito – Vinculada a Receitas Não Tributadas no Mercado Interno e de Exportação",
    "56-Operação com Direito a Crédito – Vinculada a Receitas Tributadas e Não-Tributadas no Mercado Interno e de Exportação",
    "60-Crédito Presumido – Operação de Aquisição Vinculada Exclusivamente a Receita Tributada no Mercado Interno",
    "61-Crédito Presumido – Operação de Aquisição Vinculada Exclusivamente a Receita Não-Tributada no Mercado Interno",
    "62-Crédito Presumido – Operação de Aquisição Vinculada Exclusivamente a Receita de Exportação",
    "63-Crédito Presumido – Operação de Aquisição Vinculada a Receitas Tributadas e Não-Tributadas no Mercado Interno",
    "64-Crédito Presumido – Operação de Aquisição Vinculada a Receitas Tributadas no Mercado Interno e de Exportação",
    "65-Crédito Presumido – Operação de Aquisição Vinculada a Receitas Não-Tributadas no Mercado Interno e de Exportação",
    "66-Crédito Presumido – Operação de Aquisição Vinculada a Receitas Tributadas e Não-Tributadas no Mercado Interno e de Exportação",
    "67-Crédito Presumido – Outras Operações",
    "70-Operação de Aquisição sem Direito a Crédito",
    "71-Operação de Aquisição com Isenção",
    "72-Operação de Aquisição com Suspensão",
    "73-Operação de Aquisição a Alíquota Zero",
    "74-Operação de Aquisição sem Incidência da Contribuição",
    "75-Operação de Aquisição por Substituição Tributária",
    "98-Outras Operações de Entrada",
    "99-Outras Operações"
};





        /// <summary>
        /// Fifteen entries that are not in numeric order, since 5949 and 6949 come after 6108. The
        /// same description text appears under both a 5xxx and a 6xxx code, so only the code
        /// identifies an entry.
        /// </summary>
        public static List<string> CFop { get; } = new List<string>
{
    "5101-Venda de produção do estabelecimento",
    "5102-Venda de mercadoria adquirida ou recebida de terceiros",
    "5103-Venda de produção do estabelecimento efetuada fora do estabelecimento",
    "5104-Venda de mercadoria adquirida ou recebida de terceiros, efetuada fora do estabelecimento",
    "5105-Venda de produção do estabelecimento que não deva por ele transitar",    
    "6101-Venda de produção do estabelecimento",
    "6102-Venda de mercadoria adquirida ou recebida de terceiros",
    "6103-Venda de produção do estabelecimento, efetuada fora do estabelecimento",
    "6104-Venda de mercadoria adquirida ou recebida de terceiros, efetuada fora do estabelecimento",
    "6105-Venda de produção do estabelecimento que não deva por ele transitar",
    "6106-Venda de mercadoria adquirida ou recebida de terceiros, que não deva por ele transitar",
    "6107-Venda de produção do estabelecimento, destinada a não contribuinte",
    "6108-Venda de mercadoria adquirida ou recebida de terceiros, destinada a não contribuinte",
    "5949-Outra Saída de Mercadoria Não Especificada",
    "6949-Outra Saída de Mercadoria Não Especificada"
};





    }

}



#endregion
