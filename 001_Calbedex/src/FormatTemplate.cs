/// <summary>
/// Holds a template string with numbered arguments and converts it to and from a line-based text
/// form. Create copies the arguments into a dictionary keyed by their position, renders the
/// instance through ToString, then reparses that text with Parse and throws unless the template and
/// every argument come back equal. Parse turns text back into an instance, but it falls back to an
/// unparsed instance holding the raw text when the text lacks the leading marker, a line is
/// malformed, an index repeats or the template line is missing. Format then substitutes the parsed
/// arguments into a composite format string in key order.
/// </summary>
internal sealed class FormatTemplate
{
    /// <summary>
    /// For an unparsed instance this holds the whole raw input text.
    /// </summary>
    public string Template;

    /// <summary>
    /// Keys are the arguments' positions in the original array, and Format orders the values by
    /// these keys.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, object> Arguments = new System.Collections.Generic.Dictionary<int, object>();

    /// <summary>
    /// Only Parse sets this, and only on success; while it is false, Format returns its format
    /// argument unchanged.
    /// </summary>
    public bool IsParsed;

    /// <summary>
    /// A null instance, or a null ToString result, converts to an empty string rather than to null.
    /// </summary>
    public static implicit operator string(FormatTemplate template)
    {
        string result;
        if (template != null)
        {
            result = template.ToString();
        }
        else
        {
            result = null;
        }
        string result2;
        if ((result2 = result) == null)
        {
            result2 = string.Empty;
        }
        return result2;
    }

    public override string ToString()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(StringResolver.Resolve(539554786) + Encode(Template) + StringResolver.Resolve(539593483));
        stringBuilder.Append(string.Join(StringResolver.Resolve(539593483), System.Linq.Enumerable.Select(Arguments, (System.Collections.Generic.KeyValuePair<int, object> pair) => pair.Key + StringResolver.Resolve(539581445) + Encode(pair.Value))));
        // Trailing '\n' characters are trimmed because Parse splits on '\n', and an empty final
        // line would make ParseLine return null and turn the whole text into an unparsed template.
        return stringBuilder.ToString().TrimEnd('\n');
    }

    public static FormatTemplate Create(string template, object[] args)
    {
        FormatTemplate result = new FormatTemplate
        {
            Template = template
        };
        int num = 0;
        foreach (object obj in System.Linq.Enumerable.ToArray(args))
        {
            if (obj is System.DateTime dateTime)
            {
                // Only whole seconds are kept. The truncated value is also written back into args,
                // the array the round-trip check below reads from, so the caller's array is
                // changed as well.
                System.DateTime dateTime2 = new System.DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
                args[num] = dateTime2;
                result.Arguments.Add(num, dateTime2);
            }
            else
            {
                result.Arguments.Add(num, obj);
            }
            num++;
        }
        // The implicit conversion calls ToString to produce the serialized text that the checks
        // below reparse.
        string text = result;
        FormatTemplate parsed = Parse(text);
        if (!parsed.IsParsed)
        {
            throw new System.ArgumentException(StringResolver.Resolve(539554775) + text);
        }
        // The template text must survive encoding and parsing unchanged.
        if (parsed.Template != template)
        {
            throw new System.ArgumentException(StringResolver.Resolve(539554775) + text);
        }
        // Only the arguments that Parse recovered are compared, and each one is looked up by its
        // key in args.
        foreach (System.Collections.Generic.KeyValuePair<int, object> pair in parsed.Arguments)
        {
            object obj2 = args[pair.Key];
            // Parsed strings hold the escaped form, so the original string is escaped before the
            // comparison.
            if (obj2 is string stringValue)
            {
                obj2 = Escape(stringValue);
            }
            if (!obj2.Equals(pair.Value))
            {
                throw new System.ArgumentException(StringResolver.Resolve(539554775) + text);
            }
        }
        return result;
    }

    public static FormatTemplate Parse(string text)
    {
        // Text without the leading marker becomes a plain template with no arguments and IsParsed
        // false.
        if (!text.StartsWith(StringResolver.Resolve(539554599)))
        {
            FormatTemplate result = new FormatTemplate();
            result.Template = text;
            return result;
        }
        string[] source = text.Split('\n');
        string templateText = null;
        System.Collections.Generic.Dictionary<int, object> dictionary = new System.Collections.Generic.Dictionary<int, object>();
        for (int i = 0; i < source.Length; i++)
        {
            // A line with no separator at a positive index, or with a value that ParseValue
            // rejects, makes the whole text an unparsed template.
            System.Collections.Generic.KeyValuePair<string, object>? keyValuePair = ParseLine(source[i]);
            if (!keyValuePair.HasValue)
            {
                return new FormatTemplate
                {
                    Template = text
                };
            }
            int result2;
            // The line whose key matches the template key supplies the template, and a later such
            // line overwrites an earlier one.
            if (keyValuePair.Value.Key == StringResolver.Resolve(539549996))
            {
                templateText = (string)keyValuePair.Value.Value;
            }
            else if (int.TryParse(keyValuePair.Value.Key, out result2))
            {
                // A repeated numeric index makes the text unparsed. Lines whose key is neither the
                // template key nor an integer are skipped.
                if (dictionary.ContainsKey(result2))
                {
                    return new FormatTemplate
                    {
                        Template = text
                    };
                }
                object value = keyValuePair.Value.Value;
                dictionary.Add(result2, value);
            }
        }
        // A missing or blank template line also gives an unparsed instance, even when arguments
        // were read.
        if (string.IsNullOrWhiteSpace(templateText))
        {
            return new FormatTemplate
            {
                Template = text
            };
        }
        return new FormatTemplate
        {
            Template = templateText,
            Arguments = dictionary,
            IsParsed = true
        };
    }

    /// <summary>
    /// Returns two strings. The first is the template, encoded and prefixed unless it already
    /// starts with the marker Parse looks for. The second holds the argument entries, each preceded
    /// by the entry separator, or is empty when there are no arguments.
    /// </summary>
    public static string[] ToParts(FormatTemplate template)
    {
        string text = template.Template;
        if (!text.StartsWith(StringResolver.Resolve(539554599)))
        {
            text = StringResolver.Resolve(539554786) + Encode(text);
        }
        string text2 = string.Empty;
        if (System.Linq.Enumerable.Count(template.Arguments) > 0)
        {
            text2 = StringResolver.Resolve(539593483) + string.Join(StringResolver.Resolve(539593483), System.Linq.Enumerable.Select(template.Arguments, (System.Collections.Generic.KeyValuePair<int, object> x) => x.Key + StringResolver.Resolve(539581445) + Encode(x.Value)));
        }
        return new string[2] { text, text2 };
    }

    private static System.Collections.Generic.IEnumerable<string> FormatValues(System.Collections.Generic.IEnumerable<object> values)
    {
        foreach (object value in values)
        {
            yield return FormatValue(value);
        }
    }

    /// <summary>
    /// Strings are returned unchanged and ints go through ToString. DateTime values are wrapped in
    /// the same start and end markers that Encode uses, and any other type throws.
    /// </summary>
    private static string FormatValue(object value)
    {
        if (value is string)
        {
            return (string)value;
        }
        if (value is int)
        {
            return value.ToString();
        }
        if (value is System.DateTime)
        {
            System.DateTime dateTime = (System.DateTime)value;

            string text = dateTime.ToString(StringResolver.Resolve(539597866));

            return StringResolver.Resolve(539554587) + text + StringResolver.Resolve(539592916);
        }
        throw new System.NotImplementedException();
    }

    private static System.Collections.Generic.KeyValuePair<string, object>? ParseLine(string line)
    {
        // The key is everything before the first separator; a separator that is missing or at
        // index 0 leaves no key, so the line is rejected.
        int num = line.IndexOf(StringResolver.Resolve(539581445));
        if (num <= 0)
        {
            return null;
        }
        string key = line.Substring(0, num);
        object obj = ParseValue(line.Substring(num + 1));
        if (obj == null)
        {
            return null;
        }
        return new System.Collections.Generic.KeyValuePair<string, object>(key, obj);
    }

    private static object ParseValue(string text)
    {
        // A value enclosed in the string markers yields its inner text, but it is rejected with
        // null if it contains the entry-separator string.
        if (text.StartsWith(StringResolver.Resolve(539547281), System.StringComparison.Ordinal) && text.EndsWith(StringResolver.Resolve(539547281), System.StringComparison.Ordinal))
        {
            if (text.Contains(StringResolver.Resolve(539593483)))
            {
                return null;
            }
            return text.Substring(1, text.Length - 2);
        }
        if (text.StartsWith(StringResolver.Resolve(539554587)) && text.EndsWith(StringResolver.Resolve(539592916)))
        {
            // Parsing skips the first five characters and the last one, then reads the date with
            // the same pattern that Encode uses.
            int startIndex = 5;
            // Parsing uses the invariant culture, as Encode does when formatting.
            return System.DateTime.ParseExact(text.Substring(startIndex, text.Length - 1 - startIndex), StringResolver.Resolve(539597866), System.Globalization.CultureInfo.InvariantCulture);
        }
        // Values of any other shape throw here, and the exception propagates out of Parse instead
        // of producing an unparsed result.
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Only strings and DateTime values can be encoded. Null throws ArgumentNullException and other
    /// types throw NotImplementedException, so ToString fails for any instance holding another
    /// argument type.
    /// </summary>
    private static string Encode(object value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(StringResolver.Resolve(539554575));
        }
        if (value is string)
        {
            return Encode((string)value);
        }
        if (value is System.DateTime)
        {
            return Encode((System.DateTime)value);
        }
        throw new System.NotImplementedException();
    }

    private static string Encode(System.DateTime value)
    {
        string text = value.ToString(StringResolver.Resolve(539597866), System.Globalization.CultureInfo.InvariantCulture);

        return StringResolver.Resolve(539554587) + text + StringResolver.Resolve(539592916);
    }

    private static string Encode(string value)
    {
        string text = Escape(value);

        return StringResolver.Resolve(539547281) + text + StringResolver.Resolve(539547281);
    }

    private static string Escape(string value)
    {
        // The two replacements run in order, so occurrences produced by the first are also changed
        // by the second.
        return value.Replace(StringResolver.Resolve(539581898), StringResolver.Resolve(539593483)).Replace(StringResolver.Resolve(539593483), StringResolver.Resolve(539613461));
    }

    public string Format(string format)
    {
        return Format(format, null);
    }

    public string Format(string format, System.Func<object, string> formatter)
    {
        if (!IsParsed)
        {
            return format;
        }
        // Only parsed instances reach this point, and for them an empty format throws.
        if (string.IsNullOrEmpty(format))
        {
            throw new System.ArgumentException(StringResolver.Resolve(539554648));
        }
        // DefaultFormat throws for DateTime values, so a formatter must be passed when the
        // arguments include dates.
        System.Func<object, string> func = formatter ?? new System.Func<object, string>(DefaultFormat);
        // Values are sorted by key and passed positionally. With keys {1:"b", 0:"a"} and format
        // "{0}-{1}", the result is "a-b". Gaps in the keys shift later values down, so keys {0, 2}
        // put the value for key 2 into {1}.
        return string.Format(format, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<object>(System.Linq.Enumerable.Select(System.Linq.Enumerable.OrderBy(Arguments, (System.Collections.Generic.KeyValuePair<int, object> x) => x.Key), (System.Collections.Generic.KeyValuePair<int, object> x) => func(x.Value)))));
    }

    private string DefaultFormat(object value)
    {
        if (value is System.DateTime)
        {
            throw new System.NotImplementedException();
        }
        return value.ToString();
    }
}
