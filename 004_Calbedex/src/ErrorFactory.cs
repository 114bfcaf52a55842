/*
 * Builds error messages from texts looked up by integer key in StringTable and turns them into
 * strings. The static fields hold messages without arguments, created once when the type is
 * initialized. The factory methods pair a looked-up text with an argument array, and the ErrorList
 * methods join several IError values with a looked-up separator. Each error can produce a string
 * two ways: Render passes text and arguments to ClientSettingKey.tkg through the private Localize
 * helper, while FormatText swaps a marker for Environment.NewLine and calls string.Format itself.
 * Errors keep their state in readonly fields, and ErrorList re-reads its source on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Validation.VersionValidation;

/// <summary>
/// Acts as a static holder: it declares no instance members of its own, and every factory and field
/// is static, so callers use it as ErrorFactory.ErrorMessage001 or
/// ErrorFactory.ErrorWithIntArgA(5).
/// </summary>
public sealed class ErrorFactory
{
    /// <summary>
    /// StringTable.qlt returns a string, and the implicit string conversion below wraps it in a
    /// FormattedError with an empty argument array. All 169 of these fields are built in textual
    /// order the first time the class is used, so each key is looked up once and the shared
    /// instance is reused. To attach arguments to one of them, pass it to the
    /// FormattedError(source, args) constructor, which keeps its text and takes the new array.
    /// </summary>
    public static readonly FormattedError ErrorMessage001 = StringTable.qlt(-1170353193);
    public static readonly FormattedError ErrorMessage002 = StringTable.qlt(-1170353621);
    public static readonly FormattedError ErrorMessage003 = StringTable.qlt(-1170353605);
    public static readonly FormattedError ErrorMessage004 = StringTable.qlt(-1170353651);
    public static readonly FormattedError ErrorMessage005 = StringTable.qlt(-1170353643);
    public static readonly FormattedError ErrorMessage006 = StringTable.qlt(-1170353504);
    public static readonly FormattedError ErrorMessage007 = StringTable.qlt(-1170353524);
    public static readonly FormattedError ErrorMessage008 = StringTable.qlt(-1170353413);
    public static readonly FormattedError ErrorMessage009 = StringTable.qlt(-1170353447);
    public static readonly FormattedError ErrorMessage010 = StringTable.qlt(-1170352778);
    public static readonly FormattedError ErrorMessage011 = StringTable.qlt(-1170352727);
    public static readonly FormattedError ErrorMessage012 = StringTable.qlt(-1170352717);
    public static readonly FormattedError ErrorMessage013 = StringTable.qlt(-1170352645);
    public static readonly FormattedError ErrorMessage014 = StringTable.qlt(-1170352655);
    public static readonly FormattedError ErrorMessage015 = StringTable.qlt(-1170352696);
    public static readonly FormattedError ErrorMessage016 = StringTable.qlt(-1170352673);
    public static readonly FormattedError ErrorMessage017 = StringTable.qlt(-1170353149);
    public static readonly FormattedError ErrorMessage018 = StringTable.qlt(-1170353136);
    public static readonly FormattedError ErrorMessage019 = StringTable.qlt(-1170353055);
    public static readonly FormattedError ErrorMessage020 = StringTable.qlt(-1170353080);
    public static readonly FormattedError ErrorMessage021 = StringTable.qlt(-1170353068);
    public static readonly FormattedError ErrorMessage022 = StringTable.qlt(-1170352963);
    public static readonly FormattedError ErrorMessage023 = StringTable.qlt(-1170353009);
    public static readonly FormattedError ErrorMessage024 = StringTable.qlt(-1170353022);
    public static readonly FormattedError ErrorMessage025 = StringTable.qlt(-1170353005);
    public static readonly FormattedError ErrorMessage026 = StringTable.qlt(-1170352903);
    public static readonly FormattedError ErrorMessage027 = StringTable.qlt(-1170352940);
    public static readonly FormattedError ErrorMessage028 = StringTable.qlt(-1170352372);
    public static readonly FormattedError ErrorMessage029 = StringTable.qlt(-1170352285);
    public static readonly FormattedError ErrorMessage030 = StringTable.qlt(-1170352317);
    public static readonly FormattedError ErrorMessage031 = StringTable.qlt(-1170352199);
    public static readonly FormattedError ErrorMessage032 = StringTable.qlt(-1170352149);
    public static readonly FormattedError ErrorMessage033 = StringTable.qlt(-1170352138);
    public static readonly FormattedError ErrorMessage034 = StringTable.qlt(-1170352571);
    public static readonly FormattedError ErrorMessage035 = StringTable.qlt(-1170352498);
    public static readonly FormattedError ErrorMessage036 = StringTable.qlt(-1170352387);
    public static readonly FormattedError ErrorMessage037 = StringTable.qlt(-1170347733);
    public static readonly FormattedError ErrorMessage038 = StringTable.qlt(-1170347775);
    public static readonly FormattedError ErrorMessage039 = StringTable.qlt(-1170347658);
    public static readonly FormattedError ErrorMessage040 = StringTable.qlt(-1170347601);
    public static readonly FormattedError ErrorMessage041 = StringTable.qlt(-1170347644);
    public static readonly FormattedError ErrorMessage042 = StringTable.qlt(-1170347551);
    public static readonly FormattedError ErrorMessage043 = StringTable.qlt(-1170348009);
    public static readonly FormattedError ErrorMessage044 = StringTable.qlt(-1170347843);
    public static readonly FormattedError ErrorMessage045 = StringTable.qlt(-1170347796);
    public static readonly FormattedError ErrorMessage046 = StringTable.qlt(-1170347827);
    public static readonly FormattedError ErrorMessage047 = StringTable.qlt(-1170347824);
    public static readonly FormattedError ErrorMessage048 = StringTable.qlt(-1170347206);
    public static readonly FormattedError ErrorMessage049 = StringTable.qlt(-1170347239);
    public static readonly FormattedError ErrorMessage050 = StringTable.qlt(-1170347142);
    public static readonly FormattedError ErrorMessage051 = StringTable.qlt(-1170347180);
    public static readonly FormattedError ErrorMessage052 = StringTable.qlt(-1170347076);
    public static readonly FormattedError ErrorMessage053 = StringTable.qlt(-1170347017);
    public static readonly FormattedError ErrorMessage054 = StringTable.qlt(-1170347483);
    public static readonly FormattedError ErrorMessage055 = StringTable.qlt(-1170347519);
    public static readonly FormattedError ErrorMessage056 = StringTable.qlt(-1170347448);
    public static readonly FormattedError ErrorMessage057 = StringTable.qlt(-1170347341);
    public static readonly FormattedError ErrorMessage058 = StringTable.qlt(-1170347370);
    public static readonly FormattedError ErrorMessage059 = StringTable.qlt(-1170347271);
    public static readonly FormattedError ErrorMessage060 = StringTable.qlt(-1170363822);
    public static readonly FormattedError ErrorMessage061 = StringTable.qlt(-1170347311);
    public static readonly FormattedError ErrorMessage062 = StringTable.qlt(-1170346689);
    public static readonly FormattedError ErrorMessage063 = StringTable.qlt(-1170346737);
    public static readonly FormattedError ErrorMessage064 = StringTable.qlt(-1170346721);
    public static readonly FormattedError ErrorMessage065 = StringTable.qlt(-1170346653);
    public static readonly FormattedError ErrorMessage066 = StringTable.qlt(-1170346637);
    public static readonly FormattedError ErrorMessage067 = StringTable.qlt(-1170346688);
    public static readonly FormattedError ErrorMessage068 = StringTable.qlt(-1170346671);
    public static readonly FormattedError ErrorMessage069 = StringTable.qlt(-1170346525);
    public static readonly FormattedError ErrorMessage070 = StringTable.qlt(-1170346549);
    public static readonly FormattedError ErrorMessage071 = StringTable.qlt(-1170346533);
    public static readonly FormattedError ErrorMessage072 = StringTable.qlt(-1170346945);
    public static readonly FormattedError ErrorMessage073 = StringTable.qlt(-1170347002);
    public static readonly FormattedError ErrorMessage074 = StringTable.qlt(-1170346905);
    public static readonly FormattedError ErrorMessage075 = StringTable.qlt(-1170346764);
    public static readonly FormattedError ErrorMessage076 = StringTable.qlt(-1170346812);
    public static readonly FormattedError ErrorMessage077 = StringTable.qlt(-1170346195);
    public static readonly FormattedError ErrorMessage078 = StringTable.qlt(-1170346056);
    public static readonly FormattedError ErrorMessage079 = StringTable.qlt(-1170346084);
    public static readonly FormattedError ErrorMessage080 = StringTable.qlt(-1170346010);
    public static readonly FormattedError ErrorMessage081 = StringTable.qlt(-1170346469);
    public static readonly FormattedError ErrorMessage082 = StringTable.qlt(-1170346415);
    public static readonly FormattedError ErrorMessage083 = StringTable.qlt(-1170346259);
    public static readonly FormattedError ErrorMessage084 = StringTable.qlt(-1170346250);
    public static readonly FormattedError ErrorMessage085 = StringTable.qlt(-1170349763);
    public static readonly FormattedError ErrorMessage086 = StringTable.qlt(-1170349796);
    public static readonly FormattedError ErrorMessage087 = StringTable.qlt(-1170349733);
    public static readonly FormattedError ErrorMessage088 = StringTable.qlt(-1170349664);
    public static readonly FormattedError ErrorMessage089 = StringTable.qlt(-1170349588);
    public static readonly FormattedError ErrorMessage090 = StringTable.qlt(-1170349621);
    public static readonly FormattedError ErrorMessage091 = StringTable.qlt(-1170350073);
    public static readonly FormattedError ErrorMessage092 = StringTable.qlt(-1170349963);
    public static readonly FormattedError ErrorMessage093 = StringTable.qlt(-1170349905);
    public static readonly FormattedError ErrorMessage094 = StringTable.qlt(-1170349944);
    public static readonly FormattedError ErrorMessage095 = StringTable.qlt(-1170349838);
    public static readonly FormattedError ErrorMessage096 = StringTable.qlt(-1170349254);
    public static readonly FormattedError ErrorMessage097 = StringTable.qlt(-1170349291);
    public static readonly FormattedError ErrorMessage098 = StringTable.qlt(-1170349143);
    public static readonly FormattedError ErrorMessage099 = StringTable.qlt(-1170349075);
    public static readonly FormattedError ErrorMessage100 = StringTable.qlt(-1170349065);
    public static readonly FormattedError ErrorMessage101 = StringTable.qlt(-1170349089);
    public static readonly FormattedError ErrorMessage102 = StringTable.qlt(-1170349510);
    public static readonly FormattedError ErrorMessage103 = StringTable.qlt(-1170349549);
    public static readonly FormattedError ErrorMessage104 = StringTable.qlt(-1170349441);
    public static readonly FormattedError ErrorMessage105 = StringTable.qlt(-1170349378);
    public static readonly FormattedError ErrorMessage106 = StringTable.qlt(-1170349419);
    public static readonly FormattedError ErrorMessage107 = StringTable.qlt(-1170348758);
    public static readonly FormattedError ErrorMessage108 = StringTable.qlt(-1170348674);
    public static readonly FormattedError ErrorMessage109 = StringTable.qlt(-1170348595);
    public static readonly FormattedError ErrorMessage110 = StringTable.qlt(-1170348938);
    public static readonly FormattedError ErrorMessage111 = StringTable.qlt(-1170348910);
    public static readonly FormattedError ErrorMessage112 = StringTable.qlt(-1170348862);
    public static readonly FormattedError ErrorMessage113 = StringTable.qlt(-1170348234);
    public static readonly FormattedError ErrorMessage114 = StringTable.qlt(-1170348268);
    public static readonly FormattedError ErrorMessage115 = StringTable.qlt(-1170348147);
    public static readonly FormattedError ErrorMessage116 = StringTable.qlt(-1170348140);
    public static readonly FormattedError ErrorMessage117 = StringTable.qlt(-1170348061);
    public static readonly FormattedError ErrorMessage118 = StringTable.qlt(-1170348076);
    public static readonly FormattedError ErrorMessage119 = StringTable.qlt(-1170348533);
    public static readonly FormattedError ErrorMessage120 = StringTable.qlt(-1170348446);
    public static readonly FormattedError ErrorMessage121 = StringTable.qlt(-1170348371);
    public static readonly FormattedError ErrorMessage122 = StringTable.qlt(-1170348320);
    public static readonly FormattedError ErrorMessage123 = StringTable.qlt(-1170348350);
    public static readonly FormattedError ErrorMessage124 = StringTable.qlt(-1170343644);
    public static readonly FormattedError ErrorMessage125 = StringTable.qlt(-1170343670);
    public static readonly FormattedError ErrorMessage126 = StringTable.qlt(-1170343660);
    public static readonly FormattedError ErrorMessage127 = StringTable.qlt(-1170343559);
    public static readonly FormattedError ErrorMessage128 = StringTable.qlt(-1170343613);
    public static readonly FormattedError ErrorMessage129 = StringTable.qlt(-1170343511);
    public static readonly FormattedError ErrorMessage130 = StringTable.qlt(-1170343502);
    public static readonly FormattedError ErrorMessage131 = StringTable.qlt(-1170343453);
    public static readonly FormattedError ErrorMessage132 = StringTable.qlt(-1170343483);
    public static readonly FormattedError ErrorMessage133 = StringTable.qlt(-1170343902);
    public static readonly FormattedError ErrorMessage134 = StringTable.qlt(-1170343787);
    public static readonly FormattedError ErrorMessage135 = StringTable.qlt(-1170343681);
    public static readonly FormattedError ErrorMessage136 = StringTable.qlt(-1170343733);
    public static readonly FormattedError ErrorMessage137 = StringTable.qlt(-1170343133);
    public static readonly FormattedError ErrorMessage138 = StringTable.qlt(-1170343070);
    public static readonly FormattedError ErrorMessage139 = StringTable.qlt(-1170343090);
    public static readonly FormattedError ErrorMessage140 = StringTable.qlt(-1170342919);
    public static readonly FormattedError ErrorMessage141 = StringTable.qlt(-1170343386);
    public static readonly FormattedError ErrorMessage142 = StringTable.qlt(-1170343416);
    public static readonly FormattedError ErrorMessage143 = StringTable.qlt(-1170343236);
    public static readonly FormattedError ErrorMessage144 = StringTable.qlt(-1170343247);
    public static readonly FormattedError ErrorMessage145 = StringTable.qlt(-1170343190);
    public static readonly FormattedError ErrorMessage146 = StringTable.qlt(-1170342624);
    public static readonly FormattedError ErrorMessage147 = StringTable.qlt(-1170342655);
    public static readonly FormattedError ErrorMessage148 = StringTable.qlt(-1170342546);
    public static readonly FormattedError ErrorMessage149 = StringTable.qlt(-1170342541);
    public static readonly FormattedError ErrorMessage150 = StringTable.qlt(-1170342520);
    public static readonly FormattedError ErrorMessage151 = StringTable.qlt(-1170342892);
    public static readonly FormattedError ErrorMessage152 = StringTable.qlt(-1170342788);
    public static readonly FormattedError ErrorMessage153 = StringTable.qlt(-1170342838);
    public static readonly FormattedError ErrorMessage154 = StringTable.qlt(-1170342664);
    public static readonly FormattedError ErrorMessage155 = StringTable.qlt(-1170342709);
    public static readonly FormattedError ErrorMessage156 = StringTable.qlt(-1170342142);
    public static readonly FormattedError ErrorMessage157 = StringTable.qlt(-1170342123);
    public static readonly FormattedError ErrorMessage158 = StringTable.qlt(-1170342017);
    public static readonly FormattedError ErrorMessage159 = StringTable.qlt(-1170342067);
    public static readonly FormattedError ErrorMessage160 = StringTable.qlt(-1170341969);
    public static readonly FormattedError ErrorMessage161 = StringTable.qlt(-1170341988);
    public static readonly FormattedError ErrorMessage162 = StringTable.qlt(-1170341935);
    public static readonly FormattedError ErrorMessage163 = StringTable.qlt(-1170342321);
    public static readonly FormattedError ErrorMessage164 = StringTable.qlt(-1170342218);
    public static readonly FormattedError ErrorMessage165 = StringTable.qlt(-1170371588);
    public static readonly FormattedError ErrorMessage166 = StringTable.qlt(-1170342171);
    public static readonly FormattedError ErrorMessage167 = StringTable.qlt(-1170342195);
    public static readonly FormattedError ErrorMessage168 = StringTable.qlt(-1170342183);
    public static readonly FormattedError ErrorMessage169 = StringTable.qlt(-1170345686);

    /// <summary>
    /// The argument is turned into text with source.ToString() at creation time, so later Render or
    /// FormatText calls see a fixed string rather than the ModelSourceApp value.
    /// </summary>
    public static FormattedError ErrorFromCode(ModelSourceApp source) => new FormattedError(StringTable.qlt(-1170345705), new object[] { source.ToString() });
    /// <summary>
    /// The four ints are boxed as they are and only turned into text when the message is rendered,
    /// so their formatting is left to string.Format or tkg at that point.
    /// </summary>
    public static FormattedError FormatFourInts(int first, int second, int third, int fourth) => new FormattedError(StringTable.qlt(-1170345606), new object[] { first, second, third, fourth });
    /// <summary>
    /// Like the other single-argument factories, this looks up its own key once per call and wraps
    /// the value in a one-element array.
    /// </summary>
    public static FormattedError ErrorWithIntArgA(int value) => new FormattedError(StringTable.qlt(-1170345942), new object[] { value });
    public static FormattedError ErrorWithStringArgA(string value) => new FormattedError(StringTable.qlt(-1170345878), new object[] { value });
    public static FormattedError ErrorWithIntArgB(int value) => new FormattedError(StringTable.qlt(-1170345823), new object[] { value });
    public static FormattedError ErrorWithStringArgB(string value) => new FormattedError(StringTable.qlt(-1170345753), new object[] { value });
    /// <summary>
    /// The two strings fill the first and second format items of the looked-up text in the order
    /// they are passed.
    /// </summary>
    public static FormattedError ErrorWithTwoStringsA(string first, string second) => new FormattedError(StringTable.qlt(-1170345157), new object[] { first, second });
    public static FormattedError ErrorWithTwoStringsB(string first, string second) => new FormattedError(StringTable.qlt(-1170345145), new object[] { first, second });
    public static FormattedError ErrorWithTwoStringsC(string first, string second) => new FormattedError(StringTable.qlt(-1170344979), new object[] { first, second });
    public static FormattedError ErrorWithTwoStringsD(string first, string second) => new FormattedError(StringTable.qlt(-1170345419), new object[] { first, second });
    /// <summary>
    /// Unlike the keyed factories, this and ErrorWithoutArgsB use the caller's text directly, with
    /// no StringTable lookup, and an empty argument array. FormatText then skips string.Format, so
    /// braces in the text stay literal.
    /// </summary>
    public static FormattedError ErrorWithoutArgsA(string text) => new FormattedError(text, Array.Empty<object>());
    public static FormattedError ErrorWithoutArgsB(string text) => new FormattedError(text, Array.Empty<object>());
    /// <summary>
    /// The PluginVersion instance itself is stored as the argument, so its text comes from whatever
    /// formatting string.Format or tkg applies when the message is rendered.
    /// </summary>
    public static FormattedError ErrorWithPluginVersion(PluginVersion version) => new FormattedError(StringTable.qlt(-1170345385), new object[] { version });
    public static FormattedError ErrorWithStringArgC(string value) => new FormattedError(StringTable.qlt(-1170345264), new object[] { value });
    public static FormattedError ErrorWithStringArgD(string value) => new FormattedError(StringTable.qlt(-1170344653), new object[] { value });
    public static FormattedError ErrorWithStringArgE(string value) => new FormattedError(StringTable.qlt(-1170344584), new object[] { value });
    public static FormattedError ErrorWithStringArgF(string value) => new FormattedError(StringTable.qlt(-1170344539), new object[] { value });
    public static FormattedError ErrorWithTwoStringsE(string first, string second) => new FormattedError(StringTable.qlt(-1170344453), new object[] { first, second });
    /// <summary>
    /// int.ToString() with no format uses the current culture when the factory is called, so a
    /// later culture change does not affect this message.
    /// </summary>
    public static FormattedError ErrorWithIntToString(int value) => new FormattedError(StringTable.qlt(-1170344900), new object[] { value.ToString() });
    /// <summary>
    /// The value is formatted with the format string stored under key -1170344890, and
    /// ErrorWithIntFormattedB, C and D use that same key. Only the message text differs among the
    /// four.
    /// </summary>
    public static FormattedError ErrorWithIntFormatted(int value) => new FormattedError(StringTable.qlt(-1170344855), new object[] { value.ToString(StringTable.qlt(-1170344890)) });
    /// <summary>
    /// The double is formatted with its own format string from the table, not the one the int
    /// variants share.
    /// </summary>
    public static FormattedError ErrorWithDouble(double value) => new FormattedError(StringTable.qlt(-1170344867), new object[] { value.ToString(StringTable.qlt(-1170344825)) });
    public static FormattedError ErrorWithIntFormattedB(int value) => new FormattedError(StringTable.qlt(-1170344801), new object[] { value.ToString(StringTable.qlt(-1170344890)) });
    public static FormattedError ErrorWithIntFormattedC(int value) => new FormattedError(StringTable.qlt(-1170344763), new object[] { value.ToString(StringTable.qlt(-1170344890)) });
    public static FormattedError ErrorWithIntFormattedD(int value) => new FormattedError(StringTable.qlt(-1170344158), new object[] { value.ToString(StringTable.qlt(-1170344890)) });
    public static FormattedError ErrorWithStringArgG(string value) => new FormattedError(StringTable.qlt(-1170344191), new object[] { value });
    /// <summary>
    /// The name fills the first format item and x, y and z fill the next three. The doubles stay
    /// boxed until rendering.
    /// </summary>
    public static FormattedError ErrorWithStringAndThreeDoubles(string name, double x, double y, double z) => new FormattedError(StringTable.qlt(-1170344031), new object[] { name, x, y, z });
    public static FormattedError ErrorWithStringArgH(string value) => new FormattedError(StringTable.qlt(-1170343981), new object[] { value });
    public static FormattedError ErrorWithStringArgI(string value) => new FormattedError(StringTable.qlt(-1170344337), new object[] { value });
    public static FormattedError ErrorWithStringArgJ(string value) => new FormattedError(StringTable.qlt(-1170344257), new object[] { value });
    public static FormattedError ErrorWithStringArgK(string value) => new FormattedError(StringTable.qlt(-1170344310), new object[] { value });
    public static FormattedError ErrorWithStringArgL(string value) => new FormattedError(StringTable.qlt(-1170405111), new object[] { value });
    public static FormattedError ErrorWithStringArgM(string value) => new FormattedError(StringTable.qlt(-1170405055), new object[] { value });
    public static FormattedError ErrorWithStringArgN(string value) => new FormattedError(StringTable.qlt(-1170404944), new object[] { value });
    public static FormattedError ErrorWithStringArgO(string value) => new FormattedError(StringTable.qlt(-1170404868), new object[] { value });
    public static FormattedError ErrorWithTwoStringsF(string first, string second) => new FormattedError(StringTable.qlt(-1170405330), new object[] { first, second });
    /// <summary>
    /// Passing an IError[] selects the params constructor in its normal form, so each array element
    /// becomes one entry. This separator key differs from the one the two methods below use.
    /// </summary>
    public static ErrorList ErrorListFromArray(IError[] items) => new ErrorList(StringTable.qlt(-1170372156), items);
    /// <summary>
    /// Same separator as ErrorListFromItemsB. This overload takes an array, which binds to the
    /// params IError[] constructor.
    /// </summary>
    public static ErrorList ErrorListFromItemsA(IError[] items) => new ErrorList(StringTable.qlt(-1170372179), items);
    /// <summary>
    /// A List&lt;IError&gt; is neither an IError[] nor a Dictionary, so it binds to the
    /// IEnumerable&lt;IError&gt; constructor. The list is not copied, so items added to it later
    /// appear in the rendered result.
    /// </summary>
    public static ErrorList ErrorListFromItemsB(List<IError> items) => new ErrorList(StringTable.qlt(-1170372179), items);

    /// <summary>
    /// Used by FormattedError.Render. Nested types can call private members of their enclosing
    /// class, so this helper stays hidden from outside code.
    /// </summary>
    private static string Localize(string text, object[] args)
    {
        // With a null array it calls the one-argument tkg overload instead of passing null on. An
        // empty array still takes the two-argument path.
        if (args != null)
            return ClientSettingKey.tkg(text, args);
        return ClientSettingKey.tkg(text);
    }

    /// <summary>
    /// Holds one message text plus the arguments to put into it. Both fields are readonly, so every
    /// variant with other arguments is a new instance.
    /// </summary>
    public sealed class FormattedError : IError
    {
        /// <summary>
        /// This is the raw text from the table or the caller. The newline marker is only replaced
        /// inside FormatText, and the stored value never changes.
        /// </summary>
        private readonly string _text;
        /// <summary>
        /// This can be an empty array, a caller's array, or null if one is passed explicitly.
        /// Render accepts null through Localize.
        /// </summary>
        private readonly object[] _args;

        /// <summary>
        /// Because of params, new FormattedError(text, 1, 2) packs the values into a new array,
        /// while passing an object[] stores that exact array.
        /// </summary>
        public FormattedError(string text, params object[] args)
        {
            _text = text;
            _args = args;
        }

        /// <summary>
        /// Keeps the source text and ignores the source's arguments. This is how a shared static
        /// message or a dictionary entry in ErrorList gets its own argument set without changing
        /// the original.
        /// </summary>
        public FormattedError(FormattedError source, object[] args)
        {
            _text = source._text;
            _args = args;
        }

        /// <summary>
        /// Lets a plain string, including each StringTable.qlt result in the fields above, be
        /// assigned where a FormattedError is expected. The result has no arguments.
        /// </summary>
        public static implicit operator FormattedError(string text) => new FormattedError(text, Array.Empty<object>());

        /// <summary>
        /// Lets a (text, list) tuple be assigned directly. The list is copied with ToArray, so
        /// later changes to it do not reach the error.
        /// </summary>
        public static implicit operator FormattedError((string, List<object>) value) => new FormattedError(value.Item1, value.Item2.ToArray());

        /// <summary>
        /// Sends the unchanged text, newline marker included, with its arguments to tkg through
        /// Localize. Any marker replacement or placeholder handling on this path happens inside
        /// tkg.
        /// </summary>
        public string Render() => Localize(_text, _args);

        /// <summary>
        /// Builds the string locally without tkg. It replaces the marker first and formats second,
        /// so a marker that appears inside an argument value is left as it is.
        /// </summary>
        public string FormatText()
        {
            // Every occurrence of the table string under key -1170353216 becomes the platform's
            // line break, for example a carriage return and line feed on Windows.
            string text = _text.Replace(StringTable.qlt(-1170353216), Environment.NewLine ?? string.Empty);
            // string.Format runs only when there are arguments. For example, "{0} of {1}" with
            // args {3, 5} gives "3 of 5". With no arguments the text is returned as is, so braces
            // stay literal; with arguments, braces must form valid format items or string.Format
            // throws FormatException.
            if (_args.Length != 0)
                return string.Format(text, _args);
            return text;
        }

        /// <summary>
        /// Looks only at the text. An error with empty or null text counts as empty even if it has
        /// arguments, which matters for ErrorList.IsEmpty below.
        /// </summary>
        public bool IsEmpty() => string.IsNullOrEmpty(_text);
    }

    /// <summary>
    /// Combines several errors into one, and can hold other ErrorLists for nested output. Its three
    /// methods defer each step to the entries and then join or combine their results.
    /// </summary>
    public sealed class ErrorList : IError
    {
        /// <summary>
        /// A lazy LINQ projection over the constructor's input, not a copy. Every Render,
        /// FormatText or IsEmpty call enumerates the source again, so the source must still be
        /// readable and its current contents are what get rendered.
        /// </summary>
        private readonly IEnumerable<(IError, object[])> _entries;
        /// <summary>
        /// Put between entries only, never before the first or after the last.
        /// </summary>
        private readonly string _separator;

        /// <summary>
        /// A FormattedError key is rebuilt with the dictionary value as its arguments through the
        /// copy constructor. Other IError keys are kept as they are. Because the projection is
        /// deferred, those FormattedError copies are made again on every enumeration, and entries
        /// come out in the dictionary's enumeration order.
        /// </summary>
        public ErrorList(string separator, Dictionary<IError, object[]> items)
        {
            _separator = separator;
            // The pattern test picks between the two branches: only a FormattedError can take new
            // arguments, so every other IError is passed through as it is.
            _entries = items.Select(pair => pair.Key is FormattedError error
                ? (new FormattedError(error, pair.Value), pair.Value)
                : (pair.Key, pair.Value));
        }

        /// <summary>
        /// Each item is paired with a null argument slot, because the items already carry their own
        /// arguments. The rendering methods read only the first tuple element.
        /// </summary>
        public ErrorList(string separator, params IError[] items)
        {
            _separator = separator;
            // The explicit type arguments are needed because a lambda returning (item, null) does
            // not tell the compiler the tuple's second element type on its own.
            _entries = items.Select<IError, (IError, object[])>(item => (item, null));
        }

        /// <summary>
        /// Does the same pairing as the params overload but for any sequence. A List passed here
        /// stays linked to the ErrorList through the deferred projection.
        /// </summary>
        public ErrorList(string separator, IEnumerable<IError> items)
        {
            _separator = separator;
            _entries = items.Select<IError, (IError, object[])>(item => (item, null));
        }

        /// <summary>
        /// Renders each entry through its own Render, so FormattedError entries go through tkg, and
        /// joins the results. For example, entries "a" and "b" give "a", then the separator, then
        /// "b". An empty list gives an empty string.
        /// </summary>
        public string Render() => string.Join(_separator, _entries.Select(entry => entry.Item1.Render())) ?? string.Empty;

        /// <summary>
        /// Same joining as Render, but each entry uses FormatText, so the whole result skips tkg
        /// and has newline markers replaced at each FormattedError.
        /// </summary>
        public string FormatText() => string.Join(_separator, _entries.Select(entry => entry.Item1.FormatText())) ?? string.Empty;

        /// <summary>
        /// All returns true on an empty sequence, so a list with no entries counts as empty.
        /// Otherwise the list is empty only if every entry is, and a nested ErrorList answers by
        /// the same rule recursively.
        /// </summary>
        public bool IsEmpty() => _entries.Select(entry => entry.Item1.IsEmpty()).All(isEmpty => isEmpty);
    }

    /// <summary>
    /// The common shape of single messages and lists, which lets ErrorList nest lists inside lists
    /// and mix them with FormattedError values.
    /// </summary>
    public interface IError
    {
        /// <summary>
        /// Produces the string through the tkg path used by FormattedError, or by joining entries
        /// for ErrorList.
        /// </summary>
        string Render();
        /// <summary>
        /// Produces the string without tkg, doing placeholder substitution directly with
        /// string.Format.
        /// </summary>
        string FormatText();
        /// <summary>
        /// For FormattedError this tests the text alone. For ErrorList it requires every entry to
        /// be empty.
        /// </summary>
        bool IsEmpty();
    }
}
