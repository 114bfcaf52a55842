using System;
using System.Linq;
using System.Collections.Generic;
using FluentValidation;
using FluentValidation.Results;

/// <summary>
/// Class to facilitate calling FluentValidation (https://github.com/FluentValidation/FluentValidation/blob/main/docs/index.md)
/// </summary>
internal static class ValidatorExtensions
{
    /// <summary>
    /// Validates every item of the list and reports the results.
    /// </summary>
    public static List<ValidationResult> ValidateListAndReport<T>(this AbstractValidator<T> a, List<T> b)
    {
        // Every item is validated before anything is reported, so the report covers the whole list
        // at once; the full result list is returned, including passing items.
        List<ValidationResult> validationResults = a.ValidateEach(b);
        ResultReporter.WriteErrorMessage(validationResults, ErrorCodes.ValidationFailed);
        return validationResults;
    }
    
    /// <summary>
    /// Returns one result per item in list order, so results can be matched to items by index. A
    /// null list gives an empty list rather than an exception.
    /// </summary>
    public static List<ValidationResult> ValidateEach<T>(this AbstractValidator<T> a, List<T> b)
    {
        var validationResults = new List<ValidationResult>();

        if (b == null) return validationResults;

        foreach (T t in b)
        {
            validationResults.Add(a.Validate(t));
        }

        return validationResults;
    }

    /// <summary>
    /// This is a convenience method for validating a single object.
    /// Note that it passes in 1 object (b) into a List and then returns
    /// the single validation result for it
    /// </summary>
    public static ValidationResult ValidateSingle<T>(this AbstractValidator<T> a, T b)
    {
        // The list always holds exactly one item here, so SingleOrDefault returns that item's
        // result and never the default.
        return a.ValidateEach(new List<T> { b }).SingleOrDefault();
    }
    
    /// <summary>
    /// This method returns false when the collection passed to it has zero
    /// elements that failed (meaning all passed, meaning collection is valid).
    /// It returns true when at least 1 validation result failed
    /// </summary>
    /// <param name="a">A List of ValidationResult</param>
    public static bool HasInvalidResults(this List<ValidationResult> a)
    {
        // An empty list has no invalid results, so it counts as valid and this returns false.
        return a.Any(x => !x.IsValid);
    }

    /// <summary>
    /// This method validates each object and returns the objects that passed validation.
    /// The objects that failed are returned in c as tuples together with
    /// their first error
    /// </summary>
    public static List<T> SplitByValidity<T>(this AbstractValidator<T> a, List<T> b, out List<Tuple<ValidationFailure, T>> c) 
    {
        var validPassed = new List<T>();
        // c is assigned before the null check so callers always receive a non-null list, even when
        // b is null.
        c = new List<Tuple<ValidationFailure, T>>();

        if (b == null) return validPassed;

        foreach (T t in b)
        {
           var errors = a.Validate(t).Errors
                .Where(x => x.Severity == Severity.Error).ToList();

            if (errors.Any())
            {
                Logger.LogNotification($"{t} failed validation", null);
                
                    c.Add(new Tuple<ValidationFailure, T>(errors[0], t));
            }
            else
            {
                validPassed.Add(t);
            }
        }

        return validPassed;
    }

    /// <summary>
    /// Like SplitByValidity, but every error of a failed item is logged instead of only the first,
    /// and failed items are dropped.
    /// </summary>
    public static List<T> KeepValidItems<T>(this AbstractValidator<T> a, List<T> b)
    {
        var validPassed = new List<T>();

        if (b == null) return validPassed;

        string errorInfo = string.Empty;
        foreach (T t in b)
        {
            var errors = a.Validate(t).Errors.Where(x => x.Severity == Severity.Error).ToList();

            if (errors.Any())
            {
                Logger.LogNotification($"{t} failed validation", null);
                foreach (ValidationFailure e in errors)
                {
                    string s = $"Error on {t}: {e.ErrorMessage} \n";
                    Logger.LogNotification(s, null);
                    errorInfo += s + "\n";
                }
            }
            else
            {
                validPassed.Add(t);
            }
        }
        return validPassed;
    }

    /// <summary>
    /// Only the message and inner exception are carried over, so callers catching ArgumentException
    /// receive the FluentValidation details without having to handle ValidationException.
    /// </summary>
    public static void EnsureValid<TProperty>(this IValidator<TProperty> a, TProperty b)
    {
        var validationResult = a.Validate(b);

        if (!validationResult.IsValid)
        {
            var strippedValidationException = new ValidationException(validationResult.Errors);
            throw new ArgumentException(strippedValidationException.Message, strippedValidationException);
        }
    }

    /// <summary>
    /// This method checks that a collection has fewer than maxCount items
    /// </summary>
    public static IRuleBuilderOptions<T, IList<TElement>> MaxCount<T, TElement>(this IRuleBuilder<T, IList<TElement>> a, int maxCount)
    {
        // The comparison is strict, so a collection with exactly maxCount items fails; with
        // maxCount 3, two items pass and three fail.
        return a.Must(b => b.Count < maxCount)
            .WithMessage(Messages.MaxCountExceeded.GetText());
    }

    /// <summary>
    /// Checks the record has a level assigned, a type name that is not empty
    /// and a height greater than 0
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, ModelRecord> RequireValidPayload<T>(this IRuleBuilder<T, ModelRecord> a)
    {
        // The checks are independent, so one record can collect up to three failures. GetTypeName
        // must return a non-null string, or Length throws.
        return a.Custom((x, b) =>
        {
            if (x.GetLevelId() <= 0)
            {
                b.AddFailure("No level assigned");
            }

            if (x.GetTypeName().Length <= 0)
            {
                b.AddFailure("Empty type name");
            }

            if (x.GetHeight() <= 0)
            {
                b.AddFailure("Height is 0");
            }
        });
    }

    /// <summary>
    /// This method checks that a value ends with one of the entries
    /// of the provided list
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, string> MustBeInList<T>(this IRuleBuilder<T, string> a, List<string> b)
    {
        return a.Custom((x, c) =>
        {
            // This is a suffix match rather than equality, so any value that ends with a listed
            // entry passes. An empty list rejects every value.
            if (!b.Any(y => x.EndsWith(y)))
            {
                c.AddFailure($"Grid Type {x} was not expected. Expected grid types: {string.Join(",", b)}");
            }

        });
    }

    /// <summary>
    /// This method asserts that an item is NOT in a provided collection
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, T2> MustNotBeInCollection<T, T2>(this IRuleBuilder<T, T2> a, ICollection<T2> b)
    {
         // Adds no failure when the value is absent; the check relies on the collection's own
         // Contains equality.
         return a.Custom((x, c) =>
        {
            if (b.Contains(x))
            {
                c.AddFailure($"Item duplicated: {x}");
            }
        });
    }

    /// <summary>
    /// This method asserts that an item IS in a provided collection
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, T2> MustBeInCollection<T, T2>(this IRuleBuilder<T, T2> a, ICollection<T2> b)
    {
        return a.Custom((x, c) =>
        {
            if (!b.Contains(x))
            {
                c.AddFailure($"Item expected in list was not there: {x}");
            }
        });
    }

    /// <summary>
    /// This method asserts that an item PASSES an expected predicate
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, T2> MustSatisfy<T, T2>(this IRuleBuilder<T, T2> a, Func<T2, bool> b)
    {
        return a.Custom((x, c) =>
        {
            if (!b(x))
            {
                c.AddFailure($"Item did not satisfy predicate: {x}");
            }
        });
    }

    /// <summary>
    /// This method adds a failure for every element of a collection
    /// that does not pass the predicate
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, IList<TElement>> MustSatisfyEach<T, TElement>(this IRuleBuilder<T, IList<TElement>> a, Func<TElement, bool> b, string message)
    {
        return a.Custom((x, c) =>
        {
            // The predicate is evaluated lazily, so Any and the foreach each run it again; it
            // should be free of side effects. One failure is added per failing element.
            var failing = x.Where(y => !b(y));
            if (failing.Any())
            {
                foreach (TElement item in failing)
                {
                    c.AddFailure(string.Format("{0}: {1}", message, item));
                }
            }
        });
    }

    /// <summary>
    /// Makes the rule never apply
    /// </summary>
    public static IRuleBuilderOptions<T, TProperty> NeverApply<T, TProperty>(this IRuleBuilderOptions<T, TProperty> a)
    {
        // The condition is always false, so the rule is built but never runs, and it never
        // produces failures.
        return a.When(x => false);
    }

    /// <summary>
    /// This method checks that a value is neither null, empty nor Guid.Empty
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, string> MustBeGuid<T>(this IRuleBuilder<T, string> a)
    {
        return a.Custom((x, b) =>
        {
            // The two checks are independent, but a null or empty value can never equal
            // Guid.Empty's text, so at most one failure is added. The value is not parsed as a
            // Guid.
            if (string.IsNullOrEmpty(x))
            {
                b.AddFailure("Item " + x + " is null or empty");
            }

            // Guid.ToString uses the lowercase hyphenated form, so an all-zero Guid in another
            // format or case is not caught here.
            if (x == Guid.Empty.ToString())
            {
                b.AddFailure("Item " + x + " is Guid.Empty");
            }
        });
    }

    /// <summary>
    /// This method checks that a collection holds no duplicated values
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, IList<TElement>> MustBeUnique<T, TElement>(this IRuleBuilder<T, IList<TElement>> a) where TElement : IComparable
    {
        return a.Custom((x, c) =>
        {
            if (x == null)
            {
                // A null collection passes; attach a separate NotNull rule if null must be
                // rejected.
                return;
            }

            if (x.Distinct().Count() != x.Count)
            {
                // Each duplicated value is listed only once however often it occurs; for values
                // 1,2,2,3,3,3 the message is "Duplicate values: 2,3".
                List<TElement> duplicates = x.GroupBy(y => y)
                    .Where(g => g.Count() > 1)
                    .Select(g => g.Key)
                    .ToList();
                string joined = string.Join(",", duplicates);
                c.AddFailure("Duplicate values: " + joined);
            }
        });
    }
}
