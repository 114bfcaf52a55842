/// <summary>
/// Numbers each application kind exactly as ApplicationTypeEnum does, so an integer cast between
/// the two lands on the matching member; five members carry LabelAttribute4 labels.
/// </summary>
public enum ApplicationKind
{
    Unknown = 0,
    [LabelAttribute4("CalbedexQA")]
    CalbedexQa = 1,
    [LabelAttribute4("CalbedexBV")]
    CalbedexBv = 2,
    [LabelAttribute4("CyvaNix")]
    CyvaNix = 3,
    [LabelAttribute4("CalbedexBP")]
    CalbedexBp = 4,
    [LabelAttribute4("CalbedexFreeBIM")]
    CalbedexFreeBim = 5,
    BraroBex = 666
}
