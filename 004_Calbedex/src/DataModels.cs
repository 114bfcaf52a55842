/*
 * Plain public fields for one delivery: title, member list, owner, notes, and draft and sent
 * flags.
 */
using System;
using System.Collections.Generic;

internal sealed class DeliveryRecord
{
	public string Title;

	public List<DeliveryMember> Items;

	public bool IsDraft;

	public bool IsSent;

	public DeliveryMember Owner;

	public string Notes;
}





















