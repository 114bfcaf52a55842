using System;
using System.Collections.Generic;

internal sealed class LanguageRequest : EntityBase<LanguageEntry>
{
	public long ProjectID;
}
