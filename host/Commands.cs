// Plays Unity's part for the game's scripts: runs the frames in real time and carries out a player's
// input lines (screen, type, press, tap, hold, key, pause, wait, load, quit).
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    const float FrameTime = 1f / 30;
    static readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Clock reading, in seconds, of the last frame run, or of the end of Boot; both the sleep in
    /// Frame and the delta it passes to the engine are measured from it.
    /// </summary>
    static double lastFrame;

    /// <summary>Hands the scenes to the engine and loads scene 0.</summary>
    public static void Boot()
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.SceneNames = Scenes.Names;
        Engine.LoadNow(0);
        // Taken after scene 0 is built, so the time the build took is not counted in the first
        // frame's delta.
        lastFrame = clock.Elapsed.TotalSeconds;
    }

    /// <summary>One frame, about 1/30 s after the last one.</summary>
    public static void Frame()
    {
        // This is the time left until the next frame is due. With the last frame at 1.000 s and
        // the clock at 1.010 s, wait is about 0.0233 s; a negative value means the frame is late
        // and runs at once.
        double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
        if (wait > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        double now = clock.Elapsed.TotalSeconds;
        // The delta is the real time since the last frame, capped at 0.25 s, so a 2 s stall such
        // as a slow command or load advances the scripts by only a quarter second in one step.
        Engine.Frame((float)Math.Min(now - lastFrame, 0.25));
        lastFrame = now;
    }

    /// <summary>
    /// Keeps running frames until the given real time has passed or the engine is quitting; each
    /// Frame takes about 1/30 s, so Wait(1) runs about 30 frames and zero or negative seconds run
    /// none.
    /// </summary>
    public static void Wait(double seconds)
    {
        double end = clock.Elapsed.TotalSeconds + seconds;
        while (clock.Elapsed.TotalSeconds < end && !Engine.Quitting)
        {
            Frame();
        }
    }

    /// <summary>Carries out one input line and returns what it shows.</summary>
    public static string Run(string line)
    {
        // Splitting on spaces and dropping empty pieces turns "  tap  Jo   Ann " into the words
        // tap, Jo and Ann, with rest "Jo Ann"; a blank line does nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "screen":
                return Screen();
            case "type":
                // The second word names the object and everything after it becomes the text, so
                // "type DisplayName Jo Ann" sets "Jo Ann"; an object name can't hold a space.
                GameObject field = words.Length > 1 ? GameObject.Find(words[1]) : null;
                if (field?.GetComponent<InputField>() == null)
                {
                    return "no input field " + rest;
                }
                field.GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                return "";
            case "press":
                return Press(words.Skip(1).ToArray());
            case "tap":
                return Tap(rest, 0);
            case "hold":
                // The last word is the time and the words before it are the text, so "hold Jo Ann
                // 2.5" holds "Jo Ann" for 2.5 s; a last word that is not a number makes Number
                // throw, and Program's loop reports it.
                return words.Length < 3 ? "hold TEXT SECONDS" : Tap(string.Join(" ", words.Skip(1).SkipLast(1)), Number(words.Last()));
            case "key":
                if (!Enum.TryParse(rest, out KeyCode key))
                {
                    return "no key " + rest;
                }
                Engine.PressKey(key);
                Frame();
                return "";
            case "pause":
                Engine.Pause(true);
                Frame();
                Engine.Pause(false);
                return "";
            case "wait":
                Wait(words.Length > 1 ? Number(words[1]) : 1);
                return "";
            case "load":
                Engine.LoadNow(int.Parse(rest));
                return "";
            case "quit":
                Application.Quit();
                return "";
        }
        return "no command " + words[0];
    }

    static float Number(string word)
    {
        // Invariant culture, so "2.5" means two and a half whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>Every active object, indented under its parent, with its text; a button that can't be pressed is marked.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject root in Engine.World.Where(g => g.transform.parent == null))
        {
            Show(root, 0, screen);
        }
        return screen.ToString();
    }

    static void Show(GameObject go, int depth, StringBuilder screen)
    {
        // Returning here also skips the whole subtree, so children of a hidden object are never
        // listed even when they are active themselves.
        if (!go.activeSelf)
        {
            return;
        }
        screen.Append(new string(' ', depth * 2)).Append(go.name);
        if (!string.IsNullOrEmpty(go.GetComponent<Text>()?.text))
        {
            // Line breaks become " | " so each object keeps to one output line.
            screen.Append(": ").Append(go.GetComponent<Text>().text.Replace("\n", " | "));
        }
        if (go.GetComponent<InputField>() != null)
        {
            screen.Append(" [").Append(go.GetComponent<InputField>().text).Append(']');
        }
        // Comparing with false leaves objects without a Button (null) unmarked; only a Button
        // whose interactable is false is marked.
        if (go.GetComponent<Button>()?.interactable == false)
        {
            screen.Append(" (disabled)");
        }
        screen.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, depth + 1, screen);
        }
    }

    /// <summary>What a button wired in the scene does: calls a public method of a script on an active object.</summary>
    static string Press(string[] words)
    {
        // A first word without a dot is an object name: "press Shop ShopManager.Buy 3" searches
        // only objects named Shop, with target "ShopManager.Buy 3", while "press ShopManager.Buy
        // 3" searches every object.
        string objectName = words.Length > 0 && !words[0].Contains('.') ? words[0] : null;
        string[] target = words.Skip(objectName == null ? 0 : 1).ToArray();
        string[] parts = target.Length > 0 ? target[0].Split('.') : new string[0];
        if (parts.Length != 2)
        {
            return "press [OBJECT] Class.Method [NUMBER]";
        }
        // Matches the script's exact type name, not a base class name.
        MonoBehaviour[] scripts = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(s => s.GetType().Name == parts[0] && (objectName == null || s.gameObject.name == objectName)).ToArray();
        if (scripts.Length == 0)
        {
            return "no active " + parts[0] + (objectName == null ? "" : " on " + objectName);
        }
        // Several matches are refused and their object names listed, so the line can be repeated
        // with one of them as OBJECT.
        if (scripts.Length > 1)
        {
            return "several objects hold " + parts[0] + ": " + string.Join(", ", scripts.Select(s => s.gameObject.name));
        }
        object[] args = target.Skip(1).Select(w => (object)w).ToArray();
        // Picks the first public method of that name that fits the count: at least as many
        // parameters as values and no more required ones than values, so Foo(int a, int b = 2)
        // fits one or two values.
        MethodInfo method = scripts[0].GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1]
            && m.GetParameters().Length >= args.Length && m.GetParameters().Count(p => !p.IsOptional) <= args.Length);
        if (method == null)
        {
            return "no method " + target[0] + " taking " + args.Length + " values";
        }
        ParameterInfo[] parameters = method.GetParameters();
        // Each word is converted to its parameter's type with invariant culture, and parameters
        // past the words take their declared defaults; a word that can't be converted throws here,
        // outside the try, and Program's loop reports it.
        object[] values = parameters.Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        try
        {
            method.Invoke(scripts[0], values);
        }
        catch (TargetInvocationException e)
        {
            // An exception thrown inside the script comes back as the command's output, stack
            // trace included.
            return e.InnerException.ToString();
        }
        return "";
    }

    /// <summary>Taps (or holds for some seconds) the figure or the role card that shows text; a hold returns the screen before the release.</summary>
    static string Tap(string text, float seconds)
    {
        Ethan figure = UnityEngine.Object.FindObjectsOfType<Ethan>().FirstOrDefault(e => e.Name == text);
        // Only a plain tap goes to a figure; a hold with a figure's name falls through to the card
        // search below.
        if (figure != null && seconds == 0)
        {
            EthanBodyCollider body = figure.transform.childCount > 0 ? figure.transform.GetChild(0).GetComponent<EthanBodyCollider>() : null;
            if (body == null)
            {
                return text + " has no body to tap";
            }
            body.OnMouseDown();
            return "";
        }
        // The card is the first script that takes pointer-down events and has a Text equal to the
        // whole text somewhere in Engine.Hierarchy of its object.
        MonoBehaviour card = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c is IPointerDownHandler
            && Engine.Hierarchy(c.gameObject).Any(g => g.GetComponent<Text>()?.text == text));
        if (card == null)
        {
            return "nothing shows " + text;
        }
        ((IPointerDownHandler)card).OnPointerDown(new PointerEventData());
        Wait(seconds);
        // For a hold the screen is read while the card is still down; a tap (0 s) runs no frame
        // between down and up.
        string shown = seconds > 0 ? Screen() : "";
        ((IPointerUpHandler)card).OnPointerUp(new PointerEventData());
        return shown;
    }
}
