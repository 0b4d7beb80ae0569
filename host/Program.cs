/*
 * Sets the invariant culture, registers the scene builders, loads scene 0 and runs one frame, then
 * reads commands from standard input one line at a time until input ends or EngineHost reports a
 * quit. Execute picks a command by its first word and its argument count, and hands it to
 * EngineHost or to reflection on scene objects. Find and Component search every object of the
 * active scene breadth-first, hidden ones included. Show and Set read and write components' public
 * members by reflection. A command's exception is caught and printed as one line, so the loop
 * keeps going.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads the menu scene and passes typed commands, one a line, on to the engine stand-in, until the
/// input ends or Application.Quit is called.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Both the default for new threads and the current thread are set, so parsing and printing
        // through Convert use a dot for decimals whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Build indices 0 to 2 get their builders before the first load, which asks for index 0,
        // the menu.
        Scenes.Register();
        SceneManager.LoadScene(0);
        EngineHost.RunFrame();
        string line;
        // QuitCalled is checked before ReadLine, so a quit during a command ends the loop without
        // waiting for another line; a null line means input has ended.
        while (!EngineHost.QuitCalled && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>
    /// Runs one command; an unknown command or name prints one error line.
    /// </summary>
    public static void Execute(string line)
    {
        // Runs of spaces count as one separator, but tabs do not split words. A blank line, or one
        // whose first word starts with #, is ignored.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        try
        {
            // The key joins the command word and the argument count, so "axis Horizontal 0.5"
            // becomes "axis 2". A known word with the wrong count, or a word written in another
            // case, falls to default and is reported as unknown.
            switch (words[0] + " " + (words.Length - 1))
            {
                case "hold 1":
                    EngineHost.Hold(words[1]);
                    break;
                case "release 1":
                    EngineHost.Release(words[1]);
                    break;
                case "axis 2":
                    EngineHost.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "key 1":
                    // Key names match case-sensitively; an unknown name throws and is reported by
                    // the catch below.
                    EngineHost.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "frames 1":
                    for (int i = int.Parse(words[1]); i > 0; i--)
                    {
                        EngineHost.RunFrame();
                    }
                    break;
                case "touch 2":
                    EngineHost.BeginContact(Find(words[1]), Find(words[2]));
                    break;
                case "part 2":
                    EngineHost.EndContact(Find(words[1]), Find(words[2]));
                    break;
                case "click 1":
                    // Only a public method that takes no arguments is found, by its exact name; it
                    // runs on the first UIManager in breadth-first order.
                    MethodInfo method = typeof(UIManager).GetMethod(words[1], Type.EmptyTypes) ?? throw new ArgumentException("UIManager has no method " + words[1]);
                    method.Invoke(Component<UIManager>(), null);
                    break;
                case "slide 1":
                    // Setting the slider is a plain field write that triggers nothing, so
                    // SetVolume is called directly afterwards.
                    Component<Slider>().value = float.Parse(words[1], CultureInfo.InvariantCulture);
                    Component<UIManager>().SetVolume();
                    break;
                case "anim 2":
                    (Find(words[1]).GetComponent<Animator>() ?? throw new ArgumentException(words[1] + " has no Animator")).Play(words[2]);
                    break;
                case "seed 1":
                    UnityEngine.Random.InitState(int.Parse(words[1]));
                    break;
                case "show 1":
                    Show(Find(words[1]));
                    break;
                case "set 3":
                    Set(Find(words[1]), words[2], words[3]);
                    break;
                default:
                    throw new ArgumentException("unknown command: " + line);
            }
        }
        catch (Exception e)
        {
            // MethodInfo.Invoke wraps a thrown exception in a TargetInvocationException, so the
            // inner exception's message is printed when there is one.
            Console.WriteLine("[error] " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// An object of the scene by name or by path (Room1/Core), hidden ones included.
    /// </summary>
    public static GameObject Find(string path)
    {
        // The first segment may match an object at any depth, and each later segment must name a
        // direct child. Objects that share the first name are tried in breadth-first order until
        // the rest of the path resolves. "Core" alone gives the first core reached, while
        // "Room2/Core" gives the one under Room2.
        string[] names = path.Split('/');
        foreach (GameObject candidate in SceneObjects().Where(o => o.name == names[0]))
        {
            Transform found = candidate.transform;
            for (int i = 1; found != null && i < names.Length; i++)
            {
                found = found.Find(names[i]);
            }
            if (found != null)
            {
                return found.gameObject;
            }
        }
        throw new ArgumentException("no object " + path);
    }

    /// <summary>
    /// The scene's objects, hidden ones included, roots first.
    /// </summary>
    private static IEnumerable<GameObject> SceneObjects()
    {
        // There is no active check, so children of hidden objects are visited too.
        var queue = new Queue<GameObject>(SceneManager.GetActiveScene().GetRootGameObjects());
        while (queue.Count > 0)
        {
            GameObject current = queue.Dequeue();
            yield return current;
            for (int i = 0; i < current.transform.childCount; i++)
            {
                queue.Enqueue(current.transform.GetChild(i).gameObject);
            }
        }
    }

    private static T Component<T>()
    {
        // The first object in breadth-first order that has a T supplies it; no match throws.
        return SceneObjects().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null) ?? throw new ArgumentException("no " + typeof(T).Name + " in the scene");
    }

    /// <summary>
    /// Whether the object is active, its position, and each component's public fields.
    /// </summary>
    private static void Show(GameObject gameObject)
    {
        Console.WriteLine(gameObject.name + ": " + (gameObject.activeInHierarchy ? "active" : "hidden") + " at " + gameObject.transform.position);
        // Skip(1) leaves out the Transform, which the GameObject constructor attaches as the first
        // component.
        foreach (Component component in gameObject.GetComponents<Component>().Skip(1))
        {
            Console.WriteLine("  " + component.GetType().Name);
            // Members declared on MonoBehaviour or on one of its bases, such as Component, are
            // dropped, so inherited engine members like name and transform are not listed. The
            // same filter trims them from components that are not scripts.
            foreach (MemberInfo member in component.GetType().GetMembers().Where(m => !m.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour))))
            {
                if (member is FieldInfo field)
                {
                    Console.WriteLine("    " + field.Name + " = " + Format(field.GetValue(component)));
                }
                else if (member is PropertyInfo property && property.GetIndexParameters().Length == 0)
                {
                    Console.WriteLine("    " + property.Name + " = " + Format(property.GetValue(component)));
                }
            }
        }
    }

    /// <summary>
    /// Case order matters. A string is enumerable, so it has to be caught before IEnumerable, and
    /// IDictionary also comes first. An engine object prints its name, so a list of two clips
    /// prints as [MinigameFail1, MinigameFail2].
    /// </summary>
    private static string Format(object value)
    {
        switch (value)
        {
            case null:
                return "None";
            case string text:
                return text;
            case UnityEngine.Object asset:
                return asset.name;
            case IDictionary dictionary:
                return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => k + ": " + Format(dictionary[k]))) + "}";
            case IEnumerable items:
                return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
            default:
                return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The inspector's edit of a public number, bool or enum field of one of the object's components.
    /// </summary>
    private static void Set(GameObject gameObject, string fieldName, string text)
    {
        foreach (Component component in gameObject.GetComponents<Component>())
        {
            FieldInfo field = component.GetType().GetField(fieldName);
            if (field != null)
            {
                // The first component in component order with a public field of that name wins.
                // Enum names match ignoring case. Other types go through Convert.ChangeType, so
                // "1.5" fills a float and "true" fills a bool, while a type such as Vector3 fails
                // and its error is printed. Properties are never set.
                field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, text, true) : Convert.ChangeType(text, field.FieldType, CultureInfo.InvariantCulture));
                return;
            }
        }
        throw new ArgumentException(gameObject.name + " has no field " + fieldName);
    }
}
