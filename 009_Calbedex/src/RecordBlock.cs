/*
 * Writes labeled records of indexed values to an RPC( text form and reads them back. Build renders
 * a block, parses the result and throws unless the label and every value survive the round trip.
 * Parse reports bad input by returning an invalid block that holds the raw text, rather than by
 * throwing. FormatWith passes the values, in index order, to string.Format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
internal sealed class RecordBlock {
/// <summary>
/// Implicit conversion maps a null block to an empty string instead of throwing.
/// </summary>
public string Label;public bool IsValid;public Dictionary<int, object> Values = [];public RecordBlock() {}public static implicit operator string(RecordBlock ob) {
return ob?.ToString() ?? string.Empty; }
public override string ToString() {
StringBuilder cs = new StringBuilder("RP" + "C(" + FormatValue(Label) + "");
cs.Append(string.Join("",Values.Select(q => q.Key.ToString() + "" + FormatValue(q.Value))));return cs.ToString().TrimEnd('\n'); }
public static RecordBlock Build(string str, object[] objArr) {RecordBlock two = new RecordBlock { Label = str};
for(int i= 0;i < objArr.ToArray().Length;i++) {object itm = objArr[i];
// Milliseconds and ticks are dropped because the text form keeps only whole seconds; without this
// the parsed date would differ and Build would throw.
if(itm is DateTime dt) {DateTime dt2 = new DateTime(dt.Year,dt.Month,dt.Day,dt.Hour,dt.Minute,dt.Second);
// The truncated date is written back into the caller's array so the comparison below sees the same
// value.
objArr[i] = dt2;two.Values.Add(i,dt2);} else
{
two.Values.Add(i,itm);}}
string rpcRt = two.ToString();RecordBlock txt = Parse(rpcRt);
if(!txt.IsValid)throw new ArgumentException("" + rpcRt);if(txt.Label != str)throw new ArgumentException("" + rpcRt);
foreach(KeyValuePair<int, object> pair in txt.Values){
// Parsed strings are the escaped text between the quotes, so the original is escaped before
// comparing.
object comp = objArr[pair.Key];if(comp is string) comp = Escape((string)comp);
if(!comp.Equals(pair.Value))throw new ArgumentException("" + rpcRt);}return two;}
/// <summary>
/// Text that is not a record comes back as an invalid block labeled with the whole input.
/// </summary>
public static RecordBlock Parse(string str) {if (!str.StartsWith("RPC(")) return new RecordBlock { Label = str };string[] n1 = str.Split('\n');string v = null;
Dictionary<int,object> dict = [];foreach (string ln in n1) {var nvp = ParseLine(ln);
if( !nvp.HasValue )return new RecordBlock { Label = str };
// The s line supplies the label; other non-numeric keys are skipped.
if( nvp.Value.Key == "s") v = (string)nvp.Value.Value;else{
// A repeated index makes the whole record invalid.
if (int.TryParse(nvp.Value.Key,out int i)) {if (dict.ContainsKey(i)) return new RecordBlock { Label = str };
object o = nvp.Value.Value;dict.Add(i, o);}}}
// A record with no s line, or a blank one, is invalid.
if (string.IsNullOrWhiteSpace(v)) return new RecordBlock { Label = str };return new RecordBlock { Label = v,Values = dict,IsValid = true };}
public static string[] SerializeParts(RecordBlock xrpc) {string bit = xrpc.Label;
if(!bit.StartsWith("RP" + "C("))bit = "RP" + "C(" +  FormatValue(bit);
string f = string.Empty;if(Enumerable.Count(xrpc.Values)>0)
f = "" + string.Join("",xrpc.Values.Select(q=>q.Key.ToString() + "" + FormatValue(q.Value)));
return [bit,f];
}
static IEnumerable<string> ToTexts(IEnumerable<object> pvr) {
foreach(object o in pvr) yield return ToText(o);}static string ToText(object o)
{
if (o is string) return (string)o;if ( o is int ) return ((int)o).ToString();if ( o is DateTime d ) {string s = d.ToString("yyyy-MM-dd'T'HH:mm:ss");return "t" + s + "u";}throw new NotSupportedException();}
static KeyValuePair<string,object>? ParseLine(string ln) {int index = ln.IndexOf(':');if (index <= 0)return null;
string i = ln[..index];object v = ParseValue(ln[(index + 1)..]);if (v is null) return null;
return new KeyValuePair<string, object>(i,v);}
static object ParseValue(string v) {if (v.StartsWith("'",StringComparison.Ordinal) && v.EndsWith("'",StringComparison.Ordinal)) {
// A quoted value containing a comma is rejected, which invalidates its line.
if (v.Contains(",")) {return null;}return v[1..(v.Length - 1)];}
// Dates are wrapped as t...u around the invariant yyyy-MM-dd'T'HH:mm:ss form; a value that is
// neither quoted nor wrapped this way throws.
if (v.StartsWith("t") && v.EndsWith("u")) {
int i = "t".Length;string substring = v.Substring(i, v.Length - 1 - i);
return DateTime.ParseExact(substring, "yyyy-MM-dd'T'HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture);}throw new NotSupportedException();}
static string FormatValue(object ooo) {
if (ooo is null) throw new ArgumentNullException("o");
if (ooo is string)return FormatValue((string)ooo);
if (ooo is DateTime) return FormatValue((DateTime)ooo);
throw new NotSupportedException();}static string FormatValue(DateTime on) {
string str = on.ToString("yyyy-MM-dd'T'HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture);return "t" + str + "u";}
static string FormatValue(string sn) { var tring = Escape(sn);return "'" +  "" + tring + "'";}
static string Escape(string v) {string tts = v.Replace("" +  "",""+ "").Replace("",""+ "");
return tts;}
public string Format(string what) {return FormatWith(what,null);}
/// <summary>
/// An invalid block returns the format unchanged; values are ordered by index, so Values {1:b, 0:a}
/// with {0}-{1} give a-b.
/// </summary>
public string FormatWith(string what,Func<object,string> fac) {if(!this.IsValid)return what;
if (string.IsNullOrEmpty(what)) throw new ArgumentException("format");fac ??= this.DefaultFormat;
IEnumerable<string> pvt = this.Values.OrderBy(x => x.Key).Select(e=>fac(e.Value));return string.Format(what, pvt.Cast<object>().ToArray());}
string DefaultFormat(object obj) { if (obj is DateTime) throw new NotSupportedException();return obj.ToString(); }}
