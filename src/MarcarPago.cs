/*
 * Marks a set of sales orders as paid. On load it sums the orders whose codes are in ListPedidos
 * and fills the value boxes. While the user edits them, the paid and discount handlers recompute
 * each other and the pending total, and the Bloquear flags stop those handlers from firing each
 * other in a loop. The mark-paid button then writes proportional payment or discount updates to
 * vendasPed and vendasItens, and it closes the form only when the write succeeds. The Quitar
 * option is saved to the general configuration each time the user toggles it.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrinoNor.Conf;

namespace BrinoNor
{
    public partial class MarcarPago : Form
    {

        /// <summary>
        /// Set to true only by the cancel button, so a caller can tell a cancel from a successful
        /// close.
        /// </summary>
        public bool Cancelou = false;

        //Rebece o valor bruto 
        public decimal VlBruto = 0;

        // Recebo o valor que ja esta pago colocado na TXtJaPago        
        public decimal VlJaPago = 0;

        /// <summary>
        /// Passed as the second argument to the sum query and to every write.
        /// </summary>
        public bool Venda = true;

        /// <summary>
        /// Comma-separated order codes, placed as written inside each SQL IN (...) clause, so it
        /// must be filled before the form loads.
        /// </summary>
        public string ListPedidos = "";
        /// <summary>
        /// Start as true so the TextChanged handlers do nothing while Load fills the boxes; each
        /// handler sets the other's flag while it writes to that box.
        /// </summary>
        bool BloquearTxtPago = true;
        bool BloquearTxtDesc = true;
        
        public MarcarPago()
        {
            InitializeComponent();
        }

        private void MarcarPago_Load(object sender, EventArgs e)
        {
            // Set before the CheckedChanged lambda below is attached, so this change and the
            // forced check further down are not saved back to the configuration.
            CbQuitar.Checked = BrinoNor.Conf.ConfigGerais.ConfigGeral.ConfigMarcarPago.Quitar;
            // Verifica se os pedidos pertencem a um unico cliente
            DataTable dtCliente =  MySql.ReadMySql($"SELECT COUNT(DISTINCT IdCliente) FROM vendasped WHERE Codigo IN ({ListPedidos})");
                    
            // On a query error the form stays open with blank values and both flags still blocking
            // recalculation.
            if (MySql.Error)
            {
                return;
            }

            // A count other than 1 (several clients, or none found) hides the option and forces
            // full settlement.
            if (Convert.ToInt32(dtCliente.Rows[0][0]) != 1 )
            {
                CbQuitar.Visible = false;
                CbQuitar.Checked = true;
            }
            // Saves the choice first and updates the in-memory configuration only if the save
            // reports success.
            CbQuitar.CheckedChanged += (a, b) =>
            {
                if (!ConfigGerais.SetConfigGeral(c => c.ConfigMarcarPago.Quitar, CbQuitar.Checked))
                {
                    return;
                }
                ConfigGerais.ConfigGeral.ConfigMarcarPago.Quitar = CbQuitar.Checked;
            };
            // Coloca o total dos pedidos selecionados
            DataTable dt = MySql.ReadMySql($"SELECT sum(VlNota) as 'VlBruto',(sum(VlNota) - sum(VlDesc)) as 'VlLiquido',sum(VlNota) - (sum(VlPago) + sum(VlDesc)) as 'VlRest',sum(VlPago) as 'VlPago',sum(VlDesc) as 'VlDesc' FROM vendasPed where codigo in({ListPedidos});", Venda);

            // With zeros shown and the flags still set, edits do not recalculate; TxtJaPago is
            // left unset.
            if (MySql.Error || dt.Rows.Count == 0)
            {
                TxtBruto.Text = "0,00";
                TxtPago.Text = "0,00";
                TxtPendente.Text = "0,00";
                TxtDesconto.Text = "0,00";
                VlBruto = 0;
                return;
            }                 

            // Pego o valor ja pago para mostrar na caixa
            VlBruto = Convert.ToDecimal(dt.Rows[0]["VlBruto"].ToString());
            VlJaPago = Convert.ToDecimal(dt.Rows[0]["VlPago"].ToString());

            TxtJaPago.Text = string.Format("{0:0.00}", Convert.ToDecimal(dt.Rows[0]["VlPago"].ToString()));
            TxtBruto.Text = string.Format("{0:0.00}", Convert.ToDecimal(dt.Rows[0]["VlBruto"].ToString()));
            // Paid starts at the remaining value, so by default the whole balance is paid.
            TxtPago.Text = string.Format("{0:0.00}", Convert.ToDecimal(dt.Rows[0]["VlRest"].ToString()));            
            TxtPendente.Text = string.Format("{0:0.00}", Convert.ToDecimal(dt.Rows[0]["VlRest"].ToString()));
            TxtDesconto.Text = string.Format("{0:0.00}", Convert.ToDecimal(dt.Rows[0]["VlDesc"].ToString()));

            // Unlocked only after all boxes hold loaded values, so recalculation starts from
            // consistent numbers.
            BloquearTxtPago = false;
            BloquearTxtDesc = false;            
                     
            // Adding and then trimming a space changes the text twice while unlocked, which fires
            // TxtPago_TextChanged and recomputes pending and discount from the loaded values.
            TxtPago.Text += " ";
            TxtPago.Text = TxtPago.Text.TrimEnd();
        }

        private void BtMarcarPago_Click(object sender, EventArgs e)
        {
            decimal vlDesc = Convert.ToDecimal(TxtDesconto.Text);

            // The date goes into the SQL as day/month/year text.
            string DtPag = DateTime.Today.ToString("dd/MM/yyyy");

            if (CbQuitar.Checked)
            {
                // verificar se o desconto é maior que zero
                if (vlDesc > 0)
                {
                    // Reduces to vlDesc / VlBruto * 100. For example, a gross of 200 and a
                    // discount of 20 give 10, so each order gets 10% of its own VlNota as its
                    // discount.
                    decimal att = (VlBruto - (VlBruto - vlDesc)) / VlBruto * 100;
                    // A culture that writes a decimal comma would break the SQL number, so the
                    // comma is swapped for a dot.
                    string percentDesconto = att.ToString().Replace(',', '.');

                    // grava na nota e no pedido de vendas já gravando o desconto
                    if (!MySql.WriteMySql($"update vendasPed set VlDesc = ((vlNota /100)*{percentDesconto}),VlPago = (VlNota - VlDesc),Pago=true,DataPag='{DtPag}' where codigo in({ListPedidos});update vendasItens set pg=true,DtPag='{DtPag}' where codigo in({ListPedidos});", Venda))
                    {
                        // On a failed write the form stays open so the user can retry.
                        return;
                    }
                }
                else if (!MySql.WriteMySql($"update vendasPed set VlPago=VlNota,VlDesc=0,pago=true,DataPag='{DtPag}' where codigo in({ListPedidos});update vendasItens set pg=true,DtPag='{DtPag}' where codigo in({ListPedidos});", Venda))
                {
                    return;
                }

            }
            else
            {
                // Verifica qual é o campo que vai ser calculado (PAGO OU DESCONTO)
                decimal vlRest = Global.E_numero(TxtPago.Text) ? Convert.ToDecimal(TxtPago.Text) : 0;
                // A pending value above zero means a partial payment; otherwise the orders are
                // settled in full, with or without a discount.
                decimal vlPendente = Convert.ToDecimal(TxtPendente.Text);
                string desc = vlDesc.ToString(System.Globalization.CultureInfo.InvariantCulture);

                if (vlPendente > 0)
                {
                    // Calcula a quantidade de vl restante dividindo pelo total do VlNota e armazena em string
                    decimal pdf = vlRest / VlBruto;
                    string per = pdf.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    // This branch does not set Pago, and the item update touches only orders
                    // already flagged Pago.
                    if (!MySql.WriteMySql($@" UPDATE vendasPed SET  VlPago = VlPago + (VlNota * {per}),
                                          VlDesc = {desc},DataPag = '{DtPag}' WHERE codigo IN ({ListPedidos});

                            UPDATE vendasItens SET pg=true,DtPag='{DtPag}' WHERE codigo IN ({ListPedidos}) AND codigo IN (SELECT codigo FROM vendasPed WHERE Pago);", Venda))
                    {
                        return;
                    }

                }
                else if (vlDesc > 0)
                {
                    decimal att = (VlBruto - (VlBruto - vlDesc)) / VlBruto * 100;
                    string percentDesconto = att.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    // faz o calculo e grava tanto desconto e paga o restante
                    if (!MySql.WriteMySql($@" UPDATE vendasPed SET VlDesc = ((VlNota / 100) * {percentDesconto}),VlPago = (VlNota - ((VlNota / 100) * {percentDesconto})),
                                              Pago = true,DataPag = '{DtPag}' WHERE codigo IN ({ListPedidos});
                                              UPDATE vendasItens SET pg = true, DtPag = '{DtPag}' WHERE codigo IN ({ListPedidos});", Venda))
                    {
                        return;
                    }

                }
                else if (!MySql.WriteMySql($@"UPDATE vendasPed SET VlPago = VlNota,VlDesc = 0,
                                               Pago=true,DataPag = '{DtPag}' WHERE codigo IN ({ListPedidos});
                                               UPDATE vendasItens SET pg = true,  DtPag = '{DtPag}' WHERE codigo IN ({ListPedidos});", Venda))
                {
                    return;

                }
            }
            // Reached only when the chosen write succeeded; Cancelou stays false.
            Close();
        }

        private void BtCanelar_Click(object sender, EventArgs e)
        {
            Cancelou = true;
            Close();
        }

        /// <summary>
        /// Allows digits, backspace (8) and a single decimal separator, turning '.' into ',' to
        /// match the values shown with a comma.
        /// </summary>
        private void TxtPago_num(object sender, KeyPressEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            if ((e.KeyChar == '.' || e.KeyChar == ','))
            {
                e.KeyChar = ',';

                if (txt.Text.Contains(','))
                {
                    e.Handled = true;
                }
            }
            else if (!char.IsNumber(e.KeyChar) && e.KeyChar != 8)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Recomputes the pending value and the discount from the typed paid value, treating
        /// non-numeric text as zero.
        /// </summary>
        private void TxtPago_TextChanged(object sender, EventArgs e)
        {
            if (BloquearTxtPago)
            {
                return;
            }

            decimal vlPago;
            vlPago = 0;

            //verificao se o campo do pago esta sem valor
            if (Global.E_numero(TxtPago.Text))
            {
                vlPago = Convert.ToDecimal(TxtPago.Text);
            }


            // Verificar o desconto para calcular no oposto
            decimal vlDesc = Convert.ToDecimal(TxtDesconto.Text);

            // fazer a conta primeiro com o total Bruto
            decimal attTotal = VlBruto - vlDesc - VlJaPago;

            if (CbQuitar.Checked)
            {
                // When settling, the discount takes up whatever is left unpaid. For example, gross
                // 100, already paid 30 and typed 50 give a discount of 20.
                vlDesc = VlBruto - VlJaPago - vlPago;
                TxtPendente.Text = "0,00";
            }
            else
            {
                // Gross minus discount minus already paid minus this payment. For example, 100 -
                // 10 - 30 - 40 gives 20.
                TxtPendente.Text = String.Format("{0:0.00}", attTotal - vlPago);
            }

            // Blocks TxtDesconto_TextChanged so that writing the discount does not overwrite the
            // paid value the user is typing.
            BloquearTxtDesc = true;
            TxtDesconto.Text = String.Format("{0:0.00}", vlDesc);
            BloquearTxtDesc = false;        
        }

        /// <summary>
        /// A typed discount always settles the balance: paid becomes gross minus discount minus
        /// already paid, and pending becomes zero. For example, 100 - 10 - 30 gives 60.
        /// </summary>
        private void TxtDesconto_TextChanged(object sender, EventArgs e)
        {
            if (BloquearTxtDesc)
            {
                return;
            }

            decimal desc;
            desc = 0;
            // verificar se campo preenchido se sim altera a variavel
            if (Global.E_numero(TxtDesconto.Text))
            {
                desc = Convert.ToDecimal(TxtDesconto.Text);
            }

            // aqui pega o total do desconto e subtrai dentro do vlnota obtido de forma segura
            decimal vlDesc = VlBruto - desc - VlJaPago;
            
                TxtPendente.Text = "0,00";

            // Blocks TxtPago_TextChanged so that writing the paid value does not rewrite the
            // discount.
            BloquearTxtPago = true;
            TxtPago.Text = String.Format("{0:0.00}", vlDesc);
            BloquearTxtPago = false;
            
        }

        private void TxtDesconto_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter moves from the discount to the paid box, and Enter there triggers the
            // mark-paid button.
            if (e.KeyCode == Keys.Enter)
            {
                TxtPago.Focus();
            }
            
        }

        private void TxtPago_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                BtMarcarPago.PerformClick();
            }
        }

        /// <summary>
        /// Checking the option turns the unpaid remainder into the discount; unchecking it moves
        /// the remainder to pending and clears the discount.
        /// </summary>
        private void CbQuitar_CheckedChanged(object sender, EventArgs e)
        {
            if (CbQuitar.Checked)
            {
                decimal vlPago;
                vlPago = 0;

                //verificao se o campo do pago esta sem valor
                if (Global.E_numero(TxtPago.Text))
                {
                    vlPago = Convert.ToDecimal(TxtPago.Text);
                }

                decimal vlDesc = VlBruto - vlPago - VlJaPago;

                // Blocking the discount handler keeps the typed paid value from being replaced.
                BloquearTxtDesc = true;
                TxtDesconto.Text = String.Format("{0:0.00}", vlDesc);
                TxtPendente.Text = "0,00";
                BloquearTxtDesc = false;


            }
            else
            {
                decimal vlPago;
                vlPago = 0;

                //verificao se o campo do pago esta sem valor
                if (Global.E_numero(TxtPago.Text))
                {
                    vlPago = Convert.ToDecimal(TxtPago.Text);
                }

                decimal vlpendente = VlBruto - VlJaPago - vlPago;

                BloquearTxtDesc = true;
                TxtPendente.Text = String.Format("{0:0.00}", vlpendente);
                TxtDesconto.Text = "0,00";
                BloquearTxtDesc = false;
            }
        }

        /// <summary>
        /// Resets invalid text to zero; because the flags are normally clear here, the reset fires
        /// the TextChanged recalculation.
        /// </summary>
        private void TxtDesconto_Leave(object sender, EventArgs e)
        {
            if (!Global.E_numero(TxtDesconto.Text))
            {
                TxtDesconto.Text = "0,00";
            }

            
        }

        private void TxtPago_Leave(object sender, EventArgs e)
        {
            if (!Global.E_numero(TxtPago.Text))
            {
                TxtPago.Text = "0,00";
            }
        }
    }
}
