/*
 * Lets a user browse the tables of the configured MySQL database, run free SQL, edit the returned
 * rows in the grid and write them back, and run script files. Table names are fetched on a worker
 * thread into Tabelas, and MostrarTabelas redraws the list box from that list whenever the filter
 * text changes. BtnExecute_Click replaces the shared adapter and dataTable pair, and BtnSave_Click
 * writes through that same pair, so a save only reaches the database after a query has filled the
 * grid. LogManager writes timestamped, colored lines to the log box from any thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrinoNor.Conf;
using ClosedXML.Excel;
using MySqlConnector;

namespace BrinoNor
{
    public partial class MySqlBank : Form
    {
        /// <summary>
        /// Replaced on every execute together with dataTable; its generated commands always belong
        /// to the query that produced the current grid.
        /// </summary>
        MySqlDataAdapter adapter = new MySqlDataAdapter();
        DataTable dataTable = new DataTable();

        /// <summary>
        /// Built once when the form is created, so configuration changes made while the form is
        /// open are not picked up.
        /// </summary>
        readonly string ender_mysql =
           $"Server={Conf.Config.ConfigSistema.Host};Port={Conf.Config.ConfigSistema.Porta};Database={Conf.Config.ConfigSistema.DataBase};Uid={Conf.Config.ConfigSistema.Usuario};{SenhaBanco.ParteConexao}";

        /// <summary>
        /// Full sorted list of table names; the list box only ever shows a filtered view of it.
        /// </summary>
        private readonly List<string> Tabelas = new();

        public MySqlBank()
        {
            InitializeComponent();

            Tela.EstilizarGrid(dgvData, false);
            Tela.EstilizarBotao(btnExecute, Tela.Azul);
            Tela.EstilizarBotao(btnSave, Tela.Verde);
            Tela.EstilizarBotao(btnImport);
            Tela.EstilizarBotao(BtAtualizar);

            // Grid cells are editable so edits can be written back by BtnSave_Click.
            dgvData.ReadOnly = false;
            dgvData.RowHeadersVisible = true;
            dgvData.RowHeadersWidth = 30;

            TxtFiltroTabelas.TextChanged += (s, e) => MostrarTabelas();
            // Double-click reuses the context menu handler, which queries the selected table.
            lstTables.DoubleClick += (s, e) => SelectOsPrimeiros500RegistrosToolStripMenuItem_Click(s, e);

            this.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F5)
                {
                    // The form has KeyPreview set, so it sees F5 first; suppressing the key keeps
                    // it from also reaching the focused control.
                    e.SuppressKeyPress = true;
                    btnExecute.PerformClick();
                }
            };
        }

        /// <summary>
        /// Case-insensitive substring match, with an empty filter showing everything; for example,
        /// "cli" keeps both "Clientes" and "tb_cliente". BeginUpdate and EndUpdate stop repainting
        /// while items are re-added.
        /// </summary>
        private void MostrarTabelas()
        {
            var filtro = TxtFiltroTabelas.Text.Trim();
            lstTables.BeginUpdate();
            lstTables.Items.Clear();
            foreach (var t in Tabelas)
            {
                if (filtro.Length == 0 || t.Contains(filtro, StringComparison.OrdinalIgnoreCase))
                    lstTables.Items.Add(t);
            }
            lstTables.EndUpdate();
        }

        private void MySqlBank_Load(object sender, EventArgs e)
        {
            // Loading runs off the UI thread so opening the connection does not freeze the form.
            Task.Run(() =>
            {
                System.Threading.Thread.Sleep(300);
                LoadTables();
            });
        }

        /// <summary>
        /// Runs on a worker thread, so every control access goes through Invoke. Tabelas is only
        /// changed inside Invoke, which keeps the UI thread as its only writer.
        /// </summary>
        private void LoadTables()
        {
            Invoke((MethodInvoker)(() => LbStatus.Visible = true));
            try
            {
                EnsureDatabaseExists(ender_mysql);
                using var conn = new MySqlConnection(ender_mysql);
                conn.Open();

                // Restrictions are catalog null and schema equal to the current database, so only
                // that database's tables come back.
                var schema = conn.GetSchema("Tables", new string?[] { null, conn.Database });

                Invoke((MethodInvoker)(() =>
                {
                    Tabelas.Clear();
                    foreach (DataRow row in schema.Rows)
                        Tabelas.Add(row[2]?.ToString() ?? "");
                    Tabelas.Sort(StringComparer.OrdinalIgnoreCase);
                    MostrarTabelas();
                    LbStatus.Visible = false;
                }));
            }
            catch (Exception ex)
            {
                Invoke((MethodInvoker)(() =>
                {
                    // Shows host, port, database and user in the query box next to the error.
                    txtQuery.AppendText($"Server={Conf.Config.ConfigSistema.Host};Port={Conf.Config.ConfigSistema.Porta};Database={Conf.Config.ConfigSistema.DataBase};Uid={Conf.Config.ConfigSistema.Usuario}");
                    txtQuery.AppendText($"\n\nErro ao carregar tabelas: {ex.Message}");
                    LbStatus.Visible = false;
                }));
            }
        }

        /// <summary>
        /// Connects without selecting a database and creates the target if it is missing; does
        /// nothing when the connection string names no database.
        /// </summary>
        private static void EnsureDatabaseExists(string connectionString)
        {
            var builder = new MySqlConnectionStringBuilder(connectionString);
            var dbName = builder.Database;
            if (string.IsNullOrWhiteSpace(dbName))
                return;

            // Clearing Database lets the connection open even before the target database exists.
            builder.Database = string.Empty;
            using var conn = new MySqlConnection(builder.ConnectionString);
            conn.Open();

            // Backticks are doubled so the name stays one identifier; for example, a`b becomes
            // `a``b`.
            using var cmd = new MySqlCommand(
                $"CREATE DATABASE IF NOT EXISTS `{dbName.Replace("`", "``")}` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;",
                conn);
            cmd.ExecuteNonQuery();
        }

        private void BtnExecute_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtQuery.Text))
            {
                LogManager.Info(rtbLog, "Digite uma query antes de executar.");
                return;
            }

            try
            {
                LogManager.Sql(rtbLog, txtQuery.Text);
                // The adapter keeps the connection string and opens and closes its own connection
                // for Fill and Update.
                adapter = new MySqlDataAdapter(txtQuery.Text, ender_mysql);
                // The builder attaches to the adapter and generates INSERT, UPDATE and DELETE
                // statements from the SELECT. Update needs a key column in the result to use them.
                new MySqlCommandBuilder(adapter);
                // A new table keeps the columns of the previous query from mixing with this one.
                dataTable = new DataTable();
                adapter.Fill(dataTable);
                dgvData.DataSource = dataTable;
                LogManager.Success(rtbLog, $"{dataTable.Rows.Count} linhas retornadas com sucesso.");
            }
            catch (Exception ex)
            {
                LogManager.Error(rtbLog, $"Falha ao executar: {ex.Message}");
            }
        }

        private void DgvData_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only the displayed value changes; the underlying cell stays DBNull.
            if (e.Value == null || e.Value == DBNull.Value)
            {
                e.Value = "null";
                if (e.CellStyle != null)
                    e.CellStyle.ForeColor = Color.IndianRed;
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (adapter != null && dataTable != null)
                {
                    // Commits the cell being edited so its value is counted by GetChanges.
                    dgvData.EndEdit();
                    // Null when nothing was added, modified or deleted; the count reported is
                    // rows, not cells.
                    var changes = dataTable.GetChanges();
                    if (changes != null)
                    {
                        // Update accepts the changes, so an immediate second save reports nothing
                        // pending.
                        adapter.Update(dataTable);
                        LogManager.Success(rtbLog, $"{changes.Rows.Count} alteração(ões) salva(s) no banco de dados.");
                    }
                    else
                    {
                        LogManager.Info(rtbLog, "Nenhuma alteração pendente para salvar.");
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(rtbLog, $"Erro ao salvar alterações: {ex.Message}");
            }
        }

        private void BtAtualizar_Click(object sender, EventArgs e)
        {
             Task.Run(() => LoadTables());
        }

        private void BtnImport_Click(object sender, EventArgs e)
        {
            using var dialog = new OpenFileDialog
            {
                Filter = "Arquivos SQL (*.sql)|*.sql|Arquivos de Texto (*.txt)|*.txt|Todos os arquivos (*.*)|*.*",
                Title = "Selecionar arquivo de Script SQL"
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var filePath = dialog.FileName;
                    var fileInfo = new System.IO.FileInfo(filePath);
                    var scriptText = System.IO.File.ReadAllText(filePath);

                    // Only set textbox if the file is small (under 100KB) to avoid UI lock / freezing
                    if (fileInfo.Length < 100 * 1024)
                    {
                        txtQuery.Text = scriptText;
                        LogManager.Info(rtbLog, $"Arquivo '{fileInfo.Name}' carregado na caixa de texto.");
                    }
                    else
                    {
                        // Integer division; a 250000-byte file is logged as 244 KB.
                        LogManager.Info(rtbLog, $"Arquivo grande '{fileInfo.Name}' ({fileInfo.Length / 1024} KB) selecionado.");
                    }

                    var confirm = MessageBox.Show(
                        $"Deseja executar o script '{fileInfo.Name}' no banco de dados?",
                        "Executar Script",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);

                    if (confirm == DialogResult.Yes)
                    {
                        LogManager.Info(rtbLog, $"Executando '{fileInfo.Name}'...");

                        // The script runs on a worker thread; LogManager and LoadTables marshal
                        // their own UI work back to the UI thread.
                        Task.Run(() =>
                        {
                            try
                            {
                                EnsureDatabaseExists(ender_mysql);
                                using var importConn = new MySqlConnection(ender_mysql);
                                importConn.Open();

                                var script = new MySqlScript(importConn, scriptText);
                                // Execute runs the statements in order and returns how many ran;
                                // statements before a failing one stay applied.
                                int executedStatements = script.Execute();

                                LogManager.Success(rtbLog, $"Script '{fileInfo.Name}' executado com sucesso! ({executedStatements} instruções aplicadas).");

                                // Reload tables after execution to refresh lists
                                LoadTables();
                            }
                            catch (Exception exInner)
                            {
                                LogManager.Error(rtbLog, $"Falha ao executar '{fileInfo.Name}': {exInner.Message}");
                            }
                        });
                    }
                }
                catch (Exception exOuter)
                {
                    LogManager.Error(rtbLog, $"Falha ao importar arquivo SQL: {exOuter.Message}");
                }
            }
        }

        private void SelectOsPrimeiros500RegistrosToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lstTables.SelectedItem != null)
            {
                var tabela = (string)lstTables.SelectedItem;
                // LIMIT 0,500 means offset 0 and at most 500 rows; clicking Execute goes through
                // BtnExecute_Click, so the result is editable and saveable.
                txtQuery.Text = $"SELECT * FROM `{tabela.Replace("`", "``")}` limit 0,500";
                btnExecute.PerformClick();
            }
        }
    }

    /// <summary>
    /// Four levels that differ only in the color of the message text.
    /// </summary>
    public static class LogManager
    {
        public static void Info(RichTextBox rtb, string message) => Append(rtb, message, Color.Gainsboro);
        public static void Success(RichTextBox rtb, string message) => Append(rtb, message, Color.FromArgb(90, 210, 120));
        public static void Error(RichTextBox rtb, string message) => Append(rtb, message, Color.FromArgb(255, 110, 110));
        public static void Sql(RichTextBox rtb, string query) => Append(rtb, $"Query: {query}", Color.FromArgb(110, 170, 255));

        private static void Append(RichTextBox rtb, string message, Color color)
        {
            // When called from a worker thread, re-runs itself on the UI thread through Invoke,
            // which blocks until the line is appended.
            if (rtb.InvokeRequired)
            {
                rtb.Invoke(new Action(() => Append(rtb, message, color)));
                return;
            }

            // Collapsing the selection at the end makes SelectionColor apply to the text appended
            // next: the timestamp in gray, then the message in its level color.
            rtb.SelectionStart = rtb.TextLength;
            rtb.SelectionLength = 0;
            rtb.SelectionColor = Color.Gray;
            rtb.AppendText($"[{DateTime.Now:HH:mm:ss}] ");

            rtb.SelectionStart = rtb.TextLength;
            rtb.SelectionLength = 0;
            rtb.SelectionColor = color;
            rtb.AppendText(message + Environment.NewLine);
            // Resets the color so later appended text does not inherit the level color;
            // ScrollToCaret keeps the newest line visible.
            rtb.SelectionColor = rtb.ForeColor;
            rtb.ScrollToCaret();
        }
    }
}
