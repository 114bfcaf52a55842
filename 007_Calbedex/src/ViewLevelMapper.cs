/// <summary>
/// Extension method that copies an RPC ViewLevel's name, external id, elevation, default drawing
/// name and id, and mapped user type into a new TitleBlock. A null input gives a null result.
/// </summary>
internal static class ViewLevelMapper
{
    public static TitleBlock ToLevelModel(this Calbedex.Plugins.Core.RPC.ViewLevel level)
    {
        if (level == null)
        {
            return null;
        }

        TitleBlock titleBlock = new TitleBlock();
        titleBlock.SetName(level.Name);
        titleBlock.SetCode(level.ExternalID);
        titleBlock.SetScale(level.Elevation);
        titleBlock.SetAuthor(level.DefaultDrawingName);
        titleBlock.SetRevision(level.DefaultDrawingExternalID);
        titleBlock.SetOwner(LevelTypeMapping.ToLevelType(level.UserType));

        return titleBlock;
    }
}
