/*
 * Three separate types share this file. A plain record keeps six values behind getter and setter
 * pairs. A two-point line element moves, scales, rotates and reports its points, and converts to
 * and from a split text form and XML. A one-time-code generator builds fixed-length numeric codes
 * from an HMAC over a counter, in one of two modes: a stored counter (Serial) or the current time
 * step. It then checks submitted codes against a run of neighbouring counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Shared.Util;
using TalbeZa.Core.SharedCommands;




/// <summary>
/// Every field is reached only through its Get/Set pair, and any value, including null, is stored
/// as given with no checks.
/// </summary>
public sealed class RecordInfo
{
    // Fields
    private string code;

    private string name;

    private double weight;

    private bool isActive;

    private string notes;

    private Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType owner;

    // Methods
    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public double GetWeight()
    {
        return weight;
    }

    public void SetWeight(double value)
    {
        weight = value;
    }

    public bool GetIsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }

    public string GetNotes()
    {
        return notes;
    }

    public void SetNotes(string value)
    {
        notes = value;
    }

    public Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType GetOwner()
    {
        return owner;
    }

    public void SetOwner(Calbedex.Plugins.Core.Client.Bim.Models.LevelUserType value)
    {
        owner = value;
    }
}

internal sealed class LineSegment : ElementBase
{
    // Fields
    public Vector2 Start;

    public Vector2 End;

    // Constructors
    public LineSegment(Vector2 start, Vector2 end, int layerInternalRef, int keynoteInternalRef, uint? materialId = null)
    {
        Start = start;
        End = end;
        // The layer goes into the inherited depth, the keynote reference into index, and the
        // optional material id into parentId, where null means no material.
        depth = layerInternalRef;
        index = keynoteInternalRef;
        parentId = materialId;
    }

    // Methods
    public override string ToString()
    {
        // The label comes first, then start X, start Y, end X and end Y, with the same separator
        // between coordinates; the doubles use current-culture formatting.
        string[] parts = new string[8];
        parts[0] = ResourceStringLoader.LookupString(1372478864);
        parts[1] = Start.X.ToString();
        parts[2] = ResourceStringLoader.LookupString(1372535064);
        parts[3] = Start.Y.ToString();
        parts[4] = ResourceStringLoader.LookupString(1372535064);
        parts[5] = End.X.ToString();
        parts[6] = ResourceStringLoader.LookupString(1372535064);
        parts[7] = End.Y.ToString();
        return string.Concat(parts);
    }

    /// <summary>
    /// Both endpoints shift by the same offset, so the segment moves without changing length or
    /// direction.
    /// </summary>
    public override void AddPoint(Vector2 offset)
    {
        Start += offset;
        End += offset;
    }

    /// <summary>
    /// Scaling is about the origin, so (1,2)-(3,4) with factor 2 becomes (2,4)-(6,8).
    /// </summary>
    public override void SetScale(double factor)
    {
        Start *= factor;
        End *= factor;
    }

    /// <summary>
    /// The caller's box is grown to contain both endpoints; nothing is returned.
    /// </summary>
    public override void InitStyle(BoundingBox2 box)
    {
        box.Expand(Start);
        box.Expand(End);
    }

    public override void RotateAround(double angle, Vector2 center)
    {
        Start = Start.RotatedAround(angle, center);
        End = End.RotatedAround(angle, center);
    }

    /// <summary>
    /// Each endpoint gets its own layer entry, keeping the points and layers lists index-aligned;
    /// the box argument is not read.
    /// </summary>
    public override void Collect(ref List<Vector2> points, ref List<int> layers, BoundingBox2 box)
    {
        points.Add(Start);
        points.Add(End);
        layers.Add(depth);
        layers.Add(depth);
    }

    public override bool HasContent()
    {
        return false;
    }

    public static LineSegment Parse(string[] parts)
    {
        // Parts 1 to 6 must exist, and part 0 is never read. Coordinates parse with
        // Cultures.Numbers, while the two integers use the current culture.
        Vector2 start = new Vector2(double.Parse(parts[1], Cultures.Numbers), double.Parse(parts[2], Cultures.Numbers));
        Vector2 end = new Vector2(double.Parse(parts[3], Cultures.Numbers), double.Parse(parts[4], Cultures.Numbers));
        // A segment parsed from text never carries a material id.
        return new LineSegment(start, end, int.Parse(parts[5]), int.Parse(parts[6]), default(uint?));
    }

    public override XElement ToXml(bool includeIndex, int precision = 5)
    {
        string format = ElementBase.HashPrefix(precision);
        // Start, end and layer are always written, while index and material are added only when
        // asked for or present; a null attribute is skipped by XElement.
        return new XElement(ResourceStringLoader.LookupString(1372482289),
            new XAttribute(ResourceStringLoader.LookupString(1372482302), Start.Format(format)),
            new XAttribute(ResourceStringLoader.LookupString(1372482282), End.Format(format)),
            new XAttribute(ResourceStringLoader.LookupString(1372478876), depth.ToString()),
            includeIndex ? new XAttribute(ResourceStringLoader.LookupString(1372481478), index.ToString()) : null,
            parentId.HasValue ? new XAttribute(ResourceStringLoader.LookupString(1372485608), parentId.Value) : null);
    }

    /// <summary>
    /// The keynote reference comes from the caller, not from any index attribute in the element.
    /// </summary>
    internal static LineSegment FromXml(XElement element, int keynoteInternalRef)
    {
        int layer = 0;
        if (element.Attribute(ResourceStringLoader.LookupString(1372478876)) != null)
        {
            // A missing or unparsable layer leaves 0, because TryParse sets the output to 0 on
            // failure.
            int.TryParse(element.Attribute(ResourceStringLoader.LookupString(1372478876)).Value, out layer);
        }
        // The start and end attributes must exist, or the Value access throws.
        LineSegment segment = new LineSegment(Vector2.Parse(element.Attribute(ResourceStringLoader.LookupString(1372482302)).Value), Vector2.Parse(element.Attribute(ResourceStringLoader.LookupString(1372482282)).Value), layer, keynoteInternalRef, default(uint?));
        if (element.Attribute(ResourceStringLoader.LookupString(1372485608)) != null)
        {
            // A non-numeric material attribute makes uint.Parse throw.
            segment.parentId = new uint?(uint.Parse(element.Attribute(ResourceStringLoader.LookupString(1372485608)).Value));
        }
        return segment;
    }
}


internal sealed partial class OtpGenerator : IDisposable
{
    // Fields
    private IValueWriter listener;

    private int digits = 6;

    /// <summary>
    /// The counter is used only in Serial mode; time mode derives its counter from the clock.
    /// </summary>
    private long counter;

    /// <summary>
    /// Time step in seconds; the current Unix time divided by it gives the time counter.
    /// </summary>
    private int timeStep = 30;

    /// <summary>
    /// Clock drift is in seconds and is added to the current Unix time before dividing.
    /// </summary>
    private long clockDrift;

    private agv mode;

    private HMAC hmac;

    // Constructors
    public OtpGenerator(agv computing, OtpAlgorithm algorithm = OtpAlgorithm.SHA1, byte[] key = null)
    {
        // A null key is replaced with random bytes sized for the algorithm.
        hmac = CreateHmac(algorithm, key ?? GenerateKeyFor(algorithm));
        mode = computing;
    }

    // Methods
    public IValueWriter GetListener()
    {
        return listener;
    }

    public void SetListener(IValueWriter value)
    {
        listener = value;
    }

    public int GetDigits()
    {
        return digits;
    }

    public void SetDigits(int value)
    {
        digits = value;
    }

    public long GetCounter()
    {
        return counter;
    }

    public void SetCounter(long value)
    {
        counter = value;
    }

    public int GetTimeStep()
    {
        return timeStep;
    }

    public void SetTimeStep(int value)
    {
        timeStep = value;
    }

    public long GetClockDrift()
    {
        return clockDrift;
    }

    public void SetClockDrift(long value)
    {
        clockDrift = value;
    }

    /// <summary>
    /// The search starts at GetCounterValue(-adjacentIntervals) and tests window +
    /// adjacentIntervals + 1 counters. In time mode, with window 1, adjacentIntervals 1 and current
    /// step 1000, it tests 999, 1000 and 1001. In Serial mode the offset is ignored, so testing
    /// starts at the stored counter.
    /// </summary>
    public bool VerifyCode(string text, string signature, int window, int adjacentIntervals)
    {
        // A drift of more than 900 seconds either way rejects every code.
        if (Math.Abs(GetClockDrift()) > 900L)
            return false;
        if (string.IsNullOrEmpty(signature) || (GetListener() != null && !GetListener().IsSupported(signature)))
            return false;
        long start = GetCounterValue(-adjacentIntervals);
        for (int offset = 0; offset <= window + adjacentIntervals; offset++)
        {
            // Each candidate code is salted with text, so when text is null the raw code is
            // compared directly.
            string expected = HashWithSalt(ComputeCode(start + offset, null), text);
            if (signature == expected)
            {
                if (GetListener() != null)
                    GetListener().WriteValues(mode, new string[1] { signature });
                if (mode == agv.Serial)
                    SetCounter(start + offset + 1L);
                return true;
            }
        }
        return false;
    }

    public static OtpGenerator CreateDefault()
    {
        // This passes null, so a fresh random key is generated.
        return new OtpGenerator(agv.Time, OtpAlgorithm.SHA1, null);
    }

    public static byte[] EmptyKey()
    {
        return new byte[0];
    }

    /// <summary>
    /// A null key returns the input unchanged. Otherwise the result is the Base64 of a SHA-256 over
    /// the UTF-8 of key followed by input, always 44 characters.
    /// </summary>
    public static string HashWithSalt(string stringToSign, string privateKey)
    {
        if (privateKey == null)
            return stringToSign;
        byte[] bytes = Encoding.UTF8.GetBytes(privateKey + stringToSign);
        using (SHA256 shA256 = SHA256.Create())
            return Convert.ToBase64String(shA256.ComputeHash(bytes));
    }

    /// <summary>
    /// At Unix time 1000000020, with drift 0 and step 30, this gives 33333334 plus the offset.
    /// Integer division truncates, and a step of 0 throws DivideByZeroException.
    /// </summary>
    private long GetCounterValue(int adjacentIntervals)
    {
        if (mode == agv.Serial)
            return GetCounter();
        long num = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + GetClockDrift();
        int step = GetTimeStep();
        return num / step + adjacentIntervals;
    }

    public string GenerateCodeAt(int adjacentIntervals, byte[] data)
    {
        return ComputeCode(GetCounterValue(adjacentIntervals), data);
    }

    private string ComputeCode(long counterValue, byte[] data)
    {
        // The counter becomes eight big-endian bytes, with any extra data appended after them,
        // before hashing.
        byte[] bytes = BitConverter.GetBytes(counterValue);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(bytes);
        if (data != null)
        {
            int counterLength = bytes.Length;
            Array.Resize(ref bytes, bytes.Length + data.Length);
            Buffer.BlockCopy(data, 0, bytes, counterLength, data.Length);
        }
        byte[] hash = hmac.ComputeHash(bytes);
        // This is HOTP dynamic truncation. The low four bits of the last hash byte choose an
        // offset from 0 to 15, and four bytes from there, with the top bit cleared, form a 31-bit
        // value.
        int index = hash[hash.Length - 1] & 15;
        // The value is reduced modulo 10^digits and zero-padded, so with 6 digits 1234567890 gives
        // "567890" and 42 gives "000042".
        return (((hash[index] & 127) << 24 | (hash[index + 1] & 255) << 16 | (hash[index + 2] & 255) << 8 | hash[index + 3] & 255) %
            (int)Math.Pow(10.0, GetDigits())).ToString(new string('0', GetDigits()));
    }

    public string GenerateCurrentCode()
    {
        return GenerateCodeAt(0, null);
    }

    public string BuildUri(string text, string signature)
    {
        // The HMAC's hash name is parsed back into OtpAlgorithm, which relies on names such as
        // SHA1 and SHA256 matching the enum members.
        return BuildUri(mode, hmac.Key, text, string.Empty, (OtpAlgorithm)Enum.Parse(typeof(OtpAlgorithm), hmac.HashName), GetDigits(), GetCounter(), GetTimeStep());
    }

    public override string ToString()
    {
        return BuildUri(ResourceStringLoader.LookupString(1372472657), string.Empty);
    }

    public static byte[] GenerateKeyFor(OtpAlgorithm algorithm)
    {
        return GenerateRandomBytes(GetKeyLength(algorithm));
    }

    /// <summary>
    /// The bytes come from a cryptographic random number generator, which is disposed after
    /// filling.
    /// </summary>
    public static byte[] GenerateRandomBytes(int keyLength)
    {
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            byte[] key = new byte[keyLength];
            rng.GetBytes(key);
            return key;
        }
    }

    /// <summary>
    /// After this, generating or verifying a code throws ObjectDisposedException from the HMAC.
    /// </summary>
    public void Dispose()
    {
        hmac.Dispose();
    }

    private static HMAC CreateHmac(OtpAlgorithm algorithm, byte[] key)
    {
        switch (algorithm)
        {
            case OtpAlgorithm.SHA1:
                return new HMACSHA1(key);
            case OtpAlgorithm.SHA256:
                return new HMACSHA256(key);
            case OtpAlgorithm.SHA512:
                return new HMACSHA512(key);
            case OtpAlgorithm.MD5:
                return new HMACMD5(key);
            default:
                // Any value outside the four handled algorithms throws InvalidOperationException;
                // GetKeyLength does the same.
                throw new InvalidOperationException();
        }
    }

    private static int GetKeyLength(OtpAlgorithm algorithm)
    {
        switch (algorithm)
        {
            case OtpAlgorithm.SHA1:
                // The key lengths are 20 bytes for SHA1, 32 for SHA256, 64 for SHA512 and 32 for
                // MD5.
                return 20;
            case OtpAlgorithm.SHA256:
                return 32;
            case OtpAlgorithm.SHA512:
                return 64;
            case OtpAlgorithm.MD5:
                return 32;
            default:
                throw new InvalidOperationException();
        }
    }
}


