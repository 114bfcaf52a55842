using System.Collections.Generic;

internal static class LevelInfoMapper
{
    public static ViewModels.LevelInfo ToLevelInfo(this RecordInfo record)
    {
        // A null record maps to null rather than throwing, so callers must handle null entries.
        if (record == null) return null;
        return new ViewModels.LevelInfo
        {
            ExternalID = record.GetCode(),
            Name = record.GetName(),
            Elevation = record.GetWeight(),
            Has3D = record.GetIsActive(),
            DefaultDrawingExternalID = record.GetNotes(),
            UserType = LevelTypeMapping.ToLevelUserType(record.GetOwner())
        };
    }
}
