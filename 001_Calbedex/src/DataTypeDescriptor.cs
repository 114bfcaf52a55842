/*
 * Describes one parameter's type: its declared type, which is fixed at construction, its name,
 * where it is passed, whether it is optional, and an error message. One constructor derives the
 * message from a scalar kind and always places the parameter in Query. The other constructor takes
 * the message and location directly.
 */
using System;

internal sealed class DataTypeDescriptor
{
    private readonly Type declaredType;
    public string ParamName;
    public bool IsOptional;
    public bool IsGeneric;
    public bool IsNullable;
    public MemberKind Location;
    public string Description;
    public string Format;
    public Type ElementType;
    private string errorMessage;

    /// <summary>
    /// Location, IsOptional and ParamName are assigned before the switch. Each listed ScalarKind
    /// sets its message and returns early. Any other kind reaches the throw after the switch, so an
    /// unlisted kind raises ArgumentException. Long and UnsignedLong resolve the same message.
    /// </summary>
    public DataTypeDescriptor(Type type, string paramName, ScalarKind kind, bool isOptional = false)
    {
        declaredType = type;
        Location = MemberKind.Query;
        IsOptional = isOptional;
        ParamName = paramName;
        switch (kind)
        {
            default:
                break;
            case ScalarKind.Boolean:
                SetErrorMessage(StringResolver.Resolve(539503082));
                return;
            case ScalarKind.String:
                SetErrorMessage(StringResolver.Resolve(539503068));
                return;
            case ScalarKind.Integer:
                SetErrorMessage(StringResolver.Resolve(539584595));
                return;
            case ScalarKind.Float:
                SetErrorMessage(StringResolver.Resolve(539503111));
                return;
            case ScalarKind.Double:
                SetErrorMessage(StringResolver.Resolve(539503357));
                return;
            case ScalarKind.Date:
                SetErrorMessage(StringResolver.Resolve(539592890));
                return;
            case ScalarKind.Long:
                SetErrorMessage(StringResolver.Resolve(539503211));
                return;
            case ScalarKind.UnsignedLong:
                SetErrorMessage(StringResolver.Resolve(539503211));
                return;
            case ScalarKind.DateTime:
                SetErrorMessage(StringResolver.Resolve(539497458));
                return;
        }

        throw new ArgumentException();
    }

    /// <summary>
    /// The message is stored as given. IsGeneric, IsNullable, Description and Format keep their
    /// defaults until set.
    /// </summary>
    public DataTypeDescriptor(Type type, string paramName, string message, MemberKind location, bool isOptional = false, Type elementType = null)
    {
        declaredType = type;
        SetErrorMessage(message);
        ParamName = paramName;
        Location = location;
        IsOptional = isOptional;
        ElementType = elementType;
    }

    public Type GetDeclaredType()
    {
        return declaredType;
    }

    /// <summary>
    /// IsGeneric is a public flag and is not derived from the declared type. When it is true, the
    /// declared type must have at least two generic arguments, or the index [1] throws. For
    /// example, Dictionary&lt;string,int&gt; yields [string, int].
    /// </summary>
    public Type[] GetKeyValueTypes()
    {
        if (!IsGeneric)
        {
            // Returns an empty array rather than null.
            return new Type[0];
        }

        Type keyType = GetDeclaredType().GetGenericArguments()[0];
        Type valueType = GetDeclaredType().GetGenericArguments()[1];
        return new Type[] { keyType, valueType };
    }

    public string GetErrorMessage()
    {
        return errorMessage;
    }

    private void SetErrorMessage(string message)
    {
        errorMessage = message;
    }
}
