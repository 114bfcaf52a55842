/*
 * Operation result that carries a list of model references as UserGroups; the list reference is
 * stored and returned as given.
 */
using System.Collections.Generic;

internal sealed class UserGroupHolder : OperationResult
{
	private List<ModelRef> userGroups;

	public List<ModelRef> UserGroups
	{
		get
		{
			return userGroups;
		}
		set
		{
			userGroups = value;
		}
	}
}
