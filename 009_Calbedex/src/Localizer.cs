using System;
using System.Collections.Generic;

/// <summary>
/// Класс загружает таблицу перевода текущего языка и переводит строки.
/// </summary>
internal sealed class Localizer
{
    /// <summary>
    /// Обработчики смены языка.
    /// </summary>
    private static EntryChangedHandler? changeHandlers;

    /// <summary>
    /// Источник языковых записей.
    /// </summary>
    public static ILogService Backend = new DocumentFileStore();

    /// <summary>
    /// Хранит выбранный язык.
    /// </summary>
    public static INamedValue Storage = new LabelledItem();

    /// <summary>
    /// Отпечаток загруженной языковой записи.
    /// </summary>
    private static string? currentFingerprint = null;

    /// <summary>
    /// Текущая языковая запись.
    /// </summary>
    public static NameValuePair2? CurrentEntry = null;

    /// <summary>
    /// Словарь переводов текущего языка.
    /// </summary>
    private static Dictionary<string, string>? translations = null;

    /// <summary>
    /// Последний запрошенный источник языка.
    /// </summary>
    private static string? lastSource = null;

    private static Func<string, string, NameValuePair2>? entryFactory = null;

    /// <summary>
    /// Регистрирует обработчик.
    /// </summary>
    public static void AddChangeHandler(EntryChangedHandler e)
    {
        // Lock-free add. It retries until no other thread has swapped the delegate between the
        // read and the exchange, so concurrent registrations are not lost.
        EntryChangedHandler? current = changeHandlers;
        while (true)
        {
            EntryChangedHandler? expected = current;
            EntryChangedHandler? combined = (EntryChangedHandler?)Delegate.Combine(expected, e);
            current = System.Threading.Interlocked.CompareExchange(ref changeHandlers, combined, expected);
            if (ReferenceEquals(current, expected))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Удаляет обработчик.
    /// </summary>
    public static void RemoveChangeHandler(EntryChangedHandler e)
    {
        EntryChangedHandler? current = changeHandlers;
        while (true)
        {
            EntryChangedHandler? expected = current;
            // If the handler is not registered, Remove returns the list unchanged and the exchange
            // still succeeds.
            EntryChangedHandler? reduced = (EntryChangedHandler?)Delegate.Remove(expected, e);
            current = System.Threading.Interlocked.CompareExchange(ref changeHandlers, reduced, expected);
            if (ReferenceEquals(current, expected))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Инициализирует перевод и загружает текущий язык.
    /// </summary>
    public static void Initialize(string source, string storedLanguage, string preferredLanguage, Func<string, string, NameValuePair2> languagePicker, bool forceRefresh)
    {
        entryFactory = languagePicker;
        // The backend receives the preferred language before any lookup, so that the lookups below
        // can use it.
        Backend.SetLogPath(preferredLanguage);

        if (!string.IsNullOrEmpty(storedLanguage))
        {
            Storage.SetValue(storedLanguage);
        }

        // If the source is unchanged and a language is already loaded, this returns the current
        // entry and no lookup runs.
        NameValuePair2? language = ResolveEntry(source);
        LoadEntry(language, forceRefresh);

        if (language != null)
        {
            Storage.SetValue(language.Name);
        }

        // Handlers run even when no language was found. In that case they receive null.
        changeHandlers?.Invoke(CurrentEntry);
    }

    /// <summary>
    /// Меняет текущий язык.
    /// При forceRefresh перечитывает таблицу перевода.
    /// </summary>
    public static void ChangeLanguage(string e, string preferredLanguage, bool forceRefresh)
    {
        Backend.SetLogPath(preferredLanguage);
        if (!string.IsNullOrEmpty(e))
        {
            Storage.SetValue(e);
        }

        NameValuePair2? language = Backend.GetLogEntry(e);

        // Если язык не найден, остаётся текущий.
        if (CurrentEntry != null && language == null)
        {
            return;
        }

        // When nothing is loaded and no language is found, this clears the tables, so Translate
        // returns keys unchanged.
        LoadEntry(language, forceRefresh);
        if (language != null)
        {
            Storage.SetValue(language.Name);
        }

        changeHandlers?.Invoke(CurrentEntry);
    }

    /// <summary>
    /// Определяет языковую запись для указанного источника.
    /// </summary>
    private static NameValuePair2? ResolveEntry(string? e)
    {
        NameValuePair2? entry = null;
        if (e == null)
        {
            // Skips the lookup when the same source is requested again while an entry is loaded.
            if (! (CurrentEntry != null && e == lastSource))
            {
                entry = Backend.GetLogEntry(Storage.GetValue());
                lastSource = e;
            }
        }
        else if (! (CurrentEntry != null && e == lastSource))
        {
            // If no entry is created for the source, this falls back to the language held in
            // Storage.
            entry = Backend.CreateLogEntry(e, Storage.GetValue(), entryFactory) ?? Backend.GetLogEntry(Storage.GetValue());
            lastSource = e;
        }
        return entry ?? CurrentEntry;
    }

    /// <summary>
    /// Возвращает текущую языковую запись.
    /// </summary>
    public static NameValuePair2? GetCurrentEntry()
    {
        return CurrentEntry;
    }

    /// <summary>
    /// Заполнение переменных, содержащих значения для текущего языка.
    /// </summary>
    private static void LoadEntry(NameValuePair2? e, bool o)
    {
        if (e == null)
        {
            CurrentEntry = null;
            currentFingerprint = null;
            translations = null;
            return;
        }

        string fingerprint = Backend.FormatLogEntry(e);
        // An entry with the same fingerprint is not reparsed unless forceRefresh is set.
        if (CurrentEntry != null && currentFingerprint != null && currentFingerprint.Equals(fingerprint) && !o)
        {
            return;
        }

        CurrentEntry = e;
        currentFingerprint = fingerprint;
        translations = [];
        // Splitting on both '\r' and '\n' handles CRLF line endings. The empty pieces that result
        // are dropped.
        string[] lines = e.Value.Split([ '\r', '\n' ], StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines)
        {
            string[] parts = line.Split([ '\t' ]);
            // A line without a tab is ignored and columns past the second are dropped. For a
            // duplicate key, the later line wins.
            if (parts.Length >= 2)
            {
                translations[ parts[ 0 ] ] = parts[ 1 ];
            }
        }
    }

    /// <summary>
    /// Переводит строку.
    /// </summary>
    public static string Translate(string e)
    {
        string text = e;
        string translated = Translate(text, []);
        return translated;
    }

    /// <summary>
    /// Переводит строку и подставляет параметры.
    /// </summary>
    public static string Translate(string e, object[] o)
    {
        string? result;
        try
        {
            // An empty key returns empty at once, with no lookup and no formatting.
            if (e == string.Empty)
            {
                result = string.Empty;
            }
            else
            {
                string pattern;
                if (translations == null)
                {
                    pattern = e;
                }
                else if (!translations.ContainsKey(e))
                {
                    pattern = e;
                }
                else
                {
                    pattern = translations[ e ];
                }

                pattern = pattern.Replace(StringTable.kjf(1874105648), StringTable.kjf(1874120541));
                // Formatting runs even with no arguments, so literal braces in a pattern must be
                // doubled. If formatting throws, the untranslated key is returned.
                result = string.Format(pattern, o);
            }
        }
        catch (Exception ex)
        {
            // Возбуждается, когда строка и / или параметры неверны.
            Backend.GetErrorLogger()($"Не могу разобрать строку {e}.\n", ex);
            result = e;
        }

        return result;
    }

    /// <summary>
    /// Переводит строку; если перевода нет, форматирует запасной шаблон.
    /// </summary>
    public static string TranslateFormat(string e, string o, object[] args)
    {
        string translated = Translate(e, args);
        // A missing translation is recognised by equality with the key. A translation that is
        // identical to its key therefore also falls back to the template o.
        return translated == e ? string.Format(o, args) : translated;
    }

    /// <summary>
    /// Задаёт обработчик ошибок перевода.
    /// </summary>
    public static void SetErrorHandler(Action<string, Exception> e)
    {
        Backend.SetErrorLogger(e);
    }

    /// <summary>
    /// Задаёт обработчик сообщений журнала.
    /// </summary>
    public static void SetLogHandler(Action<string> e)
    {
        Backend.SetInfoLogger(e);
    }

    /// <summary>
    /// Проверяет доступность строки в текущем языке.
    /// </summary>
    public static bool HasTranslation(string e)
    {
        if (translations != null)
        {
            return translations.ContainsKey(e);
        }

        return false;
    }

    internal static string jqx(int id) => StringResolver.Resolve(id);

    /// <summary>
    /// Обработчик смены языка.
    /// </summary>
    public delegate void EntryChangedHandler(NameValuePair2 e);
}

/// <summary>
/// Maps a name to a type; applied to classes.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class TypeMappingAttribute : Attribute
{
    private readonly string name;

    private readonly Type targetType;

    /// <summary>
    /// Creates the mapping of a name to a type.
    /// </summary>
    public TypeMappingAttribute([MarkerAttribute3] string type, [MarkerAttribute3] Type table)
    {
        name = type;
        targetType = table;
    }

    /// <summary>
    /// The mapped name.
    /// </summary>
    [MarkerAttribute3]
    public string Name => name;

    /// <summary>
    /// The mapped type.
    /// </summary>
    [MarkerAttribute3]
    public Type TargetType => targetType;
}

