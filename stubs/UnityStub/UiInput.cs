// Host-side UI input for the stand-in: clicks UI elements as a mouse would (enter, down, up, click through the event system), sets controls as a user would (firing their change events), and presses IMGUI buttons by label in the next OnGUI pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStub
{
    public static class UiInput
    {
        private static readonly List<GameObject> hovered = new List<GameObject>();
        private static string pendingGui;
        private static bool pendingArmed;
        private static List<string> guiCurrent = new List<string>();
        private static List<string> guiLast = new List<string>();
        private static int guiPass;

        static UiInput()
        {
            Engine.GuiPass += OnGuiPass;
            Engine.FrameEnd += OnFrameEnd;
            Engine.Resetting += Reset;
        }

        /// <summary>Makes sure the frame hooks are in place (they are set up on first use).</summary>
        internal static void Hook() { }

        /// <summary>Forgets hover, pending IMGUI presses and recorded IMGUI items.</summary>
        public static void Reset()
        {
            hovered.Clear();
            mouseHovered.Clear();
            mousePress = null;
            lastMouse = new Vector2(float.NaN, float.NaN);
            pendingGui = null;
            pendingArmed = false;
            guiCurrent = new List<string>();
            guiLast = new List<string>();
            GUI.enabled = true;
        }

        // ---------------------------------------------------------------- uGUI

        /// <summary>
        /// Clicks go with the left button as Unity's input module would: pointer enter on go and its
        /// parents, pointer down on the first of them that takes it (selecting it), pointer up there, and a click
        /// on the click handler when it is the same object. EventTrigger entries, Button.onClick and Toggle
        /// flips all follow from that. A hidden object, one under a CanvasGroup that blocks no raycasts, or a
        /// Selectable that is not interactable takes no click. Returns whether any handler received it.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (!Reachable(go)) return false;
            PointerEventData data = NewPointer(go);
            bool any = EnterChain(go, data);

            data.eligibleForClick = true;
            data.pressPosition = data.position;
            data.clickTime = Time.unscaledTime;
            data.clickCount = 1;
            data.pointerPressRaycast = data.pointerCurrentRaycast;

            EventSystem es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != ExecuteEvents.GetEventHandler<ISelectHandler>(go))
                es.SetSelectedGameObject(null, data);

            GameObject press = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (press == null) press = click;
            else any = true;
            data.pointerPress = press;
            data.rawPointerPress = go;
            data.pointerClick = click;

            if (press != null && ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler)) any = true;
            if (click != null && data.eligibleForClick && (press == click))
            {
                if (ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler)) any = true;
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.pointerClick = null;
            return any;
        }

        /// <summary>Moves the pointer onto go: exit for what it leaves, enter for go and its parents, then a move for them. Returns whether any handler received it.</summary>
        public static bool Hover(GameObject go)
        {
            if (!Reachable(go)) return false;
            return EnterChain(go, NewPointer(go));
        }

        /// <summary>Moves the pointer off every UI object it is over (pointer exit).</summary>
        public static void Leave()
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (GameObject g in hovered.ToArray())
            {
                if (g != null) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler);
            }
            hovered.Clear();
        }

        private static bool EnterChain(GameObject go, PointerEventData data)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            bool any = false;
            foreach (GameObject old in hovered.ToArray())
            {
                if (old == null || chain.Contains(old)) continue;
                data.pointerEnter = old;
                ExecuteEvents.Execute(old, data, ExecuteEvents.pointerExitHandler);
                hovered.Remove(old);
            }
            hovered.RemoveAll(h => h == null);
            data.pointerEnter = go;
            foreach (GameObject g in chain)
            {
                if (hovered.Contains(g)) continue;
                hovered.Add(g);
                if (ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler)) any = true;
            }
            // The pointer arrived by moving, so everything under it hears the move.
            foreach (GameObject g in chain)
            {
                if (ExecuteEvents.Execute(g, data, ExecuteEvents.pointerMoveHandler)) any = true;
            }
            return any;
        }

        private static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || RaycastsPassThrough(go)) return false;
            foreach (Selectable s in go.GetComponents<Selectable>())
            {
                if (s.enabled && !s.IsInteractable()) return false;
            }
            return true;
        }

        // A CanvasGroup above with blocksRaycasts off lets the pointer through.
        private static bool RaycastsPassThrough(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return true;
                    if (g.ignoreParentGroups) return false;
                }
            }
            return false;
        }

        private static PointerEventData NewPointer(GameObject go)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            data.pointerId = -1;
            data.position = ScreenPointOf(go);
            RaycastResult hit = new RaycastResult();
            hit.gameObject = go;
            hit.screenPosition = data.position;
            data.pointerCurrentRaycast = hit;
            Canvas canvas = go.GetComponentInParent<Canvas>();
            Camera cam = canvas != null && canvas.rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.worldCamera : null;
            data.enterEventCamera = cam;
            data.pressEventCamera = cam;
            return data;
        }

        /// <summary>Screen point at the centre of a UI element (overlay canvas: around the root canvas's position), or of a world object seen by the main camera.</summary>
        public static Vector2 ScreenPointOf(GameObject go)
        {
            try
            {
                RectTransform rt = go.transform as RectTransform;
                Canvas canvas = go.GetComponentInParent<Canvas>();
                if (rt != null && canvas != null)
                {
                    Rect r = rt.rect;
                    Vector3 world = rt.TransformPoint(new Vector3(r.center.x, r.center.y, 0f));
                    Canvas root = canvas.rootCanvas;
                    if (root.renderMode == RenderMode.ScreenSpaceOverlay || root.worldCamera == null)
                    {
                        Transform rootT = root.transform;
                        Vector3 local = Quaternion.Inverse(rootT.rotation) * (world - rootT.position);
                        return new Vector2(local.x + Screen.width * 0.5f, local.y + Screen.height * 0.5f);
                    }
                    Vector3 sp = root.worldCamera.WorldToScreenPoint(world);
                    return new Vector2(sp.x, sp.y);
                }
                Camera main = Camera.main;
                if (main != null)
                {
                    Vector3 sp = main.WorldToScreenPoint(go.transform.position);
                    return new Vector2(sp.x, sp.y);
                }
            }
            catch (Exception)
            {
            }
            return Vector2.zero;
        }

        /// <summary>The topmost raycast-target UI graphic under the screen point (on an active canvas, not under a CanvasGroup that blocks no raycasts), or null. Higher sorting order, then later in the hierarchy, is on top.</summary>
        public static GameObject UiObjectAt(Vector2 screenPoint)
        {
            Graphic best = null;
            int bestOrder = 0;
            List<int> bestPath = null;
            foreach (Graphic g in Engine.Components<Graphic>())
            {
                if (!g.isActiveAndEnabled || !g.raycastTarget) continue;
                Canvas canvas = g.GetComponentInParent<Canvas>();
                if (canvas == null || !canvas.isActiveAndEnabled) continue;
                if (RaycastsPassThrough(g.gameObject)) continue;
                Canvas root = canvas.rootCanvas;
                Camera cam = root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
                RectTransform rt = g.transform as RectTransform;
                if (rt == null || !RectTransformUtility.RectangleContainsScreenPoint(rt, screenPoint, cam)) continue;
                int order = canvas.sortingOrder;
                List<int> path = HierarchyPath(g.transform);
                if (best == null || order > bestOrder || (order == bestOrder && ComparePaths(path, bestPath) > 0))
                {
                    best = g;
                    bestOrder = order;
                    bestPath = path;
                }
            }
            return best != null ? best.gameObject : null;
        }

        private static List<int> HierarchyPath(Transform t)
        {
            List<int> path = new List<int>();
            for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        private static int ComparePaths(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            }
            return a.Count.CompareTo(b.Count);
        }

        // ---------------------------------------------------------------- the mouse, through the event system

        private static readonly List<GameObject> mouseHovered = new List<GameObject>();
        private static PointerEventData mousePress;
        private static Vector2 lastMouse = new Vector2(float.NaN, float.NaN);

        /// <summary>
        /// One frame of the input module that an enabled EventSystem runs: the UI object under the mouse gets
        /// enter/exit as the mouse moves, and the left button's press and release there give down, up and click,
        /// as with a real mouse. (UiInput.Click and Hover keep their own pointer and do not move the mouse.)
        /// </summary>
        internal static void ProcessMouse(EventSystem es)
        {
            Vector2 pos = Input.mousePosition;
            bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
            // The UI under a still mouse is looked up again only when a button changes.
            if (pos == lastMouse && !down && !up) return;
            bool moved = pos != lastMouse;
            lastMouse = pos;
            GameObject over = UiObjectAt(pos);
            PointerEventData data = new PointerEventData(es);
            data.button = PointerEventData.InputButton.Left;
            data.position = pos;
            RaycastResult hit = new RaycastResult();
            hit.gameObject = over;
            hit.screenPosition = pos;
            data.pointerCurrentRaycast = hit;

            List<GameObject> chain = new List<GameObject>();
            for (Transform t = over != null ? over.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (GameObject old in mouseHovered.ToArray())
            {
                if (old != null && chain.Contains(old)) continue;
                if (old != null) ExecuteEvents.Execute(old, data, ExecuteEvents.pointerExitHandler);
                mouseHovered.Remove(old);
            }
            data.pointerEnter = over;
            foreach (GameObject g in chain)
            {
                if (mouseHovered.Contains(g)) continue;
                mouseHovered.Add(g);
                ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
            }
            // A mouse that moved is heard as a move by everything under it.
            if (moved)
                foreach (GameObject g in chain) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerMoveHandler);

            if (down && over != null)
            {
                data.eligibleForClick = true;
                data.pressPosition = pos;
                data.clickTime = Time.unscaledTime;
                data.clickCount = 1;
                data.pointerPressRaycast = hit;
                if (es.currentSelectedGameObject != ExecuteEvents.GetEventHandler<ISelectHandler>(over)) es.SetSelectedGameObject(null, data);
                GameObject press = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
                data.pointerClick = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                data.pointerPress = press != null ? press : data.pointerClick;
                data.rawPointerPress = over;
                mousePress = data;
            }
            if (up && mousePress != null)
            {
                PointerEventData p = mousePress;
                mousePress = null;
                p.position = pos;
                p.pointerCurrentRaycast = hit;
                if (p.pointerPress != null) ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                if (p.pointerClick != null && p.pointerClick == clickHandler && p.eligibleForClick)
                    ExecuteEvents.Execute(p.pointerClick, p, ExecuteEvents.pointerClickHandler);
            }
        }

        /// <summary>
        /// Sets a control as a user would and fires its change event: Slider/Scrollbar take a number,
        /// Toggle true/false (on/off, 1/0), InputField/TMP_InputField the text (then onEndEdit, as when editing
        /// ends), Dropdown an option index or option text. Returns false when go has no such control, the
        /// control cannot be used, or the value does not fit it.
        /// </summary>
        public static bool Set(GameObject go, string value)
        {
            if (go == null || !go.activeInHierarchy || !Reachable(go)) return false;
            value = value ?? "";
            try
            {
                Slider slider = go.GetComponent<Slider>();
                if (slider != null)
                {
                    float f;
                    if (!TryFloat(value, out f)) return false;
                    slider.value = f;
                    return true;
                }
                Scrollbar bar = go.GetComponent<Scrollbar>();
                if (bar != null)
                {
                    float f;
                    if (!TryFloat(value, out f)) return false;
                    bar.value = f;
                    return true;
                }
                Toggle toggle = go.GetComponent<Toggle>();
                if (toggle != null)
                {
                    bool b;
                    if (!TryBool(value, out b)) return false;
                    toggle.isOn = b;
                    return true;
                }
                InputField input = go.GetComponent<InputField>();
                if (input != null)
                {
                    input.text = value;
                    input.onEndEdit.Invoke(input.text);
                    return true;
                }
                TMP_InputField tmpInput = go.GetComponent<TMP_InputField>();
                if (tmpInput != null)
                {
                    tmpInput.text = value;
                    tmpInput.onEndEdit.Invoke(tmpInput.text);
                    return true;
                }
                Dropdown dropdown = go.GetComponent<Dropdown>();
                if (dropdown != null)
                {
                    int index = OptionIndex(dropdown.options.ConvertAll(o => o.text), value);
                    if (index < 0) return false;
                    dropdown.value = index;
                    return true;
                }
            }
            catch (Exception e)
            {
                // As in Unity, an error in a listener is logged by the event system and the input goes on.
                Debug.LogException(e);
                return true;
            }
            return false;
        }

        private static int OptionIndex(List<string> options, string value)
        {
            int index = options.IndexOf(value);
            if (index >= 0) return index;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < options.Count) return index;
            return -1;
        }

        private static bool TryFloat(string s, out float f)
        {
            return float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f);
        }

        private static bool TryBool(string s, out bool b)
        {
            switch (s.Trim().ToLowerInvariant())
            {
                case "true": case "on": case "1": case "yes": b = true; return true;
                case "false": case "off": case "0": case "no": b = false; return true;
                default: b = false; return false;
            }
        }

        // ---------------------------------------------------------------- IMGUI

        /// <summary>In the next frame's OnGUI pass, the first enabled GUILayout button or toggle with this label reports a press (once). If none is drawn in that frame, the press lapses with a warning.</summary>
        public static void PressGui(string label)
        {
            pendingGui = label;
            pendingArmed = Engine.InGui;
        }

        /// <summary>What the OnGUI calls of the last finished frame drew, as "Kind: text" lines.</summary>
        public static IList<string> LastGuiItems { get { return guiLast.AsReadOnly(); } }

        private static void OnGuiPass(int pass)
        {
            guiPass = pass;
            // Each GUI pass starts with the default GUI state, as in Unity.
            GUI.enabled = true;
            if (pass != 0) return;
            guiCurrent = new List<string>();
            if (pendingGui != null) pendingArmed = true;
        }

        private static void OnFrameEnd()
        {
            guiLast = guiCurrent;
            if (pendingGui != null && pendingArmed)
            {
                Debug.LogWarning("gui: no enabled IMGUI button or toggle \"" + pendingGui + "\" was drawn in this frame's OnGUI pass");
                pendingGui = null;
                pendingArmed = false;
            }
        }

        internal static void GuiDrawn(string kind, string text)
        {
            // Recorded once a frame, even when the frame has several GUI passes.
            if (guiPass == 0) guiCurrent.Add(kind + ": " + text);
        }

        internal static bool TakeGuiPress(string label)
        {
            if (pendingGui == null || !pendingArmed || label != pendingGui) return false;
            pendingGui = null;
            pendingArmed = false;
            return true;
        }
    }
}
