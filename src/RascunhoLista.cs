/*
 * Keeps an unfinished list as one JSON file per name in a local folder, so it can be read back
 * later and deleted once the list is done. The folder is chosen once on first use and cached.
 * Salvar writes to a ".tmp" sibling, then moves it over the real file. Ler treats a missing,
 * unreadable or itemless draft as no draft and returns null. Apagar removes both files, and every
 * operation swallows its own exceptions.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace BrinoNor
{
    /// Guarda o que o operador já montou numa lista enquanto ela ainda não foi
    /// fechada, num arquivo JSON por lista, para que o que está montado não suma.
    internal static class RascunhoLista
    {
        private static string? pasta;

        private static string Pasta
        {
            get
            {
                // O rascunho é recado privado e de vida curta: fica na máquina local.
                if (pasta is not null)
                    return pasta;

                // Where(Path.IsPathRooted) drops a candidate that isn't an absolute path on the
                // running platform. The first folder that can be created wins, and the temp folder
                // is the last resort.
                foreach (string candidata in new[] { @"C:\BrinoNor\Rascunhos", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrinoNor", "Rascunhos") }.Where(Path.IsPathRooted)) // C:\ só existe no Windows
                {
                    try
                    {
                        Directory.CreateDirectory(candidata);
                        return pasta = candidata;
                    }
                    catch
                    {
                        // Sem acesso de escrita: tenta a próxima.
                    }
                }

                return pasta = Path.GetTempPath();
            }
        }

        /// <summary>
        /// The name becomes the file name as is. For example, "pedido1" maps to
        /// &lt;Pasta&gt;/pedido1.json, and its temporary copy is pedido1.json.tmp.
        /// </summary>
        private static string Caminho(string nome) => Path.Combine(Pasta, nome + ".json");

        public static void Salvar(string nome, Rascunho dados)
        {
            try
            {
                string destino = Caminho(nome);
                string tmp = destino + ".tmp";
                // Serializing into the temporary file first means a failure mid-write leaves the
                // previous draft untouched.
                using (var arquivo = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    JsonSerializer.Serialize(arquivo, dados, Opcoes);
                    // Flush(true) pushes the bytes to disk before the move replaces the old file.
                    arquivo.Flush(true);
                }

                File.Move(tmp, destino, overwrite: true);
            }
            catch
            {
                // Falha ao salvar rascunho não pode derrubar a planilha aberta.
            }
        }

        public static Rascunho? Ler(string nome)
        {
            try
            {
                string arquivo = Caminho(nome);
                if (!File.Exists(arquivo))
                    return null;

                Rascunho? dados = JsonSerializer.Deserialize<Rascunho>(File.ReadAllText(arquivo), Opcoes);
                // A draft with zero items counts the same as no draft.
                return dados is null || dados.Itens.Count == 0 ? null : dados;
            }
            catch
            {
                return null;
            }
        }

        public static void Apagar(string nome)
        {
            try
            {
                string arquivo = Caminho(nome);
                if (File.Exists(arquivo))
                    File.Delete(arquivo);

                // Also removes a temporary file that an interrupted Salvar left behind.
                if (File.Exists(arquivo + ".tmp"))
                    File.Delete(arquivo + ".tmp");
            }
            catch
            {
            }
        }

        private static readonly JsonSerializerOptions Opcoes = new() { WriteIndented = false };
    }

    internal sealed class Rascunho
    {
        /// <summary>
        /// Defaults to the moment the object is built, and a stored value replaces it when read
        /// back.
        /// </summary>
        public DateTime Salvo { get; set; } = DateTime.Now;
        public List<ItemRascunho> Itens { get; set; } = new();
        public List<PrecoRascunho> Precos { get; set; } = new();
    }

    internal sealed class ItemRascunho
    {
        public string CodProd { get; set; } = "";
        public string CodPessoa { get; set; } = "";
        public string Pessoa { get; set; } = "";
        public string Produto { get; set; } = "";
        public decimal Quant { get; set; }
        public decimal Preco { get; set; }
        public string Data { get; set; } = "";
        public string Vencimento { get; set; } = "";
    }

    internal sealed class PrecoRascunho
    {
        public decimal Preco { get; set; }
        public string CodPessoa { get; set; } = "";
        public string CodProd { get; set; } = "";
    }
}
