/*
 * Generates and checks one-time codes from an HMAC key. The counter is either the stored counter
 * (HOPT) or Unix time plus an offset, divided by the time step (TOTP). ComputeOTP hashes that
 * counter and truncates the hash to a decimal code. Verification scans a window of counters around
 * that value and asks the optional IFolderService to refuse codes it already holds. It records
 * accepted codes there and, for HOPT, moves the counter past the match. The HMAC object is created
 * once in the constructor and held until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

/// <summary>
/// HMAC-based One-Time Password implementation for creating and verifying HOTP and TOTP tokens.
/// </summary>
sealed partial class OtpGenerator : IDisposable
{
    /// <summary>
    /// When null, verification does no replay check and records nothing.
    /// </summary>
    private IFolderService? _nonceReplayProtector;
    private long _hotpCounter;
    private long _totpEpochShift;
    private CollectionContext _otpType;
    private HMAC _hmac;
    /// <summary>
    /// Also sets the expected code length in IsOtpValid and the modulus and zero padding in
    /// ComputeOTP.
    /// </summary>
    private int _numberOfDigits = 6;
    /// <summary>
    /// Unix time is divided by this value, so it must not be zero.
    /// </summary>
    private int _timeStep = 30;

    /// <summary>
    /// <para>Constructor for OtpGenerator.</para>
    /// </summary>
    /// <param name="otpType">One of TOTP or HOTP</param>
    /// <param name="algorithm">One of the built-in hash algorithms</param>
    /// <param name="key">key to use for HMAC hashing</param>
    public OtpGenerator(CollectionContext otpType, HashAlgorithm algorithm = HashAlgorithm.SHA1, byte[]? key = null)
    {
        // Without a key, a random one is generated at the size set for the algorithm, for example
        // 20 bytes for SHA1.
        _hmac = GetAlgorithm(algorithm, key ?? GenerateKeyForAlgorithm(algorithm));
        _otpType = otpType;
    }

    public IFolderService? GetCallback()
    {
        return _nonceReplayProtector;
    }

    public void SetCallback(IFolderService callback)
    {
        _nonceReplayProtector = callback;
    }

    /// <summary>
    /// <para>The number of digits to truncate the token to.</para>
    /// <para>Defaults to 6</para>
    /// </summary>
    public int GetDigits()
    {
        return _numberOfDigits;
    }

    public void SetDigits(int numberOfDigits)
    {
        _numberOfDigits = numberOfDigits;
    }

    /// <summary>
    /// <para>The counter used by the HMAC-based one-time password algorithm.</para>
    /// </summary>
    public long GetCounter()
    {
        return _hotpCounter;
    }

    public void SetCounter(long hotpCounter)
    {
        _hotpCounter = hotpCounter;
    }

    /// <summary>
    /// <para>The default time-step duration (in seconds). Defaults to 30.</para>
    /// </summary>
    public int GetTimeStep()
    {
        return _timeStep;
    }

    public void SetTimeStep(int timeStep)
    {
        _timeStep = timeStep;
    }

    /// <summary>
    /// <para>The number of seconds added to the current Unix time for TOTP generation.</para>
    /// </summary>
    public long GetTimeOffset()
    {
        return _totpEpochShift;
    }

    public void SetTimeOffset(long totpEpochShift)
    {
        _totpEpochShift = totpEpochShift;
    }

    private bool IsOtpValid(string otp, byte[] secretKey, int counterWindow, int driftWindow)
    {
        // Fails fast on a wrong length. When a replay protector is set and the code is already
        // known to it through FolderExists, it is rejected before any hashing.
        if (string.IsNullOrEmpty(otp) || otp.Length != GetDigits() || (_nonceReplayProtector != null && _nonceReplayProtector.FolderExists(otp)))
            return false;

        var driftedCounter = GetDriftedCounter(-driftWindow);
        var hashedValues = new List<string>();

        // Tries counterWindow + driftWindow + 1 counters, starting driftWindow steps back; for
        // TOTP at step N with both windows 1, that is N-1, N and N+1. For HOPT the start is the
        // stored counter, because drift is ignored there.
        for (var i = 0; i <= counterWindow + driftWindow; i++)
        {
            var c = ComputeOTP(driftedCounter + i, secretKey);
            hashedValues.Add(otp);

            if (c != otp) continue;
            _nonceReplayProtector?.CreateFolders(_otpType, hashedValues);
            // Moving the HOPT counter past the match means that counter and earlier ones are not
            // tried again.
            if (_otpType == CollectionContext.HOPT)
                SetCounter(driftedCounter + i + 1);
            return true;
        }

        return false;
    }

    public bool VerifyHashedCode(string lastTimestamp, string uraLastHash, int validWindow, int otherDeviceDefaultTimestep)
    {
        // Time offsets beyond 900 seconds in either direction are refused outright.
        if (Math.Abs(GetTimeOffset()) > 900) return false;

        if (string.IsNullOrEmpty(uraLastHash) ||
            _nonceReplayProtector != null && _nonceReplayProtector.FolderExists(uraLastHash)) return false;

        var driftedCounter = GetDriftedCounter(-otherDeviceDefaultTimestep);
        for (var i = 0; i <= validWindow + otherDeviceDefaultTimestep; i++)
        {
            // Each candidate code, computed without extra data, is salted with lastTimestamp
            // before it is compared with the stored hash.
            var codeFromTimestamp = HashWithSalt(ComputeOTP(driftedCounter + i, null), lastTimestamp);
            if (uraLastHash != codeFromTimestamp) continue;
            _nonceReplayProtector?.CreateFolders(_otpType, new List<string> { uraLastHash });
            if (_otpType == CollectionContext.HOPT)
                SetCounter(driftedCounter + i + 1);
            return true;
        }

        return false;
    }

    public static OtpGenerator CreateDefault()
    {
        return new OtpGenerator(CollectionContext.TOTP, HashAlgorithm.SHA1, GenerateKeyForAlgorithm(HashAlgorithm.SHA1));
    }

    public static byte[] CreateEmptyKey()
    {
        return new byte[0];
    }

    public static string HashWithSalt(string code, string? timestamp)
    {
        // A null timestamp returns the code unchanged; otherwise the result is the Base64 SHA-256
        // of the UTF-8 bytes of the timestamp followed by the code.
        if (timestamp == null) return code;
        var otpHash = System.Text.Encoding.UTF8.GetBytes(timestamp + code);
        return Convert.ToBase64String(SHA256.Create().ComputeHash(otpHash));
    }

    private long GetDriftedCounter(int driftWindow)
    {
        if (_otpType == CollectionContext.HOPT)
            return GetCounter();
        var unixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Example: Unix time 1,000,000,020, offset 0, step 30 and drift -1 give 33,333,334 - 1 =
        // 33,333,333. For non-negative values, integer division rounds down to the start of the
        // step.
        return (unixTime + GetTimeOffset()) / GetTimeStep() + driftWindow;
    }

    public string ComputeCode(int counterWindow, byte[]? extraData)
    {
        // counterWindow is added as drift to the current TOTP step; HOPT ignores it.
        return ComputeOTP(GetDriftedCounter(counterWindow), extraData);
    }

    private string ComputeOTP(long counter, byte[]? extraData)
    {
        //Standard-compliant counter endianness.
        var counterToBytes = BitConverter.GetBytes(counter);
        // The counter is written as eight big-endian bytes, whatever the byte order of the
        // machine.
        if (BitConverter.IsLittleEndian)
            Array.Reverse(counterToBytes);

        if (extraData != null)
        {
            // Extra data is placed after the counter bytes, so both are hashed together.
            Array.Resize(ref counterToBytes, counterToBytes.Length + extraData.Length);
            Buffer.BlockCopy(extraData, 0, counterToBytes, counterToBytes.Length - extraData.Length, extraData.Length);
        }

        var hash = _hmac.ComputeHash(counterToBytes);
        // The low four bits of the last hash byte choose where four bytes are read. Masking with
        // 0x7f clears the top bit, which keeps the 31-bit value non-negative.
        var offset = hash[hash.Length - 1] & 0xf;
        // The value is reduced modulo 10^digits and zero-padded: with 6 digits, 1,234,567,890
        // gives "567890" and 42 gives "000042".
        return ((((hash[offset] & 0x7f) << 24) | ((hash[offset + 1] & 0xff) << 16) | ((hash[offset + 2] & 0xff) << 8) |
                 (hash[offset + 3] & 0xff)) % (int)Math.Pow(10, GetDigits())).ToString(new string('0', GetDigits()));
    }

    public string GenerateCode()
    {
        // Uses the current step, or the stored HOPT counter, with no extra data.
        return ComputeCode(0, null);
    }

    public string BuildUri(string otp, string? totpTimestamp)
    {
        // Enum.Parse throws if the HMAC's HashName matches no HashAlgorithm member.
        return BuildUri(_otpType, _hmac.Key, otp, string.Empty, (HashAlgorithm)Enum.Parse(typeof(HashAlgorithm), _hmac.HashName), GetDigits(), GetCounter(), GetTimeStep());
    }

    public override string ToString()
    {
        return BuildUri("hash", string.Empty);
    }

    public static byte[] GenerateKeyForAlgorithm(HashAlgorithm algorithm)
    {
        return GenerateRandomKey(GetKeySize(algorithm));
    }

    public static byte[] GenerateRandomKey(int keySize)
    {
        using var provider = RandomNumberGenerator.Create();
        var key = new byte[keySize];
        // The key bytes come from the cryptographic random generator.
        provider.GetBytes(key);
        return key;
    }

    public void Dispose()
    {
        // The owned HMAC is released here, so the generator should not compute codes afterwards.
        _hmac.Dispose();
    }

    private static HMAC GetAlgorithm(HashAlgorithm algorithm, byte[] key)
    {
        switch (algorithm)
        {
            case HashAlgorithm.MD5:
                return new HMACMD5(key);
            case HashAlgorithm.SHA1:
                return new HMACSHA1(key);
            case HashAlgorithm.SHA256:
                return new HMACSHA256(key);
            case HashAlgorithm.SHA512:
                return new HMACSHA512(key);
            default:
                // Any other algorithm value is refused here, as it is in GetKeySize.
                throw new InvalidOperationException();
        }
    }

    private static int GetKeySize(HashAlgorithm algorithm)
    {
        switch (algorithm)
        {
            case HashAlgorithm.MD5:
                return 32;
            case HashAlgorithm.SHA1:
                return 20;
            case HashAlgorithm.SHA256:
                return 32;
            case HashAlgorithm.SHA512:
                return 64;
        }

        throw new InvalidOperationException();
    }
}
