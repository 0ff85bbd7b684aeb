/*
 * Encrypts text to Base64 or decrypts Base64 back to text with TripleDES in ECB mode. The key is
 * an MD5 hash of a fixed string, so both directions use the same key.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace KryptografiaNS
{
    public static class Kryptografia
    {
        public static string SzyfrujDeszyfruj(string tekst, bool szyfruj)
        {
            var tdes = TripleDES.Create();
            tdes.Key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("AktualizatorStronaKlienta"));
            tdes.Mode = CipherMode.ECB;
            // Decryption expects Base64 from the encrypting branch. Malformed Base64 throws
            // FormatException here, and a bad padding fails in TransformFinalBlock.
            byte[] dane = szyfruj ? Encoding.UTF8.GetBytes(tekst) : Convert.FromBase64String(tekst);
            byte[] wynik = (szyfruj ? tdes.CreateEncryptor() : tdes.CreateDecryptor()).TransformFinalBlock(dane, 0, dane.Length);
            return szyfruj ? Convert.ToBase64String(wynik) : Encoding.UTF8.GetString(wynik);
        }
    }
}
