/// <summary>
/// Converts drawing records between the two client DTO types and the plugin's SiteLabels and
/// ExportOptions2, in both directions. Each method returns null for null input and otherwise builds
/// a fresh object field by field. ToBasicInfo on the BIM type and FromBasicInfo form the label
/// pair, and ToBasicInfo on the CAD model type and FromFullInfo form the full pair.
/// </summary>
internal static class DrawingInfoMappings
{
    /// <summary>
    /// Name, number and external id map to the primary, secondary and tertiary labels, and
    /// FromBasicInfo reads them back in that same order.
    /// </summary>
    public static SiteLabels ToBasicInfo ( this BimApiClient.DrawingInfo rProjectInfo )
    {
        if ( rProjectInfo == null )
        {
            return null;
        }

        var lProjectInfo = new SiteLabels();

        lProjectInfo.SetPrimaryLabel( rProjectInfo.DrawingName );

        // Set the identity
        lProjectInfo.SetSecondaryLabel( rProjectInfo.DrawingNumber );
        lProjectInfo.SetTertiaryLabel( rProjectInfo.DrawingExternalId );

        return lProjectInfo;
    } // ToBasicInfo


    public static ExportOptions2 ToBasicInfo ( this AppDtoModels.CadModelClient.DrawingInfo aToConvert )
    {
        if ( aToConvert == null )
        {
            return null;
        } // End of if

        ExportOptions2 lProjectInfo = new ExportOptions2 ();

        lProjectInfo.ExternalId      = aToConvert.ExternalID;
        lProjectInfo.LevelExternalId = aToConvert.LevelExternalID;
        lProjectInfo.Name            = aToConvert.Name;
        lProjectInfo.SetDrawingNumber( aToConvert.DrawingNumber );
        lProjectInfo.SetMapped( aToConvert.Mapped );
        lProjectInfo.SetOriginalElevation( aToConvert.OriginalElevation );
        // A null source vector stays null instead of becoming a zero vector, so an unset origin or
        // axis stays distinct after conversion.
        lProjectInfo.Origin          = aToConvert.Origin != null ? Vector3Extensions.ToVector3( aToConvert.Origin ) : (Vector3?)null;
        lProjectInfo.UVec            = aToConvert.UVec != null ? Vector3Extensions.ToVector3( aToConvert.UVec ) : (Vector3?)null;
        lProjectInfo.VVec            = aToConvert.VVec != null ? Vector3Extensions.ToVector3( aToConvert.VVec ) : (Vector3?)null;
        lProjectInfo.Discipline      = aToConvert.Discipline;
        lProjectInfo.SubDiscipline   = aToConvert.SubDiscipline;
        // The drawing type goes through DrawingTypeExtensions, and FromFullInfo applies the
        // reverse conversion, ToModelDrawingType.
        lProjectInfo.SetDrawingType( DrawingTypeExtensions.ToDrawingKind( aToConvert.Type ) );
        lProjectInfo.SetScale( aToConvert.Scale );

        return lProjectInfo;
    } // ToBasicInfo


    public static BimApiClient.DrawingInfo FromBasicInfo ( this SiteLabels aToConvert )
    {
        if ( aToConvert == null )
        {
            return null;
        }

        var lProjectInfo = new BimApiClient.DrawingInfo();

        lProjectInfo.DrawingName       = aToConvert.GetPrimaryLabel();
        lProjectInfo.DrawingNumber     = aToConvert.GetSecondaryLabel();
        lProjectInfo.DrawingExternalId = aToConvert.GetTertiaryLabel();

        return lProjectInfo;
    } // FromBasicInfo


    public static AppDtoModels.CadModelClient.DrawingInfo FromFullInfo ( this ExportOptions2 aToConvert )
    {
        if ( aToConvert == null )
        {
            return null;
        }

        // Plain properties are copied in the initializer and the rest through Get calls, mirroring
        // the setters used by the CAD model ToBasicInfo.
        var lProjectInfo = new AppDtoModels.CadModelClient.DrawingInfo()
        {
            ExternalID        = aToConvert.ExternalId,
            LevelExternalID   = aToConvert.LevelExternalId,
            Name              = aToConvert.Name,
            DrawingNumber     = aToConvert.GetDrawingNumber(),
            Mapped            = aToConvert.GetMapped(),
            OriginalElevation = aToConvert.GetOriginalElevation()
        };

        // Only vectors that hold a value are converted; an empty Nullable maps to null, so a round
        // trip through ToBasicInfo keeps null vectors null.
        lProjectInfo.Origin        = aToConvert.Origin.HasValue ? Vector3Extensions.ToDrawingInfoVec3( aToConvert.Origin.GetValueOrDefault() ) : null;
        lProjectInfo.UVec          = aToConvert.UVec.HasValue ? Vector3Extensions.ToDrawingInfoVec3( aToConvert.UVec.GetValueOrDefault() ) : null;
        lProjectInfo.VVec          = aToConvert.VVec.HasValue ? Vector3Extensions.ToDrawingInfoVec3( aToConvert.VVec.GetValueOrDefault() ) : null;
        lProjectInfo.Discipline    = aToConvert.Discipline;
        lProjectInfo.SubDiscipline = aToConvert.SubDiscipline;
        lProjectInfo.Type          = DrawingTypeExtensions.ToModelDrawingType( aToConvert.GetDrawingType() );
        lProjectInfo.Scale         = aToConvert.GetScale();

        return lProjectInfo;
    } // FromFullInfo
} // DrawingInfoMappings
