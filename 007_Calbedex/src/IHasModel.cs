/// <summary>
/// Exposes an object's resettable model through GetModel.
/// </summary>
internal interface IHasModel { IResettable GetModel(); }
