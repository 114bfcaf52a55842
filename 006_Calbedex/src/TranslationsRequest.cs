using System;
using System.Collections.Generic;

internal sealed class TranslationsRequest : EntityBase<LocalizationBundle>
{
    public long ProjectID;
}
