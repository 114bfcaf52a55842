namespace Calbedex.Plugins.Core.RPC
{
    // The service's enums for the RPC models of this namespace, with the numbers that the service
    // clients (XmlUpload, c.CadServiceClient) declare for them.
    public enum BuildingStatusEnum
    {
        InvalidValue = 0,
        Empty = 1,
        ProcessingModels = 2,
        ProcessingPreview = 3,
        AwaitingAcceptance = 4,
        ProcessingFull = 5,
        Failed = 6,
        Ready = 7,
    }

    public enum DrawingTypeEnum
    {
        Drawing = 0,
        FloorPlan = 1,
        CeilingPlan = 2,
        EngineeringPlan = 3,
        AreaPlan = 4,
        Elevation = 5,
        Section = 20,
        Detail = 21,
        Sheet = 30,
    }

    public enum FileTypeEnum
    {
        Revit = 1,
        DWG = 2,
        Image = 3,
        IFC = 4,
        Paper = 5,
        ArchiCAD = 6,
        Navisworks = 7,
        Tekla = 8,
        PropertyAddon = 9,
        LandXML = 10,
        CalbedexBIM = 11,
    }

    public enum LevelUserTypeEnum
    {
        Invalid = 0,
        Unknown = 1,
        Normal = 2,
        InsertedStorey = 3,
        TopStorey = 4,
        Mezzanin = 5,
        CrawlSpace = 6,
        Parterre = 7,
    }

    public enum ViewSiteApplicationTypeEnum
    {
        Unknown = 0,
        CalbedexQA = 1,
        CalbedexBV = 2,
        CyvaNix = 3,
        CalbedexBP = 4,
        CalbedexFreeBIM = 5,
    }
}
