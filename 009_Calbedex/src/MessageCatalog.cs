/*
 * Builds messages from text keys, mostly taken from StringTable.kjf, and turns them into strings
 * either through Localizer or through plain string.Format. The fixed templates are static
 * FormattedMessage fields, and the factory methods pair a key with caller values, some of which
 * are turned into text first. A FormattedMessage keeps a key and an argument array: Render passes
 * both to the private Format helper, which picks a Localizer.Translate overload, while ToText
 * formats the key itself. CompositeMessage joins several IMessage values with a separator, renders
 * each part in order, and counts as empty only when all its parts are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Every member is static or a nested type, so the class serves as a static catalog, and instances
/// of it carry nothing.
/// </summary>
public sealed class MessageCatalog
{
    /// <summary>
    /// StringTable.kjf yields a string here, since its result also goes to string.Replace and
    /// int.ToString elsewhere. Each field therefore goes through the implicit string conversion, is
    /// built once during type initialization and is shared by all callers. Each holds an empty
    /// argument array rather than null, so Render reaches the two-argument Localizer.Translate
    /// overload.
    /// </summary>
    public static readonly FormattedMessage MessageTemplate001 = StringTable.kjf(1874105639);
    public static readonly FormattedMessage MessageTemplate002 = StringTable.kjf(1874105563);
    public static readonly FormattedMessage MessageTemplate003 = StringTable.kjf(1874105547);
    public static readonly FormattedMessage MessageTemplate004 = StringTable.kjf(1874105597);
    public static readonly FormattedMessage MessageTemplate005 = StringTable.kjf(1874105573);
    public static readonly FormattedMessage MessageTemplate006 = StringTable.kjf(1874105424);
    public static readonly FormattedMessage MessageTemplate007 = StringTable.kjf(1874105468);
    public static readonly FormattedMessage MessageTemplate008 = StringTable.kjf(1874105355);
    public static readonly FormattedMessage MessageTemplate009 = StringTable.kjf(1874105385);
    public static readonly FormattedMessage MessageTemplate010 = StringTable.kjf(1874105222);
    public static readonly FormattedMessage MessageTemplate011 = StringTable.kjf(1874105177);
    public static readonly FormattedMessage MessageTemplate012 = StringTable.kjf(1874105155);
    public static readonly FormattedMessage MessageTemplate013 = StringTable.kjf(1874105099);
    public static readonly FormattedMessage MessageTemplate014 = StringTable.kjf(1874105089);
    public static readonly FormattedMessage MessageTemplate015 = StringTable.kjf(1874105144);
    public static readonly FormattedMessage MessageTemplate016 = StringTable.kjf(1874105135);
    public static readonly FormattedMessage MessageTemplate017 = StringTable.kjf(1874105075);
    public static readonly FormattedMessage MessageTemplate018 = StringTable.kjf(1874105056);
    public static readonly FormattedMessage MessageTemplate019 = StringTable.kjf(1874104977);
    public static readonly FormattedMessage MessageTemplate020 = StringTable.kjf(1874105016);
    public static readonly FormattedMessage MessageTemplate021 = StringTable.kjf(1874104996);
    public static readonly FormattedMessage MessageTemplate022 = StringTable.kjf(1874104909);
    public static readonly FormattedMessage MessageTemplate023 = StringTable.kjf(1874104959);
    public static readonly FormattedMessage MessageTemplate024 = StringTable.kjf(1874104946);
    public static readonly FormattedMessage MessageTemplate025 = StringTable.kjf(1874104931);
    public static readonly FormattedMessage MessageTemplate026 = StringTable.kjf(1874104841);
    public static readonly FormattedMessage MessageTemplate027 = StringTable.kjf(1874104868);
    public static readonly FormattedMessage MessageTemplate028 = StringTable.kjf(1874104828);
    public static readonly FormattedMessage MessageTemplate029 = StringTable.kjf(1874104723);
    public static readonly FormattedMessage MessageTemplate030 = StringTable.kjf(1874104755);
    public static readonly FormattedMessage MessageTemplate031 = StringTable.kjf(1874104649);
    public static readonly FormattedMessage MessageTemplate032 = StringTable.kjf(1874104603);
    public static readonly FormattedMessage MessageTemplate033 = StringTable.kjf(1874104582);
    public static readonly FormattedMessage MessageTemplate034 = StringTable.kjf(1874104501);
    public static readonly FormattedMessage MessageTemplate035 = StringTable.kjf(1874104446);
    public static readonly FormattedMessage MessageTemplate036 = StringTable.kjf(1874104333);
    public static readonly FormattedMessage MessageTemplate037 = StringTable.kjf(1874112475);
    public static readonly FormattedMessage MessageTemplate038 = StringTable.kjf(1874112497);
    public static readonly FormattedMessage MessageTemplate039 = StringTable.kjf(1874112390);
    public static readonly FormattedMessage MessageTemplate040 = StringTable.kjf(1874112351);
    public static readonly FormattedMessage MessageTemplate041 = StringTable.kjf(1874112372);
    public static readonly FormattedMessage MessageTemplate042 = StringTable.kjf(1874112273);
    public static readonly FormattedMessage MessageTemplate043 = StringTable.kjf(1874112231);
    public static readonly FormattedMessage MessageTemplate044 = StringTable.kjf(1874112077);
    public static readonly FormattedMessage MessageTemplate045 = StringTable.kjf(1874112028);
    public static readonly FormattedMessage MessageTemplate046 = StringTable.kjf(1874112061);
    public static readonly FormattedMessage MessageTemplate047 = StringTable.kjf(1874112032);
    public static readonly FormattedMessage MessageTemplate048 = StringTable.kjf(1874111946);
    public static readonly FormattedMessage MessageTemplate049 = StringTable.kjf(1874111977);
    public static readonly FormattedMessage MessageTemplate050 = StringTable.kjf(1874111882);
    public static readonly FormattedMessage MessageTemplate051 = StringTable.kjf(1874111908);
    public static readonly FormattedMessage MessageTemplate052 = StringTable.kjf(1874111820);
    public static readonly FormattedMessage MessageTemplate053 = StringTable.kjf(1874111751);
    public static readonly FormattedMessage MessageTemplate054 = StringTable.kjf(1874111701);
    public static readonly FormattedMessage MessageTemplate055 = StringTable.kjf(1874111729);
    public static readonly FormattedMessage MessageTemplate056 = StringTable.kjf(1874111672);
    public static readonly FormattedMessage MessageTemplate057 = StringTable.kjf(1874111555);
    public static readonly FormattedMessage MessageTemplate058 = StringTable.kjf(1874111590);
    public static readonly FormattedMessage MessageTemplate059 = StringTable.kjf(1874111497);
    public static readonly FormattedMessage MessageTemplate060 = StringTable.kjf(1874128034);
    public static readonly FormattedMessage MessageTemplate061 = StringTable.kjf(1874111521);
    public static readonly FormattedMessage MessageTemplate062 = StringTable.kjf(1874111439);
    public static readonly FormattedMessage MessageTemplate063 = StringTable.kjf(1874111487);
    public static readonly FormattedMessage MessageTemplate064 = StringTable.kjf(1874111471);
    public static readonly FormattedMessage MessageTemplate065 = StringTable.kjf(1874111379);
    public static readonly FormattedMessage MessageTemplate066 = StringTable.kjf(1874111363);
    public static readonly FormattedMessage MessageTemplate067 = StringTable.kjf(1874111408);
    public static readonly FormattedMessage MessageTemplate068 = StringTable.kjf(1874111393);
    public static readonly FormattedMessage MessageTemplate069 = StringTable.kjf(1874111251);
    public static readonly FormattedMessage MessageTemplate070 = StringTable.kjf(1874111291);
    public static readonly FormattedMessage MessageTemplate071 = StringTable.kjf(1874111275);
    public static readonly FormattedMessage MessageTemplate072 = StringTable.kjf(1874111183);
    public static readonly FormattedMessage MessageTemplate073 = StringTable.kjf(1874111222);
    public static readonly FormattedMessage MessageTemplate074 = StringTable.kjf(1874111127);
    public static readonly FormattedMessage MessageTemplate075 = StringTable.kjf(1874110980);
    public static readonly FormattedMessage MessageTemplate076 = StringTable.kjf(1874111028);
    public static readonly FormattedMessage MessageTemplate077 = StringTable.kjf(1874110941);
    public static readonly FormattedMessage MessageTemplate078 = StringTable.kjf(1874110792);
    public static readonly FormattedMessage MessageTemplate079 = StringTable.kjf(1874110828);
    public static readonly FormattedMessage MessageTemplate080 = StringTable.kjf(1874110742);
    public static readonly FormattedMessage MessageTemplate081 = StringTable.kjf(1874110699);
    public static readonly FormattedMessage MessageTemplate082 = StringTable.kjf(1874110625);
    public static readonly FormattedMessage MessageTemplate083 = StringTable.kjf(1874110493);
    public static readonly FormattedMessage MessageTemplate084 = StringTable.kjf(1874110470);
    public static readonly FormattedMessage MessageTemplate085 = StringTable.kjf(1874110413);
    public static readonly FormattedMessage MessageTemplate086 = StringTable.kjf(1874110444);
    public static readonly FormattedMessage MessageTemplate087 = StringTable.kjf(1874110379);
    public static readonly FormattedMessage MessageTemplate088 = StringTable.kjf(1874110288);
    public static readonly FormattedMessage MessageTemplate089 = StringTable.kjf(1874110236);
    public static readonly FormattedMessage MessageTemplate090 = StringTable.kjf(1874110267);
    public static readonly FormattedMessage MessageTemplate091 = StringTable.kjf(1874110199);
    public static readonly FormattedMessage MessageTemplate092 = StringTable.kjf(1874110085);
    public static readonly FormattedMessage MessageTemplate093 = StringTable.kjf(1874110047);
    public static readonly FormattedMessage MessageTemplate094 = StringTable.kjf(1874110072);
    public static readonly FormattedMessage MessageTemplate095 = StringTable.kjf(1874109954);
    public static readonly FormattedMessage MessageTemplate096 = StringTable.kjf(1874109898);
    public static readonly FormattedMessage MessageTemplate097 = StringTable.kjf(1874109925);
    public static readonly FormattedMessage MessageTemplate098 = StringTable.kjf(1874109785);
    public static readonly FormattedMessage MessageTemplate099 = StringTable.kjf(1874109725);
    public static readonly FormattedMessage MessageTemplate100 = StringTable.kjf(1874109703);
    public static readonly FormattedMessage MessageTemplate101 = StringTable.kjf(1874109743);
    public static readonly FormattedMessage MessageTemplate102 = StringTable.kjf(1874109642);
    public static readonly FormattedMessage MessageTemplate103 = StringTable.kjf(1874109667);
    public static readonly FormattedMessage MessageTemplate104 = StringTable.kjf(1874109583);
    public static readonly FormattedMessage MessageTemplate105 = StringTable.kjf(1874109518);
    public static readonly FormattedMessage MessageTemplate106 = StringTable.kjf(1874109541);
    public static readonly FormattedMessage MessageTemplate107 = StringTable.kjf(1874109402);
    public static readonly FormattedMessage MessageTemplate108 = StringTable.kjf(1874109326);
    public static readonly FormattedMessage MessageTemplate109 = StringTable.kjf(1874109245);
    public static readonly FormattedMessage MessageTemplate110 = StringTable.kjf(1874109062);
    public static readonly FormattedMessage MessageTemplate111 = StringTable.kjf(1874109026);
    public static readonly FormattedMessage MessageTemplate112 = StringTable.kjf(1874108978);
    public static readonly FormattedMessage MessageTemplate113 = StringTable.kjf(1874108870);
    public static readonly FormattedMessage MessageTemplate114 = StringTable.kjf(1874108900);
    public static readonly FormattedMessage MessageTemplate115 = StringTable.kjf(1874108797);
    public static readonly FormattedMessage MessageTemplate116 = StringTable.kjf(1874108772);
    public static readonly FormattedMessage MessageTemplate117 = StringTable.kjf(1874108691);
    public static readonly FormattedMessage MessageTemplate118 = StringTable.kjf(1874108708);
    public static readonly FormattedMessage MessageTemplate119 = StringTable.kjf(1874108667);
    public static readonly FormattedMessage MessageTemplate120 = StringTable.kjf(1874108562);
    public static readonly FormattedMessage MessageTemplate121 = StringTable.kjf(1874108509);
    public static readonly FormattedMessage MessageTemplate122 = StringTable.kjf(1874108432);
    public static readonly FormattedMessage MessageTemplate123 = StringTable.kjf(1874108466);
    public static readonly FormattedMessage MessageTemplate124 = StringTable.kjf(1874116564);
    public static readonly FormattedMessage MessageTemplate125 = StringTable.kjf(1874116602);
    public static readonly FormattedMessage MessageTemplate126 = StringTable.kjf(1874116580);
    public static readonly FormattedMessage MessageTemplate127 = StringTable.kjf(1874116489);
    public static readonly FormattedMessage MessageTemplate128 = StringTable.kjf(1874116531);
    public static readonly FormattedMessage MessageTemplate129 = StringTable.kjf(1874116441);
    public static readonly FormattedMessage MessageTemplate130 = StringTable.kjf(1874116418);
    public static readonly FormattedMessage MessageTemplate131 = StringTable.kjf(1874116371);
    public static readonly FormattedMessage MessageTemplate132 = StringTable.kjf(1874116405);
    public static readonly FormattedMessage MessageTemplate133 = StringTable.kjf(1874116306);
    public static readonly FormattedMessage MessageTemplate134 = StringTable.kjf(1874116197);
    public static readonly FormattedMessage MessageTemplate135 = StringTable.kjf(1874116111);
    public static readonly FormattedMessage MessageTemplate136 = StringTable.kjf(1874116155);
    public static readonly FormattedMessage MessageTemplate137 = StringTable.kjf(1874116051);
    public static readonly FormattedMessage MessageTemplate138 = StringTable.kjf(1874115986);
    public static readonly FormattedMessage MessageTemplate139 = StringTable.kjf(1874116030);
    public static readonly FormattedMessage MessageTemplate140 = StringTable.kjf(1874115849);
    public static readonly FormattedMessage MessageTemplate141 = StringTable.kjf(1874115798);
    public static readonly FormattedMessage MessageTemplate142 = StringTable.kjf(1874115832);
    public static readonly FormattedMessage MessageTemplate143 = StringTable.kjf(1874115660);
    public static readonly FormattedMessage MessageTemplate144 = StringTable.kjf(1874115649);
    public static readonly FormattedMessage MessageTemplate145 = StringTable.kjf(1874115610);
    public static readonly FormattedMessage MessageTemplate146 = StringTable.kjf(1874115536);
    public static readonly FormattedMessage MessageTemplate147 = StringTable.kjf(1874115569);
    public static readonly FormattedMessage MessageTemplate148 = StringTable.kjf(1874115486);
    public static readonly FormattedMessage MessageTemplate149 = StringTable.kjf(1874115459);
    public static readonly FormattedMessage MessageTemplate150 = StringTable.kjf(1874115448);
    public static readonly FormattedMessage MessageTemplate151 = StringTable.kjf(1874115300);
    public static readonly FormattedMessage MessageTemplate152 = StringTable.kjf(1874115212);
    public static readonly FormattedMessage MessageTemplate153 = StringTable.kjf(1874115258);
    public static readonly FormattedMessage MessageTemplate154 = StringTable.kjf(1874115080);
    public static readonly FormattedMessage MessageTemplate155 = StringTable.kjf(1874115131);
    public static readonly FormattedMessage MessageTemplate156 = StringTable.kjf(1874115058);
    public static readonly FormattedMessage MessageTemplate157 = StringTable.kjf(1874115045);
    public static readonly FormattedMessage MessageTemplate158 = StringTable.kjf(1874114959);
    public static readonly FormattedMessage MessageTemplate159 = StringTable.kjf(1874115005);
    public static readonly FormattedMessage MessageTemplate160 = StringTable.kjf(1874114911);
    public static readonly FormattedMessage MessageTemplate161 = StringTable.kjf(1874114924);
    public static readonly FormattedMessage MessageTemplate162 = StringTable.kjf(1874114849);
    public static readonly FormattedMessage MessageTemplate163 = StringTable.kjf(1874114751);
    public static readonly FormattedMessage MessageTemplate164 = StringTable.kjf(1874114630);
    public static readonly FormattedMessage MessageTemplate165 = StringTable.kjf(1874119948);
    public static readonly FormattedMessage MessageTemplate166 = StringTable.kjf(1874114581);
    public static readonly FormattedMessage MessageTemplate167 = StringTable.kjf(1874114621);
    public static readonly FormattedMessage MessageTemplate168 = StringTable.kjf(1874114601);
    public static readonly FormattedMessage MessageTemplate169 = StringTable.kjf(1874114522);

    /// <summary>
    /// The value becomes text through ToString when the message is created, so the message stores
    /// that string and not the object.
    /// </summary>
    public static FormattedMessage CreateFromObject(BimSoftware software)
    {
        return new FormattedMessage(StringTable.kjf(1874114535), software.ToString());
    }

    /// <summary>
    /// The four ints are boxed into the argument array in the given order, and how they are written
    /// is left to the template when the message is rendered.
    /// </summary>
    public static FormattedMessage CreateFromFourInts(int first, int second, int third, int fourth)
    {
        return new FormattedMessage(StringTable.kjf(1874114442), first, second, third, fourth);
    }

    /// <summary>
    /// The int is stored as a boxed number, not as text, so the template or Localizer decides how
    /// it is written; compare CreateFromIntC, which stores text.
    /// </summary>
    public static FormattedMessage CreateFromIntA(int value)
    {
        return new FormattedMessage(StringTable.kjf(1874114266), value);
    }

    /// <summary>
    /// A null value still adds one element to the argument array, so ToText still calls
    /// string.Format, and string.Format writes a null argument as an empty string.
    /// </summary>
    public static FormattedMessage CreateFromStringA(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874114202), value);
    }

    public static FormattedMessage CreateFromIntB(int value)
    {
        return new FormattedMessage(StringTable.kjf(1874114129), value);
    }

    /// <summary>
    /// Same shape as CreateFromStringA, differing only in the key taken from StringTable.
    /// </summary>
    public static FormattedMessage CreateFromStringB(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874114071), value);
    }

    /// <summary>
    /// The two strings keep their positional order, so first fills index 0 and second fills index 1
    /// under string.Format in ToText.
    /// </summary>
    public static FormattedMessage CreateFromStringPairA(string first, string second)
    {
        return new FormattedMessage(StringTable.kjf(1874113995), first, second);
    }

    public static FormattedMessage CreateFromStringPairB(string first, string second)
    {
        return new FormattedMessage(StringTable.kjf(1874113975), first, second);
    }

    public static FormattedMessage CreateFromStringPairC(string first, string second)
    {
        return new FormattedMessage(StringTable.kjf(1874113821), first, second);
    }

    public static FormattedMessage CreateFromStringPairD(string first, string second)
    {
        return new FormattedMessage(StringTable.kjf(1874113733), first, second);
    }

    /// <summary>
    /// The key comes from the caller, not from StringTable, and the arguments are an empty array
    /// rather than null, so Render still uses the two-argument Translate overload.
    /// </summary>
    public static FormattedMessage CreateEmptyA(string key)
    {
        return new FormattedMessage(key, Array.Empty<object>());
    }

    /// <summary>
    /// Its body is the same as CreateEmptyA, so equal keys give messages that render the same.
    /// </summary>
    public static FormattedMessage CreateEmptyB(string key)
    {
        return new FormattedMessage(key, Array.Empty<object>());
    }

    /// <summary>
    /// The version object is stored as it is; the text it produces is decided only when the message
    /// is rendered or formatted.
    /// </summary>
    public static FormattedMessage CreateFromPluginVersion(Calbedex.Plugins.Core.Validation.VersionValidation.PluginVersion version)
    {
        return new FormattedMessage(StringTable.kjf(1874113703), version);
    }

    /// <summary>
    /// This method and the string factories after it up to CreateFromStringF differ only in the
    /// StringTable key; each wraps one string argument.
    /// </summary>
    public static FormattedMessage CreateFromStringC(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874113568), value);
    }

    public static FormattedMessage CreateFromStringD(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874113475), value);
    }

    public static FormattedMessage CreateFromStringE(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874113416), value);
    }

    public static FormattedMessage CreateFromStringF(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874113365), value);
    }

    /// <summary>
    /// As with the other pair factories, the argument order follows the parameter order.
    /// </summary>
    public static FormattedMessage CreateFromStringPairE(string first, string second)
    {
        return new FormattedMessage(StringTable.kjf(1874113291), first, second);
    }

    /// <summary>
    /// ToString() with no format uses the current culture's default number formatting and runs at
    /// creation time, so a later change of culture does not alter the stored text.
    /// </summary>
    public static FormattedMessage CreateFromIntC(int value)
    {
        return new FormattedMessage(StringTable.kjf(1874113228), value.ToString());
    }

    /// <summary>
    /// The int is formatted with the format string from kjf(1874113206), the same one used by
    /// CreateFromIntD, E and F, so all four write numbers alike. Formatting happens now, under the
    /// current culture.
    /// </summary>
    public static FormattedMessage CreateFromIntFormatted(int value)
    {
        return new FormattedMessage(StringTable.kjf(1874113177), value.ToString(StringTable.kjf(1874113206)));
    }

    /// <summary>
    /// The double is turned into text at creation with its own format string, kjf(1874113143),
    /// which is not the one the int factories share.
    /// </summary>
    public static FormattedMessage CreateFromDouble(double value)
    {
        return new FormattedMessage(StringTable.kjf(1874113197), value.ToString(StringTable.kjf(1874113143)));
    }

    /// <summary>
    /// Shares its number format with CreateFromIntFormatted; only the message key differs.
    /// </summary>
    public static FormattedMessage CreateFromIntD(int value)
    {
        return new FormattedMessage(StringTable.kjf(1874113135), value.ToString(StringTable.kjf(1874113206)));
    }

    public static FormattedMessage CreateFromIntE(int value)
    {
        return new FormattedMessage(StringTable.kjf(1874113077), value.ToString(StringTable.kjf(1874113206)));
    }

    public static FormattedMessage CreateFromIntF(int value)
    {
        return new FormattedMessage(StringTable.kjf(1874112978), value.ToString(StringTable.kjf(1874113206)));
    }

    /// <summary>
    /// A plain single-string factory like CreateFromStringA.
    /// </summary>
    public static FormattedMessage CreateFromStringG(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874113009), value);
    }

    /// <summary>
    /// Unlike CreateFromDouble, the three doubles stay numbers here, so their precision in the
    /// output depends on the format items in the template.
    /// </summary>
    public static FormattedMessage CreateFromStringAndThreeDoubles(string name, double first, double second, double third)
    {
        return new FormattedMessage(StringTable.kjf(1874112849), name, first, second, third);
    }

    public static FormattedMessage CreateFromStringH(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874112803), value);
    }

    /// <summary>
    /// The string factories from here to CreateFromStringO only pick different StringTable keys;
    /// each stores its value unchanged as the single argument.
    /// </summary>
    public static FormattedMessage CreateFromStringI(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874112671), value);
    }

    public static FormattedMessage CreateFromStringJ(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874112591), value);
    }

    public static FormattedMessage CreateFromStringK(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874112634), value);
    }

    public static FormattedMessage CreateFromStringL(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874087929), value);
    }

    public static FormattedMessage CreateFromStringM(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874087857), value);
    }

    public static FormattedMessage CreateFromStringN(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874087744), value);
    }

    public static FormattedMessage CreateFromStringO(string value)
    {
        return new FormattedMessage(StringTable.kjf(1874087692), value);
    }

    /// <summary>
    /// Last of the pair factories; the strings go into the argument array in parameter order.
    /// </summary>
    public static FormattedMessage CreateFromStringPairF(string first, string second)
    {
        return new FormattedMessage(StringTable.kjf(1874087646), first, second);
    }

    /// <summary>
    /// An IMessage[] binds to the params-array constructor as an exact match. The separator,
    /// kjf(1874120500), is not the one used by the params and list factories.
    /// </summary>
    public static CompositeMessage CreateFromMessagesArray(IMessage[] messages)
    {
        return new CompositeMessage(StringTable.kjf(1874120500), messages);
    }

    /// <summary>
    /// Called with no messages, it builds a composite with no parts, which renders as an empty
    /// string and reports IsEmpty as true.
    /// </summary>
    public static CompositeMessage CreateFromMessagesParams(params IMessage[] messages)
    {
        // It shares its separator with CreateFromMessagesList, so both join parts the same way.
        return new CompositeMessage(StringTable.kjf(1874120541), messages);
    }

    /// <summary>
    /// The list binds to the IEnumerable constructor, whose Select is deferred, so messages added
    /// to or removed from the list later show up when the composite is rendered.
    /// </summary>
    public static CompositeMessage CreateFromMessagesList(List<IMessage> messages)
    {
        return new CompositeMessage(StringTable.kjf(1874120541), messages);
    }

    /// <summary>
    /// Messages of the validation rules (FluentValidation placeholders).
    /// </summary>
    public static class ErrorMessages
    {
        /// <summary>
        /// Returns a new literal on each call. The braces hold a name, not an index, so this text
        /// must not go through string.Format with arguments, which would throw a FormatException.
        /// </summary>
        public static string TooManyElements() => "'{PropertyName}' has too many elements.";
    }

    /// <summary>
    /// Render produces the output through localization, ToText produces it without Localizer, and
    /// IsEmpty tells whether there is any key to show.
    /// </summary>
    public interface IMessage
    {
        string Render();
        string ToText();
        bool IsEmpty();
    }

    /// <summary>
    /// Holds one key and the values for its placeholders; the same pair drives both the localized
    /// and the plain output.
    /// </summary>
    public sealed class FormattedMessage : IMessage
    {
        /// <summary>
        /// May be null or empty. IsEmpty then returns true, and ToText treats null as an empty
        /// string.
        /// </summary>
        private readonly string key;
        /// <summary>
        /// Null and empty mean different things: null makes Format call the one-argument Translate,
        /// and an empty array calls the two-argument overload.
        /// </summary>
        private readonly object[] arguments;

        /// <summary>
        /// Because of params, passing a single explicit null leaves arguments null instead of
        /// wrapping it in an array, which switches Render to the one-argument Translate.
        /// </summary>
        public FormattedMessage(string key, params object[] arguments)
        {
            this.key = key;
            this.arguments = arguments;
        }

        /// <summary>
        /// Only the key is taken from the given message, and its arguments are replaced by the new
        /// array. A null message throws a NullReferenceException on the field access.
        /// </summary>
        public FormattedMessage(FormattedMessage message, object[] arguments)
        {
            key = message.key;
            this.arguments = arguments;
        }

        /// <summary>
        /// Gives an empty argument array, which is how all the static template fields are built.
        /// </summary>
        public static implicit operator FormattedMessage(string key)
        {
            return new(key, Array.Empty<object>());
        }

        /// <summary>
        /// ToArray copies the list, so later changes to it do not reach the message; a null list
        /// throws a NullReferenceException.
        /// </summary>
        public static implicit operator FormattedMessage((string Key, List<object> Arguments) item)
        {
            return new FormattedMessage(item.Key, item.Arguments.ToArray());
        }

        /// <summary>
        /// Calls the outer class's private Format, which nested classes can reach, so every
        /// FormattedMessage is rendered by that one helper.
        /// </summary>
        public string Render()
        {
            return Format(key, arguments);
        }

        /// <summary>
        /// Returns the raw key, without translation or newline replacement.
        /// </summary>
        public string GetId() => key;

        /// <summary>
        /// Skips Localizer completely and works on the raw key, so the text is never translated.
        /// </summary>
        public string ToText()
        {
            // Every occurrence of the string from StringTable.kjf(1874105648) becomes
            // Environment.NewLine before formatting, so the line break matches the platform the
            // code runs on.
            var resultKey = (key ?? string.Empty).Replace(StringTable.kjf(1874105648), Environment.NewLine);
            // Null arguments give null > 0, which is false, so the key is returned unformatted,
            // just as for an empty array. For example, key "Total: {0}" with arguments [3] gives
            // "Total: 3", and with no arguments the braces remain in the text.
            return arguments?.Length > 0
                ? string.Format(resultKey, arguments)
                : resultKey;
        }

        /// <summary>
        /// Looks only at the key; arguments do not matter, so a message with values but an empty
        /// key still counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(key);
        }
    }

    /// <summary>
    /// Renders its parts in enumeration order and places the separator only between them, never
    /// before the first or after the last part.
    /// </summary>
    public sealed class CompositeMessage : IMessage
    {
        /// <summary>
        /// Holds a deferred LINQ query over the caller's collection rather than a copy. Each
        /// Render, ToText or IsEmpty call enumerates the source again.
        /// </summary>
        private readonly IEnumerable<(IMessage Message, object[] Arguments)> parts;
        private readonly string separator;

        /// <summary>
        /// For a FormattedMessage key, each enumeration builds a new message with the same key and
        /// the dictionary value as its arguments, so these arguments replace the ones it held.
        /// Other IMessage keys pass through unchanged. Parts follow the dictionary's enumeration
        /// order.
        /// </summary>
        public CompositeMessage(string separator, Dictionary<IMessage, object[]> messages)
        {
            this.separator = separator;
            parts = messages.Select(pair =>
                pair.Key is FormattedMessage formatted ? (new FormattedMessage(formatted, pair.Value), pair.Value) : (pair.Key, pair.Value));
        }

        /// <summary>
        /// Each message is paired with a null argument slot, and the message keeps its own
        /// arguments when rendered.
        /// </summary>
        public CompositeMessage(string separator, params IMessage[] messages)
        {
            this.separator = separator;
            parts = messages.Select(message => (message, (object[])null!));
        }

        /// <summary>
        /// Works the same way as the params constructor but over any sequence, so a sequence that
        /// can only be enumerated once would yield no parts on a second call.
        /// </summary>
        public CompositeMessage(string separator, IEnumerable<IMessage> messages)
        {
            this.separator = separator;
            parts = messages.Select(message => (message, (object[])null!));
        }

        /// <summary>
        /// string.Join writes null elements as empty strings, so a part whose Render returns null
        /// adds nothing between its separators.
        /// </summary>
        public string Render()
        {
            return string.Join(separator, parts.Select(part => part.Message.Render())) ?? string.Empty;
        }

        public string ToText()
        {
            // Uses each part's ToText, so no part goes through Localizer, and nested composites
            // are flattened the same way.
            return string.Join(separator, parts.Select(part => part.Message.ToText())) ?? string.Empty;
        }

        /// <summary>
        /// All returns true for an empty sequence, so a composite with no parts is empty. For
        /// example, parts with keys "" and null give true, and "" and "x" give false.
        /// </summary>
        public bool IsEmpty()
        {
            return parts.Select(part => part.Message.IsEmpty()).All(empty => empty);
        }
    }

    /// <summary>
    /// Two Translate overloads keep apart a message built with no argument array from one built
    /// with an empty array.
    /// </summary>
    private static string Format(string key, object[] arguments)
    {
        // This branch is reached only when the arguments were explicitly null, through the params
        // constructor or the copy constructor; the implicit conversions always supply an array.
        if (arguments == null)
        {
            return Localizer.Translate(key);
        }

        return Localizer.Translate(key, arguments);
    }
}
