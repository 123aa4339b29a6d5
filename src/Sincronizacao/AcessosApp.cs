using System.Security.Cryptography;
using System.Text;
using BrinoNor;
using Newtonsoft.Json.Linq;

namespace BrinoNor.Sincronizacao;

/// <summary>
/// Acessos dos funcionarios (codigo, nome, CPF e senha) para o App. A senha nao sai:
/// so vai o verificador dela (PBKDF2 com SHA256 e salt aleatorio).
/// </summary>
internal static class AcessosApp
{
    /// Iteracoes do PBKDF2 do verificador.
    internal const int Iteracoes = 100000;

    /// Tempo depois do qual a lista e reenviada mesmo sem mudanca.
    internal static readonly TimeSpan Validade = TimeSpan.FromHours(24);

    /// <summary>Acessos validos (codigo, nome, CPF so digitos, senha sem espaco). null = deu erro no banco.</summary>
    public static List<Acesso>? Ler()
    {
        var dt = MySql.ReadMySql("select codigo, nome, cpf, senha from funcionarios order by codigo");
        if (MySql.Error) return null;

        var lista = new List<Acesso>();
        foreach (System.Data.DataRow row in dt.Rows)
        {
            int codigo = Convert.ToInt32(row["codigo"]);
            // Only digits are kept, so "123.456.789-01" becomes an 11-digit CPF; 11 to 14 digits
            // also lets a 14-digit CNPJ through.
            string cpf = new string((Convert.ToString(row["cpf"]) ?? "").Where(char.IsDigit).ToArray());
            string senha = (Convert.ToString(row["senha"]) ?? "").Trim();

            // Rows with no usable code, CPF or password are left out without an error, so that
            // employee gets no access in the app.
            if (codigo <= 0 || cpf.Length < 11 || cpf.Length > 14 || senha.Length == 0) continue;
            lista.Add(new Acesso(codigo, (Convert.ToString(row["nome"]) ?? "").Trim(), cpf, senha));
        }
        return lista;
    }

    /// <summary>Marca da lista (codigo, nome, cpf e senha, na ordem da lista). Senha trocada = marca nova.</summary>
    public static string Marca(List<Acesso> lista)
    {
        // The password goes into the mark, so changing only a password still changes the hash and
        // forces a resend.
        var bas = new StringBuilder();
        foreach (Acesso acc in lista)
        {
            bas.Append(acc.Codigo).Append('|').Append(acc.Nome).Append('|')
                .Append(acc.Cpf).Append('|').Append(acc.Senha).Append('\n');
        }
        // The hash depends on list order; Ler sorts by codigo, so the same data always gives the
        // same mark.
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(bas.ToString())));
    }

    /// <summary>Verificador da senha sem expor a senha: p1$iteracoes$salt$hash.</summary>
    public static string Verificador(string senha)
    {
        // A fresh salt on every call means the verifier text differs each send even for the same
        // password, which is why the mark, not the payload, decides whether to resend.
        byte[] salt = RandomNumberGenerator.GetBytes(16);
        byte[] hash = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(senha.Trim()), salt,
            Iteracoes, HashAlgorithmName.SHA256, 32);
        // Example: "p1$100000$<24-char base64 salt>$<44-char base64 hash>"; the app needs the
        // iteration count and salt to recompute the hash.
        return "p1$" + Iteracoes + '$' + Convert.ToBase64String(salt) + '$' + Convert.ToBase64String(hash);
    }

    public static JArray ParaEnvio(List<Acesso> lista)
    {
        var ary = new JArray();
        foreach (Acesso acc in lista)
        {
            ary.Add(new JObject
            {
                ["FuncCodigo"]  = acc.Codigo,
                ["FuncNome"]    = acc.Nome,
                ["Cpf"]         = acc.Cpf,
                ["Verificador"] = Verificador(acc.Senha),
            });
        }
        return ary;
    }

    /// <summary>Mudou a lista (marca) OU a validade venceu (reenviar por tempo) OU nunca foi enviada.</summary>
    public static bool PrecisaEnviar(string marca, string marcaEnviada,
        DateTime? enviadaEm, bool reenviarTudo, DateTime agora)
    {
        if (reenviarTudo) return true;
        if (marca != marcaEnviada) return true;
        // With no send date it always sends; otherwise it sends once more than 24 hours have
        // passed, exactly 24 hours is not yet enough.
        return enviadaEm is not { } em || agora - em > Validade;
    }

    internal sealed record Acesso(int Codigo, string Nome, string Cpf, string Senha);
}
