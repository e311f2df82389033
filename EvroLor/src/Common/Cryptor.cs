/*
 * Provides three things: a SHA-512 hex hash helper, a callback that checks server certificates for
 * TLS, and a TripleDES string cipher. The cipher's password and salt are hashes of the executing
 * assembly's company and trademark attributes, computed in the constructor. Encrypt and Decrypt
 * each derive the same key and IV from them again, so text encrypted by one Cryptor decrypts with
 * any other built from the same assembly.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace EvroLor.Common
{
    public class Cryptor
    {
        /// <summary>
        /// Returns 128 lowercase hex characters, two per byte of the 64-byte digest. Input is read
        /// as ASCII, so non-ASCII characters become '?' before hashing.
        /// </summary>
        public static string HashSHA512(string unhashedValue)
        {
            SHA512 hash = new SHA512Managed();
            byte[] hashByte = hash.ComputeHash(Encoding.ASCII.GetBytes(unhashedValue));

            StringBuilder sb = new StringBuilder();
            foreach (byte b in hashByte)
            {
                // x2 pads each byte to two digits, e.g. 0x0A becomes "0a".
                sb.AppendFormat("{0:x2}", b);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fits the RemoteCertificateValidationCallback signature. Only a report of no policy
        /// errors yields true; name mismatches, a missing certificate and chain errors of any kind
        /// all end in false.
        /// </summary>
        public static bool CertificateValidationCallBack(
    object sender,
    X509Certificate certificate,
    X509Chain chain,
    SslPolicyErrors sslPolicyErrors)
        {
            // If the certificate is a valid, signed certificate, return true.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            // If there are errors in the certificate chain, look at each error to determine the cause.
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                if (chain != null && chain.ChainStatus != null)
                {
                    foreach (X509ChainStatus status in chain.ChainStatus)
                    {
                        if ((certificate.Subject == certificate.Issuer) &&
                           (status.Status == X509ChainStatusFlags.UntrustedRoot))
                        {
                            // Self-signed certificates with an untrusted root are invalid: anyone
                            // can make one for any subject.
                            return false;
                        }
                        else
                        {
                            if (status.Status != X509ChainStatusFlags.NoError)
                            {
                                // If there are any other errors in the certificate chain, the certificate is invalid,
                                // so the method returns false.
                                return false;
                            }
                        }
                    }
                }

                // When processing reaches this line, the chain errors could not be looked at, so the
                // certificate is not accepted either.
                return false;
            }
            else
            {
                // In all other cases, return false.
                return false;
            }
        }

        /// <summary>
        /// Forwards every argument unchanged, so it gives exactly the result of
        /// CertificateValidationCallBack.
        /// </summary>
        public static bool FakeCertificateValidationCallBack(
         object sender,
         X509Certificate certificate,
         X509Chain chain,
         SslPolicyErrors sslPolicyErrors)
        {
            return CertificateValidationCallBack(sender, certificate, chain, sslPolicyErrors);
        }

        /// <summary>
        /// Hex SHA-512 of the assembly company name, used as the derivation password.
        /// </summary>
        private string key;

        /// <summary>
        /// Hex SHA-512 of the assembly trademark, turned into UTF-16 bytes to serve as the
        /// derivation salt.
        /// </summary>
        private string salt;

        private SymmetricAlgorithm algorithm;

        public Cryptor()
        {
            // If the assembly lacks either attribute, the cast yields null and reading Company or
            // Trademark throws, so construction fails.
            key = HashSHA512(((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), false)).Company);
            salt = HashSHA512(((AssemblyTrademarkAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTrademarkAttribute), false)).Trademark);
            algorithm = new TripleDESCryptoServiceProvider();
        }

        public string Encrypt(string value)
        {
            // A fresh derivation object per call restarts its byte stream, which is what lets
            // Decrypt reproduce the same key and IV.
            Rfc2898DeriveBytes crypto = new Rfc2898DeriveBytes(key, Encoding.Unicode.GetBytes(salt));
            // Sizes are in bits, so >> 3 gives bytes: with the TripleDES defaults of 192 and 64
            // bits this reads 24 key bytes, then the next 8 as IV. Decrypt must read them in the
            // same order.
            byte[] keyBytes = crypto.GetBytes(algorithm.KeySize >> 3);
            byte[] IVBytes = crypto.GetBytes(algorithm.BlockSize >> 3);

            ICryptoTransform transform = algorithm.CreateEncryptor(keyBytes, IVBytes);
            using (MemoryStream stream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write))
                {
                    using (var streamWriter = new StreamWriter(cryptoStream, Encoding.Unicode))
                    {
                        streamWriter.Write(value);
                    }
                }
                // ToArray runs after the writer and CryptoStream are disposed, which writes the
                // final padded block; a closed MemoryStream still returns its contents.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Reverses Encrypt with the same derived key and IV. A null value is not caught by the
        /// empty check; it fails in FromBase64String and comes back as null from the catch.
        /// </summary>
        public string Decrypt(string value)
        {
            // Die einfachste Lösung falls der Wert leer ist
            if (value == string.Empty)
            {
                return value;
            }

            try
            {
                Rfc2898DeriveBytes crypto = new Rfc2898DeriveBytes(key, Encoding.Unicode.GetBytes(salt));
                byte[] keyBytes = crypto.GetBytes(algorithm.KeySize >> 3);
                byte[] IVBytes = crypto.GetBytes(algorithm.BlockSize >> 3);

                ICryptoTransform transform = algorithm.CreateDecryptor(keyBytes, IVBytes);
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(value)))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                    {
                        using (var streamReader = new StreamReader(cryptoStream, Encoding.Unicode))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Any failure, such as text that is not Base64 or bytes that do not decrypt with
                // this key, returns the input unchanged, so a value that was never encrypted
                // passes straight through.
                return value;
            }
        }
    }
}
