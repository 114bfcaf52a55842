/*
 * FluentValidation validator for CopiedRecord values, built from a list of TaskRecord rules that
 * the nested FilterGroup holds and its predicates close over. Rule matching compares a record's
 * name and elevation with a rule's title and amount through ComparisonHelpers. Error messages come
 * from lazily cached static delegates in NameSelectors, which render text built from the record's
 * name. The other nested classes wrap similar single-task comparisons around one stored record or
 * task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using FluentValidation;

internal sealed class PropertyMatcher : ValidatorBase<CopiedRecord>
{
	[Serializable]
	private sealed class NameSelectors
	{
		public static readonly NameSelectors Instance = new NameSelectors();

		public static Func<CopiedRecord, string> NameSelectorA;

		public static Func<CopiedRecord, string> NameSelectorB;

		public static Func<CopiedRecord, string> NameSelectorC;

		/// <summary>
		/// Each selector renders a MessageCatalog entry built from the record name and turns a null
		/// result into an empty string before trimming.
		/// </summary>
		internal string SelectNameKey(CopiedRecord record)
		{
			return (MessageCatalog.CreateFromStringD(record.Name).Render() ?? "").Trim();
		}

		internal string SelectUpperKey(CopiedRecord record)
		{
			return (MessageCatalog.CreateFromStringE(record.Name).Render() ?? "").Trim();
		}

		internal string SelectLowerKey(CopiedRecord record)
		{
			return (MessageCatalog.CreateFromStringF(record.Name).Render() ?? "").Trim();
		}
	}

	private sealed class NameFilter
	{
		public TaskRecord Target;

		internal bool IsDifferentName(TaskRecord task)
		{
			return task.GetTitle() != Target.GetTitle();
		}
	}

	private sealed class NumericFilter
	{
		public CopiedRecord Item;

		/// <summary>
		/// Returns false when the task has no amount, so such tasks never match.
		/// </summary>
		internal bool MatchesValue(TaskRecord task)
		{
			double? num = task.GetAmount();
			if (!num.HasValue)
			{
				return false;
			}
			return ComparisonHelpers.MatchesKeyAndValue(Item.Name, Item.GetElevation(), task.GetTitle(), num.Value);
		}
	}

	private sealed class ValueExclusion
	{
		public TaskRecord Reference;

		/// <summary>
		/// True only when both amounts exist and lie outside tolerance; a missing amount on either
		/// side counts as no difference.
		/// </summary>
		internal bool DiffersFromReference(TaskRecord task)
		{
			if (Reference.GetAmount().HasValue && task.GetAmount().HasValue)
			{
				return !ComparisonHelpers.IsWithinTolerance(Reference.GetAmount().Value, task.GetAmount().Value);
			}
			return false;
		}
	}

	private sealed class FilterGroup
	{
		public List<TaskRecord> Filters;

		internal bool AllNamesExcluded(TaskRecord task)
		{
			return PropertyMatcher.IsTitleUnused(task, Filters);
		}

		internal bool NoneMatchCriteria(CopiedRecord record)
		{
			// Records that are no new level are never reported as unmatched.
			if (record.GetIsNewLevel())
			{
				return !PropertyMatcher.MatchesAnyRule(record, Filters);
			}
			return false;
		}

		internal bool AllValuesExcluded(TaskRecord task)
		{
			return PropertyMatcher.DiffersFromAllValues(task, Filters);
		}

		/// <summary>
		/// Evaluates the same test as NoneMatchCriteria.
		/// </summary>
		internal bool NoneMatchValues(CopiedRecord record)
		{
			if (record.GetIsNewLevel())
			{
				return !PropertyMatcher.MatchesAnyRule(record, Filters);
			}
			return false;
		}
	}

	/// <summary>
	/// A new level record (a level to be created) that matches no rule by name and amount must
	/// resolve to an item whose title no rule uses and whose amount is not within tolerance of any
	/// rule's amount. Validation stops at the first failing rule.
	/// </summary>
	public PropertyMatcher(List<TaskRecord> rules)
	{
		FilterGroup group = new FilterGroup();
		group.Filters = rules;
		ClassLevelCascadeMode = CascadeMode.Stop;
		// The ?? assignment stores each selector delegate the first time any PropertyMatcher is
		// built, and later instances reuse it.
		RuleFor(record => record.ResolvedItem).NotNull().When(group.NoneMatchCriteria)
			.WithMessage(NameSelectors.NameSelectorA ?? (NameSelectors.NameSelectorA = NameSelectors.Instance.SelectNameKey));
		RuleFor(record => record.ResolvedItem).Must(group.AllNamesExcluded).When(group.NoneMatchCriteria)
			.WithMessage(NameSelectors.NameSelectorB ?? (NameSelectors.NameSelectorB = NameSelectors.Instance.SelectUpperKey));
		RuleFor(record => record.ResolvedItem).Must(group.AllValuesExcluded).When(group.NoneMatchValues)
			.WithMessage(NameSelectors.NameSelectorC ?? (NameSelectors.NameSelectorC = NameSelectors.Instance.SelectLowerKey));
	}

	/// <summary>
	/// Rules without an amount are skipped. With an empty list, or only amount-less rules, this
	/// returns false and every new level record goes on to the checks above.
	/// </summary>
	private static bool MatchesAnyRule(CopiedRecord clazz, List<TaskRecord> rules)
	{
		return rules.Any((TaskRecord r) => r.GetAmount().HasValue && ComparisonHelpers.MatchesKeyAndValue(clazz.Name, clazz.GetElevation(), r.GetTitle(), r.GetAmount().Value));
	}

	/// <summary>
	/// An empty rule list makes every title count as unused.
	/// </summary>
	private static bool IsTitleUnused(TaskRecord rule, List<TaskRecord> valueMappingRules)
	{
		return valueMappingRules.All((TaskRecord x) => x.GetTitle() != rule.GetTitle());
	}

	/// <summary>
	/// With an empty rule list, All returns true. Otherwise a task without an amount, or any rule
	/// without one, makes the result false and the Must check fails.
	/// </summary>
	private static bool DiffersFromAllValues(TaskRecord rule, List<TaskRecord> parameterValueRules)
	{
		return parameterValueRules.All((TaskRecord x) => rule.GetAmount().HasValue && x.GetAmount().HasValue && !ComparisonHelpers.IsWithinTolerance(rule.GetAmount().Value, x.GetAmount().Value));
	}
}
