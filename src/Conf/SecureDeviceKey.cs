/*
 * Keeps one key per device for the current Windows user. The first call to GetOrCreateDeviceKey
 * builds 16 random bytes from a new GUID, encrypts them with DPAPI in CurrentUser scope plus a
 * fixed entropy, and writes them to Security.dat in the internal config directory. Every later
 * call reads that file back and decrypts it. The file is the only shared state, so the key stays
 * the same across runs for as long as the file exists. Decryption errors are not caught and reach
 * the caller.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BrinoNor.Conf {
    public static class SecureDeviceKey {
        /// <summary>
        /// Win32 DPAPI encrypt function from crypt32, declared with SetLastError so that a failure
        /// code can be read through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CryptProtectData(
            ref DATA_BLOB pPlainText,
            string szDescription,
            ref DATA_BLOB pEntropy,
            IntPtr pReserved,
            IntPtr pPrompt,
            int dwFlags,
            ref DATA_BLOB pCipherText);

        /// <summary>
        /// Matching decrypt function; the entropy has to be the same bytes that were used when the
        /// data was encrypted.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CryptUnprotectData(
            ref DATA_BLOB pCipherText,
            string szDescription,
            ref DATA_BLOB pEntropy,
            IntPtr pReserved,
            IntPtr pPrompt,
            int dwFlags,
            ref DATA_BLOB pPlainText);

        /// <summary>
        /// Mirrors the Win32 DATA_BLOB layout: a byte count followed by a pointer to unmanaged
        /// memory, in that order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DATA_BLOB {
            public int cbData;
            public IntPtr pbData;
        }
        /// <summary>
        /// The same entropy goes to both encryption and decryption; changing it makes an existing
        /// Security.dat impossible to decrypt.
        /// </summary>
        private const string SENHA = "<DEVICE_KEY_ENTROPY>";
        /// <summary>
        /// Resolved once when the class is first used, so a later change to
        /// Global.DiretorioConfigInterno is not picked up.
        /// </summary>
        private static readonly string KeyFilePath = Path.Combine(Global.DiretorioConfigInterno, "Security.dat");
        // Recupera a chave ou cria uma nova se não existir
        public static byte[] GetOrCreateDeviceKey() {
            // An existing file is always decrypted and never regenerated. If it cannot be
            // decrypted, for example under another Windows user, ProtectedData throws and no new
            // key is made.
            if (File.Exists(KeyFilePath)) {
                var encryptedKey = File.ReadAllBytes(KeyFilePath);
                return DecryptKey(encryptedKey, SENHA);
            }

            // Gera uma nova chave para este dispositivo
            var newKey = Guid.NewGuid().ToByteArray();

            // Criptografa e salva no arquivo
            var encrypted = EncryptKey(newKey,SENHA);
            // CreateDirectory does nothing when the folder already exists; the write below needs
            // it to be there.
            Directory.CreateDirectory(Path.GetDirectoryName(KeyFilePath));
            File.WriteAllBytes(KeyFilePath, encrypted);

            // The plain key is returned straight from memory, so the first call does not read the
            // file back.
            return newKey;
        }

        // Criptografa usando DPAPI
        private static byte[] EncryptKey(byte[] key, string senha = "") {
            // CurrentUser scope means only the same Windows user can decrypt. A non-empty senha is
            // passed as UTF-8 entropy, and an empty or null one passes null.
            return System.Security.Cryptography.ProtectedData.Protect(key, string.IsNullOrEmpty(senha) ? null : System.Text.Encoding.UTF8.GetBytes(senha), System.Security.Cryptography.DataProtectionScope.CurrentUser);
            DATA_BLOB inBlob = new();
            DATA_BLOB outBlob = new();
            DATA_BLOB entropyBlob = new();

            try {
                // Prepara os dados de entrada
                inBlob.pbData = Marshal.AllocHGlobal(key.Length);
                inBlob.cbData = key.Length;
                Marshal.Copy(key, 0, inBlob.pbData, key.Length);

                // Prepara a senha adicional (entropia), se fornecida
                var entropyBytes = Array.Empty<byte>();
                if (!string.IsNullOrEmpty(senha)) {
                    entropyBytes = System.Text.Encoding.UTF8.GetBytes(senha);
                    entropyBlob.pbData = Marshal.AllocHGlobal(entropyBytes.Length);
                    entropyBlob.cbData = entropyBytes.Length;
                    Marshal.Copy(entropyBytes, 0, entropyBlob.pbData, entropyBytes.Length);
                }

                // Criptografa
                if (!CryptProtectData(
                    ref inBlob,
                    "Device Encryption Key",
                    ref entropyBlob, // Entropia com a senha
                    IntPtr.Zero,
                    IntPtr.Zero,
                    0,
                    ref outBlob)) {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var encrypted = new byte[outBlob.cbData];
                Marshal.Copy(outBlob.pbData, encrypted, 0, outBlob.cbData);

                return encrypted;
            } finally {
                // Libera a memória alocada
                if (inBlob.pbData != IntPtr.Zero) Marshal.FreeHGlobal(inBlob.pbData);
                if (outBlob.pbData != IntPtr.Zero) Marshal.FreeHGlobal(outBlob.pbData);
                if (entropyBlob.pbData != IntPtr.Zero) Marshal.FreeHGlobal(entropyBlob.pbData);
            }
        }

        // Descriptografa a chave
        private static byte[] DecryptKey(byte[] encryptedKey, string senha = "") {
            // Needs the same entropy and the same Windows user as the encryption; a mismatch or an
            // altered file raises a CryptographicException.
            return System.Security.Cryptography.ProtectedData.Unprotect(encryptedKey, string.IsNullOrEmpty(senha) ? null : System.Text.Encoding.UTF8.GetBytes(senha), System.Security.Cryptography.DataProtectionScope.CurrentUser);
            DATA_BLOB inBlob = new();
            DATA_BLOB outBlob = new();
            DATA_BLOB entropyBlob = new();

            try {
                // Prepara os dados de entrada
                inBlob.pbData = Marshal.AllocHGlobal(encryptedKey.Length);
                inBlob.cbData = encryptedKey.Length;
                Marshal.Copy(encryptedKey, 0, inBlob.pbData, encryptedKey.Length);

                // Prepara a senha adicional (entropia), se fornecida
                var entropyBytes = Array.Empty<byte>();
                if (!string.IsNullOrEmpty(senha)) {
                    entropyBytes = System.Text.Encoding.UTF8.GetBytes(senha);
                    entropyBlob.pbData = Marshal.AllocHGlobal(entropyBytes.Length);
                    entropyBlob.cbData = entropyBytes.Length;
                    Marshal.Copy(entropyBytes, 0, entropyBlob.pbData, entropyBytes.Length);
                }

                // Descriptografa
                if (!CryptUnprotectData(
                    ref inBlob,
                    null,
                    ref entropyBlob, // Entropia com a senha
                    IntPtr.Zero,
                    IntPtr.Zero,
                    0,
                    ref outBlob)) {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var decrypted = new byte[outBlob.cbData];
                Marshal.Copy(outBlob.pbData, decrypted, 0, outBlob.cbData);

                return decrypted;
            } finally {
                // Libera a memória alocada
                if (inBlob.pbData != IntPtr.Zero) Marshal.FreeHGlobal(inBlob.pbData);
                if (outBlob.pbData != IntPtr.Zero) Marshal.FreeHGlobal(outBlob.pbData);
                if (entropyBlob.pbData != IntPtr.Zero) Marshal.FreeHGlobal(entropyBlob.pbData);
            }
        }
    }
}
