using FluentValidation;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Compares items by one projected value instead of by the items themselves.
/// </summary>
internal sealed class ProjectedEqualityComparer<T0> : EqualityComparer<T0>
{
    private readonly Func<T0, object> _OurProperty;

    public ProjectedEqualityComparer(Func<T0, object> OurProperty)
    {
        _OurProperty = OurProperty;
    }

    public override bool Equals(T0 item1, T0 item2)
    {
        // Equality and hashing both go through the projection, so items count as equal when their
        // projected values are equal. The projection must not return null, because Equals and
        // GetHashCode are called on its result.
        return _OurProperty(item1).Equals(_OurProperty(item2));
    }

    public override int GetHashCode(T0 item)
    {
        return _OurProperty(item).GetHashCode();
    }
}

internal static class ValidationExtensions2
{
    /// <summary>
    /// Validates the list of items using the FluentValidation syntax
    /// and reports the results to the user.
    /// </summary>
    /// <typeparam name="T">Type of validator</typeparam>
    /// <param name="fluentValidator">A validator that implements the AbstractValidator interface</param>
    /// <param name="items">List of items to validate</param>
    /// <returns>A list of validation result for each item in the input</returns>
    public static List<ValidationResult> ValidateAllAndReport<T>(this AbstractValidator<T> fluentValidator, List<T> items)
    {
        var results = fluentValidator.ValidateEach(items);
        // Results are shown to the user before being returned, whether or not any item failed.
        ValidationReporter.Report(results, MessageBoxPreset.Affirmative);
        return results;
    }

    /// <summary>
    /// Validates the list of items using the FluentValidation syntax
    /// returning the raw validation results
    /// </summary>
    /// <typeparam name="T">Type of validator</typeparam>
    /// <param name="fluentValidator">A validator that implements the AbstractValidator interface</param>
    /// <param name="items">List of items to validate</param>
    /// <returns>A list of validation result for each item in the input</returns>
    public static List<ValidationResult> ValidateEach<T>(this AbstractValidator<T> fluentValidator, List<T> items)
    {
        var results = new List<ValidationResult>();
        // A null list gives an empty result list, never null.
        if (items is null)
        {
            return results;
        }
        foreach (var item in items)
        {
            results.Add(fluentValidator.Validate(item));
        }
        return results;
    }

    public static ValidationResult ValidateSingle<T>(this AbstractValidator<T> fluentValidator, T item)
    {
        // ValidateEach yields exactly one result for a one-item list, so SingleOrDefault never
        // sees more than one.
        return fluentValidator.ValidateEach(new List<T> { item }).SingleOrDefault();
    }

    /// <summary>
    /// An empty result list gives false.
    /// </summary>
    public static bool AnyInvalid(this List<ValidationResult> items)
    {
        return items.Any(result => !result.IsValid);
    }

    /// <summary>
    /// validates the the list of input items and returns an invalid list for
    /// the failing elements.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="fluentValidator"></param>
    /// <param name="items"></param>
    /// <param name="validationErrors">List of tuples with validations errors, that will be empty if none</param>
    /// <returns>a list of valid items</returns>
    public static List<T> ValidateSplitFailures<T>(this AbstractValidator<T> fluentValidator, List<T> items, out List<Tuple<ValidationFailure, T>> validationErrors)
    {
        var validatedItems = new List<T>();
        validationErrors = new List<Tuple<ValidationFailure, T>>();
        // validationErrors is assigned before this return, so the out list is empty rather than
        // null on null input.
        if (items is null)
        {
            return validatedItems;
        }
        foreach (var item in items)
        {
            // Only Error severity counts here, so an item whose failures are all Warning or Info
            // is kept as valid.
            var failures = fluentValidator.Validate(item).Errors
                .Where(x => x.Severity == Severity.Error)
                .ToList();
            if (CollectionHelpers.HasItems(failures))
            {
                Logger.Warning($"{item} is invalid", null);
                // Only the first error of each failing item is kept in validationErrors; the rest
                // are dropped.
                var failure = new Tuple<ValidationFailure, T>(failures[0], item);
                validationErrors.Add(failure);
            }
            else
            {
                validatedItems.Add(item);
            }
        }
        return validatedItems;
    }

    /// <summary>
    /// Same functionality as ValidateSplitFailures but logging the invalid
    /// data and the reason.
    /// </summary>
    /// <typeparam name="T">Type of validator</typeparam>
    /// <param name="fluentValidator">A validator that implements the AbstractValidator interface</param>
    /// <param name="items">List of items to validate</param>
    /// <returns>a list of valid items</returns>
    public static List<T> FilterValidItems<T>(this AbstractValidator<T> fluentValidator, List<T> items)
    {
        var validatedItems = new List<T>();
        if (items is null)
        {
            return validatedItems;
        }

        var message = string.Empty;
        foreach (var item in items)
        {
            var failures = fluentValidator.Validate(item).Errors
                .Where(x => x.Severity == Severity.Error)
                .ToList();
            if (CollectionHelpers.HasItems(failures))
            {
                Logger.Warning($"{item} is invalid", null);
                // After the per-item warning, each error is logged on its own line as "item -
                // message".
                foreach (var failure in failures)
                {
                    var messageAdd = $"{item} - {failure.ErrorMessage}";
                    Logger.Warning(messageAdd, null);
                    message += messageAdd + System.Environment.NewLine;
                }
            }
            else
            {
                validatedItems.Add(item);
            }
        }
        return validatedItems;
    }

    public static void ValidateOrThrow<T>(this IValidator<T> fluentValidator, T item)
    {
        var result = fluentValidator.Validate(item);
        if (!result.IsValid)
        {
            var ex = new ValidationException(result.Errors);
            // The ValidationException becomes the inner exception, so callers catching
            // ArgumentException can still reach the full error list.
            throw new ArgumentException(ex.Message, ex);
        }
    }

    /// <summary>
    /// FluentValidation validator for limiting the number of items in the list.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TElement"></typeparam>
    /// <param name="fluentValidatorRuleBuilder"></param>
    /// <param name="listMaxLimit"></param>
    /// <returns></returns>
    public static IRuleBuilderOptions<T, IList<TElement>> MaxCountRule<T, TElement>(this IRuleBuilder<T, IList<TElement>> fluentValidatorRuleBuilder, int listMaxLimit)
    {
        // The comparison is strict: with listMaxLimit 5, a list of 4 items passes and a list of 5
        // fails.
        return fluentValidatorRuleBuilder
            .Must(list => list.Count < listMaxLimit)
            .WithMessage("This item cannot contain {ComparisonValue} or more items");
    }

    /// <summary>
    /// FluentValidation validator checking that the export settings hold
    /// positive numbers and a note.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="fluentValidatorRuleBuilder"></param>
    /// <returns></returns>
    public static IRuleBuilderOptionsConditions<T, ViewExportSettings> ApplyIntegrityChecks<T>(this IRuleBuilder<T, ViewExportSettings> fluentValidatorRuleBuilder)
    {
        // The three checks run independently, so one settings object can yield up to three
        // failures. GetNote must return a non-null string.
        return fluentValidatorRuleBuilder.Custom((settings, context) =>
        {
            if (settings.GetOptionalNumber() <= 0)
            {
                context.AddFailure("Optional number must be greater than zero");
            }
            if (settings.GetNote().Length <= 0)
            {
                context.AddFailure("Note must not be empty");
            }
            if (settings.GetNumber() <= 0)
            {
                context.AddFailure("Number must be greater than zero");
            }
        });
    }

    public static IRuleBuilderOptionsConditions<T, string> AllowedValues<T>(this IRuleBuilder<T, string> fluentValidatorRuleBuilder, List<string> approvedExtensions)
    {
        return fluentValidatorRuleBuilder.Custom((path, context) =>
        {
            // EndsWith here is case- and culture-sensitive, so a path ending ".RVT" does not match
            // an approved ".rvt".
            if (!approvedExtensions.Any((ex) => path.EndsWith(ex)))
            {
                context.AddFailure("file extension '" + path + "' is not an approved type. " + String.Join(", ", approvedExtensions));
            }
        });
    }

    public static IRuleBuilderOptionsConditions<T, T2> RequireInCollection<T, T2>(this IRuleBuilder<T, T2> fluentValidatorRuleBuilder, ICollection<T2> collection)
    {
        return fluentValidatorRuleBuilder.Custom((item, context) =>
        {
            if (!collection.Contains(item))
            {
                context.AddFailure($"Item '{item}' is not in the collection");
            }
        });
    }

    public static IRuleBuilderOptionsConditions<T, T2> ExcludeFromCollection<T, T2>(this IRuleBuilder<T, T2> fluentValidatorRuleBuilder, ICollection<T2> collection)
    {
        return fluentValidatorRuleBuilder.Custom((item, context) =>
        {
            if (collection.Contains(item))
            {
                context.AddFailure($"Item '{item}' is already in the collection");
            }
        });
    }

    /// <summary>
    /// Adds a failure for the item when the check returns false.
    /// </summary>
    /// <typeparam name="T">Type of validator</typeparam>
    /// <typeparam name="T2">Type of the Item being validated </typeparam>
    /// <param name="fluentValidatorRuleBuilder"></param>
    /// <param name="trueCheckValidator">Lambda that checks for false criteria</param>
    /// <returns></returns>
    public static IRuleBuilderOptionsConditions<T, T2> MustSatisfy<T, T2>(this IRuleBuilder<T, T2> fluentValidatorRuleBuilder, Func<T2, bool> trueCheckValidator)
    {
        return fluentValidatorRuleBuilder.Custom((item, context) =>
        {
            // The predicate returns true for a valid item. The failure message uses the item's
            // ToString text.
            if (!trueCheckValidator(item))
            {
                context.AddFailure($"Item '{item}' was not valid.");
            }
        });
    }

    public static IRuleBuilderOptionsConditions<T, IList<T2>> MustMatchPredicate<T, T2>(this IRuleBuilder<T, IList<T2>> fluentValidatorRuleBuilder, Func<T2, bool> trueCheckValidator, string customMessage)
    {
        return fluentValidatorRuleBuilder.Custom((items, context) =>
        {
            // failedItems is deferred, so Any and the loop below each run the predicate again over
            // the list.
            var failedItems = items.Where(item => !trueCheckValidator(item));
            if (failedItems.Any())
            {
                foreach (var failedItem in failedItems)
                {
                    context.AddFailure($"{customMessage}: {failedItem}");
                }
            }
        });
    }

    /// <summary>
    /// Disables the preceding rules in the validation chain.
    /// </summary>
    /// <typeparam name="T">Type of validator</typeparam>
    /// <typeparam name="T2">Type of the Item being validated</typeparam>
    /// <param name="FluentValidationRuleBuilderOptions"></param>
    /// <returns></returns>
    public static IRuleBuilderOptions<T, T2> DisableRule<T, T2>(this IRuleBuilderOptions<T, T2> FluentValidationRuleBuilderOptions)
    {
        // The condition is always false. ApplyConditionTo.AllValidators extends it to every
        // validator earlier in this rule chain, so none of them run.
        return FluentValidationRuleBuilderOptions.When(y => false, ApplyConditionTo.AllValidators);
    }

    /// <summary>
    /// Checks that the string holds a Guid that is neither missing nor empty.
    /// </summary>
    /// <typeparam name="T">Type of validator</typeparam>
    /// <param name="fluentValidatorRuleBuilder"></param>
    /// <returns></returns>
    public static IRuleBuilderOptionsConditions<T, string> NotEmptyGuid<T>(this IRuleBuilder<T, string> fluentValidatorRuleBuilder)
    {
        return fluentValidatorRuleBuilder.Custom((guid, context) =>
        {
            // A null or empty string adds only this failure, since it can never equal the
            // empty-Guid text below.
            if (string.IsNullOrEmpty(guid))
            {
                context.AddFailure("Guid '" + guid + "' not set ");
            }
            // This compares against the default hyphenated lower-case text of Guid.Empty, so an
            // empty Guid written in another format or case does not match.
            if (guid == Guid.Empty.ToString())
            {
                context.AddFailure("Guid '" + guid + "' not set to empty");
            }
        });
    }

    /// <summary>
    /// denies a list that contains duplicate items
    /// </summary>
    /// <typeparam name="T">Type of validator</typeparam>
    /// <typeparam name="TElement">Type of item we're validating</typeparam>
    /// <param name="fluentValidatorRuleBuilder"></param>
    /// <returns></returns>
    public static IRuleBuilderOptionsConditions<T, IList<TElement>> NoDuplicates<T, TElement>(this IRuleBuilder<T, IList<TElement>> fluentValidatorRuleBuilder) where TElement : IComparable
    {
        return fluentValidatorRuleBuilder.Custom((list, context) =>
        {
            // A null list passes this rule, so a separate NotNull rule is needed to reject it.
            if (list is null)
            {
                return;
            }
            // Distinct and GroupBy use the default equality of TElement, not its IComparable
            // order. For [a, b, a, c, c] there are 3 distinct of 5 items, so the failure lists "a,
            // c".
            var hasDuplicates = list.Distinct().Count() != list.Count;
            if (hasDuplicates)
            {
                var duplicates = list.GroupBy(i => i).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                var duplicateList = string.Join(", ", duplicates);
                context.AddFailure("Has duplicate properties: " + duplicateList);
            }
        });
    }
}
