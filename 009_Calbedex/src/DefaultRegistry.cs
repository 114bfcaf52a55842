internal sealed class DefaultRegistry : ValidatorBase<TraceRecord>
{
}
