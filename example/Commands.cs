/*
 * Turns typed lines into actions on the engine host: each command steps frames, simulates input,
 * calls a component method by reflection, prints an object's state, or sets a flag that the
 * Facebook or rewarded-ad code reads. Run reads and splits lines and passes the words to Execute.
 * Execute checks them against the usage table and dispatches. Input commands change EngineHost
 * state and then run at least one frame, so the game sees the change. Click, Show and Convert find
 * objects by name through Find. Show and Click results are printed with Format, which reuses the
 * same field filter as Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Ads;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The host's typed commands, one a line. Frames are 1/60 s; the game's Debug.Log goes to stdout.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Fixed step for every simulated frame, so a frame count converts to seconds at 60 per second.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Both the list of known commands and the argument count check. Words in brackets are
    /// optional, and every other word, the command name included, counts as required.
    /// </summary>
    static readonly Dictionary<string, string> usage = new Dictionary<string, string>
    {
        { "frames", "frames N" },
        { "wait", "wait SECONDS" },
        { "click", "click OBJECT COMPONENT.METHOD [ARG...]" },
        { "key", "key KEYCODE" },
        { "mouse", "mouse down|drag|up X Y" },
        { "show", "show OBJECT" },
        { "online", "online" },
        { "offline", "offline" },
        { "facebook", "facebook ACCOUNT|cancel" },
        { "ad", "ad finish|close" },
        { "quit", "quit" },
    };

    /// <summary>
    /// Advances the host by count fixed frames; zero or a negative count runs none.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.RunFrame(FrameTime);
    }

    /// <summary>
    /// Reads commands until EOF, `quit` or Application.Quit. A bad command prints why and the loop goes on.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        // The quit flag is checked before each read, so a quit requested during the last command
        // ends the loop without consuming another line.
        while (!EngineHost.quitRequested && (line = input.ReadLine()) != null)
        {
            // A null separator array splits on any whitespace, and empty entries are dropped, so
            // repeated spaces and tabs are ignored.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped as comments.
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            if (words[0] == "quit")
                break;
            try
            {
                Execute(words);
            }
            catch (Exception e)
            {
                // Click calls methods through MethodInfo.Invoke, which wraps the method's own
                // exception in a TargetInvocationException; the inner message is the one worth
                // showing.
                Console.WriteLine("? " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
            }
        }
    }

    /// <summary>
    /// Callers pass a non-empty word array; Run guarantees this by skipping blank lines.
    /// </summary>
    public static void Execute(string[] w)
    {
        if (!usage.ContainsKey(w[0]))
            throw new ArgumentException("unknown command '" + w[0] + "'; commands: " + string.Join(", ", usage.Values));
        // For example, "mouse down|drag|up X Y" has four required words, so "mouse down 5" is
        // rejected; "click OBJECT COMPONENT.METHOD [ARG...]" needs three.
        int needed = usage[w[0]].Split(' ').Count(p => !p.StartsWith("["));
        if (w.Length < needed)
            throw new ArgumentException("usage: " + usage[w[0]]);

        switch (w[0])
        {
            case "frames":
                Frames(int.Parse(w[1]));
                break;
            case "wait":
                // Seconds become whole frames, rounded up. The 0.001 absorbs float error, so 0.5 s
                // gives exactly 30 frames rather than 31, while 0.51 s (30.6) still rounds up to
                // 31.
                Frames((int)Math.Ceiling(float.Parse(w[1], CultureInfo.InvariantCulture) / FrameTime - 0.001f));
                break;
            case "click":
                Click(w[1], w[2], w.Skip(3).ToArray());
                Frames(1);
                break;
            case "key":
                // Parsing ignores case, so "space" and "Space" both match. The key is held for one
                // frame and released for another, so both the press and the release are seen.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                EngineHost.SetKey(key, true);
                Frames(1);
                EngineHost.SetKey(key, false);
                Frames(1);
                break;
            case "mouse":
                if (w[1] != "down" && w[1] != "drag" && w[1] != "up")
                    throw new ArgumentException("usage: " + usage["mouse"]);
                // Down and drag both report the button held, and only up releases it; the
                // coordinates are read with the invariant culture, so a dot is always the decimal
                // point.
                EngineHost.SetMouse(w[1] != "up", float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture));
                Frames(1);
                break;
            case "show":
                // The remaining words are joined again, so names with spaces such as "Main Camera"
                // can be shown.
                Show(Find(string.Join(" ", w.Skip(1))));
                break;
            case "online":
            case "offline":
                EngineHost.SetInternetReachability(w[0] == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
                Frames(1);
                break;
            case "facebook":
                // Only stores the account choice, with null for cancel; no frame runs here.
                FB.nextAccount = w[1] == "cancel" ? null : w[1];
                break;
            case "ad":
                if (w[1] != "finish" && w[1] != "close")
                    throw new ArgumentException("usage: " + usage["ad"]);
                // Only stores whether the next rewarded video counts as watched; no frame runs
                // here.
                RewardedVideo.nextWatched = w[1] == "finish";
                break;
        }
    }

    /// <summary>
    /// The live GameObject of that name, active or not (an active one first).
    /// </summary>
    public static GameObject Find(string name)
    {
        // Destroyed objects compare equal to null and are dropped before the name match.
        List<GameObject> all = EngineHost.AllObjects().Where(g => g != null && g.name == name).ToList();
        if (all.Count == 0)
            throw new ArgumentException("no object named '" + name + "'");
        // An active object wins when several share the name; otherwise the first match is
        // returned, even if inactive.
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? all[0];
    }

    /// <summary>
    /// Calls a public method of a component as a UI button's OnClick would, the public method whose parameter
    /// count fits, each ARG converted to its parameter's type; a single string parameter takes the rest of the
    /// line. A returned IEnumerator is started as a coroutine. `Button.onClick` runs the button's listeners.
    /// </summary>
    public static void Click(string objectName, string componentMethod, string[] args)
    {
        // The last dot splits the argument, so a namespace-qualified type such as A.B.Comp.Method
        // also works. A result of zero or less means there is no dot, or nothing before it.
        int dot = componentMethod.LastIndexOf('.');
        if (dot <= 0)
            throw new ArgumentException("usage: " + usage["click"]);
        string typeName = componentMethod.Substring(0, dot), methodName = componentMethod.Substring(dot + 1);
        GameObject go = Find(objectName);
        // The type is matched by its short name or its full name, and the first such component on
        // the object is used.
        Component component = go.GetComponents<Component>().FirstOrDefault(c => c != null && (c.GetType().Name == typeName || c.GetType().FullName == typeName));
        if (component == null)
            throw new ArgumentException("'" + objectName + "' has no component " + typeName);
        MethodInfo[] methods = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName).ToArray();
        // Overloads are tried in three passes: an exact parameter count, then a count that fits
        // once optional parameters are counted, then a single string parameter when more than one
        // word was given.
        MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length)
            ?? methods.FirstOrDefault(m => m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length)
            ?? methods.FirstOrDefault(m => args.Length > 1 && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string));
        // Only when no method fits and no arguments were given is a public field of that name
        // tried as a UnityEvent.
        if (method == null && args.Length == 0 && component.GetType().GetField(methodName)?.GetValue(component) is UnityEvent unityEvent)
        {
            // A button's onClick: its listeners run, unless the button is disabled.
            if (component is Behaviour button && !button.enabled)
                throw new ArgumentException(typeName + " of '" + objectName + "' is disabled");
            unityEvent.Invoke();
            return;
        }
        if (method == null)
            throw new ArgumentException(typeName + " has no public method " + methodName + " with " + args.Length + " argument(s)");
        ParameterInfo[] parameters = method.GetParameters();
        // For example, "click X Comp.Say hello there" passes the single string "hello there".
        if (parameters.Length == 1 && parameters[0].ParameterType == typeof(string))
            args = new[] { string.Join(" ", args) };
        // Arguments are converted in order, and parameters left without an argument get their
        // declared default values.
        object result = method.Invoke(component, parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray());
        // A returned IEnumerator is run as a coroutine on the component. Other non-void results
        // are printed after "->".
        if (result is IEnumerator routine && component is MonoBehaviour behaviour)
            behaviour.StartCoroutine(routine);
        else if (method.ReturnType != typeof(void))
            Console.WriteLine("-> " + Format(result, 0));
    }

    /// <summary>
    /// Maps one word to a parameter type. GameObject and Component parameters are looked up by
    /// object name; anything else is rejected with the type named.
    /// </summary>
    static object Convert(string arg, Type type)
    {
        if (type == typeof(string))
            return arg;
        if (type == typeof(int))
            return int.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(float))
            return float.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(bool))
            return bool.Parse(arg);
        // A char takes exactly one letter; a longer word falls through to the error.
        if (type == typeof(char) && arg.Length == 1)
            return arg[0];
        if (type == typeof(GameObject))
            return Find(arg);
        if (typeof(Component).IsAssignableFrom(type))
        {
            Component c = Find(arg).GetComponent(type);
            if (c == null)
                throw new ArgumentException("'" + arg + "' has no component " + type.Name);
            return c;
        }
        throw new ArgumentException("cannot turn '" + arg + "' into a " + type.Name);
    }

    /// <summary>
    /// An inspector view: active state, then each component with its public and [SerializeField] fields.
    /// </summary>
    public static void Show(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine(go.name + " (" + (go.activeSelf ? "active" : "inactive") + (go.activeInHierarchy ? "" : ", not in hierarchy")
            + ", tag " + go.tag + ") position " + t.position + ", parent " + (t.parent != null ? t.parent.name : "none") + ", " + t.childCount + " children");
        foreach (Component c in go.GetComponents<Component>())
        {
            // Null entries and the Transform are skipped; the header line already shows the
            // position and parent.
            if (c == null || c is Transform)
                continue;
            Console.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            foreach (FieldInfo f in InspectorFields(c.GetType()))
                Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c), 1));
        }
        // Labels drawn by this object are collected by the host as (drawer, text) pairs.
        foreach ((GameObject drawer, string text) in EngineHost.guiLabels.Where(l => l.drawer == go))
            Console.WriteLine("  GUI label \"" + text + "\"");
    }

    /// <summary>
    /// Public fields, plus non-public ones marked SerializeField, minus any marked HideInInspector.
    /// Reflection returns private fields of the type itself but not those declared in base classes.
    /// </summary>
    static IEnumerable<FieldInfo> InspectorFields(Type type)
    {
        return type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(HideInInspector), true));
    }

    static string Format(object value, int depth)
    {
        // Tested before the null check, because a destroyed Unity object is a live reference whose
        // overloaded == reports null.
        if (value is UnityEngine.Object o)
            return o == null ? "null" : o.name + " (" + o.GetType().Name + ")";
        if (value == null)
            return "null";
        // Strings must come before the IEnumerable case, since a string would otherwise print as a
        // list of chars.
        if (value is string s)
            return "\"" + s + "\"";
        if (value is float f)
            return f.ToString(CultureInfo.InvariantCulture);
        if (value is IEnumerable list)
            return "[" + string.Join(", ", list.Cast<object>().Select(v => Format(v, depth + 1))) + "]";
        Type type = value.GetType();
        // Only [Serializable] types outside the UnityEngine namespace are expanded field by field,
        // and only up to depth 5. Vectors, enums and everything else use ToString.
        if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "UnityEngine" || depth > 5)
            return value.ToString();
        return "{" + string.Join(", ", InspectorFields(type).Select(x => x.Name + "=" + Format(x.GetValue(value), depth + 1))) + "}";
    }
}
