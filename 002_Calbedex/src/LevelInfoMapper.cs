internal static class LevelInfoMapper
{
    public static ExportRoomInfo ToLevelModel(this sw.LevelInfo dto)
    {
        if (dto is null)
        {
            return null;
        }

        var result = new ExportRoomInfo();
        result.SetExternalId(dto.ExternalID);
        result.Name = dto.Name;
        result.SetElevation(dto.Elevation);
        result.SetHas3D(dto.Has3D);
        result.SetDefaultDrawingExternalId(dto.DefaultDrawingExternalID);
        result.SetUserType(UserTypeConverter.ToUserTypeModel(dto.UserType));

        return result;
    }

    public static ExportRoomInfo ToLevelModel(this App.Cad.Api.CadModelClient.LevelInfo dto)
    {
        if (dto is null)
        {
            return null;
        }

        var result = new ExportRoomInfo();
        result.SetExternalId(dto.ExternalID);
        result.Name = dto.Name;
        result.SetElevation(dto.Elevation);
        result.SetHas3D(dto.Has3D);
        result.SetDefaultDrawingExternalId(dto.DefaultDrawingExternalID);
        result.SetUserType(UserTypeConverter.ToUserTypeModel(dto.UserType));

        return result;
    }

    public static sw.LevelInfo ToLevelInfo(this ExportRoomInfo dto)
    {
        if (dto is null)
        {
            return null;
        }

        var result = new sw.LevelInfo();
        result.ExternalID = dto.GetExternalId();
        result.Name = dto.Name;
        result.Elevation = dto.GetElevation();
        result.Has3D = dto.GetHas3D();
        result.DefaultDrawingExternalID = dto.GetDefaultDrawingExternalId();
        result.UserType = UserTypeConverter.ToSwaggerUserType(dto.GetUserType());

        return result;
    }

    public static App.Cad.Api.CadModelClient.LevelInfo ToSecondaryLevelInfo(this ExportRoomInfo dto)
    {
        if (dto is null)
        {
            return null;
        }

        var result = new App.Cad.Api.CadModelClient.LevelInfo();
        result.ExternalID = dto.GetExternalId();
        result.Name = dto.Name;
        result.Elevation = dto.GetElevation();
        result.Has3D = dto.GetHas3D();
        result.DefaultDrawingExternalID = dto.GetDefaultDrawingExternalId();
        result.UserType = UserTypeConverter.ToCadUserType(dto.GetUserType());

        return result;
    }
}
