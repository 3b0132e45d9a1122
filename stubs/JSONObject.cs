// Stand-in for the JSONObject library (JSONObject, JSONTemplates): a small JSON value that parses and prints real JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class JSONObject
{
    enum Kind { Null, String, Number, Object, Array, Bool }
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    Kind kind;
    string num;
    List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public bool b;

    public JSONObject() { }

    public JSONObject(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return;
        try
        {
            int p = 0;
            var o = Read(json, ref p);
            kind = o.kind; num = o.num; list = o.list; keys = o.keys; str = o.str; b = o.b;
        }
        catch (Exception) { }
    }

    static JSONObject Num(string text) => new JSONObject { kind = Kind.Number, num = text };
    static JSONObject Str(string s) => s == null ? new JSONObject() : new JSONObject { kind = Kind.String, str = s };
    static JSONObject Bool(bool v) => new JSONObject { kind = Kind.Bool, b = v };

    public bool IsNull => kind == Kind.Null;
    public int Count => list.Count;
    public long i => kind == Kind.Number ? ToLong() : 0;
    public float f => kind == Kind.Number ? ToFloat() : 0;
    public float n => f;

    string Text => kind == Kind.Number ? num : kind == Kind.String ? str.Trim() : kind == Kind.Bool && b ? "1" : "0";
    double ToDouble() => double.TryParse(Text, NumberStyles.Float, Inv, out double d) ? d : 0;
    public long ToLong() => long.TryParse(Text, NumberStyles.Integer, Inv, out long l) ? l : (long)ToDouble();
    public int ToInt() => (int)ToLong();
    public float ToFloat() => (float)ToDouble();

    public static implicit operator bool(JSONObject o) => !ReferenceEquals(o, null);

    public JSONObject this[string key]
    {
        get { int k = keys.IndexOf(key); return k < 0 ? null : list[k]; }
    }

    public JSONObject this[int index]
    {
        get { return index >= 0 && index < list.Count ? list[index] : null; }
        set { if (index >= 0 && index < list.Count) list[index] = value; }
    }

    public bool HasField(string key) => keys.Contains(key);

    public void AddField(string key, JSONObject v) { kind = Kind.Object; keys.Add(key); list.Add(v ?? new JSONObject()); }
    public void AddField(string key, string v) => AddField(key, Str(v));
    public void AddField(string key, int v) => AddField(key, Num(v.ToString(Inv)));
    public void AddField(string key, float v) => AddField(key, Num(v.ToString(Inv)));

    public void SetField(string key, JSONObject v)
    {
        int k = keys.IndexOf(key);
        if (k < 0) AddField(key, v); else list[k] = v ?? new JSONObject();
    }
    public void SetField(string key, string v) => SetField(key, Str(v));
    public void SetField(string key, int v) => SetField(key, Num(v.ToString(Inv)));
    public void SetField(string key, bool v) => SetField(key, Bool(v));

    public void Add(JSONObject v) { kind = Kind.Array; list.Add(v ?? new JSONObject()); }
    public void Add(int v) => Add(Num(v.ToString(Inv)));

    public JSONObject Copy() => new JSONObject(ToString());

    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (kind)
        {
            case Kind.Null: sb.Append("null"); break;
            case Kind.Bool: sb.Append(b ? "true" : "false"); break;
            case Kind.Number: sb.Append(num); break;
            case Kind.String: Quote(sb, str); break;
            case Kind.Array:
            case Kind.Object:
                sb.Append(kind == Kind.Array ? '[' : '{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    if (kind == Kind.Object) { Quote(sb, keys[k]); sb.Append(':'); }
                    if (list[k] == null) sb.Append("null"); else list[k].Write(sb);
                }
                sb.Append(kind == Kind.Array ? ']' : '}');
                break;
        }
    }

    static void Quote(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }

    static void Ws(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

    static void Expect(string s, ref int p, char c)
    {
        Ws(s, ref p);
        if (s[p++] != c) throw new FormatException();
    }

    static JSONObject Read(string s, ref int p)
    {
        Ws(s, ref p);
        char c = s[p];
        if (c == '{' || c == '[')
        {
            char end = c == '{' ? '}' : ']';
            var o = new JSONObject { kind = c == '{' ? Kind.Object : Kind.Array };
            p++;
            Ws(s, ref p);
            if (s[p] == end) { p++; return o; }
            while (true)
            {
                if (o.kind == Kind.Object)
                {
                    Ws(s, ref p);
                    o.keys.Add(ReadString(s, ref p));
                    Expect(s, ref p, ':');
                }
                o.list.Add(Read(s, ref p));
                Ws(s, ref p);
                if (s[p] == ',') { p++; continue; }
                Expect(s, ref p, end);
                return o;
            }
        }
        if (c == '"') return Str(ReadString(s, ref p));
        foreach (var w in new[] { "true", "false", "null" })
        {
            if (string.CompareOrdinal(s, p, w, 0, w.Length) == 0)
            {
                p += w.Length;
                return w == "null" ? new JSONObject() : Bool(w == "true");
            }
        }
        int start = p;
        while (p < s.Length && "+-0123456789.eE".IndexOf(s[p]) >= 0) p++;
        string text = s.Substring(start, p - start);
        if (!double.TryParse(text, NumberStyles.Float, Inv, out _)) throw new FormatException();
        return Num(text);
    }

    static string ReadString(string s, ref int p)
    {
        if (s[p++] != '"') throw new FormatException();
        var sb = new StringBuilder();
        while (true)
        {
            char c = s[p++];
            if (c == '"') return sb.ToString();
            if (c != '\\') { sb.Append(c); continue; }
            c = s[p++];
            switch (c)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u': sb.Append((char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber)); p += 4; break;
                default: sb.Append(c); break;
            }
        }
    }
}

public static class JSONTemplates
{
    public static JSONObject FromVector3(Vector3 v)
    {
        var o = new JSONObject();
        o.AddField("x", v.x);
        o.AddField("y", v.y);
        o.AddField("z", v.z);
        return o;
    }

    public static Vector3 ToVector3(JSONObject o)
    {
        return new Vector3(o.HasField("x") ? o["x"].f : 0, o.HasField("y") ? o["y"].f : 0, o.HasField("z") ? o["z"].f : 0);
    }
}
