/*
 * Extends FileOperationResult, through the BaseEntity alias, with a single LegacyStatus value held
 * in ResponseEnum.
 */
using BaseEntity = FileOperationResult;
using ResponseKind = LegacyStatus;
internal sealed class EnumResponse : BaseEntity
{
    public ResponseKind ResponseEnum;
}
