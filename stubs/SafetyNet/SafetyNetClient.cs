// Stand-in for the SafetyNet attestation plugin (SafetyNet.Android.SafetyNetClient): Attest completes at
// once with a fresh nonce, and Jws holds a statement made from that nonce (header.payload.signature, the
// payload naming the nonce and the signature a SHA-256 of the first two parts), which the game server's
// stand-in checks.
using System;
using System.Security.Cryptography;
using System.Text;

namespace SafetyNet.Android
{
    public static class SafetyNetClient
    {
        public static bool IsAttesting { get; private set; }
        public static string Nonce { get; private set; }
        public static string Jws { get; private set; }

        static bool attestFailed;

        /// <summary>Whether the last attestation failed; none has failed before the first.</summary>
        public static bool IsAttestFailed()
        {
            return attestFailed;
        }

        public static void Attest()
        {
            IsAttesting = true;
            Nonce = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
            var header = Encode("{\"alg\":\"SHA256\",\"typ\":\"JWT\"}");
            var payload = Encode(string.Format("{{\"nonce\":\"{0}\",\"timestampMs\":{1},\"ctsProfileMatch\":true,\"basicIntegrity\":true}}",
                Nonce, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
            var signature = Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(header + "." + payload)));
            Jws = header + "." + payload + "." + signature;
            attestFailed = string.IsNullOrEmpty(Jws);
            IsAttesting = false;
        }

        static string Encode(string text)
        {
            return Base64Url(Encoding.UTF8.GetBytes(text));
        }

        static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
