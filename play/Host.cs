/*
 * Drives the game from typed commands in fixed steps of 1/60 second and reports what is visible as
 * plain text. Start loads the scene and settles it. Each command sets the mouse through
 * Input.SetMouse and steps Engine.Frame, then Settle keeps stepping until no state manager is busy
 * and the fade panel is hidden, up to a cap. Tap and Describe both call Normalize to give list
 * entries typeable names, and both use Tappable to decide which buttons a tap can reach. Describe
 * prints each visible screen and the alert dialog, then the objects of the running level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's side of the game: runs the loop at 60 frames a second, carries out the typed commands
/// (tap, drag, wait, screen) and describes what is on the screen.
/// </summary>
public static class Host
{
    public const float FRAME = 1f / 60;

    public static void Start()
    {
        Scene.Load();
        Settle();
    }

    public static void Wait(float seconds)
    {
        // The wait is rounded to whole frames. For example, 1 second gives 60 frames, 0.05 gives
        // 3, and 0.005 gives 0; a negative value runs no frames at all.
        for (int i = (int)Math.Round(seconds / FRAME); i > 0; i--) Engine.Frame(FRAME);
    }

    /// <summary>Runs until no screen change or fade is under way (a few frames at least).</summary>
    public static void Settle()
    {
        // Three frames always run first, so a transition that has been started but not yet flagged
        // as busy still gets its frames before Busy is polled.
        Wait(0.05f);
        // Stops after 600 frames, which is 10 seconds, so a manager that never stops being busy
        // cannot hang the host; the command then reports the screen as it is.
        for (int i = 0; i < 600 && Busy(); i++) Engine.Frame(FRAME);
    }

    static bool Busy()
    {
        foreach (var root in Roots())
        {
            foreach (var manager in root.GetComponentsInChildren<GStateManager>())
                if (manager.isBusy) return true;
            // The first child of the FadeEffect root is the Fade panel built in Scene.BuildScene.
            // While that panel is active, a fade counts as under way.
            if (root.name == "FadeEffect" && root.transform.GetChild(0).gameObject.activeSelf) return true;
        }
        return false;
    }

    /// <summary>Carries out one command line; returns what to print.</summary>
    public static string Execute(string line)
    {
        // Empty entries are dropped, so extra spaces between arguments are fine. Command words are
        // matched exactly, so their case matters.
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        switch (parts[0])
        {
            // The when guards send any command with the wrong number of arguments to the help text
            // in default.
            case "tap" when parts.Length == 2:
                var error = Tap(parts[1]);
                return error ?? Describe();
            case "drag" when parts.Length >= 2:
                var points = new List<Vector2>();
                // Each point is written x,y and parsed with the invariant culture, so "1.5,-2"
                // gives (1.5, -2). One bad point rejects the whole command before anything is
                // pressed.
                foreach (var p in parts[1..])
                {
                    var xy = p.Split(',');
                    if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                        || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                        return "not a point: " + p + " (write x,y)";
                    points.Add(new Vector2(x, y));
                }
                Drag(points);
                return Describe();
            // Only a non-negative number is accepted, so "wait -1" falls through to the help text.
            // The help text lists quit, but quit is handled by Program's loop and never reaches
            // this method.
            case "wait" when parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && seconds >= 0:
                Wait(seconds);
                return Describe();
            case "screen" when parts.Length == 1:
                return Describe();
            default:
                return "unknown command: " + line.Trim() + " (tap <button>, drag x,y x,y ..., wait <seconds>, screen, quit)";
        }
    }

    /// <summary>Presses a button that is on screen; says why not otherwise.</summary>
    public static string Tap(string name)
    {
        // Normalize must run first, so that names such as Level3 or water_pink exist before the
        // lookup.
        Normalize();
        var button = Tappable().Find(b => b.name == name);
        if (button == null) return "no button " + name + " on screen";
        if (!button.interactable) return name + " is greyed out";
        // The mouse is moved to the button without a press, and onClick is then invoked directly
        // rather than through an event-system click. Tappable is therefore the only thing that
        // decides whether the button can be reached.
        Input.SetMouse(button.transform.position, false);
        try
        {
            // An exception from a handler is logged and swallowed, so the session goes on and
            // Settle still runs.
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Settle();
        return null;
    }

    /// <summary>Presses at the first world point, moves through the others and lets go at the last.</summary>
    public static void Drag(List<Vector2> points)
    {
        // Points are in world units and are turned into screen positions through the main camera
        // at every step.
        var camera = Camera.main;
        var current = points[0];
        Input.SetMouse(camera.WorldToScreenPoint(current), true);
        // One frame with the button held at the start point lets the press register before any
        // movement.
        Engine.Frame(FRAME);
        foreach (var point in points.GetRange(1, points.Count - 1))
        {
            // Each segment is cut into steps of at most 0.25 world units, one frame per step. A
            // segment of length 1 takes 4 steps, and a zero-length segment still takes 1.
            int steps = Math.Max(1, (int)Math.Ceiling(Vector2.Distance(current, point) / 0.25f));
            for (int i = 1; i <= steps; i++)
            {
                Input.SetMouse(camera.WorldToScreenPoint(Vector2.Lerp(current, point, (float)i / steps)), true);
                Engine.Frame(FRAME);
            }
            current = point;
        }
        // The release happens at the last point, and Settle then lets the result play out.
        Input.SetMouse(camera.WorldToScreenPoint(current), false);
        Settle();
    }

    static GameObject[] Roots() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();

    /// <summary>List entries made from one template get names a player can type.</summary>
    static void Normalize()
    {
        foreach (var root in Roots())
        {
            // Levels are named from their level field, for example Level12, and chapters from
            // their 1-based position among their siblings. Cosmetic entries take their id.
            // Renaming on every call also covers entries created since the last call.
            foreach (var item in root.GetComponentsInChildren<LevelsItem>()) item.name = "Level" + item.level;
            foreach (var item in root.GetComponentsInChildren<LevelsCategoryItem>()) item.name = "Chapter" + (item.transform.GetSiblingIndex() + 1);
            foreach (var item in root.GetComponentsInChildren<CosmeticWaterItem>()) item.name = item.id;
            foreach (var item in root.GetComponentsInChildren<CosmeticGlassItem>()) item.name = item.id;
            foreach (var item in root.GetComponentsInChildren<CosmeticPencilItem>()) item.name = item.id;
        }
    }

    static bool Shows(Transform t)
    {
        // A zero scale on x or y counts as hidden, just like an inactive object.
        if (!t.gameObject.activeInHierarchy || t.localScale.x == 0 || t.localScale.y == 0) return false;
        var canvas = t.GetComponent<Canvas>();
        var group = t.GetComponent<CanvasGroup>();
        // A disabled Canvas or a fully transparent CanvasGroup hides the object. The callers stop
        // walking at hidden objects, so everything below them is hidden too.
        return (canvas == null || canvas.enabled) && (group == null || group.alpha > 0);
    }

    /// <summary>
    /// The buttons a tap can reach: those of the alert dialog while it is open, else every shown button
    /// not lying under a raised shield (an object named Shield covers all drawn before it).
    /// </summary>
    public static List<Button> Tappable()
    {
        var buttons = new List<Button>();
        // Popup.Instance's first child is the Dialog built in Scene.AlertDialog. While it is
        // active it is modal, and only its own buttons count.
        var dialog = Popup.Instance.transform.GetChild(0);
        if (dialog.gameObject.activeSelf)
        {
            Collect(dialog, buttons);
            return buttons;
        }
        // While a transition or fade is under way, no button is reachable, so Tap reports that the
        // button is not on screen.
        if (Busy()) return buttons;
        foreach (var root in Roots()) Collect(root.transform, buttons);
        return buttons;
    }

    static void Collect(Transform t, List<Button> buttons)
    {
        if (!Shows(t)) return;
        // Collect visits objects in hierarchy order, so a shown Shield throws away every button
        // found before it. Only buttons in its own subtree and in later siblings survive. A
        // lowered shield has its canvas disabled, fails Shows, and clears nothing.
        if (t.name == "Shield") buttons.Clear();
        var button = t.GetComponent<Button>();
        if (button != null) buttons.Add(button);
        foreach (Transform child in t) Collect(child, buttons);
    }

    /// <summary>The open screens and popups with their texts, images and buttons, then the level.</summary>
    public static string Describe()
    {
        // The same Tappable list feeds the buttons line, so only reachable buttons are printed
        // there.
        Normalize();
        var text = new StringBuilder();
        var tappable = Tappable();
        foreach (var root in Roots())
            foreach (var state in root.GetComponentsInChildren<GState>())
                if (Shows(state.transform)) DescribeScreen(state.name, state.transform, tappable, text);
        var dialog = Popup.Instance.transform.GetChild(0);
        if (dialog.gameObject.activeSelf) DescribeScreen("Alert", dialog, tappable, text);
        DescribeLevel(text);
        return text.ToString().TrimEnd();
    }

    static void DescribeScreen(string title, Transform screen, List<Button> tappable, StringBuilder text)
    {
        var lines = new StringBuilder();
        var buttons = new List<string>();
        Walk(screen, screen, tappable, lines, buttons);
        // A screen with no text, images or reachable buttons prints nothing, not even its title.
        if (lines.Length == 0 && buttons.Count == 0) return;
        text.AppendLine("[" + title + "]");
        text.Append(lines);
        if (buttons.Count > 0) text.AppendLine("  buttons: " + string.Join(" ", buttons));
    }

    static void Walk(Transform t, Transform screen, List<Button> tappable, StringBuilder lines, List<string> buttons)
    {
        // The check t != screen lets the screen's own GState through while blocking nested
        // screens.
        if (!Shows(t) || (t != screen && t.GetComponent<GState>() != null)) return;
        var label = t.GetComponent<TextMeshProUGUI>();
        // Button captions are left out here, because they appear beside the button name in the
        // buttons line.
        if (label != null && label.text != "" && !IsButtonLabel(t)) lines.AppendLine("  " + t.name + ": " + label.text.Replace("\n", " "));
        var button = t.GetComponent<Button>();
        var image = t.GetComponent<UnityEngine.UI.Image>();
        // A button that is not reachable falls through to the image branch, so a covered button
        // can still show up as an image line. Reachable entries look like ButtonStart(PLAY), or
        // ButtonNo(greyed) when the button is not interactable.
        if (button != null && tappable.Contains(button))
        {
            var caption = t.Find("Label");
            buttons.Add(button.name + (caption != null ? "(" + caption.GetComponent<TextMeshProUGUI>().text + ")" : "") + (button.interactable ? "" : "(greyed)"));
        }
        else if (image != null && image.sprite != null && t.name != "PanelCoins" && t.name != "PanelHints") lines.AppendLine("  " + t.name + " <" + image.sprite.name + ">");
        var raw = t.GetComponent<RawImage>();
        // A texture with an empty name is printed as "saved preview".
        if (raw != null && raw.texture != null) lines.AppendLine("  " + t.name + " <" + (raw.texture.name == "" ? "saved preview" : raw.texture.name) + ">");
        var sprite = t.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.enabled && sprite.sprite != null) lines.AppendLine("  " + t.name + " <" + sprite.sprite.name + ">");
        foreach (Transform child in t) Walk(child, screen, tappable, lines, buttons);
    }

    static bool IsButtonLabel(Transform t) => t.name == "Label" && t.parent.GetComponent<Button>() != null;

    static void DescribeLevel(StringBuilder text)
    {
        var mode = GameController.Instance.mode;
        // There is no level section while no mode is set or while the level's root is inactive.
        if (mode == null || !mode.levelTransform.gameObject.activeInHierarchy) return;
        text.AppendLine("[level]");
        int drops = 0;
        string water = "";
        // Only direct children of the level root are examined.
        foreach (Transform item in mode.levelTransform)
        {
            var at = " at " + ((Vector2)item.position).ToString();
            if (item.GetComponent<WaterDrop>() != null)
            {
                drops++;
                var sprite = item.GetComponent<SpriteRenderer>().sprite;
                // Drops are counted, and only the last drop's sprite is kept, so all drops are
                // summed up in one Water line after the loop.
                water = sprite != null ? " <" + sprite.name + ">" : "";
            }
            else if (item.GetComponent<Pipe>() != null) text.AppendLine("  Pipe" + at + ", " + item.GetComponent<Pipe>().waterCounter + " drops to pour");
            else if (item.GetComponent<Glass>() != null) text.AppendLine("  " + DescribeGlass(item.GetComponent<Glass>()) + at);
            else if (item.name == "Line" || item.name == "Hint")
            {
                var line = item.GetComponent<LineRenderer>();
                // The length is the sum of the segment lengths. Points (0,0), (3,0) and (3,4) give
                // 3 + 4 = 7, printed as "7.0 long".
                var last = line.positionCount - 1;
                float length = 0;
                for (int i = 1; i <= last; i++) length += Vector2.Distance(line.GetPosition(i - 1), line.GetPosition(i));
                var ends = " from " + (Vector2)line.GetPosition(0) + " to " + (Vector2)line.GetPosition(last) + ", " + length.ToString("0.0", CultureInfo.InvariantCulture) + " long";
                text.AppendLine(item.name == "Hint" ? "  Hint path" + ends : "  Line" + ends + ", ink " + line.startColor);
            }
            else if (item.gameObject.activeSelf) text.AppendLine("  " + item.name.Replace("(Clone)", "") + at);
        }
        if (drops > 0) text.AppendLine("  Water: " + drops + " drops" + water);
    }

    static string DescribeGlass(Glass glass)
    {
        var sprite = glass.GetComponent<SpriteRenderer>().sprite;
        var text = "Glass <" + (sprite != null ? sprite.name : "") + ">";
        if (glass.hat.enabled && glass.hat.sprite != null) text += " hat <" + glass.hat.sprite.name + ">";
        var lid = glass.GetComponentInChildren<LidStatic>();
        if (lid != null) text += " lid <" + lid.GetComponent<SpriteRenderer>().sprite.name + ">";
        // Volume is capped at 1 and shown as a percentage, so 0.456 prints 46% and 1.3 prints
        // 100%.
        text += ", " + Math.Round(Mathf.Min(1, glass.Volume) * 100) + "% full";
        if (glass.isSmiling) text += ", smiling";
        // DeltaAngle turns eulerAngles.z from the 0 to 360 range into -180 to 180. For example,
        // 350 prints "tilted -10°", and a tilt under 1 degree is left out.
        var tilt = Mathf.DeltaAngle(0, glass.transform.eulerAngles.z);
        if (Mathf.Abs(tilt) >= 1) text += ", tilted " + Math.Round(tilt) + "°";
        return text;
    }
}
