/*
 * Builds HTTP Authorization header values for a MAC token scheme, with all token data held in one
 * shared instance. AuthorizationHeader takes a timestamp and a fresh random nonce and joins them
 * with the request method, path, host and SignaturePort into a newline-separated string. It signs
 * that string with HMAC-SHA256 keyed by TokenSecret and writes id, nonce, ts and mac into the
 * header. AuthorizationGrant instead builds a Basic credential from the device identifier.
 * AccessToken, TokenSecret and ExpireAt must be set before signing or checking expiry, and Reset
 * clears them.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using Minerel.Manager;
using UnityNativeDeviceInfo;

namespace OAuth2MacRails
{
    public class OAuth2MacToken
    {
        private static readonly string NonceChars =
            "0123456789abcdef";

        /// <summary>
        /// Each nonce has 32 characters, and with 16 possible characters, byte % 16 maps the 256
        /// byte values evenly.
        /// </summary>
        private static readonly int NonceLength = 32;


        private OAuth2MacToken()
        {
            AccessToken = string.Empty;
            TokenSecret = string.Empty;
            ExpireAt = 0;
        }

        private static OAuth2MacToken mInstance;
        /// <summary>
        /// The instance is created on first access, and every caller shares the same token fields.
        /// </summary>
        public static OAuth2MacToken Instance => mInstance ?? (mInstance = new OAuth2MacToken());

        public string AccessToken { get; set; }

        public string TokenSecret { get; set; }

        public long ExpireAt { get; set; }

        public int SignaturePort { get; set; }

        public string AuthorizationHeader(Uri uri, string method)
        {
            var now = TimeManager.ClientTimeStamp.ToString();
            var nonce = CreateNonce();

            var signatureBase = CreateSignatureBase(now, nonce, uri, method);
            var mac = GenerateSignature(signatureBase, TokenSecret);

            var header = new StringBuilder();
            header.Append("MAC id=\"");
            header.Append(AccessToken);
            header.Append("\", nonce=\"");
            // The nonce attribute carries "timestamp:random", the same text as the second line of
            // the signature base, so the two must stay in step.
            header.Append(now);
            header.Append(":");
            header.Append(nonce);
            header.Append("\", ts=\"");
            header.Append(now);
            header.Append("\", mac=\"");
            header.Append(mac.Trim());
            header.Append("\"");

            return header.ToString();
        }

        public string AuthorizationGrant()
        {
            // The identifier must decode to UTF-8 text with at least one ':', or data[1] throws.
            // The first two parts are swapped, so "a:b" becomes "b:a" before it is re-encoded.
            var decodeBytes = Convert.FromBase64String(DeviceInfo.Instance.GetIdentifier());
            var decodeString = Encoding.UTF8.GetString(decodeBytes);
            var data = decodeString.Split(':');

            var token = $"{data[1]}:{data[0]}";
            var bytesToEncode = Encoding.UTF8.GetBytes(token);
            return "Basic " + Convert.ToBase64String(bytesToEncode);
        }

        public void Reset()
        {
            AccessToken = string.Empty;
            TokenSecret = string.Empty;
            ExpireAt = 0;
        }

        public bool IsExpired()
        {
            // The token counts as expired 10 seconds early: with ExpireAt 1000, a timestamp of 991
            // already returns true.
            return TimeManager.ClientTimeStamp > (ExpireAt - 10);
        }

        private string GenerateSignature(string data, string key)
        {
            var bytesOfData = Encoding.UTF8.GetBytes(data);
            var bytesOfKey = Encoding.UTF8.GetBytes(key);
            string base64;
            byte[] signature;
            using (var hmac = new HMACSHA256(bytesOfKey))
            {
                signature = hmac.ComputeHash(bytesOfData);
                base64 = Convert.ToBase64String(signature);
            }

            return base64;
        }

        private string CreateSignatureBase(string now, string nonce, Uri uri, string method)
        {
            var sb = new StringBuilder();
            var clientSignatureData = new[]
            {
                now,
                $"{now}:{nonce}",
                method,
                uri.PathAndQuery,
                uri.Host,
                SignaturePort.ToString()
            };
            // Each of the six values ends with "\n" and one more "\n" follows, so the order and
            // the line breaks are part of the signed text.
            foreach (var csd in clientSignatureData)
            {
                sb.Append(csd);
                sb.Append("\n");
            }

            sb.Append("\n");
            return sb.ToString();
        }

        private string CreateNonce()
        {
            var nonce = new StringBuilder(NonceLength);
            using (var random = RandomNumberGenerator.Create())
            {
                var randomBytes = new byte[NonceLength];
                random.GetBytes(randomBytes);
                for (var i = 0; i < NonceLength; i++)
                {
                    var randomIndex = randomBytes[i] % NonceChars.Length;
                    var randomChar = NonceChars[randomIndex];
                    nonce.Append(randomChar);
                }
            }

            return nonce.ToString();
        }
    }
}
