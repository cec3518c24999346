using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Runs the player loop at 1/60 s a frame on input lines:
///   wait N | press KEY [N] | hold KEY | release KEY | axis H V [N] | mouse X Y | click [N] | show [NAME...] | # comment
///   call TARGET METHOD [ARGS...]   (a public method, as a UI button's event would; TARGET is an object name, then
///                                  optionally .Member steps into a field/property, or a type name for a static method or field)
/// Keys are KeyCode names (any case). A key, axis or button held for N frames (default 1) is released after them;
/// the release is seen on the next frame.
/// </summary>
public class Runner
{
    public const float FrameTime = 1f / 60f;
    readonly Action<TextWriter> show;
    public int Frame;

    public Runner(Action<TextWriter> show)
    {
        this.show = show;
    }

    public void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            Do(line, output);
        }
    }

    public void Do(string line, TextWriter output)
    {
        string[] a = Regex.Matches(line.Trim(), "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        int n(int i, int d) => a.Length > i ? int.Parse(a[i]) : d;
        float f(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        switch (a[0].ToLowerInvariant())
        {
            case "wait": Wait(n(1, 1)); break;
            case "press": EngineHost.SetKey(Key(a[1]), true); Wait(n(2, 1)); EngineHost.SetKey(Key(a[1]), false); break;
            case "hold": EngineHost.SetKey(Key(a[1]), true); break;
            case "release": EngineHost.SetKey(Key(a[1]), false); break;
            case "axis":
                EngineHost.SetAxis("Horizontal", f(1)); EngineHost.SetAxis("Vertical", f(2));
                Wait(n(3, 1));
                EngineHost.SetAxis("Horizontal", 0); EngineHost.SetAxis("Vertical", 0);
                break;
            case "mouse": EngineHost.SetMouse(new Vector3(f(1), f(2), 0)); break;
            case "click": EngineHost.SetMouseButton(0, true); Wait(n(1, 1)); EngineHost.SetMouseButton(0, false); break;
            case "show":
                output.WriteLine("-- frame " + Frame);
                StringWriter all = new StringWriter();
                show(all);
                foreach (string l in all.ToString().Split('\n').Select(x => x.TrimEnd('\r')))
                    if (l.Length > 0 && (a.Length < 2 || a.Skip(1).Any(name => l.StartsWith(name + " ")))) output.WriteLine(l);
                break;
            case "call": output.WriteLine(Call(a[1], a[2], a.Skip(3).ToArray())); break;
            default: output.WriteLine("? " + line); break;
        }
    }

    public void Wait(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Step(FrameTime);
            Frame++;
        }
    }

    static KeyCode Key(string name)
    {
        return Enum.Parse<KeyCode>(name, true);
    }

    /// <summary>Calls the first public method named so whose parameters take the arguments; returns what it gave.</summary>
    public static string Call(string target, string method, string[] args)
    {
        string[] path = target.Split('.');
        object[] owners;
        GameObject go = GameObject.Find(path[0]);
        if (go != null) owners = Components(go);
        else owners = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(path[0])).Where(t => t != null).Take(1).ToArray();
        foreach (string member in path.Skip(1))
        {
            owners = owners.Select(o => Member(o, member)).Where(o => o != null).Take(1).ToArray();
        }
        foreach (object o in owners)
        {
            Type t = o as Type ?? o.GetType();
            // overloads taking strings last: "se 0" means the index, not a path "0"
            foreach (MethodInfo m in t.GetMethods().Where(m => m.Name == method && m.GetParameters().Length == args.Length)
                .OrderBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(string))))
            {
                object[] values = Convert(m.GetParameters(), args);
                if (values == null) continue;
                try
                {
                    object r = m.Invoke(o is Type ? null : o, values);
                    return m.ReturnType == typeof(void) ? "ok" : "= " + Text(r);
                }
                catch (TargetInvocationException e)
                {
                    return "! " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
                }
            }
        }
        return "? no " + target + "." + method + "(" + args.Length + ")";
    }

    static Component[] Components(GameObject g)
    {
        return g.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == g).ToArray();
    }

    static object Member(object o, string name)
    {
        Type t = o as Type ?? o.GetType();
        if (o is GameObject g) return Components(g).FirstOrDefault(c => c.GetType().Name == name);
        FieldInfo fi = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        if (fi != null) return fi.GetValue(o);
        PropertyInfo pi = t.GetProperty(name);
        if (pi != null) return pi.GetValue(o);
        return t.Name == name ? o : null;
    }

    static object[] Convert(ParameterInfo[] ps, string[] args)
    {
        object[] v = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            v[i] = Value(ps[i].ParameterType, args[i]);
            if (v[i] == null) return null;
        }
        return v;
    }

    static object Value(Type t, string s)
    {
        try
        {
            if (t.IsArray)
            {
                string[] parts = s.Split(',');
                Array arr = Array.CreateInstance(t.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) arr.SetValue(Value(t.GetElementType(), parts[i]), i);
                return arr;
            }
            if (t == typeof(object)) return int.TryParse(s, out int k) ? k : (object)s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            float[] r = t.IsValueType && !t.IsPrimitive ? s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
            if (t == typeof(Rect)) return new Rect(r[0], r[1], r[2], r[3]);
            if (t == typeof(Vector3)) return new Vector3(r[0], r[1], r[2]);
            if (t == typeof(Vector2)) return new Vector2(r[0], r[1]);
            if (t == typeof(Color)) return new Color(r[0], r[1], r[2], r.Length > 3 ? r[3] : 1);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>A value as the output shows it: Unity objects by name (or "destroyed"), arrays joined.</summary>
    public static string Text(object o)
    {
        if (o is UnityEngine.Object u) return u == null ? "destroyed" : u.name;
        if (o is Array arr) return string.Join(",", arr.Cast<object>().Select(Text));
        if (o is float x) return x.ToString("0.###", CultureInfo.InvariantCulture);
        return o == null ? "null" : System.Convert.ToString(o, CultureInfo.InvariantCulture);
    }
}
