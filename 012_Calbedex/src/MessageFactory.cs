/*
 * Builds user-facing messages from resource-keyed templates and combines them into
 * separator-joined lists. Static fields hold ready-made messages with no arguments. The factory
 * methods pair a resource key with the caller's values, which fill the {0}, {1} and later
 * placeholders in order. Every message implements IMessage and can be turned into text two ways.
 * Render sends the key and arguments to Localizer. Format uses the key itself as a composite
 * format string. MessageList holds child messages and applies the same call to each child, joining
 * the results with its separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Validation.VersionValidation;

#nullable disable
/// <summary>
/// Static factory for messages, which also holds the nested message types. The factory methods are
/// stateless, so each call returns a new, independent message object.
/// </summary>
public sealed class MessageFactory
{
  /// <summary>
  /// Each of these fields takes its key string from ResourceStrings and becomes a FormattedMessage
  /// through the implicit string conversion, so it carries an empty argument array. The lookups run
  /// as static field initializers during type initialization, before any of these fields is first
  /// read. The instances are shared, but their key and arguments are readonly.
  /// </summary>
  public static readonly FormattedMessage Message001 = ResourceStrings.Get(1900398610);
  public static readonly FormattedMessage Message002 = ResourceStrings.Get(1900399086);
  public static readonly FormattedMessage Message003 = ResourceStrings.Get(1900399102);
  public static readonly FormattedMessage Message004 = ResourceStrings.Get(1900399048);
  public static readonly FormattedMessage Message005 = ResourceStrings.Get(1900399056);
  public static readonly FormattedMessage Message006 = ResourceStrings.Get(1900398949);
  public static readonly FormattedMessage Message007 = ResourceStrings.Get(1900398921);
  public static readonly FormattedMessage Message008 = ResourceStrings.Get(1900398910);
  public static readonly FormattedMessage Message009 = ResourceStrings.Get(1900398876);
  public static readonly FormattedMessage Message010 = ResourceStrings.Get(1900400307);
  public static readonly FormattedMessage Message011 = ResourceStrings.Get(1900400236);
  public static readonly FormattedMessage Message012 = ResourceStrings.Get(1900400246);
  public static readonly FormattedMessage Message013 = ResourceStrings.Get(1900400190);
  public static readonly FormattedMessage Message014 = ResourceStrings.Get(1900400180);
  public static readonly FormattedMessage Message015 = ResourceStrings.Get(1900400141);
  public static readonly FormattedMessage Message016 = ResourceStrings.Get(1900400154);
  public static readonly FormattedMessage Message017 = ResourceStrings.Get(1900400582);
  public static readonly FormattedMessage Message018 = ResourceStrings.Get(1900400597);
  public static readonly FormattedMessage Message019 = ResourceStrings.Get(1900400548);
  public static readonly FormattedMessage Message020 = ResourceStrings.Get(1900400525);
  public static readonly FormattedMessage Message021 = ResourceStrings.Get(1900400529);
  public static readonly FormattedMessage Message022 = ResourceStrings.Get(1900400504);
  public static readonly FormattedMessage Message023 = ResourceStrings.Get(1900400458);
  public static readonly FormattedMessage Message024 = ResourceStrings.Get(1900400455);
  public static readonly FormattedMessage Message025 = ResourceStrings.Get(1900400470);
  public static readonly FormattedMessage Message026 = ResourceStrings.Get(1900400444);
  public static readonly FormattedMessage Message027 = ResourceStrings.Get(1900400401);
  public static readonly FormattedMessage Message028 = ResourceStrings.Get(1900399817);
  public static readonly FormattedMessage Message029 = ResourceStrings.Get(1900399782);
  public static readonly FormattedMessage Message030 = ResourceStrings.Get(1900399750);
  public static readonly FormattedMessage Message031 = ResourceStrings.Get(1900399740);
  public static readonly FormattedMessage Message032 = ResourceStrings.Get(1900399662);
  public static readonly FormattedMessage Message033 = ResourceStrings.Get(1900399667);
  public static readonly FormattedMessage Message034 = ResourceStrings.Get(1900400000);
  public static readonly FormattedMessage Message035 = ResourceStrings.Get(1900399947);
  public static readonly FormattedMessage Message036 = ResourceStrings.Get(1900399928);
  public static readonly FormattedMessage Message037 = ResourceStrings.Get(1900409582);
  public static readonly FormattedMessage Message038 = ResourceStrings.Get(1900409540);
  public static readonly FormattedMessage Message039 = ResourceStrings.Get(1900409523);
  public static readonly FormattedMessage Message040 = ResourceStrings.Get(1900409450);
  public static readonly FormattedMessage Message041 = ResourceStrings.Get(1900409409);
  public static readonly FormattedMessage Message042 = ResourceStrings.Get(1900409380);
  public static readonly FormattedMessage Message043 = ResourceStrings.Get(1900409810);
  public static readonly FormattedMessage Message044 = ResourceStrings.Get(1900409720);
  public static readonly FormattedMessage Message045 = ResourceStrings.Get(1900409641);
  public static readonly FormattedMessage Message046 = ResourceStrings.Get(1900409608);
  public static readonly FormattedMessage Message047 = ResourceStrings.Get(1900409621);
  public static readonly FormattedMessage Message048 = ResourceStrings.Get(1900409087);
  public static readonly FormattedMessage Message049 = ResourceStrings.Get(1900409052);
  public static readonly FormattedMessage Message050 = ResourceStrings.Get(1900409023);
  public static readonly FormattedMessage Message051 = ResourceStrings.Get(1900408977);
  public static readonly FormattedMessage Message052 = ResourceStrings.Get(1900408953);
  public static readonly FormattedMessage Message053 = ResourceStrings.Get(1900408882);
  public static readonly FormattedMessage Message054 = ResourceStrings.Get(1900409312);
  public static readonly FormattedMessage Message055 = ResourceStrings.Get(1900409284);
  public static readonly FormattedMessage Message056 = ResourceStrings.Get(1900409229);
  public static readonly FormattedMessage Message057 = ResourceStrings.Get(1900409206);
  public static readonly FormattedMessage Message058 = ResourceStrings.Get(1900409171);
  public static readonly FormattedMessage Message059 = ResourceStrings.Get(1900409148);
  public static readonly FormattedMessage Message060 = ResourceStrings.Get(1900392855);
  public static readonly FormattedMessage Message061 = ResourceStrings.Get(1900409108);
  public static readonly FormattedMessage Message062 = ResourceStrings.Get(1900410618);
  public static readonly FormattedMessage Message063 = ResourceStrings.Get(1900410570);
  public static readonly FormattedMessage Message064 = ResourceStrings.Get(1900410586);
  public static readonly FormattedMessage Message065 = ResourceStrings.Get(1900410534);
  public static readonly FormattedMessage Message066 = ResourceStrings.Get(1900410550);
  public static readonly FormattedMessage Message067 = ResourceStrings.Get(1900410501);
  public static readonly FormattedMessage Message068 = ResourceStrings.Get(1900410516);
  public static readonly FormattedMessage Message069 = ResourceStrings.Get(1900410406);
  public static readonly FormattedMessage Message070 = ResourceStrings.Get(1900410382);
  public static readonly FormattedMessage Message071 = ResourceStrings.Get(1900410398);
  public static readonly FormattedMessage Message072 = ResourceStrings.Get(1900410874);
  public static readonly FormattedMessage Message073 = ResourceStrings.Get(1900410819);
  public static readonly FormattedMessage Message074 = ResourceStrings.Get(1900410786);
  public static readonly FormattedMessage Message075 = ResourceStrings.Get(1900410673);
  public static readonly FormattedMessage Message076 = ResourceStrings.Get(1900410625);
  public static readonly FormattedMessage Message077 = ResourceStrings.Get(1900410088);
  public static readonly FormattedMessage Message078 = ResourceStrings.Get(1900409981);
  public static readonly FormattedMessage Message079 = ResourceStrings.Get(1900409945);
  public static readonly FormattedMessage Message080 = ResourceStrings.Get(1900409891);
  public static readonly FormattedMessage Message081 = ResourceStrings.Get(1900410334);
  public static readonly FormattedMessage Message082 = ResourceStrings.Get(1900410260);
  public static readonly FormattedMessage Message083 = ResourceStrings.Get(1900410152);
  public static readonly FormattedMessage Message084 = ResourceStrings.Get(1900410163);
  public static readonly FormattedMessage Message085 = ResourceStrings.Get(1900411640);
  public static readonly FormattedMessage Message086 = ResourceStrings.Get(1900411609);
  public static readonly FormattedMessage Message087 = ResourceStrings.Get(1900411550);
  public static readonly FormattedMessage Message088 = ResourceStrings.Get(1900411493);
  public static readonly FormattedMessage Message089 = ResourceStrings.Get(1900411433);
  public static readonly FormattedMessage Message090 = ResourceStrings.Get(1900411406);
  public static readonly FormattedMessage Message091 = ResourceStrings.Get(1900411842);
  public static readonly FormattedMessage Message092 = ResourceStrings.Get(1900411824);
  public static readonly FormattedMessage Message093 = ResourceStrings.Get(1900411754);
  public static readonly FormattedMessage Message094 = ResourceStrings.Get(1900411725);
  public static readonly FormattedMessage Message095 = ResourceStrings.Get(1900411703);
  public static readonly FormattedMessage Message096 = ResourceStrings.Get(1900411135);
  public static readonly FormattedMessage Message097 = ResourceStrings.Get(1900411088);
  public static readonly FormattedMessage Message098 = ResourceStrings.Get(1900410988);
  public static readonly FormattedMessage Message099 = ResourceStrings.Get(1900410920);
  public static readonly FormattedMessage Message100 = ResourceStrings.Get(1900410930);
  public static readonly FormattedMessage Message101 = ResourceStrings.Get(1900410906);
  public static readonly FormattedMessage Message102 = ResourceStrings.Get(1900411391);
  public static readonly FormattedMessage Message103 = ResourceStrings.Get(1900411350);
  public static readonly FormattedMessage Message104 = ResourceStrings.Get(1900411322);
  public static readonly FormattedMessage Message105 = ResourceStrings.Get(1900411259);
  public static readonly FormattedMessage Message106 = ResourceStrings.Get(1900411216);
  public static readonly FormattedMessage Message107 = ResourceStrings.Get(1900412655);
  public static readonly FormattedMessage Message108 = ResourceStrings.Get(1900412603);
  public static readonly FormattedMessage Message109 = ResourceStrings.Get(1900412424);
  public static readonly FormattedMessage Message110 = ResourceStrings.Get(1900412851);
  public static readonly FormattedMessage Message111 = ResourceStrings.Get(1900412759);
  public static readonly FormattedMessage Message112 = ResourceStrings.Get(1900412679);
  public static readonly FormattedMessage Message113 = ResourceStrings.Get(1900412147);
  public static readonly FormattedMessage Message114 = ResourceStrings.Get(1900412113);
  public static readonly FormattedMessage Message115 = ResourceStrings.Get(1900411976);
  public static readonly FormattedMessage Message116 = ResourceStrings.Get(1900411985);
  public static readonly FormattedMessage Message117 = ResourceStrings.Get(1900411942);
  public static readonly FormattedMessage Message118 = ResourceStrings.Get(1900411921);
  public static readonly FormattedMessage Message119 = ResourceStrings.Get(1900412366);
  public static readonly FormattedMessage Message120 = ResourceStrings.Get(1900412327);
  public static readonly FormattedMessage Message121 = ResourceStrings.Get(1900412264);
  public static readonly FormattedMessage Message122 = ResourceStrings.Get(1900412197);
  public static readonly FormattedMessage Message123 = ResourceStrings.Get(1900412167);
  public static readonly FormattedMessage Message124 = ResourceStrings.Get(1900405473);
  public static readonly FormattedMessage Message125 = ResourceStrings.Get(1900405455);
  public static readonly FormattedMessage Message126 = ResourceStrings.Get(1900405457);
  public static readonly FormattedMessage Message127 = ResourceStrings.Get(1900405436);
  public static readonly FormattedMessage Message128 = ResourceStrings.Get(1900405382);
  public static readonly FormattedMessage Message129 = ResourceStrings.Get(1900405356);
  public static readonly FormattedMessage Message130 = ResourceStrings.Get(1900405367);
  public static readonly FormattedMessage Message131 = ResourceStrings.Get(1900405286);
  public static readonly FormattedMessage Message132 = ResourceStrings.Get(1900405248);
  public static readonly FormattedMessage Message133 = ResourceStrings.Get(1900405735);
  public static readonly FormattedMessage Message134 = ResourceStrings.Get(1900405584);
  public static readonly FormattedMessage Message135 = ResourceStrings.Get(1900405562);
  public static readonly FormattedMessage Message136 = ResourceStrings.Get(1900405518);
  public static readonly FormattedMessage Message137 = ResourceStrings.Get(1900404966);
  public static readonly FormattedMessage Message138 = ResourceStrings.Get(1900404903);
  public static readonly FormattedMessage Message139 = ResourceStrings.Get(1900404875);
  public static readonly FormattedMessage Message140 = ResourceStrings.Get(1900404796);
  public static readonly FormattedMessage Message141 = ResourceStrings.Get(1900405219);
  public static readonly FormattedMessage Message142 = ResourceStrings.Get(1900405197);
  public static readonly FormattedMessage Message143 = ResourceStrings.Get(1900405113);
  public static readonly FormattedMessage Message144 = ResourceStrings.Get(1900405108);
  public static readonly FormattedMessage Message145 = ResourceStrings.Get(1900405039);
  public static readonly FormattedMessage Message146 = ResourceStrings.Get(1900406501);
  public static readonly FormattedMessage Message147 = ResourceStrings.Get(1900406468);
  public static readonly FormattedMessage Message148 = ResourceStrings.Get(1900406443);
  public static readonly FormattedMessage Message149 = ResourceStrings.Get(1900406454);
  public static readonly FormattedMessage Message150 = ResourceStrings.Get(1900406349);
  public static readonly FormattedMessage Message151 = ResourceStrings.Get(1900406737);
  public static readonly FormattedMessage Message152 = ResourceStrings.Get(1900406713);
  public static readonly FormattedMessage Message153 = ResourceStrings.Get(1900406671);
  public static readonly FormattedMessage Message154 = ResourceStrings.Get(1900406589);
  public static readonly FormattedMessage Message155 = ResourceStrings.Get(1900406542);
  public static readonly FormattedMessage Message156 = ResourceStrings.Get(1900405959);
  public static readonly FormattedMessage Message157 = ResourceStrings.Get(1900405968);
  public static readonly FormattedMessage Message158 = ResourceStrings.Get(1900405946);
  public static readonly FormattedMessage Message159 = ResourceStrings.Get(1900405896);
  public static readonly FormattedMessage Message160 = ResourceStrings.Get(1900405866);
  public static readonly FormattedMessage Message161 = ResourceStrings.Get(1900405849);
  public static readonly FormattedMessage Message162 = ResourceStrings.Get(1900405780);
  public static readonly FormattedMessage Message163 = ResourceStrings.Get(1900406154);
  public static readonly FormattedMessage Message164 = ResourceStrings.Get(1900406131);
  public static readonly FormattedMessage Message165 = ResourceStrings.Get(1900384313);
  public static readonly FormattedMessage Message166 = ResourceStrings.Get(1900406048);
  public static readonly FormattedMessage Message167 = ResourceStrings.Get(1900406024);
  public static readonly FormattedMessage Message168 = ResourceStrings.Get(1900406044);
  public static readonly FormattedMessage Message169 = ResourceStrings.Get(1900407535);

  /// <summary>
  /// Only source.ToString() reaches the template, not the CadSource object, so the placeholder
  /// receives the object's string form at creation time.
  /// </summary>
  public static FormattedMessage FromException(CadSource source) =>
    new FormattedMessage(ResourceStrings.Get(1900407506), new object[] { source.ToString() });

  /// <summary>
  /// The four ints are boxed in parameter order as {0} to {3}, so a call FromCounts(3, 0, 1, 2)
  /// fills {0}=3, {1}=0, {2}=1, {3}=2.
  /// </summary>
  public static FormattedMessage FromCounts(int first, int second, int third, int fourth) =>
    new FormattedMessage(ResourceStrings.Get(1900407487), new object[4]
    {
      first,
      second,
      third,
      fourth
    });

  /// <summary>
  /// The int stays boxed rather than converted to a string, so any numeric format specifier in the
  /// template's {0} item still applies when the message is formatted.
  /// </summary>
  public static FormattedMessage FromCount(int value) =>
    new FormattedMessage(ResourceStrings.Get(1900407791), new object[1] { value });

  public static FormattedMessage FromText(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900407727), new object[1] { text });

  /// <summary>
  /// Same shape as FromCount but with a different template key, so the two methods produce
  /// different wording for the same value.
  /// </summary>
  public static FormattedMessage FromCount2(int value) =>
    new FormattedMessage(ResourceStrings.Get(1900407652), new object[1] { value });

  public static FormattedMessage FromText2(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900407586), new object[1] { text });

  /// <summary>
  /// The first string fills {0} and the second fills {1}, and their order must match the template's
  /// placeholders.
  /// </summary>
  public static FormattedMessage FromTextPair(string first, string second) =>
    new FormattedMessage(ResourceStrings.Get(1900407038), new object[2] { first, second });

  public static FormattedMessage FromTextPair2(string first, string second) =>
    new FormattedMessage(ResourceStrings.Get(1900406914), new object[2] { first, second });

  public static FormattedMessage FromTextPair3(string first, string second) =>
    new FormattedMessage(ResourceStrings.Get(1900406824), new object[2] { first, second });

  public static FormattedMessage FromTextPair4(string first, string second) =>
    new FormattedMessage(ResourceStrings.Get(1900407280), new object[2] { first, second });

  /// <summary>
  /// The caller's key is used directly with no resource lookup and an empty argument array. As a
  /// result, Format returns the key with only the line-break marker replaced, and any braces in it
  /// stay literal.
  /// </summary>
  public static FormattedMessage FromKey(string key) =>
    new FormattedMessage(key, Array.Empty<object>());

  /// <summary>
  /// Builds exactly what FromKey builds, a message from the caller's key with no arguments.
  /// </summary>
  public static FormattedMessage FromPlainKey(string key) =>
    new FormattedMessage(key, Array.Empty<object>());

  /// <summary>
  /// The PluginVersion object itself is the argument. Its text therefore comes from however the
  /// formatter renders that object, which string.Format does through its ToString or IFormattable
  /// implementation.
  /// </summary>
  public static FormattedMessage FromPluginVersion(PluginVersion version) =>
    new FormattedMessage(ResourceStrings.Get(1900407186), new object[1] { version });

  public static FormattedMessage FromText3(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900407061), new object[1] { text });

  public static FormattedMessage FromText4(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900408566), new object[1] { text });

  public static FormattedMessage FromText5(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900408509), new object[1] { text });

  public static FormattedMessage FromText6(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900408416), new object[1] { text });

  public static FormattedMessage FromTextPair5(string first, string second) =>
    new FormattedMessage(ResourceStrings.Get(1900408382), new object[2] { first, second });

  /// <summary>
  /// The int is converted with ToString() under the current culture before it is stored. Because a
  /// string argument ignores numeric format specifiers, the template cannot reformat this value.
  /// </summary>
  public static FormattedMessage FromInt(int value) =>
    new FormattedMessage(ResourceStrings.Get(1900408825), new object[] { value.ToString() });

  /// <summary>
  /// The value is pre-formatted with a format string fetched from resources, and FromIntHex2,
  /// FromIntHex3 and FromIntHex4 share that format key. Only the message template differs between
  /// the four methods, so a change to the shared format key changes all four outputs.
  /// </summary>
  public static FormattedMessage FromIntHex(int value) =>
    new FormattedMessage(ResourceStrings.Get(1900408748), new object[] { value.ToString(ResourceStrings.Get(1900408707)) });

  /// <summary>
  /// The double is pre-formatted with its own resource-held format string and stored as text, so
  /// the template's {0} receives finished text.
  /// </summary>
  public static FormattedMessage FromDouble(double value) =>
    new FormattedMessage(ResourceStrings.Get(1900408728), new object[] { value.ToString(ResourceStrings.Get(1900408642)) });

  public static FormattedMessage FromIntHex2(int value) =>
    new FormattedMessage(ResourceStrings.Get(1900408666), new object[] { value.ToString(ResourceStrings.Get(1900408707)) });

  public static FormattedMessage FromIntHex3(int value) =>
    new FormattedMessage(ResourceStrings.Get(1900408576), new object[] { value.ToString(ResourceStrings.Get(1900408707)) });

  public static FormattedMessage FromIntHex4(int value) =>
    new FormattedMessage(ResourceStrings.Get(1900408039), new object[] { value.ToString(ResourceStrings.Get(1900408707)) });

  public static FormattedMessage FromText7(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900408004), new object[1] { text });

  /// <summary>
  /// The text fills {0} and the three doubles fill {1}, {2} and {3} as boxed values. Unlike
  /// FromDouble, the doubles are not pre-formatted, so the template's own format specifiers control
  /// how they appear.
  /// </summary>
  public static FormattedMessage FromTextAndValues(
    string text,
    double first,
    double second,
    double third)
  {
    return new FormattedMessage(ResourceStrings.Get(1900407908), new object[4]
    {
      text,
      first,
      second,
      third
    });
  }

  public static FormattedMessage FromText8(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900407830), new object[1] { text });

  public static FormattedMessage FromText9(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900408234), new object[1] { text });

  public static FormattedMessage FromText10(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900408186), new object[1] { text });

  public static FormattedMessage FromText11(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900408143), new object[1] { text });

  public static FormattedMessage FromText12(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900352204), new object[1] { text });

  public static FormattedMessage FromText13(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900352132), new object[1] { text });

  public static FormattedMessage FromText14(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900352117), new object[1] { text });

  public static FormattedMessage FromText15(string text) =>
    new FormattedMessage(ResourceStrings.Get(1900352057), new object[1] { text });

  /// <summary>
  /// The first string fills {0} and the second fills {1}, the same layout as the other pair methods
  /// but with a different template.
  /// </summary>
  public static FormattedMessage FromTextPair6(string first, string second) =>
    new FormattedMessage(ResourceStrings.Get(1900352491), new object[2] { first, second });

  /// <summary>
  /// The separator comes from resources and is placed between each pair of child texts when the
  /// list is rendered or formatted. Each child is paired with null placeholders, so the children
  /// keep their own arguments.
  /// </summary>
  public static MessageList FromMessages(IMessage[] messages) =>
    new MessageList(ResourceStrings.Get(1900384769), messages);

  /// <summary>
  /// Uses a different separator key from FromMessages, the same key that FromMessageList uses, so
  /// both of those list methods join children identically.
  /// </summary>
  public static MessageList FromMessageArray(IMessage[] messages) =>
    new MessageList(ResourceStrings.Get(1900384872), messages);

  /// <summary>
  /// The list is wrapped in a deferred LINQ projection rather than copied. Items the caller adds to
  /// or removes from the list after this call therefore show up in the next Render or Format.
  /// </summary>
  public static MessageList FromMessageList(List<IMessage> messages) =>
    new MessageList(ResourceStrings.Get(1900384872), (IEnumerable<IMessage>) messages);

  /// <summary>
  /// Central bridge to Localizer for FormattedMessage.Render. A null argument array selects the
  /// key-only overload. An empty array, which is what the params constructor produces when no
  /// values are given, still takes the overload with arguments.
  /// </summary>
  private static string Translate(string key, object[] args)
  {
    if (args == null)
      return Localizer.Translate(key);
    return Localizer.Translate(key, args);
  }

  /// <summary>
  /// A single message made of a template key and positional arguments. Both fields are set only in
  /// the constructors, which makes the instance immutable apart from the contents of the caller's
  /// argument array.
  /// </summary>
  public sealed class FormattedMessage : IMessage
  {
    /// <summary>
    /// The template key. Render hands it to Localizer, and Format uses it directly as the composite
    /// format string, so the same value serves both paths.
    /// </summary>
    private readonly string m_Key;
    /// <summary>
    /// The positional arguments, stored as the same array object the constructor received, not as a
    /// copy. The array can be empty, or null when a caller passes null explicitly.
    /// </summary>
    private readonly object[] m_Args;

    /// <summary>
    /// Through params, a call with only a key yields an empty array, and a call with values yields
    /// an array of those values in order.
    /// </summary>
    public FormattedMessage(string key, params object[] args)
    {
      this.m_Key = key;
      this.m_Args = args;
    }

    /// <summary>
    /// Keeps the other message's key but discards its arguments in favor of the new array.
    /// MessageList's dictionary constructor uses this to rebind a FormattedMessage key to the
    /// dictionary's value.
    /// </summary>
    public FormattedMessage(FormattedMessage value, object[] args)
    {
      this.m_Key = value.m_Key;
      this.m_Args = args;
    }

    /// <summary>
    /// Lets a plain string stand wherever a FormattedMessage is expected, with an empty argument
    /// array. The static fields above rely on this conversion.
    /// </summary>
    public static implicit operator FormattedMessage(string value) => new FormattedMessage(value, Array.Empty<object>());

    /// <summary>
    /// The list's items go in as the arguments, so {0}, {1} and on receive its elements.
    /// </summary>
    public static implicit operator FormattedMessage((string Key, List<object> Args) value)
    {
      // ToArray takes a snapshot of the list at conversion time, so changing the list afterwards
      // does not affect the message.
      return new FormattedMessage(value.Key, value.Args.ToArray());
    }

    /// <summary>
    /// Localized text. The key and arguments go to Translate unchanged, and the line-break marker
    /// replacement done by Format is not applied here.
    /// </summary>
    public string Render() => MessageFactory.Translate(this.m_Key, this.m_Args);

    /// <summary>
    /// Produces text from the raw key without Localizer, for example key "Count: {0}" with
    /// arguments {7} gives "Count: 7".
    /// </summary>
    public string Format()
    {
      // Every occurrence of a resource-held marker string in the key is replaced by
      // Environment.NewLine before any placeholder substitution.
      string plainString = this.m_Key.Replace(ResourceStrings.Get(1900398597), Environment.NewLine ?? string.Empty);
      // string.Format runs only when there is at least one argument. With an empty array, a key
      // such as "{x}" comes back unchanged instead of being parsed as a format item.
      return this.m_Args.Length != 0 ? string.Format(plainString, this.m_Args) : plainString;
    }

    /// <summary>
    /// A message counts as empty when its key is null or "", whatever its arguments are.
    /// MessageList.IsEmpty relies on this check.
    /// </summary>
    public bool IsEmpty() => string.IsNullOrEmpty(this.m_Key);
  }

  /// <summary>
  /// A composite message that joins its children's output with a separator. Children can be any
  /// IMessage, including further MessageLists, and each nested list renders recursively.
  /// </summary>
  public sealed class MessageList : IMessage
  {
    /// <summary>
    /// Each entry pairs a child message with a placeholder array. Render, Format and IsEmpty read
    /// only the String part of each entry. The sequence is a deferred LINQ query, so it is
    /// re-evaluated against the source collection on every call.
    /// </summary>
    private readonly IEnumerable<(IMessage String, object[] Placeholders)> m_Strings;
    /// <summary>
    /// Text inserted between consecutive child outputs. It is not added before the first child or
    /// after the last, and with one child it never appears.
    /// </summary>
    private readonly string m_Separator;

    /// <summary>
    /// Maps each dictionary entry to a child message. The dictionary's enumeration order decides
    /// the order of the joined output.
    /// </summary>
    public MessageList(string separator, Dictionary<IMessage, object[]> strings)
    {
      this.m_Separator = separator;
      // The projection is deferred, so a FormattedMessage key is rebuilt with its dictionary value
      // as arguments on every enumeration, not once at construction.
      this.m_Strings = strings.Select<KeyValuePair<IMessage, object[]>, (IMessage, object[])>(kvp =>
      {
        // Only FormattedMessage keys can take the new arguments, through the copy constructor. Any
        // other IMessage is kept as it is, and its own output is used.
        FormattedMessage key = kvp.Key as FormattedMessage;
        return key != null
          ? ((IMessage) new FormattedMessage(key, kvp.Value), kvp.Value)
          : (kvp.Key, kvp.Value);
      });
    }

    /// <summary>
    /// Params form. Each child is paired with null placeholders, so the children keep their own
    /// arguments, and the array order is the output order.
    /// </summary>
    public MessageList(string separator, params IMessage[] strings)
    {
      this.m_Separator = separator;
      // The projection keeps a reference to the caller's array, so if that array's elements are
      // replaced before rendering, the new elements are used.
      this.m_Strings = strings.Select<IMessage, (IMessage, object[])>(message => (message, null));
    }

    /// <summary>
    /// Same pairing as the params constructor for any sequence. Because the sequence is enumerated
    /// again on each call, a one-shot sequence yields its children only the first time.
    /// </summary>
    public MessageList(string separator, IEnumerable<IMessage> strings)
    {
      this.m_Separator = separator;
      this.m_Strings = strings.Select<IMessage, (IMessage, object[])>(message => (message, null));
    }

    /// <summary>
    /// Joins each child's Render result. For example, the separator ", " with children rendering
    /// "a" and "b" gives "a, b", and a list with no children gives "".
    /// </summary>
    public string Render() => string.Join(this.m_Separator, this.m_Strings.Select(x => x.String.Render())) ?? string.Empty;

    /// <summary>
    /// Same joining as Render but over each child's Format output, so no Localizer call is made for
    /// any child.
    /// </summary>
    public string Format() => string.Join(this.m_Separator, this.m_Strings.Select(x => x.String.Format())) ?? string.Empty;

    /// <summary>
    /// All returns true for an empty sequence, so a list with no children counts as empty. It also
    /// stops at the first child that is not empty.
    /// </summary>
    public bool IsEmpty() => this.m_Strings.Select(x => x.String.IsEmpty()).All(empty => empty);
  }

  /// <summary>
  /// Shared contract of single and composite messages, which lets lists nest and mix both kinds.
  /// </summary>
  public interface IMessage
  {
    /// <summary>
    /// Localized text for display, produced through Localizer for FormattedMessage and by joining
    /// child renders for MessageList.
    /// </summary>
    string Render();

    /// <summary>
    /// Text built from the raw key with placeholder substitution, without any Localizer call.
    /// </summary>
    string Format();

    /// <summary>
    /// True when the message carries no key text. For a list, this means every child is empty or
    /// there are no children.
    /// </summary>
    bool IsEmpty();
  }
}
