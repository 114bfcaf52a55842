/*
 * Extension methods for FluentValidation, in two groups. The first group runs a validator over a
 * list and then returns every result, logs the results, or splits the items into valid ones and
 * failures. The second group adds rule-builder rules for list size, string endings, membership,
 * predicates, distinctness and ids. ValidateAll, ValidateAndPartition and ExcludeInvalid return an
 * empty list for a null input. Most rules are built with Custom, so each rule adds its messages
 * straight to the context and can add several failures per value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;
using FluentValidation.Validators;

internal static class ValidatorExtensions
{
	public static List<ValidationResult> ValidateAndReport<T>(this AbstractValidator<T> validator,
		List<T> list)
	{
		var results = ValidateAll(validator, list);
		// Logs the results before returning them, so the caller gets the same list that was
		// reported.
		ValidationMessages.LogResults(results, DialogOptions.Primary);
		return results;
	}

	public static List<ValidationResult> ValidateAll<T>(this AbstractValidator<T> validator,
		List<T> list)
	{
		var model = default(T);
		var results = new List<ValidationResult>();

		if (list is null)
		{
			return results;
		}

		foreach (var item in list)
		{
			model = item;
			results.Add(validator.Validate(model));
		}

		return results;
	}

	public static ValidationResult ValidateOne<T>(this AbstractValidator<T> validator, T model)
	{
		// Wraps the model in a one-item list, so ValidateAll yields exactly one result and
		// SingleOrDefault returns it.
		var temp = validator.ValidateAll(new List<T>() { model })
			.SingleOrDefault();

		return temp;
	}

	public static bool HasFailures(this List<ValidationResult> results)
	{
		// Returns true as soon as one result is invalid. An empty list gives false.
		return results.Any(r => !r.IsValid);
	}

	public static List<T> ValidateAndPartition<T>(this AbstractValidator<T> validator, List<T> input, out List<Tuple<ValidationFailure, T>> messages)
	{
		var model = default(T);

		var valid = new List<T>();
		messages = new List<Tuple<ValidationFailure, T>>();

		if (input is null)
		{
			return valid;
		}

		foreach (var item in input)
		{
			model = item;

			var items = validator.Validate(model).Errors;
			// Only failures with Error severity count. Items that have only warnings or info
			// failures go into the valid list.
			var errors = items.Where(vr => vr.Severity == Severity.Error).ToList();
			var any = errors.Any();

			if (any)
			{
				FileLogger.Warn($"Fail on validation {model}", null);

				// Only the item's first error is paired with it in messages. Any later errors for
				// the same item are not recorded.
				var vf = errors[0];
				messages.Add(new Tuple<ValidationFailure, T>(vf, model));

			}
			else
			{
				valid.Add(model);
			}
		}

		return valid;
	}

	public static List<T> ExcludeInvalid<T>(this AbstractValidator<T> validator, List<T> input)
	{
		var valid = new List<T>();

		if (input is null)
		{
			return valid;
		}

		string messages = String.Empty;
		foreach (var item in input)
		{
			var errors = validator.Validate(item).Errors.Where(r => r.Severity == Severity.Error).ToList();
			var anyErrors = errors.Any();

			if (anyErrors)
			{
				FileLogger.Warn($"Fail on validation {item}", null);
				// Logs each error on its own line as "item: message", after the general warning
				// for that item.
				foreach (ValidationFailure vf in errors)
				{
					var temp = $"{item}: {vf.ErrorMessage}";
					FileLogger.Warn(temp, null);
					messages += temp + Environment.NewLine;
				}

				continue;
			}

			valid.Add(item);
		}

		return valid;
	}

	public static void ValidateAndThrow<T>(this IValidator<T> helper, T source)
	{
		var results = helper.Validate(source);
		if (!results.IsValid)
		{
			// The ValidationException is built only to format a message from the errors. It then
			// becomes the inner exception of an ArgumentException, so callers catch an argument
			// error.
			var exception = new ValidationException(results.Errors);
			throw new ArgumentException(exception.Message, exception);
		}
	}

	public static IRuleBuilderOptions<T, IList<TElement>> MustHaveMaxCount<T, TElement>(this IRuleBuilder<T, IList<TElement>> source, int maxCount)
	{
		return source.Must((list) =>
		{
			// Inclusive limit: with maxCount 5, a list of 5 passes and a list of 6 fails.
			return list.Count <= maxCount;
		})
		.WithMessage(MessageCatalog.ErrorMessages.TooManyElements());
	}

	// Returns result.IsValid is false if the string doesn't end in any element in the List
	public static IRuleBuilderOptionsConditions<T, string> MustEndWithAnyOf<T>(this IRuleBuilder<T, string> source, List<string> states)
	{
		return source
			.Custom((input, context) =>
			{
				// A null input fails instead of throwing. With states [".a", ".b"], "x.b" passes
				// and "x.c" fails, and the message lists all states joined with commas.
				var result = input != null && states.Any(state => input.EndsWith(state));

				if (!result)
				{
					context.AddFailure($"({input}) must end with {string.Join(",", states)}");
				}
			});
	}

	// Returns result.IsValid is false if the string ends with any element in the List
	public static IRuleBuilderOptionsConditions<T, string> MustNotEndWithAny<T>(this IRuleBuilder<T, string> source, List<string> states)
	{
		return source
			.Custom((input, context) =>
			{
				// Adds a single failure however many of the states match.
				if (states.Any(state => input.EndsWith(state)))
				{
					context.AddFailure($"({input}) must not contain {string.Join(",", states)}");
				}
			});
	}

	// Returns results.IsValid is false if the collection contains the string
	public static IRuleBuilderOptionsConditions<T, T2> MustNotBeInCollection<T, T2>(this IRuleBuilder<T, T2> source, ICollection<T2> invalid)
	{
		return source
			.Custom((input, context) =>
			{
				// Membership is decided by the collection's own Contains, so equality follows that
				// collection's comparer.
				if (invalid.Contains(input))
				{
					context.AddFailure($"{input} must not contain any element that already exists.");
				}
			});
	}

	public static IRuleBuilderOptionsConditions<T, T2> MustBeInCollection<T, T2>(this IRuleBuilder<T, T2> source, ICollection<T2> valid)
	{
		return source
			.Custom((input, context) =>
			{
				if (!valid.Contains(input))
				{
					context.AddFailure($"{input} must be a valid element.");
				}
			});
	}

	public static IRuleBuilderOptionsConditions<T, T2> MustSatisfy<T, T2>(this IRuleBuilder<T, T2> source, Func<T2, bool> predicate)
	{
		return source
			.Custom((input, context) =>
			{
				if (!predicate(input))
				{
					context.AddFailure($"{input} must be a valid element.");
				}
			});
	}

	public static IRuleBuilderOptionsConditions<T, IList<TElement>> ElementsMustSatisfy<T, TElement>(this IRuleBuilder<T, IList<TElement>> source,
		Func<TElement, bool> function,
		string failureMessage)
	{
		return source
			.Custom((input, context) =>
			{
				// invalids is a lazy query, so function runs once for Any and again during the
				// loop. With [1, -2, -3] and e > 0, two failures are added.
				var invalids = input.Where(e => !function(e));
				if (invalids.Any())
				{
					foreach (var invalid in invalids)
					{
						context.AddFailure($"{failureMessage} {invalid}");
					}
				}
			});
	}

	public static IRuleBuilderOptions<T, TProperty> SkipValidation<T, TProperty>(this IRuleBuilderOptions<T, TProperty> source)
	{
		// The condition is always false, so the rule stays declared but never runs.
		return source.When(c => false);
	}

	public static IRuleBuilderOptionsConditions<T, string> MustNotBeEmptyGuid<T>(this IRuleBuilder<T, string> source)
	{
		return source
			.Custom((id, context) =>
			{
				if (string.IsNullOrEmpty(id))
				{
					context.AddFailure("Id " + id + " must not be null.");
				}
				// Only Guid.Empty in the default ToString format is caught. Other formats, such as
				// the braced form, pass this check.
				if (id == Guid.Empty.ToString())
				{
					context.AddFailure("Id " + id + " is the default value for Guid.Empty.");
				}
			});
	}

	public static IRuleBuilderOptionsConditions<T, IList<TElement>> MustBeDistinct<T, TElement>(this IRuleBuilder<T, IList<TElement>> source)
		where TElement : IComparable
	{
		return source.Custom((input, context) =>
			{
				// A null list adds no failure.
				if (input is null)
				{
					return;
				}

				// Compares the distinct count with the total count. For [1, 2, 2, 3, 3, 3], 3 is
				// not equal to 6, and grouping then gives the message "2 3".
				var unique = input.Distinct().Count() == input.Count;

				if (!unique)
				{
					var duplicates = input
						.GroupBy(r => r)
						.Where(d => d.Count() > 1)
						.Select(d => d.Key)
						.ToList();
					var message = string.Join(" ", duplicates);

					context.AddFailure("Duplicate values not permitted: " + message);
				}
			});
	}

	public static IRuleBuilderOptionsConditions<T, string> MustBeSingleChar<T>(this IRuleBuilder<T, string> source)
	{
		return source
			.Custom((id, context) =>
			{
				// Fails when PathHelpers.TryFindControlChar finds a character, and puts that
				// character in the message.
				if (PathHelpers.TryFindControlChar(id, out char? invalid))
				{
					context.AddFailure($"Name ({id}) must not contain an invalid token ({invalid})");
				}
			});
	}
}
