// 示例程序的命令：调用组件的公开方法、点按钮、按键、输入文字、Java 回调、拖动、等待、显示、退出。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    public const string Help =
@"call <Component>[#i] <method> [arg...] call a public method (a button wired in the scene)
click <object>[#i]                    click the object's Button
key <KeyCode>                         press and release a key
type <object>[#i] <text>              type into an InputField (or set a Dropdown's value)
java <object> <method> [arg]          a Java callback (UnitySendMessage)
strike <data>                         the Bluetooth drum sends data (OnDisPlayData)
network on|off                        switch the phone's network
drag <object>[#i] <dx> [dy]           drag an object (begin, drag, end)
add <object> <Component> [field=value ...]   put a component on a named object (made under Canvas when missing), set fields
set <Component>[#i] <field> <value>   set a field or property (lists a,b,c; assets from Resources; Component.method)
get <Component>[#i]|<Type> <member>[.member...]   print a value
wait <seconds>                        run frames for that long
scene <name>                          open a scene (as a build starting there would)
show [object]                         every active object with its texts, sprites and values
quit";

    /// <summary>Runs one typed command; returns false on quit.</summary>
    public static bool Execute(string line)
    {
        var parts = Split(line);
        if (parts.Count == 0) return true;
        string cmd = parts[0].ToLowerInvariant();
        string a1 = parts.Count > 1 ? parts[1] : null, a2 = parts.Count > 2 ? parts[2] : null;
        string rest2 = parts.Count > 2 ? string.Join(" ", parts.Skip(2)) : null;
        switch (cmd)
        {
            case "quit": return false;
            case "help": Engine.Output(Help); break;
            case "wait": Engine.Run(float.Parse(a1, CultureInfo.InvariantCulture)); break;
            case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(a1); Engine.Run(0.05f); break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(a1, true)); Engine.Run(0.05f); break;
            case "call":
                {
                    NotPayAnswer(a2);
                    var c = Component(a1);
                    var ms = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == a2).ToArray();
                    string arg = parts.Count > 3 ? string.Join(" ", parts.Skip(3)) : null;
                    var m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms.FirstOrDefault(x => x.GetParameters().Length == parts.Count - 3) ?? throw new Exception("no method " + a2);
                    var ps = m.GetParameters();
                    object[] args = arg == null ? null : ps.Length > 1 ? ps.Select((p, i) => Convert(parts[3 + i], p.ParameterType)).ToArray() : new[] { Convert(arg, ps[0].ParameterType) };
                    var r = m.Invoke(c, args);
                    if (r is System.Collections.IEnumerator it && c is MonoBehaviour mb) mb.StartCoroutine(it);
                    break;
                }
            case "click":
                {
                    var b = Object(a1).GetComponent<Button>() ?? throw new Exception(a1 + " has no Button");
                    if (b.interactable) b.onClick.Invoke();
                    break;
                }
            case "type":
                {
                    var go = Object(a1);
                    var input = go.GetComponent<InputField>();
                    if (input != null) input.text = rest2 ?? "";
                    else if (go.GetComponent<Dropdown>() is Dropdown d) d.value = int.Parse(rest2);
                    else go.GetComponent<Text>().text = rest2 ?? "";
                    break;
                }
            case "java": NotPayAnswer(a2); AndroidStandIn.UnityPlayer.UnitySendMessage(a1, a2, parts.Count > 3 ? string.Join(" ", parts.Skip(3)) : ""); break;
            case "network": Settings.Offline = a1 == "off"; break;
            case "strike": if (!AndroidStandIn.BluetoothPlugin.Strike(string.Join(" ", parts.Skip(1)))) Engine.Output("[ble] no device connected"); break;
            case "drag":
                {
                    var go = Object(a1);
                    float dx = float.Parse(a2, CultureInfo.InvariantCulture), dy = parts.Count > 3 ? float.Parse(parts[3], CultureInfo.InvariantCulture) : 0;
                    var e = new PointerEventData(null) { position = new Vector2(500, 500), pressPosition = new Vector2(500, 500) };
                    foreach (var h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
                    for (int i = 1; i <= 5; i++)
                    {
                        e.delta = new Vector2(dx / 5, dy / 5);
                        e.position = e.pressPosition + new Vector2(dx * i / 5, dy * i / 5);
                        foreach (var h in go.GetComponents<IDragHandler>()) h.OnDrag(e);
                        Engine.Run(0.02f);
                    }
                    foreach (var h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
                    break;
                }
            case "add":
                {
                    var t = typeof(p_Config).Assembly.GetTypes().FirstOrDefault(x => x.Name == a2) ?? throw new Exception("no component " + a2);
                    var go = Find(a1, true);
                    if (go == null) { go = new GameObject(a1, typeof(RectTransform)); go.transform.SetParent(Object("Canvas").transform, false); }
                    var before = go.GetComponents<Component>();
                    Component c;
                    // 像场景序列化那样：先设给出的字段，空着的引用字段补空白物体，然后才 Awake
                    using (Engine.Building()) { c = go.AddComponent(t); foreach (var kv in parts.Skip(3)) SetMember(c, kv.Split('=', 2)[0], kv.Split('=', 2)[1]); }
                    SceneBuilder.FillAdded(c);
                    if (go.activeInHierarchy) foreach (var n in go.GetComponents<Component>().Except(before)) Engine.Activate(n);
                    break;
                }
            case "set": SetMember(Component(a1), a2, parts.Count > 3 ? string.Join(" ", parts.Skip(3)) : ""); break;
            case "get":
                {
                    object v = Component(a1, false);
                    var st = v == null ? AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType("UnityEngine." + a1) ?? x.GetType(a1)).FirstOrDefault(x => x != null) ?? throw new Exception("no component or type " + a1) : null;
                    foreach (var n in a2.Split('.')) { v = GetMember(st ?? v.GetType(), v, n); st = null; }
                    Engine.Output(a1 + " " + a2 + " = " + (v is System.Collections.IEnumerable e && !(v is string) ? string.Join(", ", e.Cast<object>()) : v));
                    break;
                }
            case "show": Show(a1); break;
            default: Engine.Output("unknown command: " + cmd); break;
        }
        return true;
    }

    // 付款的回答只由支付替身给（它答未付），命令不能替它回答
    static void NotPayAnswer(string method)
    {
        if (method.Contains("pay", StringComparison.OrdinalIgnoreCase) && method.Contains("callback", StringComparison.OrdinalIgnoreCase))
            throw new Exception("refused: " + method + " is the payment's answer; only the pay stand-in gives it");
    }

    static List<string> Split(string line)
    {
        var r = new List<string>(); var sb = new StringBuilder(); bool q = false;
        foreach (char ch in line.Trim())
        {
            if (ch == '"') { q = !q; continue; }
            if (ch == ' ' && !q) { if (sb.Length > 0) { r.Add(sb.ToString()); sb.Clear(); } continue; }
            sb.Append(ch);
        }
        if (sb.Length > 0) r.Add(sb.ToString());
        return r;
    }

    static (string name, int index) Indexed(string s)
    {
        int i = s.LastIndexOf('#');
        return i < 0 ? (s, 0) : (s.Substring(0, i), int.Parse(s.Substring(i + 1)));
    }

    /// <summary>An active object of the scene by name ("name#i" picks the i-th of several).</summary>
    public static GameObject Object(string spec) => Find(spec, false) ?? throw new Exception("no active object " + spec);
    static GameObject Find(string spec, bool inactive)
    {
        var (name, i) = Indexed(spec);
        var all = (inactive ? Engine.SceneObjects : UnityEngine.Object.FindObjectsOfType<GameObject>()).Where(g => g.name == name).ToArray();
        return all.Length <= i ? null : all[i];
    }

    /// <summary>A component by type name ("Type#i" picks the i-th): an active one, else one on a hidden object (as a script's reference reaches it).</summary>
    public static Component Component(string spec) => Component(spec, true);
    static Component Component(string spec, bool required)
    {
        var (name, i) = Indexed(spec);
        var all = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.GetType().Name == name).ToArray();
        if (all.Length <= i) all = all.Concat(Engine.SceneObjects.Where(g => !g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>()).Where(c => c.GetType().Name == name)).ToArray();
        if (all.Length <= i && required) throw new Exception("no component " + spec);
        return all.Length <= i ? null : all[i];
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(GameObject)) return Object(s);
        if (typeof(Component).IsAssignableFrom(t)) return Object(s).GetComponent(t);
        if (t.IsArray) { var parts = s.Split(',', StringSplitOptions.RemoveEmptyEntries); var a = Array.CreateInstance(t.GetElementType(), parts.Length); for (int i = 0; i < parts.Length; i++) a.SetValue(Convert(parts[i], t.GetElementType()), i); return a; }
        if (typeof(UnityEngine.Object).IsAssignableFrom(t)) return Resources.Load(s, t);
        if (typeof(Delegate).IsAssignableFrom(t)) { int d = s.LastIndexOf('.'); var target = Component(s.Substring(0, d)); return Delegate.CreateDelegate(t, target, s.Substring(d + 1)); }
        if (t == typeof(Vector3)) { var v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0); }
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static void SetMember(object target, string name, string value)
    {
        var m = Member(target.GetType(), name, BindingFlags.Public);
        if (m is FieldInfo f) f.SetValue(target, Convert(value, f.FieldType));
        else if (m is PropertyInfo p) p.SetValue(target, Convert(value, p.PropertyType));
    }

    static object GetMember(Type t, object target, string name) => Member(t, name, BindingFlags.Public | BindingFlags.NonPublic) switch
    {
        FieldInfo f => f.GetValue(target),
        var p => ((PropertyInfo)p).GetValue(target),
    };

    // 沿基类找字段（公开或不公开），再找属性（按给的可见性）
    static MemberInfo Member(Type t, string name, BindingFlags propVisibility)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
        for (; t != null; t = t.BaseType)
        {
            if (t.GetField(name, all | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f) return f;
            if (t.GetProperty(name, all | propVisibility) is PropertyInfo p) return p;
        }
        throw new Exception("no member " + name);
    }

    /// <summary>Every active object (under the named one) with its texts, sprites and values.</summary>
    public static void Show(string under = null)
    {
        var sb = new StringBuilder();
        var roots = under == null ? UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null) : new[] { Object(under) };
        foreach (var r in roots) Dump(r.transform, 0, sb);
        Engine.Output(sb.ToString().TrimEnd());
    }

    public static string Describe(GameObject go)
    {
        var sb = new StringBuilder(go.name);
        foreach (var c in go.GetComponents<Component>())
            switch (c)
            {
                case Text t: sb.Append(" text=\"").Append(t.text).Append('"'); if (t.color != Color.black && t.color != Color.white) sb.Append(" color=").Append(t.color); break;
                case Image i: if (i.sprite != null) sb.Append(" sprite=").Append(i.sprite.name); if (i.color != Color.white) sb.Append(" color=").Append(i.color); if (!i.enabled) sb.Append(" (hidden)"); break;
                case InputField f: sb.Append(" input=\"").Append(f.text).Append('"'); break;
                case Slider s: sb.Append(" slider=").Append(s.value.ToString(CultureInfo.InvariantCulture)); break;
                case Dropdown d: sb.Append(" dropdown=").Append(d.value).Append(" [").Append(string.Join(",", d.options.Select(o => o.text))).Append(']'); break;
                case Transform _: break;
                default: if (c.GetType().Assembly == typeof(p_Config).Assembly && c.GetType().Namespace == null) sb.Append(" <").Append(c.GetType().Name).Append('>'); break;
            }
        return sb.ToString();
    }

    static void Dump(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        sb.Append(new string(' ', depth * 2)).Append(Describe(t.gameObject)).Append('\n');
        foreach (Transform c in t) Dump(c, depth + 1, sb);
    }
}
