/*
 * Lets the user pick a registered scanner and open modal dialogs built from its commands. On load
 * the scanner list is read as JSON from the conf table and each model is added to CbScanner in
 * list order, so a combo index is also an index into ListScanner. The four command buttons each
 * pass one member of the selected Scanner to a dialog. The add and edit buttons hand both the list
 * and the combo to CadastroScanner, then refresh which controls are enabled.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.ControleCaixas
{
    public partial class OpcaoCodigosQr : Form
    {
        /// <summary>
        /// Must stay in the same order as CbScanner.Items, since every handler reads
        /// ListScanner[CbScanner.SelectedIndex].
        /// </summary>
        List<Scanner> ListScanner = new();

        public OpcaoCodigosQr()
        {
            InitializeComponent();

            foreach (var bt in new[] { BtGetCodArmazenados, BtLimparCodArmazenados, BtModoArmazenamento, ModoTransmissao, BtEditar })
                Tela.EstilizarBotao(bt);

            // Comes after the loop, so this colored call is the last styling applied to
            // BtGetCodArmazenados.
            Tela.EstilizarBotao(BtGetCodArmazenados, Tela.Azul);
            Tela.EstilizarBotao(BtAddScanner, Tela.Verde);
        }

        private void OpcaoCodigosQr_Load(object sender, EventArgs e)
        {
            DataTable dt = MySql.ReadMySql("select scanner from conf", 1);

            // A missing row, a NULL value or JSON that fails to parse all leave an empty list,
            // which disables the commands below.
            if (dt.Columns.Count > 0 && dt.Rows.Count > 0 && dt.Rows[0][0] != DBNull.Value)
            {
                try { ListScanner = JsonConvert.DeserializeObject<List<Scanner>>((string)dt.Rows[0][0]) ?? new(); }
                catch (JsonException) { ListScanner = new(); }
            }

            CbScanner.Items.AddRange(ListScanner.Select(x => x.Modelo).ToArray());

            // Selecting the first entry keeps SelectedIndex valid for the handlers whenever the
            // list is non-empty.
            if (CbScanner.Items.Count > 0)
                CbScanner.SelectedIndex = 0;

            AtualizarBotoes();
        }

        private void AtualizarBotoes()
        {
            bool temScanner = CbScanner.Items.Count > 0;

            // Disabling the group box also disables the four command buttons inside it.
            groupBox2.Enabled = temScanner;
            BtEditar.Enabled = temScanner;

            LbDica.Text = temScanner
                ? "Obter códigos: o scanner manda as caixas lidas e elas voltam para o depósito (devolvidas)."
                : "Cadastre o scanner em NOVO (os comandos ficam no manual dele).";
        }

        private void BtGetCodArmazenados_Click(object sender, EventArgs e)
        {
            // Guards the ListScanner lookup: with no scanners, SelectedIndex is -1 and indexing
            // would throw.
            if (CbScanner.Items.Count == 0)
            {
                Global.Aviso("Você deve cadastrar o scanner.");
                return;
            }

            using ImportarCodigosQr importar = new(ListScanner[CbScanner.SelectedIndex].GetCodArmazenados);
            Sombra.ShowDialogComSombra(importar, this);
        }

        private void BtLimparCodArmazenados_Click(object sender, EventArgs e)
        {
            if (CbScanner.Items.Count == 0)
            {
                Global.Aviso("Você deve cadastrar o scanner.");
                return;
            }

            using CodigosQr qrcode = new(ListScanner[CbScanner.SelectedIndex].LimparCodArmazenados);
            Sombra.ShowDialogComSombra(qrcode, this);
        }

        private void BtModoArmazenamento_Click(object sender, EventArgs e)
        {
            if (CbScanner.Items.Count == 0)
            {
                Global.Aviso("Você deve cadastrar o scanner.");
                return;
            }

            using CodigosQr qrcode = new(ListScanner[CbScanner.SelectedIndex].ModoArmazenamento);
            Sombra.ShowDialogComSombra(qrcode, this);
        }

        private void ModoTransmissao_Click(object sender, EventArgs e)
        {
            if (CbScanner.Items.Count == 0)
            {
                Global.Aviso("Você deve cadastrar o scanner.");
                return;
            }

            using CodigosQr qrcode = new(ListScanner[CbScanner.SelectedIndex].ModoTransmissao);
            Sombra.ShowDialogComSombra(qrcode, this);
        }

        private void BtAddScanner_Click(object sender, EventArgs e)
        {
            using CadastroScanner cadastro = new(ListScanner, CbScanner);
            Sombra.ShowDialogComSombra(cadastro, this);
            // Re-run after the dialog because CadastroScanner received the list and combo and
            // their contents may have changed.
            AtualizarBotoes();
        }

        private void BtEditar_Click(object sender, EventArgs e)
        {
            if (CbScanner.Items.Count == 0)
                return;

            // The Id is read before the dialog opens and passed in to identify which scanner is
            // being edited.
            Guid idSelecionado = ListScanner[CbScanner.SelectedIndex].Id;
            using CadastroScanner cadastro = new(ListScanner, CbScanner, idSelecionado);
            Sombra.ShowDialogComSombra(cadastro, this);
            AtualizarBotoes();
        }
    }
}
