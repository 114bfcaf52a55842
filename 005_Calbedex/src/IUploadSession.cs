/*
 * Upload session contract that mirrors IRoomUploadSession, with record types in place of Revit
 * types. Layouts go in either with walls and X/Y offsets or with point outlines, and primary and
 * secondary child sessions are opened separately.
 */
using System.Collections.Generic;

public interface IUploadSession
{
    double GetProgress();
    string GetSessionId();
    /// <summary>
    /// Values are typed as object, so readers must cast them.
    /// </summary>
    Dictionary<string, object> GetMetadata();

    RoomRecord2 CreateRoomRecord(string elementId, double version);

    RoomRecord2 UpdateRoomRecord(string elementId, double version);

    void SubmitLayout(
            string elementId,
            List<RoomRecord2> rooms,
            List<LevelRecord> levels,
            List<WallRecord> walls,
            double snapTolerance,
            double offsetX,
            double offsetY);

    void SubmitLayout(
            string elementId,
            List<RoomRecord2> rooms,
            List<LevelRecord> levels,
            List<List<GeoPoint>> outlines,
            double snapTolerance);

    void AttachRecords(string location, List<LevelRecord> levels, List<WallRecord> walls);

    void AttachRecords(string location, List<LevelRecord> levels, List<List<GeoPoint>> outlines, double version);

    /// <summary>
    /// Unlike the outline overload of AttachRecords, this one takes no version.
    /// </summary>
    void AttachRecordGroups(string location, List<LevelRecord> levels, List<List<GeoPoint>> outlines);

    ChildSession OpenPrimarySession();

    ChildSession OpenSecondarySession();

    void SetOutputFile(string location);
}
