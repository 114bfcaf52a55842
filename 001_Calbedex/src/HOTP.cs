internal sealed partial class OtpGenerator : System.IDisposable {
    /// <summary>
    /// Optional store of used codes: when it is set, VerifyCode consults it before matching and
    /// records each accepted code in it.
    /// </summary>
    private IMappingWriter observer;
    private long counter;
    private long timeOffset;
    private MappingContext context;
    private System.Security.Cryptography.HMAC hmac;
    /// <summary>
    /// digits sets the code length and timeStep sets the seconds per time window; both feed every
    /// generated code.
    /// </summary>
    private int digits = 6;
    private int timeStep = 30;
    /// <summary>
    /// With no key, a random key is generated at the length GetKeyLength gives; context picks
    /// counter mode or time mode for the step.
    /// </summary>
    public OtpGenerator(MappingContext context, Calbedex.Shared.Util.OtpAlgorithm algorithm = Calbedex.Shared.Util.OtpAlgorithm.SHA1, byte[] key = null) {
        hmac = CreateHmac(algorithm, key ?? GenerateKey(algorithm));
        this.context = context;
    }
    public IMappingWriter GetObserver() {
        return observer;
    }
    public void SetObserver(IMappingWriter value) {
        observer = value;
    }
    public int GetDigits() {
        return digits;
    }
    public void SetDigits(int value) {
        digits = value;
    }
    public long GetCounter() {
        return counter;
    }
    public void SetCounter(long value) {
        counter = value;
    }
    public int GetTimeStep() {
        return timeStep;
    }
    public void SetTimeStep(int value) {
        timeStep = value;
    }
    public long GetTimeOffset() {
        return timeOffset;
    }
    public void SetTimeOffset(long value) {
        timeOffset = value;
    }
    /// <summary>
    /// Rejects outright when the clock offset exceeds 900 seconds either way, when the code is
    /// empty, or when the observer refuses it. It then tests lookBehind + lookAhead + 1 consecutive
    /// steps, starting lookBehind steps back; for example, step 33 with 1 and 1 tests 32, 33 and
    /// 34. The code must be in the form ComputeSaltedHash produces for the given salt.
    /// </summary>
    public bool VerifyCode(string salt, string code, int lookAhead, int lookBehind) {
        if (System.Math.Abs(GetTimeOffset()) > 900) {
            return false;
        }
        if (string.IsNullOrEmpty(code) || GetObserver() != null && !GetObserver().ContainsKey(code)) {
            return false;
        }
        long start = GetStep(-lookBehind);
        for (int i = 0; i <= lookAhead + lookBehind; i++) {
            string expected = ComputeSaltedHash(ComputeCode(start + i, null), salt);
            if (code == expected) {
                if (GetObserver() != null) {
                    GetObserver().WriteMappings(context, new string[] {code});
                }
                // In counter mode the counter moves past the matched value, so later checks start
                // after it.
                if (context == MappingContext.Counter) {
                    SetCounter(start + i + 1);
                }
                return true;
            }
        }
        return false;
    }
    public static OtpGenerator Create() {
        return new OtpGenerator(MappingContext.Time, Calbedex.Shared.Util.OtpAlgorithm.SHA1, null);
    }
    public static byte[] EmptySecret() {
        return new byte[0];
    }
    /// <summary>
    /// A null salt returns the code unchanged; otherwise the result is the Base64 SHA-256 of the
    /// salt followed by the code.
    /// </summary>
    public static string ComputeSaltedHash(string code, string salt) {
        if (salt == null) {
            return code;
        }
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(salt + code);
        return System.Convert.ToBase64String(System.Security.Cryptography.SHA256.Create().ComputeHash(bytes));
    }
    /// <summary>
    /// Counter mode returns the stored counter and ignores offset. Time mode counts whole timeSteps
    /// since the Unix epoch after shifting by timeOffset; for example, 1000 s with step 30 gives
    /// 33, and offset -1 gives 32.
    /// </summary>
    private long GetStep(int offset) {
        if (context == MappingContext.Counter) {
            return GetCounter();
        }
        return (System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + GetTimeOffset()) / GetTimeStep() + offset;
    }
    public string GenerateCode(int offset, byte[] data) {
        return ComputeCode(GetStep(offset), data);
    }
    private string ComputeCode(long step, byte[] data) {
        // The step becomes 8 big-endian bytes, so codes do not depend on the machine's byte order;
        // optional data is appended after them.
        byte[] message = System.BitConverter.GetBytes(step);
        if (System.BitConverter.IsLittleEndian) {
            System.Array.Reverse(message);
        }
        if (data != null) {
            int length = message.Length;
            System.Array.Resize<byte>(ref message, length + data.Length);
            System.Buffer.BlockCopy(data, 0, message, length, data.Length);
        }
        byte[] hash = hmac.ComputeHash(message);
        // The low 4 bits of the last hash byte choose where a 4-byte window starts.
        int offset = hash[hash.Length - 1] & 15;
        // The window's top bit is cleared to give a non-negative 31-bit number, which is reduced
        // modulo 10^digits and zero-padded; for example, 1234 with 6 digits gives "001234".
        return (((hash[offset] & 127) << 24 | (hash[offset + 1] & 255) << 16 | (hash[offset + 2] & 255) << 8 | hash[offset + 3] & 255) % (int)System.Math.Pow(10, GetDigits())).ToString(new string('0', GetDigits()));
    }
    public string GenerateCurrent() {
        return GenerateCode(0, null);
    }
    public string ComputeOtpFromKey(string label, string issuer) {
        // Parses the HMAC's hash name back into the algorithm enum and passes the key and current
        // settings to ComputeOtp.
        return ComputeOtp(context, hmac.Key, label, string.Empty, (Calbedex.Shared.Util.OtpAlgorithm)System.Enum.Parse(typeof(Calbedex.Shared.Util.OtpAlgorithm), hmac.HashName), GetDigits(), GetCounter(), GetTimeStep());
    }
    public override string ToString() {
        return ComputeOtpFromKey(StringResolver.Resolve(539554208), string.Empty);
    }
    public static byte[] GenerateKey(Calbedex.Shared.Util.OtpAlgorithm algorithm) {
        return GenerateRandomKey(GetKeyLength(algorithm));
    }
    /// <summary>
    /// Fills the buffer from the cryptographic random generator, which is disposed when the method
    /// returns.
    /// </summary>
    public static byte[] GenerateRandomKey(int length) {
        using (System.Security.Cryptography.RandomNumberGenerator generator = System.Security.Cryptography.RandomNumberGenerator.Create()) {
            byte[] key = new byte[length];
            generator.GetBytes(key);
            return key;
        }
    }
    public void Dispose() {
        hmac.Dispose();
    }
    /// <summary>
    /// Each algorithm maps to its HMAC class; any other value throws InvalidOperationException, as
    /// in GetKeyLength.
    /// </summary>
    private static System.Security.Cryptography.HMAC CreateHmac(Calbedex.Shared.Util.OtpAlgorithm algorithm, byte[] key) {
        switch (algorithm) {
        case Calbedex.Shared.Util.OtpAlgorithm.SHA1:
            return new System.Security.Cryptography.HMACSHA1(key);
        case Calbedex.Shared.Util.OtpAlgorithm.SHA256:
            return new System.Security.Cryptography.HMACSHA256(key);
        case Calbedex.Shared.Util.OtpAlgorithm.SHA512:
            return new System.Security.Cryptography.HMACSHA512(key);
        case Calbedex.Shared.Util.OtpAlgorithm.MD5:
            return new System.Security.Cryptography.HMACMD5(key);
        default:
            throw new System.InvalidOperationException();
        }
    }
    /// <summary>
    /// Key lengths in bytes are 20 for SHA-1, 32 for SHA-256 and MD5, and 64 for SHA-512.
    /// </summary>
    private static int GetKeyLength(Calbedex.Shared.Util.OtpAlgorithm algorithm) {
        switch (algorithm) {
        case Calbedex.Shared.Util.OtpAlgorithm.SHA1:
            return 20;
        case Calbedex.Shared.Util.OtpAlgorithm.SHA256:
            return 32;
        case Calbedex.Shared.Util.OtpAlgorithm.SHA512:
            return 64;
        case Calbedex.Shared.Util.OtpAlgorithm.MD5:
            return 32;
        default:
            throw new System.InvalidOperationException();
        }
    }
}
/// <summary>
/// Keeps accepted codes in a list. ContainsKey returns true only when the code has not been
/// recorded, which is the answer VerifyCode needs in order to accept a code.
/// </summary>
internal sealed class UsedCodeStore : IMappingWriter {
    private System.Collections.Generic.List<string> usedCodes = new System.Collections.Generic.List<string>();
    public UsedCodeStore() {
    }
    public void WriteMapping(MappingContext context, string code) {
        usedCodes.Add(code);
    }
    public void WriteMappings(MappingContext context, System.Collections.Generic.IEnumerable<string> codes) {
        usedCodes.AddRange(codes);
    }
    public bool ContainsKey(string code) {
        return !usedCodes.Contains(code);
    }
}
