using System.Collections.Generic;

internal sealed class CommandAttributeFilter : EmptyStringContractResolver
{
}
