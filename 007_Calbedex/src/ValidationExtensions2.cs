using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;

/// <summary>
/// Provides various extension methods to FluentValidation.
/// </summary>
internal static class ValidationExtensions2
{
    /// <summary>
    /// Validates the list and reports the results.
    /// </summary>
    /// <typeparam name="T">List type.</typeparam>
    /// <param name="val">Validator validator.</param>
    /// <param name="items">List items.</param>
    /// <returns>Validation results.</returns>
    public static List<ValidationResult> ValidateAndReport<T>(this AbstractValidator<T> val, List<T> items)
    {
        List<ValidationResult> results = val.ValidateEach(items);
        // Results are reported before they are returned, so the message box is shown even when the
        // caller goes on to check failures itself.
        ValidationLogger.Report(results, MessageBoxOptions.Ok);
        return results;
    }

    /// <summary>
    /// Validates each item of the list.
    /// </summary>
    /// <typeparam name="T">List type.</typeparam>
    /// <param name="val">Validator validator.</param>
    /// <param name="items">List items.</param>
    /// <returns>Validation results.</returns>
    public static List<ValidationResult> ValidateEach<T>(this AbstractValidator<T> val, List<T> items)
    {
        List<ValidationResult> results = new List<ValidationResult>();

        // A null list gives an empty result rather than an exception, so HasFailures on that
        // result returns false.
        if (items == null)
        {
            return results;
        }

        foreach (T item in items)
        {
            results.Add(val.Validate(item));
        }

        return results;
    }

    /// <summary>
    /// Validates the specified item.
    /// </summary>
    /// <typeparam name="T">Object to validate.</typeparam>
    /// <param name="validator">Validator validator.</param>
    /// <param name="item">Item to validate.</param>
    /// <returns>Validation results.</returns>
    public static ValidationResult ValidateSingle<T>(this AbstractValidator<T> validator, T item)
    {
        // The list always holds exactly one item, so SingleOrDefault returns that item's result. A
        // null item is still validated, because only a null list is skipped.
        return validator.ValidateEach(new List<T> { item }).SingleOrDefault();
    }

    /// <summary>
    /// Checks the specified list of results for errors.
    /// </summary>
    /// <param name="results">Validation results.</param>
    /// <returns>If any validation failed.</returns>
    public static bool HasFailures(this List<ValidationResult> results)
    {
        // A null list throws here; an empty list returns false.
        return results.Any(result => result.IsValid == false);
    }

    /// <summary>
    /// Validates the list of items but only returns those that are valid.
    /// </summary>
    /// <typeparam name="T">Type of items.</typeparam>
    /// <param name="val">Validator.</param>
    /// <param name="items">All items.</param>
    /// <param name="failures">Validation failures.</param>
    /// <returns>List with all sucessfully gathered items.</returns>
    public static List<T> SplitByFailures<T>(this AbstractValidator<T> val, List<T> items, out List<Tuple<ValidationFailure, T>> failures)
    {
        List<T> itemsWithoutErrors = new List<T>();
        failures = new List<Tuple<ValidationFailure, T>>();

        // With a null list, failures is still set to an empty list, so callers can read it without
        // a null check.
        if (items == null)
        {
            return itemsWithoutErrors;
        }

        foreach (T item in items)
        {
            // Only Error severity counts here, so items whose failures are warnings or info still
            // go into the valid list.
            List<ValidationFailure> errors = val.Validate(item).Errors.Where(error => error.Severity == Severity.Error).ToList();
            if (errors.Any())
            {
                Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372469943), item), null);
                // Only the first error is kept per item, so an item with several errors appears
                // once in failures.
                Tuple<ValidationFailure, T> failure = new Tuple<ValidationFailure, T>(errors[0], item);
                failures.Add(failure);
            }
            else
            {
                itemsWithoutErrors.Add(item);
            }
        }

        return itemsWithoutErrors;
    }

    /// <summary>
    /// Validates and logs failures, returning only the valid items.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <param name="validator">Validator.</param>
    /// <param name="items">Items to check.</param>
    /// <returns>The valid items.</returns>
    public static List<T> FilterValid<T>(this AbstractValidator<T> validator, List<T> items)
    {
        List<T> itemsWithoutErrors = new List<T>();

        if (items == null)
        {
            return itemsWithoutErrors;
        }

        foreach (T item in items)
        {
            // As in SplitByFailures, lower severities do not exclude an item; each Error failure
            // is logged on its own line below the item's warning.
            List<ValidationFailure> errors = validator.Validate(item).Errors.Where(error => error.Severity == Severity.Error).ToList();
            if (errors.Any())
            {
                Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372469943), item), null);
                foreach (var e in errors)
                {
                    string text = string.Format(ResourceStringLoader.LookupString(1372469887), item, e.ErrorMessage);
                    Logger.LogWarning(text, null);
                }
            }
            else
            {
                itemsWithoutErrors.Add(item);
            }
        }

        return itemsWithoutErrors;
    }

    /// <summary>
    /// Validates the object and throws if it is invalid.
    /// </summary>
    /// <typeparam name="T">Object type.</typeparam>
    /// <param name="validator">Validator.</param>
    /// <param name="item">Object to validate.</param>
    public static void EnsureValid<T>(this IValidator<T> validator, T item)
    {
        ValidationResult result = validator.Validate(item);
        // Unlike the list helpers, this counts failures of any severity, so even a warning makes
        // it throw.
        if (result.IsValid == false)
        {
            ValidationException ex = new ValidationException(result.Errors);
            // The ValidationException is used for its message and kept as the inner exception, so
            // callers only need to catch ArgumentException but can still reach the failures.
            throw new ArgumentException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Must contain a minimum number of items.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <typeparam name="TElement">TElement.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <param name="minAmount">Minimum amount.</param>
    /// <returns>Rule builder.</returns>
    public static IRuleBuilderOptions<T, IList<TElement>> MinimumCount<T, TElement>(
        this IRuleBuilder<T, IList<TElement>> ruleBuilder, int minAmount)
    {
        // A null list throws here. Example: with minAmount 2, a list of 2 passes and a list of 1
        // fails.
        return ruleBuilder.Must(list => list.Count >= minAmount).WithMessage(MessageFactory.Templates.ToLocalizedText());
    }

    /// <summary>
    /// Must end with one of the given names.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <param name="fileNames">File names.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, string> MustEndWithOneOf<T>(this IRuleBuilder<T, string> ruleBuilder, List<string> fileNames)
    {
        return ruleBuilder.Custom((fileField, context) =>
        {
            // EndsWith with no comparison argument uses the current culture and is case-sensitive,
            // so "a.RVT" does not match ".rvt". A null property value throws here.
            if (fileNames.Any(name => fileField.EndsWith(name)) == false)
            {
                context.AddFailure(ResourceStringLoader.LookupString(1372528857) + fileField + ResourceStringLoader.LookupString(1372470049) + string.Join(ResourceStringLoader.LookupString(1372523730), fileNames));
            }
        });
    }

    /// <summary>
    /// Must not end with any of the given extensions.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <param name="ruleBuilder">rule builder.</param>
    /// <param name="extensionNames">extension names.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, string> MustNotEndWithAny<T>(this IRuleBuilder<T, string> ruleBuilder, List<string> extensionNames)
    {
        return ruleBuilder.Custom((fileField, context) =>
        {
            // The same culture-sensitive, case-sensitive match as MustEndWithOneOf, so an ending
            // in different case is let through.
            if (extensionNames.Any(name => fileField.EndsWith(name)))
            {
                context.AddFailure(ResourceStringLoader.LookupString(1372528857) + fileField + ResourceStringLoader.LookupString(1372470010) + string.Join(ResourceStringLoader.LookupString(1372523730), extensionNames));
            }
        });
    }

    /// <summary>
    /// Must be one of the given items.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <typeparam name="T2">T2.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <param name="items">Items.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, T2> MustBeIn<T, T2>(this IRuleBuilder<T, T2> ruleBuilder, ICollection<T2> items)
    {
        return ruleBuilder.Custom((item, context) =>
        {
            // Membership uses the collection's own Contains, so a HashSet built with a comparer
            // applies that comparer, while a List uses default equality.
            if (items.Contains(item) == false)
            {
                context.AddFailure(string.Format(ResourceStringLoader.LookupString(1372470204), item));
            }
        });
    }

    /// <summary>
    /// Must not be one of the given items.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <typeparam name="T2">T2.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <param name="items">Items.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, T2> MustNotBeIn<T, T2>(
        this IRuleBuilder<T, T2> ruleBuilder, ICollection<T2> items)
    {
        return ruleBuilder.Custom((item, context) =>
        {
            if (items.Contains(item))
            {
                context.AddFailure(string.Format(ResourceStringLoader.LookupString(1372470149), item));
            }
        });
    }

    /// <summary>
    /// Must satisfy the given delegate.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <typeparam name="T2">T2.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <param name="delegate">Delegate.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, T2> MustSatisfy<T, T2>(
        this IRuleBuilder<T, T2> ruleBuilder, Func<T2, bool> @delegate)
    {
        return ruleBuilder.Custom((item, context) =>
        {
            if (!@delegate(item))
            {
                context.AddFailure(string.Format(ResourceStringLoader.LookupString(1372470098), item));
            }
        });
    }

    /// <summary>
    /// All items of the collection must satisfy the given delegate.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <typeparam name="TElement">TElement.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <param name="delegate">Delegate.</param>
    /// <param name="collectionName">Collection name.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, IList<TElement>> MustAllSatisfy<T, TElement>(
        this IRuleBuilder<T, IList<TElement>> ruleBuilder, Func<TElement, bool> @delegate, string collectionName)
    {
        return ruleBuilder.Custom(
            (list, context) =>
            {
                // This query is deferred, so Any and the loop each run the delegate again; a
                // delegate with side effects or a changing list will see more than one pass.
                var itemsbad = list.Where(item => !@delegate(item));
                if (itemsbad.Any())
                {
                    // One failure is added per element that does not satisfy the delegate, so
                    // three bad items give three messages, each naming the collection.
                    foreach (var item in itemsbad)
                    {
                        context.AddFailure(string.Format(ResourceStringLoader.LookupString(1372553715), collectionName, item));
                    }
                }
            });
    }

    /// <summary>
    /// Disables the given validation.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <typeparam name="TProperty">TProperty.</typeparam>
    /// <param name="builder">Builder.</param>
    /// <returns>Builder options.</returns>
    public static IRuleBuilderOptions<T, TProperty> NeverApply<T, TProperty>(this IRuleBuilderOptions<T, TProperty> builder)
    {
        // The condition is always false, so the rule before it never runs. When applies to the
        // rule it is attached to.
        return builder.When(
            obj =>
            {
                return false;
            });
    }

    /// <summary>
    /// Must have unique ids.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <typeparam name="TElement">TElement.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, IList<TElement>> MustBeUnique<T, TElement>
        (this IRuleBuilder<T, IList<TElement>> ruleBuilder) where TElement : IComparable
    {
        return ruleBuilder.Custom(
            (list, context) =>
            {
                // A null list passes this rule; pairing it with a not-null rule is needed if null
                // is to fail.
                if (list == null)
                {
                    return;
                }

                // Equal counts after Distinct mean no element repeats. Distinct and GroupBy both
                // use the element's default equality, so IComparable is not what decides
                // duplicates. Example: [1, 2, 2, 3, 3, 3] has a distinct count of 3 against a
                // count of 6, so it fails and reports 2 and 3 once each.
                if (list.Distinct().Count() == list.Count == false)
                {
                    var duplicates = list.GroupBy(x => x).Where(grp => grp.Count() > 1).Select(grp => grp.Key).ToList();
                    string total = string.Join(ResourceStringLoader.LookupString(1372523730), duplicates);
                    context.AddFailure(ResourceStringLoader.LookupString(1372469254) + total);
                }
            });
    }

    /// <summary>
    /// Validates that the string is not null or empty and is not the empty guid.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, string> MustBeNonEmptyGuid<T>(this IRuleBuilder<T, string> ruleBuilder)
    {
        return ruleBuilder.Custom((str, context) =>
        {
            // Both checks run, but an empty string cannot equal the empty guid text, so at most
            // one failure is added.
            if (string.IsNullOrEmpty(str))
            {
                context.AddFailure(ResourceStringLoader.LookupString(1372469341) + str + ResourceStringLoader.LookupString(1372469327));
            }

            // This is an ordinal comparison with the default "D" format, all zeros and lowercase,
            // so an empty guid written with braces or in another format is not caught.
            if (str == Guid.Empty.ToString())
            {
                context.AddFailure(ResourceStringLoader.LookupString(1372469341) + str + ResourceStringLoader.LookupString(1372469295));
            }
        });
    }

    /// <summary>
    /// Validates that the string contains no control character.
    /// </summary>
    /// <typeparam name="T">T.</typeparam>
    /// <param name="ruleBuilder">Rule builder.</param>
    /// <returns>Rule builder with conditions.</returns>
    public static IRuleBuilderOptionsConditions<T, string> MustBeChar<T>(this IRuleBuilder<T, string> ruleBuilder)
    {
        return ruleBuilder.Custom((str, context) =>
        {
            char? badChar;
            // The control character found is put into the failure message together with the whole
            // string.
            if (PathUtilities.FindControlCharacter(str, out badChar))
            {
                context.AddFailure(string.Format(ResourceStringLoader.LookupString(1372470253), str, badChar));
            }
        });
    }
}
