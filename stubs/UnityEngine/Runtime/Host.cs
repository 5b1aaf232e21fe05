// Engine stand-in: what the host program (the start, or a test) uses to run the game: frames,
// the opening scene, and the player's input (click, type, key), and a dump of what is on screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Player.Step();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Player.Step();
        }

        /// <summary>Runs frames until the condition holds or the frames run out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Player.Step();
            }
            return condition();
        }

        /// <summary>Destroys every object and resets time, input and scenes, as a fresh start.</summary>
        public static void Reset()
        {
            Player.Reset();
            Application.ResetEvents();
        }

        /// <summary>Loads a scene with the objects that build makes beside its scene class: they get
        /// their serialized references filled as a saved scene holds them, and are woken (Awake,
        /// OnEnable) only when all exist, as when a scene is loaded.</summary>
        public static void LoadScene(string sceneName, Action build)
        {
            SceneManagement.SceneManager.Load(sceneName, SceneManagement.LoadSceneMode.Single, build);
        }

        /// <summary>Where Debug output goes; null silences it.</summary>
        public static TextWriter Log
        {
            get { return Debug.s_Out; }
            set { Debug.s_Out = value; }
        }

        public static bool QuitRequested
        {
            get { return Application.s_QuitRequested; }
        }

        /// <summary>The active object at that path of names (a suffix of its full path is enough).</summary>
        public static GameObject Find(string path)
        {
            return Player.FindByPath(path, false);
        }

        /// <summary>A tap on the object: pointer down, up and click reach the first object from it
        /// upwards that handles each, as the event system sends them; the touch is seen by Input in
        /// the next frame.</summary>
        public static bool Click(string path)
        {
            GameObject go = Find(path);
            if (go == null)
                return false;
            return Click(go);
        }

        public static bool Click(GameObject go)
        {
            Vector3 screen = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            Input.QueueMouse(screen);
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = screen;
            data.pressPosition = screen;
            GameObject down = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            if (click != null)
                ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
            return down != null || click != null;
        }

        /// <summary>A tap on an empty part of the screen.</summary>
        public static void Tap()
        {
            Input.QueueMouse(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
        }

        /// <summary>A drag on the object by (dx, dy) screen pixels: pressed, moved, lifted.</summary>
        public static bool Drag(string path, float dx, float dy)
        {
            GameObject go = Find(path);
            if (go == null)
                return false;
            PointerEventData data = new PointerEventData(EventSystem.current);
            Vector2 start = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            data.position = start;
            data.pressPosition = start;
            Input.MovePointer(start);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
            data.dragging = true;
            data.delta = new Vector2(dx, dy);
            data.position = start + data.delta;
            Input.MovePointer(data.position);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dragHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.endDragHandler);
            return true;
        }

        /// <summary>Types text into the input field on the object and ends the editing.</summary>
        public static bool Type(string path, string text)
        {
            GameObject go = Find(path);
            InputField field = go != null ? go.GetComponentInChildren<InputField>() : null;
            if (field == null)
                return false;
            field.Type(text);
            return true;
        }

        /// <summary>Adds a component of the named type to the object, as the editor's Add Component.</summary>
        public static Component Add(string path, string typeName)
        {
            GameObject go = Find(path);
            Type type = Assets.FindType(typeName);
            if (go == null || type == null)
                return null;
            return go.AddComponent(type);
        }

        /// <summary>Sets a field of a component on the object, as the editor's inspector: member is
        /// Type.field and value is written as in a view, @PATH naming an active object.</summary>
        public static bool Set(string path, string member, string value)
        {
            GameObject go = Find(path);
            if (go == null)
                return false;
            Component component;
            object target;
            FieldInfo field = ViewLoader.Field(go, member, out component, out target);
            object v;
            if (value.StartsWith("@"))
            {
                GameObject other = Find(value.Substring(1));
                if (other == null)
                    return false;
                v = ViewLoader.Reference(other, field.FieldType);
            }
            else
            {
                v = ViewLoader.Value(value, field.FieldType, new Dictionary<string, GameObject>(), go);
            }
            field.SetValue(target, v);
            return true;
        }

        /// <summary>A key pressed and released, seen by Input in the next frame (Escape is the
        /// phone's back button).</summary>
        public static void Key(KeyCode key)
        {
            Input.QueueKey(key);
        }

        /// <summary>The active objects, indented by depth, with what they show: texts, named
        /// sprites of images, input fields, toggles and buttons.</summary>
        public static string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Player.s_Roots.ToArray())
                Dump(root, 0, sb);
            return sb.ToString();
        }

        private static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy)
                return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                Text text = c as Text;
                if (text != null && text.text.Length > 0)
                    sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
                InputField field = c as InputField;
                if (field != null)
                    sb.Append(" [input: ").Append(field.text).Append(']');
                Image image = c as Image;
                if (image != null && image.sprite != null && image.sprite.name.Length > 0)
                    sb.Append(" <").Append(image.sprite.name).Append('>');
                Toggle toggle = c as Toggle;
                if (toggle != null)
                    sb.Append(toggle.isOn ? " [on]" : " [off]");
                Selectable selectable = c as Selectable;
                if (selectable != null && !selectable.interactable)
                    sb.Append(" [disabled]");
                Button button = c as Button;
                if (button != null)
                    sb.Append(" [button]");
            }
            sb.Append('\n');
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Dump(child.m_GameObject, depth + 1, sb);
        }
    }
}
