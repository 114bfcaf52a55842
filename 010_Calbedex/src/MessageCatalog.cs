/*
 * Builds user-facing messages from templates fetched with ResourceStrings.Get and joins them into
 * groups. The static fields hold ready-made Message values, and the From* factories pair a fetched
 * template with arguments. A Message keeps a format and an argument array and becomes text in one
 * of two ways. Localize sends both to Localizer.Translate through LocalizeFormat, while Render
 * swaps a fetched marker for Environment.NewLine and applies string.Format. MessageGroup holds
 * IMessage children, nested groups included, and joins their Localize or Render output with a
 * separator, reading its children again on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;

/// <summary>
/// Declares no instance members; everything is reached through its static members or the nested
/// IMessage, Message and MessageGroup types.
/// </summary>
public sealed class MessageCatalog
{
  /// <summary>
  /// Each field is fetched once, during type initialization, before any static field of the class
  /// is first used. The explicit cast invokes Message's implicit string conversion, so each field
  /// becomes a Message whose format is the fetched text and whose argument array is empty.
  /// Rendering one therefore skips string.Format and only replaces the line-break marker. The
  /// instances are shared by all callers.
  /// </summary>
  public static readonly Message Text001 = (Message) ResourceStrings.Get(-833965781);
  public static readonly Message Text002 = (Message) ResourceStrings.Get(-833965785);
  public static readonly Message Text003 = (Message) ResourceStrings.Get(-833965769);
  public static readonly Message Text004 = (Message) ResourceStrings.Get(-833965823);
  public static readonly Message Text005 = (Message) ResourceStrings.Get(-833965719);
  public static readonly Message Text006 = (Message) ResourceStrings.Get(-833965636);
  public static readonly Message Text007 = (Message) ResourceStrings.Get(-833965696);
  public static readonly Message Text008 = (Message) ResourceStrings.Get(-833965577);
  public static readonly Message Text009 = (Message) ResourceStrings.Get(-833965611);
  public static readonly Message Text010 = (Message) ResourceStrings.Get(-833964470);
  public static readonly Message Text011 = (Message) ResourceStrings.Get(-833964379);
  public static readonly Message Text012 = (Message) ResourceStrings.Get(-833964401);
  public static readonly Message Text013 = (Message) ResourceStrings.Get(-833964297);
  public static readonly Message Text014 = (Message) ResourceStrings.Get(-833964339);
  public static readonly Message Text015 = (Message) ResourceStrings.Get(-833964348);
  public static readonly Message Text016 = (Message) ResourceStrings.Get(-833964333);
  public static readonly Message Text017 = (Message) ResourceStrings.Get(-833964257);
  public static readonly Message Text018 = (Message) ResourceStrings.Get(-833964180);
  public static readonly Message Text019 = (Message) ResourceStrings.Get(-833964163);
  public static readonly Message Text020 = (Message) ResourceStrings.Get(-833964220);
  public static readonly Message Text021 = (Message) ResourceStrings.Get(-833964120);
  public static readonly Message Text022 = (Message) ResourceStrings.Get(-833964111);
  public static readonly Message Text023 = (Message) ResourceStrings.Get(-833964157);
  public static readonly Message Text024 = (Message) ResourceStrings.Get(-833964130);
  public static readonly Message Text025 = (Message) ResourceStrings.Get(-833964049);
  public static readonly Message Text026 = (Message) ResourceStrings.Get(-833964043);
  public static readonly Message Text027 = (Message) ResourceStrings.Get(-833965016);
  public static readonly Message Text028 = (Message) ResourceStrings.Get(-833965056);
  public static readonly Message Text029 = (Message) ResourceStrings.Get(-833964929);
  public static readonly Message Text030 = (Message) ResourceStrings.Get(-833964961);
  public static readonly Message Text031 = (Message) ResourceStrings.Get(-833964875);
  public static readonly Message Text032 = (Message) ResourceStrings.Get(-833964825);
  public static readonly Message Text033 = (Message) ResourceStrings.Get(-833964854);
  public static readonly Message Text034 = (Message) ResourceStrings.Get(-833964711);
  public static readonly Message Text035 = (Message) ResourceStrings.Get(-833964670);
  public static readonly Message Text036 = (Message) ResourceStrings.Get(-833964559);
  public static readonly Message Text037 = (Message) ResourceStrings.Get(-833975769);
  public static readonly Message Text038 = (Message) ResourceStrings.Get(-833975779);
  public static readonly Message Text039 = (Message) ResourceStrings.Get(-833975734);
  public static readonly Message Text040 = (Message) ResourceStrings.Get(-833975645);
  public static readonly Message Text041 = (Message) ResourceStrings.Get(-833975656);
  public static readonly Message Text042 = (Message) ResourceStrings.Get(-833975555);
  public static readonly Message Text043 = (Message) ResourceStrings.Get(-833975445);
  public static readonly Message Text044 = (Message) ResourceStrings.Get(-833975375);
  public static readonly Message Text045 = (Message) ResourceStrings.Get(-833975328);
  public static readonly Message Text046 = (Message) ResourceStrings.Get(-833975359);
  public static readonly Message Text047 = (Message) ResourceStrings.Get(-833976276);
  public static readonly Message Text048 = (Message) ResourceStrings.Get(-833976266);
  public static readonly Message Text049 = (Message) ResourceStrings.Get(-833976299);
  public static readonly Message Text050 = (Message) ResourceStrings.Get(-833976202);
  public static readonly Message Text051 = (Message) ResourceStrings.Get(-833976152);
  public static readonly Message Text052 = (Message) ResourceStrings.Get(-833976144);
  public static readonly Message Text053 = (Message) ResourceStrings.Get(-833976117);
  public static readonly Message Text054 = (Message) ResourceStrings.Get(-833976007);
  public static readonly Message Text055 = (Message) ResourceStrings.Get(-833976035);
  public static readonly Message Text056 = (Message) ResourceStrings.Get(-833975996);
  public static readonly Message Text057 = (Message) ResourceStrings.Get(-833975921);
  public static readonly Message Text058 = (Message) ResourceStrings.Get(-833975830);
  public static readonly Message Text059 = (Message) ResourceStrings.Get(-833975819);
  public static readonly Message Text060 = (Message) ResourceStrings.Get(-833959594);
  public static readonly Message Text061 = (Message) ResourceStrings.Get(-833974739);
  public static readonly Message Text062 = (Message) ResourceStrings.Get(-833974733);
  public static readonly Message Text063 = (Message) ResourceStrings.Get(-833974781);
  public static readonly Message Text064 = (Message) ResourceStrings.Get(-833974765);
  public static readonly Message Text065 = (Message) ResourceStrings.Get(-833974657);
  public static readonly Message Text066 = (Message) ResourceStrings.Get(-833974705);
  public static readonly Message Text067 = (Message) ResourceStrings.Get(-833974692);
  public static readonly Message Text068 = (Message) ResourceStrings.Get(-833974611);
  public static readonly Message Text069 = (Message) ResourceStrings.Get(-833974529);
  public static readonly Message Text070 = (Message) ResourceStrings.Get(-833974585);
  public static readonly Message Text071 = (Message) ResourceStrings.Get(-833974569);
  public static readonly Message Text072 = (Message) ResourceStrings.Get(-833974477);
  public static readonly Message Text073 = (Message) ResourceStrings.Get(-833974502);
  public static readonly Message Text074 = (Message) ResourceStrings.Get(-833974405);
  public static readonly Message Text075 = (Message) ResourceStrings.Get(-833974328);
  public static readonly Message Text076 = (Message) ResourceStrings.Get(-833974312);
  public static readonly Message Text077 = (Message) ResourceStrings.Get(-833975263);
  public static readonly Message Text078 = (Message) ResourceStrings.Get(-833975116);
  public static readonly Message Text079 = (Message) ResourceStrings.Get(-833975152);
  public static readonly Message Text080 = (Message) ResourceStrings.Get(-833975046);
  public static readonly Message Text081 = (Message) ResourceStrings.Get(-833975017);
  public static readonly Message Text082 = (Message) ResourceStrings.Get(-833974867);
  public static readonly Message Text083 = (Message) ResourceStrings.Get(-833974815);
  public static readonly Message Text084 = (Message) ResourceStrings.Get(-833974838);
  public static readonly Message Text085 = (Message) ResourceStrings.Get(-833977807);
  public static readonly Message Text086 = (Message) ResourceStrings.Get(-833977840);
  public static readonly Message Text087 = (Message) ResourceStrings.Get(-833977769);
  public static readonly Message Text088 = (Message) ResourceStrings.Get(-833977668);
  public static readonly Message Text089 = (Message) ResourceStrings.Get(-833977632);
  public static readonly Message Text090 = (Message) ResourceStrings.Get(-833977657);
  public static readonly Message Text091 = (Message) ResourceStrings.Get(-833977573);
  public static readonly Message Text092 = (Message) ResourceStrings.Get(-833977527);
  public static readonly Message Text093 = (Message) ResourceStrings.Get(-833977437);
  public static readonly Message Text094 = (Message) ResourceStrings.Get(-833977468);
  public static readonly Message Text095 = (Message) ResourceStrings.Get(-833977394);
  public static readonly Message Text096 = (Message) ResourceStrings.Get(-833978314);
  public static readonly Message Text097 = (Message) ResourceStrings.Get(-833978263);
  public static readonly Message Text098 = (Message) ResourceStrings.Get(-833978203);
  public static readonly Message Text099 = (Message) ResourceStrings.Get(-833978143);
  public static readonly Message Text100 = (Message) ResourceStrings.Get(-833978165);
  public static readonly Message Text101 = (Message) ResourceStrings.Get(-833978157);
  public static readonly Message Text102 = (Message) ResourceStrings.Get(-833978058);
  public static readonly Message Text103 = (Message) ResourceStrings.Get(-833978001);
  public static readonly Message Text104 = (Message) ResourceStrings.Get(-833977997);
  public static readonly Message Text105 = (Message) ResourceStrings.Get(-833977934);
  public static readonly Message Text106 = (Message) ResourceStrings.Get(-833977879);
  public static readonly Message Text107 = (Message) ResourceStrings.Get(-833976794);
  public static readonly Message Text108 = (Message) ResourceStrings.Get(-833976718);
  public static readonly Message Text109 = (Message) ResourceStrings.Get(-833976639);
  public static readonly Message Text110 = (Message) ResourceStrings.Get(-833976502);
  public static readonly Message Text111 = (Message) ResourceStrings.Get(-833976338);
  public static readonly Message Text112 = (Message) ResourceStrings.Get(-833976354);
  public static readonly Message Text113 = (Message) ResourceStrings.Get(-833977334);
  public static readonly Message Text114 = (Message) ResourceStrings.Get(-833977240);
  public static readonly Message Text115 = (Message) ResourceStrings.Get(-833977215);
  public static readonly Message Text116 = (Message) ResourceStrings.Get(-833977112);
  public static readonly Message Text117 = (Message) ResourceStrings.Get(-833977089);
  public static readonly Message Text118 = (Message) ResourceStrings.Get(-833977048);
  public static readonly Message Text119 = (Message) ResourceStrings.Get(-833977081);
  public static readonly Message Text120 = (Message) ResourceStrings.Get(-833976962);
  public static readonly Message Text121 = (Message) ResourceStrings.Get(-833976927);
  public static readonly Message Text122 = (Message) ResourceStrings.Get(-833976836);
  public static readonly Message Text123 = (Message) ResourceStrings.Get(-833976866);
  public static readonly Message Text124 = (Message) ResourceStrings.Get(-833971656);
  public static readonly Message Text125 = (Message) ResourceStrings.Get(-833971706);
  public static readonly Message Text126 = (Message) ResourceStrings.Get(-833971608);
  public static readonly Message Text127 = (Message) ResourceStrings.Get(-833971595);
  public static readonly Message Text128 = (Message) ResourceStrings.Get(-833971617);
  public static readonly Message Text129 = (Message) ResourceStrings.Get(-833971547);
  public static readonly Message Text130 = (Message) ResourceStrings.Get(-833971570);
  public static readonly Message Text131 = (Message) ResourceStrings.Get(-833971457);
  public static readonly Message Text132 = (Message) ResourceStrings.Get(-833971495);
  public static readonly Message Text133 = (Message) ResourceStrings.Get(-833971394);
  public static readonly Message Text134 = (Message) ResourceStrings.Get(-833971223);
  public static readonly Message Text135 = (Message) ResourceStrings.Get(-833971213);
  public static readonly Message Text136 = (Message) ResourceStrings.Get(-833971257);
  public static readonly Message Text137 = (Message) ResourceStrings.Get(-833972161);
  public static readonly Message Text138 = (Message) ResourceStrings.Get(-833972098);
  public static readonly Message Text139 = (Message) ResourceStrings.Get(-833972158);
  public static readonly Message Text140 = (Message) ResourceStrings.Get(-833971979);
  public static readonly Message Text141 = (Message) ResourceStrings.Get(-833971910);
  public static readonly Message Text142 = (Message) ResourceStrings.Get(-833971964);
  public static readonly Message Text143 = (Message) ResourceStrings.Get(-833971792);
  public static readonly Message Text144 = (Message) ResourceStrings.Get(-833971827);
  public static readonly Message Text145 = (Message) ResourceStrings.Get(-833971738);
  public static readonly Message Text146 = (Message) ResourceStrings.Get(-833970628);
  public static readonly Message Text147 = (Message) ResourceStrings.Get(-833970659);
  public static readonly Message Text148 = (Message) ResourceStrings.Get(-833970590);
  public static readonly Message Text149 = (Message) ResourceStrings.Get(-833970609);
  public static readonly Message Text150 = (Message) ResourceStrings.Get(-833970556);
  public static readonly Message Text151 = (Message) ResourceStrings.Get(-833970328);
  public static readonly Message Text152 = (Message) ResourceStrings.Get(-833970320);
  public static readonly Message Text153 = (Message) ResourceStrings.Get(-833970362);
  public static readonly Message Text154 = (Message) ResourceStrings.Get(-833970188);
  public static readonly Message Text155 = (Message) ResourceStrings.Get(-833970233);
  public static readonly Message Text156 = (Message) ResourceStrings.Get(-833971170);
  public static readonly Message Text157 = (Message) ResourceStrings.Get(-833971095);
  public static readonly Message Text158 = (Message) ResourceStrings.Get(-833971085);
  public static readonly Message Text159 = (Message) ResourceStrings.Get(-833971135);
  public static readonly Message Text160 = (Message) ResourceStrings.Get(-833971037);
  public static readonly Message Text161 = (Message) ResourceStrings.Get(-833971056);
  public static readonly Message Text162 = (Message) ResourceStrings.Get(-833970899);
  public static readonly Message Text163 = (Message) ResourceStrings.Get(-833970877);
  public static readonly Message Text164 = (Message) ResourceStrings.Get(-833970806);
  public static readonly Message Text165 = (Message) ResourceStrings.Get(-833951496);
  public static readonly Message Text166 = (Message) ResourceStrings.Get(-833970695);
  public static readonly Message Text167 = (Message) ResourceStrings.Get(-833970751);
  public static readonly Message Text168 = (Message) ResourceStrings.Get(-833970731);
  public static readonly Message Text169 = (Message) ResourceStrings.Get(-833973722);

  public static Message FromCadProgram(CadProgram program)
  {
    // The program is turned into text here with ToString, so later changes to the program do not
    // alter the message. A null program throws NullReferenceException at this call, not at render
    // time.
    return new Message(ResourceStrings.Get(-833973653), (object) program.ToString());
  }

  /// <summary>
  /// The four ints are boxed and kept as numbers, so numeric format items in the template apply
  /// when the message is rendered or localized. Example: FromFourInts(1, 2, 3, 4) stores args [1,
  /// 2, 3, 4], and a {3} in the template becomes 4.
  /// </summary>
  public static Message FromFourInts(int first, int second, int third, int fourth)
  {
    string fmt = ResourceStrings.Get(-833973642);
    object[] objArray = new object[4];
    objArray[0] = (object) first;
    objArray[1] = (object) second;
    objArray[2] = (object) third;
    objArray[3] = (object) fourth;
    return new Message(fmt, objArray);
  }

  /// <summary>
  /// Builds a one-element array through temporaries, which gives the same result as new
  /// Message(fmt, value). Example: FromInt(7) stores args [7] as a boxed int, so a {0} in the
  /// template renders as 7.
  /// </summary>
  public static Message FromInt(int value)
  {
    string fmt = ResourceStrings.Get(-833973466);
    object[] args = new object[1];
    int index = 0;
    int num = value;
    object obj = (object) num;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// A null value is stored as a null element, which string.Format renders as an empty string.
  /// </summary>
  public static Message FromString(string value)
  {
    string fmt = ResourceStrings.Get(-833973402);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// Has the same shape as FromInt and differs only in the template it fetches, so the two produce
  /// different text for the same number.
  /// </summary>
  public static Message FromCount(int value)
  {
    string fmt = ResourceStrings.Get(-833973315);
    object[] args = new object[1];
    int index = 0;
    int num = value;
    object obj = (object) num;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// FromString, FromName, FromPath, FromUrl, FromKey, FromFileName, FromTitle, FromDescription,
  /// FromWarning, FromError, FromLayer, FromRegion, FromSection and FromGroup share this one-string
  /// shape and differ only in which template they fetch.
  /// </summary>
  public static Message FromLabel(string value)
  {
    string fmt = ResourceStrings.Get(-833973253);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// first goes to index 0 and second to index 1, so {0} takes first and {1} takes second.
  /// FromStringAndValue, FromStrings, FromStringPair, FromKeyValue and FromNamedValue build the
  /// same two-slot array.
  /// </summary>
  public static Message FromTwoStrings(string first, string second)
  {
    string fmt = ResourceStrings.Get(-833974217);
    object[] args = new object[2];
    int index1 = 0;
    string str1 = first;
    object obj1 = (object) str1;
    args[index1] = obj1;
    int index2 = 1;
    string str2 = second;
    object obj2 = (object) str2;
    args[index2] = obj2;
    return new Message(fmt, args);
  }

  /// <summary>
  /// Both parameters are strings and are stored unchanged. Example: FromStringAndValue("a", "b")
  /// yields args ["a", "b"].
  /// </summary>
  public static Message FromStringAndValue(string first, string second)
  {
    string fmt = ResourceStrings.Get(-833974181);
    object[] args = new object[2];
    int index1 = 0;
    string str1 = first;
    object obj1 = (object) str1;
    args[index1] = obj1;
    int index2 = 1;
    string str2 = second;
    object obj2 = (object) str2;
    args[index2] = obj2;
    return new Message(fmt, args);
  }

  /// <summary>
  /// If the template uses only {0}, Render ignores the second argument. A template that refers to
  /// {2} or higher makes string.Format throw FormatException.
  /// </summary>
  public static Message FromStrings(string first, string second)
  {
    string fmt = ResourceStrings.Get(-833974047);
    object[] args = new object[2];
    int index1 = 0;
    string str1 = first;
    object obj1 = (object) str1;
    args[index1] = obj1;
    int index2 = 1;
    string str2 = second;
    object obj2 = (object) str2;
    args[index2] = obj2;
    return new Message(fmt, args);
  }

  /// <summary>
  /// The template, not this method, decides where each argument appears, so swapping the arguments
  /// swaps their places in the text.
  /// </summary>
  public static Message FromStringPair(string first, string second)
  {
    string fmt = ResourceStrings.Get(-833974007);
    object[] args = new object[2];
    int index1 = 0;
    string str1 = first;
    object obj1 = (object) str1;
    args[index1] = obj1;
    int index2 = 1;
    string str2 = second;
    object obj2 = (object) str2;
    args[index2] = obj2;
    return new Message(fmt, args);
  }

  /// <summary>
  /// The text becomes the format and the params array is empty. Render therefore returns it without
  /// calling string.Format and keeps any braces literally, while Localize still passes the empty
  /// array to the translator.
  /// </summary>
  public static Message FromTextOnly(string text) => new Message(text);

  /// <summary>
  /// Gives the same result as FromTextOnly and as the implicit conversion from string.
  /// </summary>
  public static Message FromPlainText(string text) => new Message(text);

  /// <summary>
  /// The version object itself is stored rather than its text, so its string form is produced only
  /// when Render or Localize runs. A format specifier in the template reaches the version only if
  /// it implements IFormattable.
  /// </summary>
  public static Message FromPluginVersion(PluginVersion version)
  {
    string fmt = ResourceStrings.Get(-833973845);
    object[] args = new object[1];
    int index = 0;
    PluginVersion pluginVersion = version;
    object obj = (object) pluginVersion;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// A null name is accepted here and shows up only as empty text when the template is rendered.
  /// </summary>
  public static Message FromName(string value)
  {
    string fmt = ResourceStrings.Get(-833972692);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromPath(string value)
  {
    string fmt = ResourceStrings.Get(-833972721);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// The value is inserted as given, with no escaping before formatting.
  /// </summary>
  public static Message FromUrl(string value)
  {
    string fmt = ResourceStrings.Get(-833972620);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromKey(string value)
  {
    string fmt = ResourceStrings.Get(-833972551);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// Example: FromKeyValue("Mode", "Fast") stores args ["Mode", "Fast"], so {0} shows Mode and {1}
  /// shows Fast.
  /// </summary>
  public static Message FromKeyValue(string first, string second)
  {
    string fmt = ResourceStrings.Get(-833972489);
    object[] args = new object[2];
    int index1 = 0;
    string str1 = first;
    object obj1 = (object) str1;
    args[index1] = obj1;
    int index2 = 1;
    string str2 = second;
    object obj2 = (object) str2;
    args[index2] = obj2;
    return new Message(fmt, args);
  }

  /// <summary>
  /// The parameterless ToString uses the current culture, and the result is stored as a string, so
  /// a numeric specifier in the template has no effect on it. Example: FromId(42) stores args
  /// ["42"].
  /// </summary>
  public static Message FromId(int value) => new Message(ResourceStrings.Get(-833972432), (object) value.ToString());

  /// <summary>
  /// The number is formatted at creation with a format string fetched through ResourceStrings.Get,
  /// and the resulting text becomes the argument. FromIndex, FromOffset and FromSize fetch the same
  /// format key, so all four write their numbers the same way.
  /// </summary>
  public static Message FromIdFormatted(int value) => new Message(ResourceStrings.Get(-833972379), (object) value.ToString(ResourceStrings.Get(-833972390)));

  /// <summary>
  /// Uses its own format key, separate from the one the int factories share. It formats under the
  /// current culture at call time, so the decimal separator follows that culture.
  /// </summary>
  public static Message FromDecimal(double value) => new Message(ResourceStrings.Get(-833972399), (object) value.ToString(ResourceStrings.Get(-833972325)));

  /// <summary>
  /// As in FromIdFormatted, the conversion happens at creation, so changing the culture before
  /// rendering does not change the stored digits.
  /// </summary>
  public static Message FromIndex(int value) => new Message(ResourceStrings.Get(-833972333), (object) value.ToString(ResourceStrings.Get(-833972390)));

  public static Message FromOffset(int value) => new Message(ResourceStrings.Get(-833972263), (object) value.ToString(ResourceStrings.Get(-833972390)));

  public static Message FromSize(int value) => new Message(ResourceStrings.Get(-833973186), (object) value.ToString(ResourceStrings.Get(-833972390)));

  public static Message FromFileName(string value)
  {
    string fmt = ResourceStrings.Get(-833973219);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// Slots 0 to 3 hold the name and the three doubles, which stay numeric, so the template and the
  /// culture at render time decide how they look. Example: ("P1", 1.5, 0, -2) stores args ["P1",
  /// 1.5, 0.0, -2.0].
  /// </summary>
  public static Message FromNameAndCoordinates(string name, double x, double y, double z)
  {
    string fmt = ResourceStrings.Get(-833973059);
    object[] objArray = new object[4];
    objArray[0] = (object) name;
    objArray[1] = (object) x;
    objArray[2] = (object) y;
    objArray[3] = (object) z;
    return new Message(fmt, objArray);
  }

  public static Message FromTitle(string value)
  {
    string fmt = ResourceStrings.Get(-833972945);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromDescription(string value)
  {
    string fmt = ResourceStrings.Get(-833972893);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromWarning(string value)
  {
    string fmt = ResourceStrings.Get(-833972813);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromError(string value)
  {
    string fmt = ResourceStrings.Get(-833972858);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  /// <summary>
  /// Same shape as the other single-string factories, with its own template.
  /// </summary>
  public static Message FromLayer(string value)
  {
    string fmt = ResourceStrings.Get(-833983995);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromRegion(string value)
  {
    string fmt = ResourceStrings.Get(-833983907);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromSection(string value)
  {
    string fmt = ResourceStrings.Get(-833983860);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromGroup(string value)
  {
    string fmt = ResourceStrings.Get(-833983760);
    object[] args = new object[1];
    int index = 0;
    string str = value;
    object obj = (object) str;
    args[index] = obj;
    return new Message(fmt, args);
  }

  public static Message FromNamedValue(string first, string second)
  {
    string fmt = ResourceStrings.Get(-833983710);
    object[] args = new object[2];
    int index1 = 0;
    string str1 = first;
    object obj1 = (object) str1;
    args[index1] = obj1;
    int index2 = 1;
    string str2 = second;
    object obj2 = (object) str2;
    args[index2] = obj2;
    return new Message(fmt, args);
  }

  /// <summary>
  /// Wraps the children in a group whose separator is fetched through ResourceStrings.Get. A null
  /// array makes the group constructor throw ArgumentNullException from Select.
  /// </summary>
  public static MessageGroup FromChildGroup(IMessage[] messages) => new MessageGroup(ResourceStrings.Get(-833951040), messages);

  /// <summary>
  /// Uses a different separator key from FromChildGroup, so the same children can join differently.
  /// </summary>
  public static MessageGroup FromChildren(IMessage[] messages) => new MessageGroup(ResourceStrings.Get(-833951063), messages);

  /// <summary>
  /// Shares FromChildren's separator key, so a list and an array with the same children give the
  /// same joined text. The group reads the list lazily, so items added after this call still
  /// appear.
  /// </summary>
  public static MessageGroup FromChildList(List<IMessage> messages) => new MessageGroup(ResourceStrings.Get(-833951063), (IEnumerable<IMessage>) messages);

  /// <summary>
  /// Called by Message.Localize. A null args selects the one-argument Translate overload, and any
  /// non-null array, even an empty one, goes to the overload that takes arguments. A params call
  /// with no extra arguments yields an empty array, so null arrives only when passed explicitly,
  /// for example through the copy constructor or a null dictionary value.
  /// </summary>
  private static string LocalizeFormat(string format, object[] args)
  {
    return args == null ? Localizer.Translate(format) : Localizer.Translate(format, args);
  }

  /// <summary>
  /// Shared shape of single messages and groups, which lets groups nest. Localize gives translated
  /// text, Render formats without calling the translator, and IsEmpty reports whether there is
  /// nothing to show.
  /// </summary>
  public interface IMessage
  {
    string Localize();

    string Render();

    bool IsEmpty();
  }

  /// <summary>
  /// Pairs a format with its arguments. Text is produced only when Localize or Render is called, so
  /// the arguments are formatted then, not at construction.
  /// </summary>
  public sealed class Message : IMessage
  {
    private readonly string format;
    /// <summary>
    /// The array is kept by reference, not copied, so a caller that keeps the array and changes it
    /// also changes later output.
    /// </summary>
    private readonly object[] args;

    /// <summary>
    /// Because of params, new Message(text) gets an empty args array, while new Message(fmt, null)
    /// gets a null one, and the two take different Localize paths.
    /// </summary>
    public Message(string format, params object[] args)
    {
      this.format = format;
      this.args = args;
    }

    /// <summary>
    /// Reuses source's format but replaces its arguments completely and ignores source's own args.
    /// A null source throws NullReferenceException. MessageGroup's dictionary constructor uses this
    /// to attach arguments to each entry.
    /// </summary>
    public Message(Message source, object[] args)
    {
      this.format = source.format;
      this.args = args;
    }

    /// <summary>
    /// Lets a plain string stand wherever a Message is expected, as the static fields do. The
    /// string becomes the format, with an empty argument array.
    /// </summary>
    public static implicit operator Message(string text) => new Message(text);

    /// <summary>
    /// ToArray copies the list, so later changes to it do not reach the message. A null list throws
    /// NullReferenceException.
    /// </summary>
    public static implicit operator Message((string, List<object>) value)
    {
      // The list's items become the format arguments, so {0}, {1} and on receive its elements.
      return new Message(value.Item1, value.Item2.ToArray());
    }

    /// <summary>
    /// No caching: the translator is called anew on every call.
    /// </summary>
    public string Localize() => MessageCatalog.LocalizeFormat(this.format, this.args);

    public string Render()
    {
      // A null format counts as empty. Every occurrence of the marker fetched through
      // ResourceStrings.Get becomes the platform line break before arguments are substituted, so
      // markers in the template are replaced but markers inside argument values are not.
      string str = (this.format ?? string.Empty).Replace(ResourceStrings.Get(-833965860), Environment.NewLine ?? string.Empty);
      // string.Format runs only when arguments exist. An argument-free message keeps its braces
      // literally, while one with arguments needs doubled braces or string.Format throws
      // FormatException. Example: "{0} items" with [3] gives "3 items", but with no args it stays
      // "{0} items".
      return this.args == null || this.args.Length == 0 ? str : string.Format(str, this.args);
    }

    /// <summary>
    /// Checks only the format: a whitespace-only format does not count as empty, and the arguments
    /// play no part.
    /// </summary>
    public bool IsEmpty() => string.IsNullOrEmpty(this.format);
  }

  /// <summary>
  /// items is a lazy projection of the source collection, not a stored list, so the projection runs
  /// again on every Localize, Render or IsEmpty call.
  /// </summary>
  public sealed class MessageGroup : IMessage
  {
    /// <summary>
    /// Each entry pairs a child with an argument array; the params and IEnumerable constructors put
    /// null there.
    /// </summary>
    private readonly IEnumerable<(IMessage, object[])> items;
    private readonly string separator;

    public MessageGroup(string separator, Dictionary<IMessage, object[]> messages)
    {
      this.separator = separator;
      // A Message key is rewrapped with its dictionary value as arguments and keeps the key's
      // format; any other IMessage key, such as a nested group, passes through unchanged. The
      // wrapping is lazy, so a new Message is built on each enumeration, in the dictionary's
      // enumeration order.
      this.items = messages.Select<KeyValuePair<IMessage, object[]>, (IMessage, object[])>((Func<KeyValuePair<IMessage, object[]>, (IMessage, object[])>) (entry =>
      {
        Message message = entry.Key as Message;
        return message != null ? (((IMessage) new Message(message, entry.Value)), entry.Value) : (entry.Key, entry.Value);
      }));
    }

    public MessageGroup(string separator, params IMessage[] messages)
    {
      this.separator = separator;
      // The array is read lazily, so replacing an element after construction changes later output.
      // A null array throws ArgumentNullException here.
      this.items = ((IEnumerable<IMessage>) messages).Select<IMessage, (IMessage, object[])>((Func<IMessage, (IMessage, object[])>) (item => (item, (object[]) null)));
    }

    public MessageGroup(string separator, IEnumerable<IMessage> messages)
    {
      this.separator = separator;
      // Same lazy projection as the array constructor. A null sequence throws
      // ArgumentNullException at construction.
      this.items = messages.Select<IMessage, (IMessage, object[])>((Func<IMessage, (IMessage, object[])>) (item => (item, (object[]) null)));
    }

    public string Localize()
    {
      // Each child localizes itself, and nested groups do so recursively, before the results are
      // joined. A null separator joins with nothing, and a null child throws
      // NullReferenceException. Example: separator ", " with children "a" and "b" gives "a, b".
      return string.Join(this.separator, this.items.Select<(IMessage, object[]), string>((Func<(IMessage, object[]), string>) (item => item.Item1.Localize()))) ?? string.Empty;
    }

    public string Render()
    {
      // Joins the same way as Localize but uses each child's Render, so no translation happens
      // anywhere in the tree.
      return string.Join(this.separator, this.items.Select<(IMessage, object[]), string>((Func<(IMessage, object[]), string>) (item => item.Item1.Render()))) ?? string.Empty;
    }

    public bool IsEmpty()
    {
      // True when every child is empty, and also when there are no children, since All returns
      // true on an empty sequence. A group made only of empty nested groups therefore counts as
      // empty.
      return this.items.Select<(IMessage, object[]), bool>((Func<(IMessage, object[]), bool>) (item => item.Item1.IsEmpty())).All<bool>((Func<bool, bool>) (empty => empty));
    }
  }
}
