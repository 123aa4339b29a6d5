using BrinoNor.Conf;

namespace BrinoNor
{
    /// <summary>
    /// Entrada do técnico (caixa escondida do logo do Início): a senha da conta abre as
    /// configurações internas; a senha do banco abre o console do banco. Outro código não abre nada.
    /// </summary>
    internal static class CodigoTecnico
    {
        public static void Abrir(string senha, Form dono)
        {
            if (senha.Length == 0) return;
            if (senha == Config.OpçaoAcess.Senha)
            {
                using ConfigInternas f = new();
                f.ShowDialogComSombra(dono);
            }
            else if (senha == SenhaBanco.Atual)
            {
                using MySqlBank f = new();
                f.ShowDialogComSombra(dono);
            }
        }
    }
}
