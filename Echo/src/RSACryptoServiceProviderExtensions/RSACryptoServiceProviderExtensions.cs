/*
 * Exports the key's parameters and writes each one into an RSAKeyValue XML string as Base64 text.
 */
using System.Security.Cryptography;
using System;

namespace RSACryptoServiceProviderExtensions
{
    public static class RSACryptoServiceProviderExtensions
    {
        public static string ToXmlStringPARAMS(this RSA rsa, bool includePrivateParameters)
        {
            RSAParameters p = rsa.ExportParameters(includePrivateParameters);
            // A null parameter gives an empty element, because a null interpolation hole inserts
            // nothing. With includePrivateParameters false, P through D come back null, so only
            // Modulus and Exponent are filled.
            return $"<RSAKeyValue><Modulus>{(p.Modulus != null ? Convert.ToBase64String(p.Modulus) : null)}</Modulus><Exponent>{(p.Exponent != null ? Convert.ToBase64String(p.Exponent) : null)}</Exponent><P>{(p.P != null ? Convert.ToBase64String(p.P) : null)}</P><Q>{(p.Q != null ? Convert.ToBase64String(p.Q) : null)}</Q><DP>{(p.DP != null ? Convert.ToBase64String(p.DP) : null)}</DP><DQ>{(p.DQ != null ? Convert.ToBase64String(p.DQ) : null)}</DQ><InverseQ>{(p.InverseQ != null ? Convert.ToBase64String(p.InverseQ) : null)}</InverseQ><D>{(p.D != null ? Convert.ToBase64String(p.D) : null)}</D></RSAKeyValue>";
        }
    }
}
