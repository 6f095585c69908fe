// Stand-in for UnityEngine.GUILayout: auto-laid-out immediate-mode controls; they are recorded for the host, and buttons and toggles answer the host's press (UnityStub.UiInput.PressGui).
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.CheckInGui();
            UnityStub.UiInput.GuiDrawn("Label", text);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.CheckInGui();
            UnityStub.UiInput.GuiDrawn("Label", text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            GUI.CheckInGui();
            UnityStub.UiInput.GuiDrawn("Button", text);
            return GUI.enabled && UnityStub.UiInput.TakeGuiPress(text);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            GUI.CheckInGui();
            UnityStub.UiInput.GuiDrawn("Toggle", text + (value ? " [x]" : " [ ]"));
            return GUI.enabled && UnityStub.UiInput.TakeGuiPress(text) ? !value : value;
        }

        /// <summary>
        /// The text comes back unchanged and maxLength is unused; in Unity the field returns what
        /// the user typed.
        /// </summary>
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            GUI.CheckInGui();
            UnityStub.UiInput.GuiDrawn("TextField", text);
            return text;
        }

        /// <summary>
        /// The value comes back as passed, whereas in Unity dragging the slider changes the
        /// returned value.
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            GUI.CheckInGui();
            UnityStub.UiInput.GuiDrawn("Slider", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return value;
        }

        public static void BeginVertical(params GUILayoutOption[] options) { GUI.CheckInGui(); }

        public static void EndVertical() { GUI.CheckInGui(); }

        public static void BeginHorizontal(params GUILayoutOption[] options) { GUI.CheckInGui(); }

        public static void EndHorizontal() { GUI.CheckInGui(); }
    }
}
