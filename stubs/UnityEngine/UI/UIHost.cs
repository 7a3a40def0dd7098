// The UI's part of the engine's host surface (no Unity type stands behind this file), plugged into the
// engine when the assembly loads: taps on UI objects (Engine.TapHandlers), the text screen's words for
// UI and scene components (Engine.Describers), and prefab members for UI state and persistent
// listeners (PrefabLoader.Setters). Game code never calls it.
//
// A UI tap is a touch at the object's place on the screen: Input is pressed there for a frame, then
// released for a frame. In the press frame, after the scripts' Update, the event system sends
// IPointerDownHandler; in the release frame IPointerUpHandler, then IPointerClickHandler (Button.onClick,
// Toggle switch), then IPointerExitHandler, each on the first object from the tapped one upwards that
// handles it; then the engine runs a frame. During both frames the EventSystem reports the pointer over
// UI (IsPointerOverGameObject, RaycastAll). A tap on canvas UI drawn under a full-screen mask (a guide's)
// goes to the mask instead: only Input sees it.
//
// Prefab listeners: "onClick" (and a Toggle's/Slider's/Dropdown's "onValueChanged") take
// "Type.Method" or "Type.Method(argument)", or an array of them; the target is the component of that
// type on the object, else on its parents, else anywhere in the prefab.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class UIHost
    {
#pragma warning disable CA2255 // the engine plugs its parts in when the assembly loads
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Plug()
        {
            Engine.TapHandlers.Add(Tap);
            Engine.Describers.Add(Describe);
            PrefabLoader.Setters.Add(SetMember);
            AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => LoadLibraries(e.LoadedAssembly);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                LoadLibraries(a);
            }
        }

        /// <summary>Loads the libraries the game references (Spine, PageView...), so that prefab files
        /// find their component types (PrefabLoader.FindType looks among loaded assemblies).</summary>
        static void LoadLibraries(Assembly a)
        {
            if (a.GetName().Name != "Game")
            {
                return;
            }
            foreach (AssemblyName r in a.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(r);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>True when the object is UI (under a Canvas, a graphic, or a pointer handler on it or above).</summary>
        static bool IsUI(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent<Canvas>() != null || t.gameObject.GetComponent<IEventSystemHandler>() != null)
                {
                    return true;
                }
            }
            return go.GetComponent<Graphic>() != null;
        }

        /// <summary>Delivers a tap to a UI object (see the top); false when the object is not UI.</summary>
        public static bool Tap(GameObject go)
        {
            if (!IsUI(go))
            {
                return false;
            }
            if (!go.activeInHierarchy)
            {
                Debug.LogWarning("Tap: " + Engine.PathOf(go) + " is not active");
                return true;
            }
            // The touch's place on the screen: an overlay canvas places its objects in screen pixels.
            Canvas canvas = go.GetComponentInParent<Canvas>();
            Vector3 at = canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? go.transform.position
                : Camera.main != null ? Camera.main.WorldToScreenPoint(go.transform.position) : go.transform.position;
            GameObject mask = EventSystem.ScreenMask();
            // Keys are compared element by element and the first difference decides, so an object
            // keyed [0, 2, 1] under a mask keyed [0, 3] is masked. Keys that match up to the
            // shorter one's length do not count as masked.
            bool masked = mask != null && canvas != null && DrawOrder(go).Zip(DrawOrder(mask), (a, b) => a.CompareTo(b)).FirstOrDefault(c => c != 0) < 0;
            var ev = new PointerEventData(EventSystem.current) { position = at, pressPosition = at };
            EventSystem.pointerOverUI = masked ? null : go;
            try
            {
                GameObject press = null;
                Input.Set(at, true, true, false);
                Frame(() => press = masked ? null : Execute<IPointerDownHandler>(go, h => h.OnPointerDown(ev)));
                ev.pointerPress = press;
                Input.Set(at, false, false, true);
                Frame(() =>
                {
                    if (masked)
                    {
                        return;
                    }
                    if (press != null)
                    {
                        Execute<IPointerUpHandler>(press, h => h.OnPointerUp(ev));
                    }
                    Execute<IPointerClickHandler>(go, h => h.OnPointerClick(ev));
                    for (Transform t = go.transform; t != null; t = t.parent)
                    {
                        Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(ev));
                    }
                });
            }
            finally
            {
                // Cleared even when a frame throws, so later frames do not report the pointer over
                // UI.
                EventSystem.pointerOverUI = null;
            }
            return true;
        }

        /// <summary>Types a text into an input field, in place of its text, as the phone's keyboard does:
        /// the field's text, its value-changed and end-edit events; false when the object has none.</summary>
        public static bool Type(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>();
            if (field == null)
            {
                return false;
            }
            if (!go.activeInHierarchy)
            {
                Debug.LogWarning("Type: " + Engine.PathOf(go) + " is not active");
                return true;
            }
            field.text = text;
            field.onValueChanged.Invoke(text);
            field.onEndEdit.Invoke(text);
            return true;
        }

        /// <summary>Runs a frame in which the event system sends its events after the scripts' Update.</summary>
        static void Frame(Action events)
        {
            Engine.UpdateHooks.Add(events);
            try
            {
                Engine.Step();
            }
            finally
            {
                // Removed in finally, so a frame that throws leaves no hook behind for later
                // frames.
                Engine.UpdateHooks.Remove(events);
            }
        }

        /// <summary>Drawing order of a UI object: its canvas's sorting order, its root's place, then its
        /// sibling places down to it (later is drawn over earlier).</summary>
        static List<int> DrawOrder(GameObject go)
        {
            var key = new List<int>();
            Transform t = go.transform;
            for (; t.parent != null; t = t.parent)
            {
                key.Insert(0, t.GetSiblingIndex());
            }
            Canvas canvas = t.gameObject.GetComponent<Canvas>();
            // For example, canvas order 5, the second root, and sibling places 0 then 2 give [5,
            // 1, 0, 2].
            key.InsertRange(0, new[] { canvas != null ? canvas.sortingOrder : 0, Engine.Roots().ToList().IndexOf(t.gameObject) });
            return key;
        }

        /// <summary>Sends an event to the first object from go upwards that handles it; returns that object.</summary>
        static GameObject Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Send(t.gameObject, call))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        static bool Send<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            bool any = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    any = true;
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            return any;
        }

        /// <summary>What the text screen shows of a component, or null.</summary>
        public static string Describe(Component c)
        {
            if (c is Behaviour b && !b.enabled)
            {
                return null;
            }
            switch (c)
            {
                case Text t: return string.IsNullOrEmpty(t.text) ? null : Quote(t.text);
                case TextMesh m: return string.IsNullOrEmpty(m.text) ? null : Quote(m.text);
                case Button btn: return btn.interactable ? "[Button]" : "[Button off]";
                case Toggle tg: return tg.isOn ? "[Toggle on]" : "[Toggle off]";
                case Slider s: return "[Slider " + s.value.ToString(CultureInfo.InvariantCulture) + "]";
                case Dropdown d: return "[Dropdown " + d.value + "]";
                case InputField f: return "[Input " + Quote(f.text) + "]";
                case Image i when i.fillAmount < 1f: return "[Fill " + (int)(i.fillAmount * 100) + "%]";
                case Collider2D _: return "[Collider]";
                case SpriteRenderer r: return r.enabled && r.sprite != null ? "[Sprite " + r.sprite.name + "]" : null;
                default: return null;
            }
        }

        static string Quote(string s)
        {
            return "\"" + s.Replace("\n", "\\n") + "\"";
        }

        /// <summary>Prefab members: UI state without events, and persistent listeners of UnityEvents.</summary>
        static bool SetMember(Component c, string member, JsonElement v, GameObject root)
        {
            switch (c)
            {
                case Toggle t when member == "isOn": t.m_IsOn = v.GetBoolean(); return true;
                case Slider s when member == "value": s.m_Value = (float)v.GetDouble(); return true;
                case Dropdown d when member == "value": d.m_Value = v.GetInt32(); return true;
            }
            Type type = c.GetType();
            FieldInfo f = type.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            PropertyInfo p = f == null ? type.GetProperty(member, BindingFlags.Instance | BindingFlags.Public) : null;
            var ev = (f != null ? f.GetValue(c) : p?.GetValue(c)) as UnityEventBase;
            if (ev == null)
            {
                return false;
            }
            foreach (JsonElement call in v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().ToArray() : new[] { v })
            {
                string text = call.GetString();
                object arg = null;
                int open = text.IndexOf('(');
                if (open > 0 && text.EndsWith(")"))
                {
                    // For "T.M(abc)" the argument is abc. It is split off only when the text ends
                    // with the closing parenthesis.
                    arg = text.Substring(open + 1, text.Length - open - 2);
                    text = text.Substring(0, open);
                }
                int dot = text.LastIndexOf('.');
                Type targetType = dot > 0 ? PrefabLoader.FindType(text.Substring(0, dot)) : null;
                Component target = null;
                for (Transform t = c.transform; t != null && target == null && targetType != null; t = t.parent)
                {
                    target = t.gameObject.GetComponent(targetType);
                }
                target = target ?? (targetType == null ? null : PrefabLoader.FindComponent(root, targetType.FullName));
                if (target == null)
                {
                    Debug.LogError("Prefab " + root.name + ": no target for " + member + " " + call.GetString());
                    continue;
                }
                ev.AddPersistentListener(target, text.Substring(dot + 1), arg);
            }
            return true;
        }
    }
}
