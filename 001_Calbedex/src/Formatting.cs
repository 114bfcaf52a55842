/// <summary>
/// Extension methods that map ValueKind and ArgumentKind values to resolved display strings. Box,
/// a, c and Cone share one name, and every other listed ValueKind has its own. ToArgumentName
/// covers only the default ArgumentKind value and a. Any value without a case throws
/// NotImplementedException.
/// </summary>
internal static class Formatting
{
    public static string ToKindName(this ValueKind kind)
    {
        switch (kind)
        {
            case ValueKind.Box:
            case ValueKind.a:
            case ValueKind.c:
            case ValueKind.Cone:
                return StringResolver.Resolve(539556627);
            case ValueKind.Cylinder:
                return StringResolver.Resolve(539556617);
            case ValueKind.Sphere:
                return StringResolver.Resolve(539556609);
            case ValueKind.e:
                return StringResolver.Resolve(539556728);
            case ValueKind.d:
                return StringResolver.Resolve(539556720);
            case ValueKind.f:
                return StringResolver.Resolve(539556709);
            case ValueKind.g:
                return StringResolver.Resolve(539556699);
            case ValueKind.h:
                return StringResolver.Resolve(539556688);
            default:
                throw new System.NotImplementedException();
        }
    }

    public static string ToArgumentName(this ArgumentKind kind)
    {
        // Comparing with default(ArgumentKind) matches the enum's zero value, whichever member
        // that is.
        if (kind == default(ArgumentKind))
        {
            return StringResolver.Resolve(539556679);
        }
        if (kind == ArgumentKind.a)
        {
            return StringResolver.Resolve(539556542);
        }
        throw new System.NotImplementedException();
    }
}
