/*
 * Validator over ExportDialog built on ValidatorBase, holding a message list.
 */
using System.Collections.Generic;

internal sealed class RuleValidator : ValidatorBase<ExportDialog>
{
    private readonly List<string> _messages;

    public RuleValidator(bool includeHidden)
    {
    }
}
