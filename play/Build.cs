/*
 * Builds Unity object trees in code and fills serialized fields by reflection, so game components
 * come out set up as their scene and prefab data would leave them. Node and World create objects,
 * and Text, Image, Button and Screen add common UI components on top of Node. Set, Get and their
 * static forms find fields by walking up the base-type chain, private ones included, so builders
 * can assign fields that components keep hidden. Fill looks through a component's serialized
 * engine-typed fields and, for each one still empty, asks Make for a child chosen by the field's
 * type. Sprite keeps one generated sprite per name, so repeated requests share it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// What Unity's scene loader does for the scene and prefab files: makes the objects, fills the
/// serialized fields and keeps the wiring of the buttons.
/// </summary>
public static class Build
{
    /// <summary>A UI object (RectTransform) under parent.</summary>
    public static GameObject Node(string name, Transform parent, params Type[] components)
    {
        // Naming RectTransform in the constructor's list makes the object a UI node from the
        // start, and the requested components follow it.
        var types = new List<Type> { typeof(RectTransform) };
        types.AddRange(components);
        var go = new GameObject(name, types.ToArray());
        // With worldPositionStays false the local position, rotation and scale stay as created
        // instead of being adjusted to keep the world placement. A null parent leaves the object
        // at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A world object under parent.</summary>
    public static GameObject World(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Each screen gets its own Canvas. Host.Shows checks that canvas's enabled flag to decide
    /// whether the screen and everything under it is visible.
    /// </summary>
    public static T Screen<T>(string name, Transform parent) where T : Component =>
        Node(name, parent, typeof(Canvas), typeof(T)).GetComponent<T>();

    /// <summary>
    /// The label starts with the given text, and that text is empty by default. Host.Walk skips
    /// labels with empty text, so such a label shows nothing until the game writes to it.
    /// </summary>
    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var label = Node(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static Image Image(string name, Transform parent, string sprite)
    {
        var image = Node(name, parent, typeof(Image)).GetComponent<Image>();
        image.sprite = Sprite(sprite);
        return image;
    }

    /// <summary>A button with its click sound and punch, wired to its handler.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null, string label = null)
    {
        // The Image sits on the same object as the Button and serves as its graphic. When given,
        // the caption is a child named Label, which Host.IsButtonLabel and Walk rely on to print
        // it beside the button name instead of as a separate text line.
        var button = Node(name, parent, typeof(Image), typeof(Button), typeof(ButtonClick)).GetComponent<Button>();
        if (onClick != null) Wire(button, onClick);
        if (label != null) Text("Label", button.transform, label);
        return button;
    }

    /// <summary>
    /// The handler is stored as a persistent listener, as the inspector would store it. Each call
    /// adds one more listener, so wiring the same button twice runs the handler twice.
    /// </summary>
    public static void Wire(Button button, UnityAction onClick) => UnityEventTools.AddPersistentListener(button.onClick, onClick);

    /// <summary>
    /// The button is found by object name anywhere below root, inactive objects included, so this
    /// also reaches parts that Fill created and hid.
    /// </summary>
    public static void Wire(Component root, string button, UnityAction onClick) => Wire(Find(root, button).GetComponent<Button>(), onClick);

    /// <summary>
    /// Cache keyed by art name and shared by every builder, so two requests for "coin" get the same
    /// Sprite object.
    /// </summary>
    static readonly Dictionary<string, Sprite> s_Sprites = new Dictionary<string, Sprite>();

    /// <summary>Missing art: a blank placeholder sprite with the art's name.</summary>
    public static Sprite Sprite(string name)
    {
        if (name == null) return null;
        // The sprite == null test uses Unity's overloaded null, so an entry whose sprite was
        // destroyed is rebuilt rather than returned dead.
        if (!s_Sprites.TryGetValue(name, out var sprite) || sprite == null)
            s_Sprites[name] = sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        return sprite;
    }

    /// <summary>
    /// GetField with DeclaredOnly is asked once per class up the chain, because a single lookup on
    /// the derived type does not return private fields declared on its base classes. An unknown
    /// name throws MissingFieldException with the type and field, so a mistyped field fails at
    /// build time.
    /// </summary>
    static FieldInfo Field(Type type, string field)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(type.Name, field);
    }

    /// <summary>
    /// Both use the target's runtime type, so fields of subclasses and of their bases are found.
    /// Get throws InvalidCastException when T does not match the stored value.
    /// </summary>
    public static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);
    public static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);
    /// <summary>
    /// The static forms pass null as the instance, so only static fields can be read or written
    /// through them.
    /// </summary>
    public static void SetStatic(Type type, string field, object value) => Field(type, field).SetValue(null, value);
    public static T GetStatic<T>(Type type, string field) => (T)Field(type, field).GetValue(null);

    /// <summary>
    /// GetComponentsInChildren visits root first and then descendants depth-first, inactive ones
    /// included. When names repeat, the first one in that order wins, and no match throws
    /// ArgumentException.
    /// </summary>
    public static Transform Find(Component root, string name)
    {
        foreach (var t in root.GetComponentsInChildren<Transform>(true))
            if (t.name == name) return t;
        throw new ArgumentException(root.name + " has no " + name);
    }

    /// <summary>
    /// Maps a field name to the object name Fill gives it: m_ButtonOk becomes ButtonOk, m_retryText
    /// becomes RetryText, and panelReward becomes PanelReward.
    /// </summary>
    public static string FieldName(string field)
    {
        if (field.StartsWith("m_")) field = field.Substring(2);
        return char.ToUpperInvariant(field[0]) + field.Substring(1);
    }

    /// <summary>
    /// As the scene file would: every serialized engine-typed field still empty gets a child object
    /// named after it (arrays get three, or the count given). The names in hidden start inactive; a
    /// shield (a Canvas field starts lowered) lies over the rest.
    /// </summary>
    public static void Fill(Component c, string[] hidden = null, Dictionary<string, int> counts = null)
    {
        // Walks from the concrete class down to MonoBehaviour with DeclaredOnly, so each declared
        // field is seen once, base-class private fields included, and fields of MonoBehaviour
        // itself are never touched.
        for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only the fields Unity would serialize are considered: public ones, and private
                // ones marked [SerializeField].
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                // Only element types that come from UnityEngine.Object's own assembly and derive
                // from it are built. Game classes and plain data are left to the builder.
                if (type.Assembly != typeof(Object).Assembly || !typeof(Object).IsAssignableFrom(type)) continue;
                var value = f.GetValue(c);
                // Fields that already hold something are left alone: non-empty arrays, and
                // references that are neither null nor destroyed objects. That is why builders
                // call Set first and Fill afterwards, for example Set(screen, "m_Prefab", item)
                // before Fill(screen) keeps the item.
                if (value is Array a ? a.Length > 0 : value != null && !(value is Object o && o == null)) continue;
                var name = FieldName(f.Name);
                if (!f.FieldType.IsArray)
                {
                    f.SetValue(c, Make(type, name, c.transform));
                }
                else
                {
                    // Counts are keyed by object name, not field name. GachaBallSprites gets 7
                    // entries, named GachaBallSprites1 to GachaBallSprites7, and any other array
                    // gets 3.
                    int count = counts != null && counts.TryGetValue(name, out var n) ? n : 3;
                    var array = Array.CreateInstance(type, count);
                    for (int i = 0; i < count; i++) array.SetValue(Make(type, name + (i + 1), c.transform), i);
                    f.SetValue(c, array);
                }
                // Hiding happens right after a field is made, and only for fields Fill itself
                // created. Find then takes the first object with that name below c.
                if (hidden != null && Array.IndexOf(hidden, name) >= 0) Find(c, name).gameObject.SetActive(false);
            }
        }
        // Transform.Find looks at direct children only. Moving Shield to last makes it draw above
        // its siblings and puts it after them in Host.Collect's walk, which drops every button
        // collected before a shown Shield.
        var shield = c.transform.Find("Shield");
        if (shield != null) shield.SetAsLastSibling();
    }

    /// <summary>
    /// Chooses what to build from the field type. Sprites come from the cache and get no object.
    /// GameObject fields whose name starts with Button become real buttons. Canvas fields become a
    /// half-transparent black overlay whose canvas starts disabled, which is how a shield field
    /// ends up lowered. Any other type gets a node carrying that component.
    /// </summary>
    static object Make(Type type, string name, Transform parent)
    {
        if (type == typeof(Sprite)) return Sprite(name);
        if (type == typeof(GameObject)) return name.StartsWith("Button") ? Button(name, parent).gameObject : Node(name, parent);
        if (type == typeof(Button)) return Button(name, parent);
        if (type == typeof(TextMeshProUGUI)) return Text(name, parent);
        if (type == typeof(Transform) || type == typeof(RectTransform)) return Node(name, parent).transform;
        if (type == typeof(Canvas))
        {
            var shield = Node(name, parent, typeof(Canvas), typeof(Image));
            shield.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            shield.GetComponent<Canvas>().enabled = false;
            return shield.GetComponent<Canvas>();
        }
        var go = Node(name, parent, type);
        return go.GetComponent(type);
    }
}
