using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BrinoNor.Conf
{
  /// <summary>
  /// Cofre local protegido pelo DPAPI do Windows (CryptProtectData /
  /// CryptUnprotectData, crypt32). O texto é gravado cifrado pelo sistema
  /// operacional, com escopo da máquina, e a entropia fixa embutida amarra o
  /// dado a este aplicativo: um programa que não conheça a entropia também não
  /// abre o arquivo.
  /// </summary>
  internal static class CofreLocal {
    /// <summary>
    /// Changing this value makes every vault already written unreadable, so Ler returns null for
    /// it.
    /// </summary>
    private const string Entropia = "<ENTROPIA_DO_COFRE>";
    private const int CRYPTPROTECT_UI_FORBIDDEN = 0x1;
    private const int CRYPTPROTECT_LOCAL_MACHINE = 0x4;

    /// <summary>
    /// The layout must match the native DATA_BLOB: a 32-bit byte count followed by a pointer to the
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct DATA_BLOB {
      public int cbData;
      public IntPtr pbData;
    }

    [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool CryptProtectData(
      ref DATA_BLOB pDataIn, string szDataDescr, ref DATA_BLOB pOptionalEntropy,
      IntPtr pvReserved, IntPtr pPromptStruct, int dwFlags, ref DATA_BLOB pDataOut);

    [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool CryptUnprotectData(
      ref DATA_BLOB pDataIn, IntPtr ppszDataDescr, ref DATA_BLOB pOptionalEntropy,
      IntPtr pvReserved, IntPtr pPromptStruct, int dwFlags, ref DATA_BLOB pDataOut);

    [DllImport("kernel32.dll")]
    private static extern IntPtr LocalFree(IntPtr hMem);

    /// <summary>Grava atomicamente (.tmp + replace) o texto cifrado pelo DPAPI.</summary>
    public static void Gravar(string arquivo, string texto) {
      // This creates the folder on first use so the temporary write below does not fail for a
      // missing directory.
      Directory.CreateDirectory(Path.GetDirectoryName(arquivo)!);
      string tmp = arquivo + ".tmp";
      // The data goes to a side file first, so a crash mid-write leaves the previous vault
      // untouched.
      File.WriteAllBytes(tmp, Dpapi(Encoding.UTF8.GetBytes(texto), true));
      // The overwrite flag lets the finished file take the place of the old vault in one move.
      File.Move(tmp, arquivo, true);
    }

    /// <summary>Lê o cofre. Retorna <c>null</c> se o arquivo não existir, se não
    /// der para decifrar (outra máquina, arquivo corrompido) ou se algo falhar.</summary>
    public static string? Ler(string arquivo) {
      try {
        if (!File.Exists(arquivo)) return null;
        // Any decryption failure, such as another machine or damaged bytes, throws and becomes
        // null below. Callers cannot tell an unreadable vault from a missing one.
        return Encoding.UTF8.GetString(Dpapi(File.ReadAllBytes(arquivo), false));
      } catch {
        return null;
      }
    }

    /// <summary>Sobrescreve os bytes do arquivo com zero antes de apagar,
    /// melhor esforço.</summary>
    public static void ApagarAberto(string arquivo) {
      try {
        if (!File.Exists(arquivo)) return;
        // The file is overwritten with the same number of zero bytes before deletion. A missing
        // file or any I/O error is silently ignored.
        long tam = new FileInfo(arquivo).Length;
        File.WriteAllBytes(arquivo, new byte[tam]);
        File.Delete(arquivo);
      } catch {
        /* melhor esforço */
      }
    }

    /// <summary>Cifra ou decifra via DPAPI com nossa entropia. Ao cifrar usa o
    /// escopo LocalMachine: o dado fica amarrado à máquina, não ao perfil.</summary>
    private static byte[] Dpapi(byte[] dados, bool proteger) {
      byte[] ent = Encoding.UTF8.GetBytes(Entropia);
      return proteger ? System.Security.Cryptography.ProtectedData.Protect(dados, ent, System.Security.Cryptography.DataProtectionScope.LocalMachine) : System.Security.Cryptography.ProtectedData.Unprotect(dados, ent, System.Security.Cryptography.DataProtectionScope.LocalMachine);
      // Math.Max(1, ...) gives empty text a valid buffer while cbData stays 0, so an empty string
      // round-trips to an empty string.
      var inBlob = new DATA_BLOB {
        cbData = dados.Length,
        pbData = Marshal.AllocHGlobal(Math.Max(1, dados.Length))
      };
      var entBlob = new DATA_BLOB {
        cbData = ent.Length,
        pbData = Marshal.AllocHGlobal(ent.Length)
      };
      var outBlob = new DATA_BLOB();
      try {
        Marshal.Copy(dados, 0, inBlob.pbData, dados.Length);
        Marshal.Copy(ent, 0, entBlob.pbData, ent.Length);
        // Only protection passes LOCAL_MACHINE, because the scope is recorded inside the protected
        // blob. UI_FORBIDDEN makes the call fail instead of showing a prompt.
        bool ok = proteger
          ? CryptProtectData(ref inBlob, "BrinoNor", ref entBlob, IntPtr.Zero, IntPtr.Zero,
              CRYPTPROTECT_UI_FORBIDDEN | CRYPTPROTECT_LOCAL_MACHINE, ref outBlob)
          : CryptUnprotectData(ref inBlob, IntPtr.Zero, ref entBlob, IntPtr.Zero, IntPtr.Zero,
              CRYPTPROTECT_UI_FORBIDDEN, ref outBlob);
        // GetLastWin32Error is meaningful here only because the imports set SetLastError = true.
        if (!ok) throw new Win32Exception(Marshal.GetLastWin32Error());
        byte[] resultado = new byte[outBlob.cbData];
        Marshal.Copy(outBlob.pbData, resultado, 0, outBlob.cbData);
        return resultado;
      } finally {
        Marshal.FreeHGlobal(inBlob.pbData);
        Marshal.FreeHGlobal(entBlob.pbData);
        // The output buffer is allocated by the system and must be released with LocalFree. It is
        // freed only when the call actually filled it.
        if (outBlob.pbData != IntPtr.Zero) LocalFree(outBlob.pbData);
      }
    }
  }
}
