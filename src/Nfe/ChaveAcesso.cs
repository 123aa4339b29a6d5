namespace BrinoNor.Nfe;

public static class ChaveAcesso
{
    /// <summary>
    /// Extrai as chaves de acesso de 44 dígitos de qualquer texto.
    /// </summary>
    public static (List<string> validas, List<string> invalidas) Ler(string texto)
    {
        var validas = new List<string>();
        var invalidas = new List<string>();

        // Separa por enter, vírgula e ponto-e-vírgula
        string[] partes = (texto ?? "").Split(new[] { '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string parte in partes)
        {
            // remove tudo que não for número
            string digits = new string(parte.Where(char.IsDigit).ToArray());
            if (digits.Length == 0) continue;

            // se não for múltiplo de 44, marca como inválida
            if (digits.Length % 44 != 0)
            {
                invalidas.Add(parte.Trim());
                continue;
            }

            for (int i = 0; i < digits.Length; i += 44)
            {
                var chave = digits.Substring(i, 44);
                // Only keys whose model field (digits 21-22) is "55" are accepted; any other model
                // goes to the invalid list even when its check digit is right.
                if (chave.Substring(20, 2) == "55" && DigitoOk(chave))
                {
                    // Valid keys are kept once in first-seen order; invalid ones may repeat.
                    if (!validas.Contains(chave))
                        validas.Add(chave);
                    continue;
                }
                invalidas.Add(chave);
            }
        }

        return (validas, invalidas);
    }

    /// <summary>
    /// Valida o dígito verificador (módulo 11) da chave de 44 caracteres.
    /// </summary>
    private static bool DigitoOk(string chave)
    {
        // Weights run 2..9 from the 43rd digit leftward and then restart at 2.
        int soma = 0, peso = 2;

        // soma ponderada dos 43 primeiros dígitos
        for (int i = 42; i >= 0; i--)
        {
            soma += (chave[i] - '0') * peso;
            peso = peso == 9 ? 2 : peso + 1;
        }

        int resto = soma % 11;
        // A remainder of 0 or 1 gives digit 0; for example, a remainder of 5 gives 11-5=6.
        int dvCalc = resto < 2 ? 0 : 11 - resto;

        return dvCalc == chave[43] - '0';
    }
}
