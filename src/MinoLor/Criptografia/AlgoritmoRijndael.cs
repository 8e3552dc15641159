using System;
using System.Security.Cryptography;
using System.Text;

namespace MinoLor.Criptografia
{
    /// <summary>
    /// Xifrat Rijndael (AES) de les dades que es guarden xifrades, com la contrasenya del professional:
    /// la mateixa entrada dóna sempre la mateixa sortida, en Base64.
    /// </summary>
    public class AlgoritmoRijndael
    {
        /// <summary>
        /// SHA-256 gives a 32-byte key, so this is AES-256. MD5 gives the 16 bytes of one AES block
        /// for the fixed IV. Changing either text changes every stored value.
        /// </summary>
        private static readonly byte[] m_Clave = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.GetEnvironmentVariable("BEVEUMENYS_CLAVE") ?? "BeveuMenys.AlgoritmoRijndael.Clave"));
        private static readonly byte[] m_Vector = MD5.HashData(Encoding.UTF8.GetBytes("BeveuMenys.AlgoritmoRijndael.Vector"));

        public static string EncriptaDato(string sDato)
        {
            using (Aes oAes = Aes.Create())
            {
                oAes.Key = m_Clave;
                oAes.IV = m_Vector;
                byte[] aDato = Encoding.UTF8.GetBytes(sDato);
                return Convert.ToBase64String(oAes.CreateEncryptor().TransformFinalBlock(aDato, 0, aDato.Length));
            }
        }
    }
}
