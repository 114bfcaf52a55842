/// <summary>
/// The data type of a described value.
/// </summary>
public enum DataKind
{
    Void,
    Boolean,
    Logical,
    Integer,
    Unsigned,
    Single,
    Double,
    Real,
    Number,
    Text,
    Date,
    Identifier,
    Reference,
    Binary
}
