/*
 * Dialog that edits one observation text for a record picked by a code and a sale flag. On save it
 * looks for an existing row in the obs table and then inserts or updates it. It sets ModificouObs
 * so the caller can tell that a write succeeded, then closes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrinoNor.Acertos
{
    public partial class Observaçao : Form
    {
        private readonly int Codigo;
        private readonly bool Venda;
        /// <summary>
        /// The caller reads this after the dialog closes; it turns true only when the write
        /// succeeds, so cancelling or a failed query leaves it false.
        /// </summary>
        public bool ModificouObs = false;
        private bool InserirObs;
        public Observaçao(int _Codigo, bool _Venda)
        {
            InitializeComponent();
            Codigo = _Codigo;
            Venda = _Venda;
            Tela.EstilizarDialogo(this, BtSalvar, BtCancelar);
            TxtObs.BackColor = Color.White;
            TxtObs.ForeColor = Color.Black;
        }
        private void Observaçao_Load(object sender, EventArgs e)
        {

        }

        private void BtCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BtSalvar_Click(object sender, EventArgs e)
        {
            var Obs = Tela.Sql(TxtObs.Text.ToUpper().Replace('\n', 'l'));
            string Cmd;
            var t = MySql.ReadMySql($"select 1 from obs where codigo={Codigo} and Venda={Venda} limit 1");
            // A failed lookup returns with nothing written and leaves the dialog open.
            if (MySql.Error) return;
            // Zero rows means no observation exists yet for this code and flag, so it inserts;
            // otherwise it updates the existing row.
            InserirObs = t.Rows.Count == 0;
            if (InserirObs)
                Cmd = $"insert into obs(descricao,codigo,venda)value('{Obs}',{Codigo},{Venda})";
            else
                Cmd = $"update Obs set descricao = '{Obs}' where codigo={Codigo} and Venda={Venda}";
            if (MySql.WriteMySql(Cmd))
            {
                ModificouObs = true;
                Close();
            }
        }
    }
}
