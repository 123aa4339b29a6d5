/*
 * Edits the boleto cedentes. The left list holds one entry per user_boletos row, and selecting one
 * loads its ConfigCedenteBoleto into three property grids. The grids edit the Cedente, Webservice
 * and CedenteWebservice objects of Atual in place, so Atual is the state that Salvar reads. A save
 * inserts or updates the cedente and copies it into conf row 1. It then reloads the list and
 * selects the saved Id again.
 */
using System.Data;
using MySqlConnector;
using Newtonsoft.Json;

namespace BrinoNor.Boletos
{
    /// <summary>
    /// Cedentes (CONFIGURAÇÕES › Cedentes): as contas de boleto da tabela user_boletos, gravadas
    /// por Boletos.AddCendente/ModifyCendente.
    /// </summary>
    public class Usuarios : Form
    {
        private readonly ListBox LstCedentes = new() { Dock = DockStyle.Left, Width = 220, Font = new Font("Segoe UI", 11F) };
        private readonly PropertyGrid GridCedente = new() { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly PropertyGrid GridWebservice = new() { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly PropertyGrid GridCredenciais = new() { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly CheckBox CbLog = new() { Text = "Gravar log", Dock = DockStyle.Top };
        private readonly Button BtNovo = new() { Text = "NOVO", Width = 120 };
        private readonly Button BtSalvar = new() { Text = "SALVAR", Width = 120 };
        /// <summary>
        /// This is the object shown in the grids. Mostrar replaces it on each selection or NOVO,
        /// and edits made in the grids go straight into it.
        /// </summary>
        private ConfigCedenteBoleto Atual = new();

        public Usuarios()
        {
            Text = "CEDENTES";
            Size = new Size(900, 600);
            var abas = new TabControl { Dock = DockStyle.Fill };
            foreach (var (titulo, grid) in new[] { ("CEDENTE", GridCedente), ("WEBSERVICE", GridWebservice), ("CREDENCIAIS", GridCredenciais) })
            {
                var aba = new TabPage(titulo);
                aba.Controls.Add(grid);
                abas.TabPages.Add(aba);
            }
            var botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 46, FlowDirection = FlowDirection.RightToLeft };
            // With right-to-left flow the first control added sits at the right edge, so SALVAR
            // ends up to the right of NOVO.
            botoes.Controls.AddRange([BtSalvar, BtNovo]);
            Controls.Add(abas);
            Controls.Add(CbLog);
            Controls.Add(LstCedentes);
            Controls.Add(botoes);
            Tela.EstilizarBotao(BtSalvar, Tela.Verde);
            Tela.EstilizarBotao(BtNovo);
            // Items are KeyValuePair<int, string>. Value is the label the list shows, and Key
            // carries the user_boletos Id that is used to load the config.
            LstCedentes.DisplayMember = "Value";
            LstCedentes.SelectedIndexChanged += (s, e) =>
            {
                // A null SelectedItem fails this pattern, so clearing the selection loads nothing.
                // When an Id has no config, a blank one is shown.
                if (LstCedentes.SelectedItem is KeyValuePair<int, string> item)
                    Mostrar(Boletos.GetConfigCendente(item.Key) ?? new ConfigCedenteBoleto());
            };
            BtNovo.Click += (s, e) => { LstCedentes.ClearSelected(); Mostrar(new ConfigCedenteBoleto()); };
            BtSalvar.Click += (s, e) => Salvar();
            // Setting index 0 raises SelectedIndexChanged, which shows that cedente. When there
            // are no rows, a blank config is shown so the grids always have an object.
            Load += (s, e) => { Atualizar(); if (LstCedentes.Items.Count > 0) LstCedentes.SelectedIndex = 0; else Mostrar(new ConfigCedenteBoleto()); };
        }

        public void Atualizar()
        {
            // The list is cleared first, so a failed query leaves it empty rather than showing old
            // entries.
            LstCedentes.Items.Clear();
            var dt = MySql.ReadMySql("select Id,Infor,NomeBanco from user_boletos order by Id", 1);
            if (MySql.Error) return;
            foreach (DataRow r in dt.Rows)
            {
                // The marker text is turned back into a backslash before parsing. Empty text
                // deserializes to null, so a blank config is used and the row still appears.
                var conf = JsonConvert.DeserializeObject<ConfigCedenteBoleto>((r["Infor"]?.ToString() ?? "").Replace("*¨*%4%", "\\")) ?? new ConfigCedenteBoleto();
                // The label reads Id, name and bank: Id 3 with Nome N and NomeBanco B gives "3 - N
                // (B)".
                LstCedentes.Items.Add(new KeyValuePair<int, string>(Convert.ToInt32(r["Id"]), $"{r["Id"]} - {conf.Cedente.Nome} ({r["NomeBanco"]})"));
            }
        }

        private void Mostrar(ConfigCedenteBoleto conf)
        {
            Atual = conf;
            GridCedente.SelectedObject = conf.Cedente;
            GridWebservice.SelectedObject = conf.Webservice;
            GridCredenciais.SelectedObject = conf.CedenteWebservice;
            CbLog.Checked = conf.Log;
        }

        public bool Salvar()
        {
            // The checkbox is not part of any grid, so its state is copied into Atual before
            // anything is written.
            Atual.Log = CbLog.Checked;
            // The cedente name and PathArquivoIni are both required, and text made only of spaces
            // counts as empty.
            if (Atual.Cedente.Nome.Trim().Length == 0 || Atual.Webservice.PathArquivoIni.Trim().Length == 0)
            {
                Global.Aviso("Informe o nome do cedente e a pasta dos arquivos (PathArquivoIni).");
                return false;
            }
            // An Id above 0 means the row already exists. Otherwise AddCendente returns the new
            // Id, and 0 means the insert failed, so Atual keeps Id 0 and the next save tries to
            // insert again.
            if (Atual.Id > 0)
            {
                if (!Boletos.ModifyCendente(Atual, Atual.Id)) return false;
            }
            else
            {
                Atual.Id = Boletos.AddCendente(Atual);
                if (Atual.Id == 0) return false;
            }
            // Boletos.GetConfig (EmitirBoleto) le a configuracao do boleto em conf.
            try
            {
                using var con = new MySqlConnection(MySql.ender_mysql);
                con.Open();
                using var cmd = new MySqlCommand("update conf set ConfigBoleto = @config, PathBoletos = @path where id = 1", con);
                // Backslashes in the serialized JSON are replaced by a marker before storing.
                // PathBoletos gets the same folder as PathArquivoIni.
                cmd.Parameters.AddWithValue("@config", JsonConvert.SerializeObject(Atual).Replace("\\", "#*#"));
                cmd.Parameters.AddWithValue("@path", Atual.Webservice.PathArquivoIni);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex) { Global.Aviso(ex.Message); return false; }
            // The Id is kept because Atualizar rebuilds every item. The new pair is then found by
            // Key, and the saved cedente is selected again.
            int id = Atual.Id;
            Atualizar();
            LstCedentes.SelectedItem = LstCedentes.Items.Cast<KeyValuePair<int, string>>().FirstOrDefault(x => x.Key == id);
            return true;
        }
    }
}
