/*
 * Builds user-facing messages from format strings fetched by integer key through
 * ResourceStringLoader.LookupString, either as ready-made static instances or through factory
 * methods that attach arguments. Each message implements IMessage, which has three operations:
 * localized text (through LocalizeFormat and Formatter.Localized), display text (newline-token
 * replacement plus string.Format), and an emptiness test. FormattedMessage holds one format string
 * and its argument array. CompositeMessage holds a lazily projected sequence of other messages and
 * joins their rendered text with a separator, which is itself a looked-up string. No state is
 * shared beyond the static fields, which are assigned once during type initialization and only
 * read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation;

/// <summary>
/// Outer holder type; all of its members are static or nested types, and callers reach them through
/// the type name.
/// </summary>
public sealed class MessageFactory {
    #region Simple

    /// <summary>
    /// Each field in this block stores the string returned for one lookup key and turns it into an
    /// argument-less FormattedMessage through the implicit string conversion. The lookups run in
    /// declaration order during type initialization, before the first use of any field, so the
    /// whole block is resolved at once rather than per message. Because these instances carry no
    /// arguments, ToDisplayText returns their text with only the newline token replaced and never
    /// passes it to string.Format.
    /// </summary>
    public static readonly FormattedMessage Current2 = ResourceStringLoader.LookupString(1372545779);
    public static readonly FormattedMessage Message002 = ResourceStringLoader.LookupString(1372545791);
    public static readonly FormattedMessage Message003 = ResourceStringLoader.LookupString(1372545775);
    public static readonly FormattedMessage Message004 = ResourceStringLoader.LookupString(1372545753);
    public static readonly FormattedMessage Message005 = ResourceStringLoader.LookupString(1372545713);
    public static readonly FormattedMessage Message006 = ResourceStringLoader.LookupString(1372545636);
    public static readonly FormattedMessage Message007 = ResourceStringLoader.LookupString(1372545624);
    public static readonly FormattedMessage Message008 = ResourceStringLoader.LookupString(1372545583);
    public static readonly FormattedMessage Message009 = ResourceStringLoader.LookupString(1372545549);
    public static readonly FormattedMessage Message010 = ResourceStringLoader.LookupString(1372546450);
    public static readonly FormattedMessage Message011 = ResourceStringLoader.LookupString(1372546429);
    public static readonly FormattedMessage Message012 = ResourceStringLoader.LookupString(1372546391);
    public static readonly FormattedMessage Message013 = ResourceStringLoader.LookupString(1372546351);
    public static readonly FormattedMessage Message014 = ResourceStringLoader.LookupString(1372546325);
    public static readonly FormattedMessage Message015 = ResourceStringLoader.LookupString(1372546332);
    public static readonly FormattedMessage Message016 = ResourceStringLoader.LookupString(1372546315);
    public static readonly FormattedMessage Message017 = ResourceStringLoader.LookupString(1372546247);
    public static readonly FormattedMessage Message018 = ResourceStringLoader.LookupString(1372546228);
    public static readonly FormattedMessage Message019 = ResourceStringLoader.LookupString(1372546213);
    public static readonly FormattedMessage Message020 = ResourceStringLoader.LookupString(1372546204);
    public static readonly FormattedMessage Message021 = ResourceStringLoader.LookupString(1372546160);
    public static readonly FormattedMessage Message022 = ResourceStringLoader.LookupString(1372546153);
    public static readonly FormattedMessage Message023 = ResourceStringLoader.LookupString(1372546139);
    public static readonly FormattedMessage Message024 = ResourceStringLoader.LookupString(1372546118);
    public static readonly FormattedMessage Message025 = ResourceStringLoader.LookupString(1372546103);
    public static readonly FormattedMessage Message026 = ResourceStringLoader.LookupString(1372546093);
    public static readonly FormattedMessage Message027 = ResourceStringLoader.LookupString(1372547056);
    public static readonly FormattedMessage Message028 = ResourceStringLoader.LookupString(1372547032);
    public static readonly FormattedMessage Message029 = ResourceStringLoader.LookupString(1372546983);
    public static readonly FormattedMessage Message030 = ResourceStringLoader.LookupString(1372546951);
    public static readonly FormattedMessage Message031 = ResourceStringLoader.LookupString(1372546925);
    public static readonly FormattedMessage Message032 = ResourceStringLoader.LookupString(1372546879);
    public static readonly FormattedMessage Message033 = ResourceStringLoader.LookupString(1372546834);
    public static readonly FormattedMessage Message034 = ResourceStringLoader.LookupString(1372546689);
    public static readonly FormattedMessage Message035 = ResourceStringLoader.LookupString(1372546650);
    public static readonly FormattedMessage Message036 = ResourceStringLoader.LookupString(1372546601);
    public static readonly FormattedMessage Message037 = ResourceStringLoader.LookupString(1372543487);
    public static readonly FormattedMessage Message038 = ResourceStringLoader.LookupString(1372543429);
    public static readonly FormattedMessage Message039 = ResourceStringLoader.LookupString(1372543378);
    public static readonly FormattedMessage Message040 = ResourceStringLoader.LookupString(1372543355);
    public static readonly FormattedMessage Message041 = ResourceStringLoader.LookupString(1372543296);
    public static readonly FormattedMessage Message042 = ResourceStringLoader.LookupString(1372543269);
    public static readonly FormattedMessage Message043 = ResourceStringLoader.LookupString(1372543155);
    public static readonly FormattedMessage Message044 = ResourceStringLoader.LookupString(1372543081);
    public static readonly FormattedMessage Message045 = ResourceStringLoader.LookupString(1372543032);
    public static readonly FormattedMessage Message046 = ResourceStringLoader.LookupString(1372543001);
    public static readonly FormattedMessage Message047 = ResourceStringLoader.LookupString(1372543988);
    public static readonly FormattedMessage Message048 = ResourceStringLoader.LookupString(1372543982);
    public static readonly FormattedMessage Message049 = ResourceStringLoader.LookupString(1372543949);
    public static readonly FormattedMessage Message050 = ResourceStringLoader.LookupString(1372543918);
    public static readonly FormattedMessage Message051 = ResourceStringLoader.LookupString(1372543856);
    public static readonly FormattedMessage Message052 = ResourceStringLoader.LookupString(1372543848);
    public static readonly FormattedMessage Message053 = ResourceStringLoader.LookupString(1372543763);
    public static readonly FormattedMessage Message054 = ResourceStringLoader.LookupString(1372543713);
    public static readonly FormattedMessage Message055 = ResourceStringLoader.LookupString(1372543685);
    public static readonly FormattedMessage Message056 = ResourceStringLoader.LookupString(1372543644);
    public static readonly FormattedMessage Message057 = ResourceStringLoader.LookupString(1372543575);
    public static readonly FormattedMessage Message058 = ResourceStringLoader.LookupString(1372543538);
    public static readonly FormattedMessage Templates = ResourceStringLoader.LookupString(1372543533);
    public static readonly FormattedMessage Message060 = ResourceStringLoader.LookupString(1372527246);
    public static readonly FormattedMessage Message061 = ResourceStringLoader.LookupString(1372544501);
    public static readonly FormattedMessage Message062 = ResourceStringLoader.LookupString(1372544491);
    public static readonly FormattedMessage Message063 = ResourceStringLoader.LookupString(1372544475);
    public static readonly FormattedMessage Message064 = ResourceStringLoader.LookupString(1372544459);
    public static readonly FormattedMessage Message065 = ResourceStringLoader.LookupString(1372544423);
    public static readonly FormattedMessage Message066 = ResourceStringLoader.LookupString(1372544407);
    public static readonly FormattedMessage Message067 = ResourceStringLoader.LookupString(1372544388);
    public static readonly FormattedMessage Message068 = ResourceStringLoader.LookupString(1372544373);
    public static readonly FormattedMessage Message069 = ResourceStringLoader.LookupString(1372544295);
    public static readonly FormattedMessage Message070 = ResourceStringLoader.LookupString(1372544287);
    public static readonly FormattedMessage Message071 = ResourceStringLoader.LookupString(1372544271);
    public static readonly FormattedMessage Message072 = ResourceStringLoader.LookupString(1372544235);
    public static readonly FormattedMessage Message073 = ResourceStringLoader.LookupString(1372544194);
    public static readonly FormattedMessage Message074 = ResourceStringLoader.LookupString(1372544163);
    public static readonly FormattedMessage Message075 = ResourceStringLoader.LookupString(1372544016);
    public static readonly FormattedMessage Message076 = ResourceStringLoader.LookupString(1372544000);
    public static readonly FormattedMessage Message077 = ResourceStringLoader.LookupString(1372545017);
    public static readonly FormattedMessage Message078 = ResourceStringLoader.LookupString(1372544876);
    public static readonly FormattedMessage Message079 = ResourceStringLoader.LookupString(1372544840);
    public static readonly FormattedMessage Message080 = ResourceStringLoader.LookupString(1372544802);
    public static readonly FormattedMessage Message081 = ResourceStringLoader.LookupString(1372544719);
    public static readonly FormattedMessage Message082 = ResourceStringLoader.LookupString(1372544629);
    public static readonly FormattedMessage Message083 = ResourceStringLoader.LookupString(1372544569);
    public static readonly FormattedMessage Message084 = ResourceStringLoader.LookupString(1372544530);
    public static readonly FormattedMessage Message085 = ResourceStringLoader.LookupString(1372541417);
    public static readonly FormattedMessage Message086 = ResourceStringLoader.LookupString(1372541384);
    public static readonly FormattedMessage Message087 = ResourceStringLoader.LookupString(1372541327);
    public static readonly FormattedMessage Message088 = ResourceStringLoader.LookupString(1372541284);
    public static readonly FormattedMessage Message089 = ResourceStringLoader.LookupString(1372541240);
    public static readonly FormattedMessage Message090 = ResourceStringLoader.LookupString(1372541215);
    public static readonly FormattedMessage Message091 = ResourceStringLoader.LookupString(1372541123);
    public static readonly FormattedMessage Message092 = ResourceStringLoader.LookupString(1372541073);
    public static readonly FormattedMessage Message093 = ResourceStringLoader.LookupString(1372541051);
    public static readonly FormattedMessage Message094 = ResourceStringLoader.LookupString(1372541020);
    public static readonly FormattedMessage Message095 = ResourceStringLoader.LookupString(1372540950);
    public static readonly FormattedMessage Message096 = ResourceStringLoader.LookupString(1372541934);
    public static readonly FormattedMessage Message097 = ResourceStringLoader.LookupString(1372541873);
    public static readonly FormattedMessage Message098 = ResourceStringLoader.LookupString(1372541821);
    public static readonly FormattedMessage Message099 = ResourceStringLoader.LookupString(1372541753);
    public static readonly FormattedMessage Message100 = ResourceStringLoader.LookupString(1372541715);
    public static readonly FormattedMessage Message101 = ResourceStringLoader.LookupString(1372541707);
    public static readonly FormattedMessage Message102 = ResourceStringLoader.LookupString(1372541678);
    public static readonly FormattedMessage Message103 = ResourceStringLoader.LookupString(1372541623);
    public static readonly FormattedMessage Message104 = ResourceStringLoader.LookupString(1372541611);
    public static readonly FormattedMessage Message105 = ResourceStringLoader.LookupString(1372541546);
    public static readonly FormattedMessage Message106 = ResourceStringLoader.LookupString(1372541489);
    public static readonly FormattedMessage Message107 = ResourceStringLoader.LookupString(1372542462);
    public static readonly FormattedMessage Message108 = ResourceStringLoader.LookupString(1372542378);
    public static readonly FormattedMessage Message109 = ResourceStringLoader.LookupString(1372542233);
    public static readonly FormattedMessage Message110 = ResourceStringLoader.LookupString(1372542098);
    public static readonly FormattedMessage Message111 = ResourceStringLoader.LookupString(1372542006);
    public static readonly FormattedMessage Message112 = ResourceStringLoader.LookupString(1372541958);
    public static readonly FormattedMessage Message113 = ResourceStringLoader.LookupString(1372542930);
    public static readonly FormattedMessage Message114 = ResourceStringLoader.LookupString(1372542896);
    public static readonly FormattedMessage Message115 = ResourceStringLoader.LookupString(1372542809);
    public static readonly FormattedMessage Resources2 = ResourceStringLoader.LookupString(1372542768);
    public static readonly FormattedMessage Message117 = ResourceStringLoader.LookupString(1372542759);
    public static readonly FormattedMessage Message118 = ResourceStringLoader.LookupString(1372542704);
    public static readonly FormattedMessage Message119 = ResourceStringLoader.LookupString(1372542687);
    public static readonly FormattedMessage Message120 = ResourceStringLoader.LookupString(1372542630);
    public static readonly FormattedMessage Message121 = ResourceStringLoader.LookupString(1372542585);
    public static readonly FormattedMessage Message122 = ResourceStringLoader.LookupString(1372542500);
    public static readonly FormattedMessage Message123 = ResourceStringLoader.LookupString(1372542470);
    public static readonly FormattedMessage Message124 = ResourceStringLoader.LookupString(1372539360);
    public static readonly FormattedMessage Message125 = ResourceStringLoader.LookupString(1372539358);
    public static readonly FormattedMessage Message126 = ResourceStringLoader.LookupString(1372539312);
    public static readonly FormattedMessage Message127 = ResourceStringLoader.LookupString(1372539309);
    public static readonly FormattedMessage Message128 = ResourceStringLoader.LookupString(1372539271);
    public static readonly FormattedMessage Message129 = ResourceStringLoader.LookupString(1372539261);
    public static readonly FormattedMessage Message130 = ResourceStringLoader.LookupString(1372539222);
    public static readonly FormattedMessage Message131 = ResourceStringLoader.LookupString(1372539175);
    public static readonly FormattedMessage Message132 = ResourceStringLoader.LookupString(1372539137);
    public static readonly FormattedMessage Message133 = ResourceStringLoader.LookupString(1372539110);
    public static readonly FormattedMessage Message134 = ResourceStringLoader.LookupString(1372538929);
    public static readonly FormattedMessage Message135 = ResourceStringLoader.LookupString(1372538923);
    public static readonly FormattedMessage Message136 = ResourceStringLoader.LookupString(1372538911);
    public static readonly FormattedMessage Message137 = ResourceStringLoader.LookupString(1372539879);
    public static readonly FormattedMessage Message138 = ResourceStringLoader.LookupString(1372539814);
    public static readonly FormattedMessage Message139 = ResourceStringLoader.LookupString(1372539802);
    public static readonly FormattedMessage Message140 = ResourceStringLoader.LookupString(1372539693);
    public static readonly FormattedMessage Message141 = ResourceStringLoader.LookupString(1372539618);
    public static readonly FormattedMessage Message142 = ResourceStringLoader.LookupString(1372539612);
    public static readonly FormattedMessage Message143 = ResourceStringLoader.LookupString(1372539496);
    public static readonly FormattedMessage Message144 = ResourceStringLoader.LookupString(1372539477);
    public static readonly FormattedMessage Message145 = ResourceStringLoader.LookupString(1372539454);
    public static readonly FormattedMessage Message146 = ResourceStringLoader.LookupString(1372540388);
    public static readonly FormattedMessage Message147 = ResourceStringLoader.LookupString(1372540357);
    public static readonly FormattedMessage Message148 = ResourceStringLoader.LookupString(1372540346);
    public static readonly FormattedMessage Message149 = ResourceStringLoader.LookupString(1372540311);
    public static readonly FormattedMessage Message150 = ResourceStringLoader.LookupString(1372540252);
    public static readonly FormattedMessage Message151 = ResourceStringLoader.LookupString(1372540080);
    public static readonly FormattedMessage Message152 = ResourceStringLoader.LookupString(1372540072);
    public static readonly FormattedMessage Message153 = ResourceStringLoader.LookupString(1372540062);
    public static readonly FormattedMessage Message154 = ResourceStringLoader.LookupString(1372539948);
    public static readonly FormattedMessage Message155 = ResourceStringLoader.LookupString(1372539935);
    public static readonly FormattedMessage PropertyNames = ResourceStringLoader.LookupString(1372540870);
    public static readonly FormattedMessage Message157 = ResourceStringLoader.LookupString(1372540849);
    public static readonly FormattedMessage Message158 = ResourceStringLoader.LookupString(1372540843);
    public static readonly FormattedMessage Message159 = ResourceStringLoader.LookupString(1372540825);
    public static readonly FormattedMessage Message160 = ResourceStringLoader.LookupString(1372540795);
    public static readonly FormattedMessage Message161 = ResourceStringLoader.LookupString(1372540744);
    public static readonly FormattedMessage Message162 = ResourceStringLoader.LookupString(1372540661);
    public static readonly FormattedMessage Message163 = ResourceStringLoader.LookupString(1372540571);
    public static readonly FormattedMessage Message164 = ResourceStringLoader.LookupString(1372540498);
    public static readonly FormattedMessage Message165 = ResourceStringLoader.LookupString(1372535584);
    public static readonly FormattedMessage Message166 = ResourceStringLoader.LookupString(1372540449);
    public static readonly FormattedMessage Message167 = ResourceStringLoader.LookupString(1372540441);
    public static readonly FormattedMessage Message168 = ResourceStringLoader.LookupString(1372540429);
    public static readonly FormattedMessage Message169 = ResourceStringLoader.LookupString(1372537342);
    #endregion Simple

    #region Parameterized

    /// <summary>
    /// Calls program.ToString() before building the message, so the argument is stored as a fixed
    /// string and later changes to the program do not show up in the text. A null program throws
    /// here rather than when the text is rendered.
    /// </summary>
    public static FormattedMessage FromCadProgram(CadProgram program) => new FormattedMessage(ResourceStringLoader.LookupString(1372537267), program.ToString());
    /// <summary>
    /// The four integers are boxed into the argument array in the order given, so they fill
    /// placeholders {0} to {3} of the looked-up format in that order.
    /// </summary>
    public static FormattedMessage FromFourInts(int first, int second, int third, int fourth) => new FormattedMessage(ResourceStringLoader.LookupString(1372537262), first, second, third, fourth);
    /// <summary>
    /// Passes the raw int as the argument, so how it is formatted is decided later by
    /// Formatter.Localized or string.Format, not here.
    /// </summary>
    public static FormattedMessage FromIntOne(int value) => new FormattedMessage(ResourceStringLoader.LookupString(1372537086), value);
    public static FormattedMessage FromStringOne(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372537022), value);
    public static FormattedMessage FromIntTwo(int value) => new FormattedMessage(ResourceStringLoader.LookupString(1372536933), value);
    public static FormattedMessage FromStringTwo(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372536867), value);
    /// <summary>
    /// The first and second strings fill the first and second placeholders. The four
    /// StringAndString methods differ only in the lookup key that supplies the format.
    /// </summary>
    public static FormattedMessage FromStringAndStringOne(string first, string second) => new FormattedMessage(ResourceStringLoader.LookupString(1372537839), first, second);
    public static FormattedMessage FromStringAndStringTwo(string first, string second) => new FormattedMessage(ResourceStringLoader.LookupString(1372537731), first, second);
    public static FormattedMessage FromStringAndStringThree(string first, string second) => new FormattedMessage(ResourceStringLoader.LookupString(1372537657), first, second);
    public static FormattedMessage FromStringAndStringFour(string first, string second) => new FormattedMessage(ResourceStringLoader.LookupString(1372537553), first, second);
    /// <summary>
    /// Uses the caller's text directly as the format with an empty argument array. ToDisplayText
    /// therefore returns it unformatted, and literal braces in it do not cause a FormatException on
    /// that path.
    /// </summary>
    public static FormattedMessage FromPlainString(string text) => new FormattedMessage(text);
    public static FormattedMessage FromPlainStringAlt(string text) => new FormattedMessage(text);
    /// <summary>
    /// The PluginVersion object itself is stored as the argument, so its textual form is produced
    /// only when the message is rendered.
    /// </summary>
    public static FormattedMessage FromPluginVersion(Calbedex.Plugins.Core.Validation.VersionValidation.PluginVersion version) => new FormattedMessage(ResourceStringLoader.LookupString(1372537459), version);
    public static FormattedMessage FromStringSlotOne(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538356), value);
    public static FormattedMessage FromStringSlotTwo(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538327), value);
    public static FormattedMessage FromStringSlotThree(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538284), value);
    public static FormattedMessage FromStringSlotFour(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538209), value);
    public static FormattedMessage FromStringPairSlot(string first, string second) => new FormattedMessage(ResourceStringLoader.LookupString(1372538159), first, second);
    /// <summary>
    /// Converts the int with the parameterless ToString, so the message holds a string argument and
    /// the culture used is the current one at call time, not at render time.
    /// </summary>
    public static FormattedMessage FromIntToString(int value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538088), value.ToString());
    /// <summary>
    /// The value is formatted here with a numeric format string fetched by key, and only the
    /// resulting string is stored. FromIntFormattedAlt, FromIntFormattedThird and
    /// FromIntFormattedFourth use the same format key for the number and differ only in the message
    /// format.
    /// </summary>
    public static FormattedMessage FromIntFormatted(int value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538045), value.ToString(ResourceStringLoader.LookupString(1372537986)));
    /// <summary>
    /// Like the int variants but for a double, with its own format key for the number. The
    /// conversion uses the current culture at call time.
    /// </summary>
    public static FormattedMessage FromDoubleFormatted(double value) => new FormattedMessage(ResourceStringLoader.LookupString(1372537993), value.ToString(ResourceStringLoader.LookupString(1372537923)));
    public static FormattedMessage FromIntFormattedAlt(int value) => new FormattedMessage(ResourceStringLoader.LookupString(1372537931), value.ToString(ResourceStringLoader.LookupString(1372537986)));
    public static FormattedMessage FromIntFormattedThird(int value) => new FormattedMessage(ResourceStringLoader.LookupString(1372537857), value.ToString(ResourceStringLoader.LookupString(1372537986)));
    public static FormattedMessage FromIntFormattedFourth(int value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538854), value.ToString(ResourceStringLoader.LookupString(1372537986)));
    public static FormattedMessage FromStringSlotFive(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538821), value);
    /// <summary>
    /// The text fills the first placeholder and the three doubles fill the next three, unformatted
    /// until rendering.
    /// </summary>
    public static FormattedMessage FromStringAndThreeDoubles(string text, double first, double second, double third) => new FormattedMessage(ResourceStringLoader.LookupString(1372538725), text, first, second, third);
    public static FormattedMessage FromStringSlotSix(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538615), value);
    public static FormattedMessage FromStringSlotSeven(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538555), value);
    public static FormattedMessage FromStringSlotEight(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538475), value);
    public static FormattedMessage FromStringSlotNine(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372538462), value);
    public static FormattedMessage FromStringSlotTen(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372568029), value);
    public static FormattedMessage FromStringSlotEleven(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372567941), value);
    public static FormattedMessage FromStringSlotTwelve(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372567892), value);
    public static FormattedMessage FromStringSlotThirteen(string value) => new FormattedMessage(ResourceStringLoader.LookupString(1372567848), value);
    public static FormattedMessage FromStringPairSlotAlt(string first, string second) => new FormattedMessage(ResourceStringLoader.LookupString(1372567802), first, second);
    /// <summary>
    /// An IMessage[] prefers the params IMessage[] constructor (normal form) over the IEnumerable
    /// one, so the given array is referenced directly and later edits to its elements show up in
    /// the composite.
    /// </summary>
    public static CompositeMessage CompositeFromArray(IMessage[] parts) => new CompositeMessage(ResourceStringLoader.LookupString(1372535064), parts);
    /// <summary>
    /// Same as CompositeFromArray except for the key of the separator string.
    /// </summary>
    public static CompositeMessage CompositeFromCollection(IMessage[] parts) => new CompositeMessage(ResourceStringLoader.LookupString(1372535153), parts);
    /// <summary>
    /// The cast selects the IEnumerable constructor. The list is kept by reference through a
    /// deferred Select, so items added to or removed from the list afterwards change the
    /// composite's output.
    /// </summary>
    public static CompositeMessage CompositeFromCollection(List<IMessage> parts) => new CompositeMessage(ResourceStringLoader.LookupString(1372535153), (IEnumerable<IMessage>)parts);
    #endregion Parameterized

    /// <summary>
    /// Shared by every FormattedMessage.ToLocalizedText call. It picks the Formatter.Localized
    /// overload by whether an argument array exists.
    /// </summary>
    private static string LocalizeFormat(string format, object[] args) {
        // The arguments are null when a FormattedMessage was built from another message with a
        // null array, or with an explicit null for params. In that case only the format is passed.
        if (args == null) {
            return Formatter.Localized(format);
        }

        return Formatter.Localized(format, args);
    }

    #region Composite types

    /// <summary>
    /// Message made of several child messages whose rendered texts are joined with a separator.
    /// Children keep their own arguments, so the composite never formats anything itself.
    /// </summary>
    public sealed class CompositeMessage : IMessage {
        /// <summary>
        /// Holds a deferred LINQ projection, not a materialized list. It is re-enumerated on every
        /// ToLocalizedText, ToDisplayText and IsEmpty call, so the source collection is read again
        /// each time and any FormattedMessage copies made by the dictionary constructor are rebuilt
        /// on each pass. The Args half of each pair is kept but not read by any member here.
        /// </summary>
        private readonly IEnumerable<(IMessage Format, object[] Args)> entries;
        /// <summary>
        /// Text inserted between consecutive children's output. A composite with one child produces
        /// that child's text with no separator.
        /// </summary>
        private readonly string separator;

        /// <summary>
        /// Each dictionary key is a message and its value is the argument array to use with it.
        /// Output order follows the dictionary's enumeration order.
        /// </summary>
        public CompositeMessage(string separator, Dictionary<IMessage, object[]> values) {
            this.separator = separator;
            // A FormattedMessage key is replaced by a copy that keeps its format but takes the
            // dictionary value as arguments, dropping any arguments the key already had. Any other
            // IMessage key is used as it is, and its value is only stored. Example: key
            // FormattedMessage("{0} items", 1) with value [5] renders as "5 items".
            entries = values.Select(kv => kv.Key is FormattedMessage left ? ((IMessage)new FormattedMessage(left, kv.Value), kv.Value) : (kv.Key, kv.Value));
        }

        /// <summary>
        /// Params form: children are taken in array order with no per-entry arguments. Passing no
        /// messages gives an empty composite.
        /// </summary>
        public CompositeMessage(string separator, params IMessage[] values) {
            this.separator = separator;
            entries = values.Select(v => (v, (object[])null));
        }

        /// <summary>
        /// Same projection as the params constructor, but over any sequence, which is enumerated
        /// afresh on each use.
        /// </summary>
        public CompositeMessage(string separator, IEnumerable<IMessage> values) {
            this.separator = separator;
            entries = values.Select(v => (v, (object[])null));
        }

        /// <summary>
        /// Each child is localized separately and the results are joined. Example: children
        /// rendering "A" and "B" with separator ", " give "A, B"; with no children the result is an
        /// empty string.
        /// </summary>
        public string ToLocalizedText() => string.Join(separator, entries.Select(e => e.Format.ToLocalizedText())) ?? string.Empty;

        /// <summary>
        /// Uses each child's ToDisplayText, so newline-token replacement and string.Format happen
        /// per child and never across the joined result.
        /// </summary>
        public string ToDisplayText() => string.Join(separator, entries.Select(e => e.Format.ToDisplayText())) ?? string.Empty;

        /// <summary>
        /// True only when every child reports empty. All returns true for an empty sequence, so a
        /// composite with no children counts as empty, and a composite of nested empty composites
        /// is empty as well.
        /// </summary>
        public bool IsEmpty() => entries.Select(e => e.Format.IsEmpty()).All(e => e);
    }

    #endregion Composite types

    #region Simple types

    /// <summary>
    /// Single format string plus its argument array. Instances are never mutated after
    /// construction, so the static instances can be handed out and reused freely.
    /// </summary>
    public sealed class FormattedMessage : IMessage {
        /// <summary>
        /// Format text passed unchanged to Formatter.Localized, or to string.Format for display
        /// after the newline token has been replaced.
        /// </summary>
        private readonly string formatText;
        /// <summary>
        /// Argument array given by the caller, held by reference rather than copied, so changes to
        /// the caller's array after construction show up in the rendered text.
        /// </summary>
        private readonly object[] arguments;

        /// <summary>
        /// Also reached through the implicit conversions. With no extra arguments, params supplies
        /// an empty array, so arguments is only null when null is passed explicitly.
        /// </summary>
        public FormattedMessage(string format, params object[] args) {
            formatText = format;
            arguments = args;
        }

        /// <summary>
        /// Reuses another message's format with a new argument set. The source message's own
        /// arguments are ignored and the source is left unchanged, which lets the dictionary-based
        /// composite attach arguments to a shared static message.
        /// </summary>
        public FormattedMessage(FormattedMessage what, object[] args) {
            formatText = what.formatText;
            arguments = args;
        }

        /// <summary>
        /// Lets a plain string, such as a looked-up resource string, be used wherever a
        /// FormattedMessage is expected. The result has no arguments.
        /// </summary>
        public static implicit operator FormattedMessage(string f) {
            return new FormattedMessage(f);
        }

        /// <summary>
        /// Converts a (format, list) tuple by copying the list into a new array, so later changes
        /// to the list do not affect the message.
        /// </summary>
        public static implicit operator FormattedMessage((string format, List<object> args) data) {
            return new FormattedMessage(data.format, data.args.ToArray());
        }

        /// <summary>
        /// Localization is delegated entirely to LocalizeFormat. Unlike ToDisplayText, no
        /// newline-token replacement is done here.
        /// </summary>
        public string ToLocalizedText() {
            return LocalizeFormat(formatText, arguments);
        }

        /// <summary>
        /// Produces text without going through Formatter.Localized: it replaces the newline token,
        /// then formats with string.Format only if arguments exist.
        /// </summary>
        public string ToDisplayText() {
            // A looked-up token inside the format is turned into Environment.NewLine before
            // formatting, so the line break matches the platform and is in place before
            // placeholders are filled.
            string unescaped = formatText.Replace(ResourceStringLoader.LookupString(1372545796), Environment.NewLine);
            // With no arguments the text is returned as it is, so braces in argument-less messages
            // are left literal. Example: "Total {0}" with arguments [7] gives "Total 7", while
            // "Use {x}" with none gives "Use {x}" instead of throwing a FormatException.
            return arguments.Length > 0 ? string.Format(unescaped, arguments) : unescaped;
        }

        /// <summary>
        /// Looks only at the format text: a message whose format is empty counts as empty whatever
        /// its arguments, while a non-empty format counts as non-empty even if it would render as
        /// blank.
        /// </summary>
        public bool IsEmpty() {
            return string.IsNullOrEmpty(formatText);
        }
    }

    /// <summary>
    /// Common contract for single and composite messages, which lets CompositeMessage nest any mix
    /// of them.
    /// </summary>
    public interface IMessage {
        /// <summary>
        /// Text produced through the localization path, Formatter.Localized for FormattedMessage.
        /// </summary>
        string ToLocalizedText();

        /// <summary>
        /// Text produced with the newline token replaced and placeholders filled by string.Format,
        /// without Formatter.Localized.
        /// </summary>
        string ToDisplayText();

        /// <summary>
        /// Used by CompositeMessage to decide whether all of its children are empty.
        /// </summary>
        bool IsEmpty();
    }

    #endregion Simple types
}
