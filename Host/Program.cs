// Example host: plays the Unity player's part for the game's scripts. It boots GameStart, runs
// frames, and takes one command a line from standard input (see README).
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Each frame advances engine time by 1/30 s; "wait" splits its time into steps of this size.
const float frame = 1 / 30f;
new GameObject("GameStart").AddComponent<GameStart>();
// One frame runs before any command is read, so GameStart can load the save and set up UIManager
// first.
EngineLoop.Step(frame);

string line;
while ((line = Console.ReadLine()) != null)
{
    // Empty entries are dropped, so repeated spaces never make empty words; blank lines and lines
    // starting with "#" are skipped.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#"))
    {
        continue;
    }

    // Each command is echoed before its output, so the output can be matched to its input.
    Console.WriteLine("> " + line);
    try
    {
        switch (words[0])
        {
            case "show":
                UIManager.Instance.ShowPanel(Enum.Parse<PanelType>(words[1]), null);
                break;
            case "hide":
                UIManager.Instance.HidePanel(Enum.Parse<PanelType>(words[1]));
                break;
            case "wait":
                // The loop stops once less than 1e-4 s is left, so float rounding does not add a
                // tiny extra frame; "wait 0.05" runs a 1/30 s frame and then a frame of about
                // 0.0167 s.
                for (float t = float.Parse(words[1]); t > 1e-4f; t -= frame)
                {
                    float step = Math.Min(frame, t);
                    EngineLoop.Step(step);
                    // Frames keep real time, as a player's do, so server replies arrive within a wait.
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(step));
                }

                break;
            case "call":
                var (callType, callTarget) = Target(words[1]);
                object result = Call(callType, callTarget, words[2], words.Skip(3).ToArray());
                if (result != null)
                {
                    Console.WriteLine(Show(result));
                }

                break;
            case "set":
                var (setType, setTarget) = Target(words[1]);
                // The first public member with that name is used; a method found here fails the
                // cast below, and the error is reported at the catch.
                var member = setType.GetMember(words[2]).First();
                var memberType = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
                // The remaining words are joined again with spaces, so a string value can contain
                // spaces.
                object value = Convert(string.Join(" ", words.Skip(3)), memberType);
                if (member is FieldInfo field) field.SetValue(setTarget, value);
                else ((PropertyInfo)member).SetValue(setTarget, value);
                break;
            // A bare "print" dumps the tree of each active panel under UIManager; "print T" lists
            // T's fields and properties instead.
            case "print" when words.Length == 1:
                foreach (Transform panel in Children(UIManager.Instance.transform).Where(p => p.gameObject.activeSelf))
                {
                    Print(panel, 0);
                }

                break;
            case "print":
                var (printType, printTarget) = Target(words[1]);
                // Indexed properties are skipped because GetValue with no index arguments would
                // throw.
                foreach (var m in printType.GetMembers().Where(m => m is FieldInfo || m is PropertyInfo p && p.GetIndexParameters().Length == 0))
                {
                    object v = m is FieldInfo fi ? fi.GetValue(printTarget) : ((PropertyInfo)m).GetValue(printTarget);
                    Console.WriteLine($"  {m.Name} = {Show(v)}");
                }

                break;
            default:
                Console.WriteLine("unknown command");
                break;
        }
    }
    catch (Exception e)
    {
        // Exceptions thrown inside invoked methods arrive wrapped by reflection, so the inner
        // message is shown when there is one.
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
}

// "T#n" is the n-th live component of type T; "T" is T's Instance, else its first live component, else T's statics.
static (Type, object) Target(string name)
{
    string[] parts = name.Split('#');
    // Types are found by simple name across all loaded assemblies, non-generic ones first; an
    // unknown name throws at First.
    Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
        .Where(t => t.Name == parts[0]).OrderBy(t => t.IsGenericType).First();
    if (parts.Length > 1)
    {
        // An index past the live components throws, which the command loop reports.
        return (type, UnityEngine.Object.FindObjectsOfType(type)[int.Parse(parts[1])]);
    }

    // FlattenHierarchy lets this find a public static Instance property declared on a base class.
    var instance = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
    var instanceField = type.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
    var live = typeof(UnityEngine.Object).IsAssignableFrom(type) ? UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() : null;
    // An Instance property wins over an Instance field, which wins over the first live object;
    // null leaves only static members usable.
    return (type, instance?.GetValue(null) ?? instanceField?.GetValue(null) ?? live);
}

static object Call(Type type, object target, string name, string[] args)
{
    // Each public method with the name and enough parameters is tried in turn; a conversion or
    // argument failure moves on to the next overload.
    foreach (var method in type.GetMethods().Where(m => m.Name == name && m.GetParameters().Length >= args.Length))
    {
        var parameters = method.GetParameters();
        try
        {
            // Parameters past the given words take their DefaultValue; for a parameter without a
            // default this is DBNull, which Invoke rejects with ArgumentException, so that
            // overload is skipped.
            object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            return method.Invoke(method.IsStatic ? null : target, values);
        }
        catch (FormatException)
        {
        }
        catch (ArgumentException)
        {
        }
    }

    throw new MissingMethodException(type.Name, name);
}

static object Convert(string text, Type type)
{
    if (type.IsArray)
    {
        // Array text is a comma list: "1,2,3" for int[] gives {1, 2, 3}.
        var items = text.Split(',');
        var array = Array.CreateInstance(type.GetElementType(), items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            array.SetValue(Convert(items[i], type.GetElementType()), i);
        }

        return array;
    }

    if (type.IsEnum)
    {
        return Enum.Parse(type, text);
    }

    // Any other class is built by its constructor from a comma list: "7,30" gives new RewardQueue(7, 30).
    var parts = text.Split(',');
    // String is excluded so its own constructors never take plain text; with no match, ChangeType
    // converts, as "5" to int.
    var constructor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == parts.Length && type != typeof(string));
    return constructor == null
        ? System.Convert.ChangeType(text, type)
        : constructor.Invoke(constructor.GetParameters().Select((p, i) => Convert(parts[i], p.ParameterType)).ToArray());
}

// String comes before IEnumerable so text is not printed as a list of characters.
static string Show(object value) => value switch
{
    null => "null",
    string s => s,
    UnityEngine.Object o => $"{o.GetType().Name}({o.name})",
    IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]",
    _ => value.ToString(),
};

static Transform[] Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToArray();

static void Print(Transform node, int depth)
{
    // Only the x scale is checked; a node at scale 1 gets no scale note.
    string details = node.localScale.x == 1 ? "" : $" scale={node.localScale.x:0.##}";
    foreach (var component in node.gameObject.GetComponents())
    {
        details += component switch
        {
            Text t => $" \"{t.text}\"",
            TMPro.TextMeshProUGUI t => $" \"{t.text}\"",
            Image i => (i.sprite != null ? $" sprite={i.sprite.name}" : "") + (i.fillAmount < 1 ? $" fill={i.fillAmount:0.##}" : ""),
            _ => "",
        };
    }

    // Two spaces a level: a node "Title" at depth 2 with Text "Rank" prints as four spaces, then
    // Title "Rank".
    Console.WriteLine(new string(' ', depth * 2) + node.name + details);
    foreach (var child in Children(node).Where(c => c.gameObject.activeSelf))
    {
        Print(child, depth + 1);
    }
}
