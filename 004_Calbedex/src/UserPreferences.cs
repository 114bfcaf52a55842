using System;
using System.Collections.Generic;

internal sealed class UserPreferences : ProjectNodeBase
{
	public long? LatestProjectID;

	public DateTime? LastLogProjectOpen;
}
