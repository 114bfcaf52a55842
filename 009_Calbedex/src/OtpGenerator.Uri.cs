using System;
using System.Text;

sealed partial class OtpGenerator
{
    /// <summary>
    /// The key URI an authenticator app reads: otpauth://hotp|totp/label?secret=BASE32&amp;issuer=..
    /// &amp;algorithm=..&amp;digits=..&amp;counter=.. (HOTP) or &amp;period=.. (TOTP).
    /// </summary>
    public static string BuildUri(CollectionContext otpType, byte[] key, string label, string issuer, HashAlgorithm algorithm, int digits, long counter, int period)
    {
        var uri = new StringBuilder("otpauth://").Append(otpType == CollectionContext.HOPT ? "hotp" : "totp").Append('/')
            .Append(Uri.EscapeDataString(label)).Append("?secret=").Append(ToBase32(key));
        if (!string.IsNullOrEmpty(issuer))
            uri.Append("&issuer=").Append(Uri.EscapeDataString(issuer));
        uri.Append("&algorithm=").Append(algorithm).Append("&digits=").Append(digits);
        return otpType == CollectionContext.HOPT ? uri.Append("&counter=").Append(counter).ToString() : uri.Append("&period=").Append(period).ToString();
    }

    /// <summary>RFC 4648 base32 without padding, as key URIs carry the secret.</summary>
    private static string ToBase32(byte[] data)
    {
        const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
        var text = new StringBuilder();
        int buffer = 0, bits = 0;
        foreach (byte b in data)
        {
            buffer = (buffer << 8) | b;
            bits += 8;
            while (bits >= 5)
            {
                text.Append(alphabet[(buffer >> (bits - 5)) & 31]);
                bits -= 5;
            }
        }
        if (bits > 0)
            text.Append(alphabet[(buffer << (5 - bits)) & 31]);
        return text.ToString();
    }
}
