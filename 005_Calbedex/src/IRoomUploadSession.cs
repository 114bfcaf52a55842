/*
 * Room upload session contract tied to the Revit API through the Room type. Layouts and levels can
 * be submitted either from a Revit Room with doors and X/Y offsets or from plain point outlines.
 * Primary and secondary sessions are opened separately, each returning a RoomUploadResult.
 */
using Autodesk.Revit.DB.Architecture;
using System.Collections.Generic;

public interface IRoomUploadSession
{
    double GetRoomProgress();

    string GetRoomSessionId();

    void SetRoomMetadata(string key, string value);

    RoomInfo CreateRoomInfo(string elementId, double version);

    void SubmitRoomLayout(
            Room room,
            string elementId,
            List<RoomInfo> roomInfos,
            List<LevelInfo> levels,
            List<DoorRecord> doors,
            double snapTolerance,
            double offsetX,
            double offsetY);

    /// <summary>
    /// This overload takes outlines as lists of GeoPoint and no offsets.
    /// </summary>
    void SubmitRoomLayout(
            string elementId,
            List<RoomInfo> roomInfos,
            List<LevelInfo> levels,
            List<List<GeoPoint>> rooms,
            double snapTolerance);

    void AttachLevels(
            string location,
            List<LevelInfo> levels,
            List<List<GeoPoint>> rooms,
            double version);

    void AttachLevels(
            string location,
            string name,
            long id,
            double version,
            List<LevelInfo> levels,
            List<DoorRecord> doors);

    RoomUploadResult OpenRoomPrimarySession();

    RoomUploadResult OpenRoomSecondarySession();

    void SetRoomOutputFile(string location);
}
