/// <summary>
/// Rents and returns untyped objects, so callers cast whatever Rent gives back.
/// </summary>
internal interface IReferenceSlot { object Rent(); void Return(object item); }
