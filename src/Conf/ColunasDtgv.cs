/*
 * Saves DataGridView column widths to a plain-text file of "key = width" lines in the internal
 * config folder and applies them back to a grid. SetColuna writes or updates the line for one
 * column, and GetColuna reads every line and sets the widths of the matching columns. The key
 * joins the form name, the optional Id and the column name, so one form can keep separate widths
 * for several grids.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BrinoNor.Conf
{
  public class ColunasDtgv {
    public static void SetColuna(Form form, DataGridViewColumn column, string Id = "") {//salva a coluna
      string diretorio = Path.Combine(Global.DiretorioConfigInterno, "WithColunas.eas");
      // Example: form "FrmVenda", Id "" and column "Qtd" give the key "FrmVenda_Qtd".
      string key = form.Name + Id + "_" + column.Name;
      if (!File.Exists(diretorio)) {
        using (StreamWriter sw = File.CreateText(diretorio)) {
          sw.WriteLine(key + " = " + column.Width.ToString());
        }
      }
      else {

        string[] linhas = File.ReadAllLines(diretorio);
        bool keyFound = false;

        // Regex.Escape makes names containing regex characters match literally, and the required
        // "=" after the key stops "FrmVenda_Qtd" from matching a line for "FrmVenda_Qtd2".
        var additionalPattern = new Regex("^" + Regex.Escape(key) + @"\s*=\s*.*$");

        for (int i = 0; i < linhas.Length; i++) {
          if (additionalPattern.IsMatch(linhas[i])) {
            linhas[i] = key + " = " + column.Width.ToString();
            keyFound = true;
            break;
          }
        }

        // A column not saved yet is appended as a new last line.
        if (!keyFound) {
          Array.Resize(ref linhas, linhas.Length + 1);
          linhas[linhas.Length - 1] = key + " = " + column.Width.ToString();
        }
        File.WriteAllLines(diretorio, linhas);
      }
    }
    public static void GetColuna(Form form, DataGridView Dgv, string Id = "") {//carregar valores

      string diretorio = Path.Combine(Global.DiretorioConfigInterno, "WithColunas.eas");

      if (!File.Exists(diretorio)) {
        return;
      }
      string[] lines = File.ReadAllLines(diretorio);
      // The key group takes everything before the first "=", and both groups are trimmed below.
      Regex regex = new Regex( @"^\s*(?<key>[^=]+)\s*=\s*(?<value>.*)\s*$");
      foreach (string line in lines) {
        Match match = regex.Match(line);
        if (match.Success) {
          string key = match.Groups["key"].Value.Trim();
          string value = match.Groups["value"].Value.Trim();

          if (key.StartsWith(form.Name + Id + "_")) {
            // Strips the prefix plus the underscore. For "FrmVenda_Qtd" with form "FrmVenda",
            // Substring(9) gives "Qtd".
            string colunaName = key.Substring((form.Name + Id).Length + 1);
            // Lines for columns that are no longer on this grid are skipped.
            if (Dgv.Columns.Contains(colunaName)) {
              Dgv.Columns[colunaName].Width = Convert.ToInt32(value);
            }
          }
        }
      }
    }
  }
}
