// Stand-in for the Unity engine: the immediate-mode GUI, which records what it draws instead of drawing it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Each control reads Event.current when it is called. On a Repaint event it records what it
    /// would draw (rect on screen and text) in DrawnThisFrame; the host clears that list with
    /// ClearFrame at the start of each frame and reads it after the Repaint. A Button or Toggle is
    /// clicked by a MouseUp event inside its rect (any mouse button) when the MouseDown before it
    /// was inside that rect too, as the control was there for the press; it marks the MouseUp Used.
    /// The text field that has keyboard focus takes the characters of KeyDown events; a MouseDown
    /// inside a text field, or FocusControl with its name, gives it the focus.
    /// </summary>
    public static class GUI {
        /// <summary>One thing drawn: Kind is "Label", "Box", "Button", "Toggle", "TextField", "PasswordField" or "Texture".</summary>
        public sealed class DrawnItem {
            public string Kind;
            public Rect Rect;
            public string Text;
            public Texture Texture;
        }

        private struct ScrollClip {
            public float OffsetX;
            public float OffsetY;
            public Rect Area;
        }

        public static readonly List<DrawnItem> DrawnThisFrame = new List<DrawnItem>();

        private static readonly List<ScrollClip> clips = new List<ScrollClip>();
        private static readonly Dictionary<string, int> controlIdsByName = new Dictionary<string, int>();
        /// <summary>The screen rects of the buttons and toggles that the last MouseDown was inside.</summary>
        private static readonly List<Rect> pressedRects = new List<Rect>();
        private static string nextControlName;
        private static string pendingFocusName;

        static GUI() {
            skin = new GUISkin();
        }

        public static GUISkin skin { get; set; }
        public static int depth { get; set; }

        /// <summary>For the host, at the start of each frame.</summary>
        public static void ClearFrame() {
            DrawnThisFrame.Clear();
        }

        /// <summary>A new event starts a new GUI pass, outside any scroll view.</summary>
        internal static void StartPass() {
            clips.Clear();
            nextControlName = null;
            if ( Event.current.type == EventType.MouseDown ) {
                pressedRects.Clear();
            }
        }

        public static void Label( Rect position, string text, GUIStyle style ) {
            Record( "Label", position, text, null );
        }

        public static void Box( Rect position, string text, GUIStyle style ) {
            Record( "Box", position, text, null );
        }

        public static bool Button( Rect position, string text ) {
            return Button( position, text, skin.button );
        }

        public static bool Button( Rect position, string text, GUIStyle style ) {
            Record( "Button", position, text, null );
            return TakeClick( position );
        }

        public static bool Toggle( Rect position, bool value, string text ) {
            Record( "Toggle", position, ( value ? "[x] " : "[ ] " ) + text, null );
            if ( TakeClick( position ) ) {
                return !value;
            }
            return value;
        }

        public static string TextField( Rect position, string text ) {
            string newText = EditText( position, text );
            Record( "TextField", position, newText, null );
            return newText;
        }

        public static string PasswordField( Rect position, string password, char maskChar ) {
            string newText = EditText( position, password );
            Record( "PasswordField", position, new string( maskChar, newText.Length ), null );
            return newText;
        }

        public static void DrawTexture( Rect position, Texture image ) {
            Record( "Texture", position, null, image );
        }

        public static void DrawTexture( Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend ) {
            Record( "Texture", position, null, image );
        }

        /// <summary>
        /// Controls until EndScrollView are placed relative to viewRect, moved by the scroll
        /// position, and only reachable inside position; meanwhile Event.current.mousePosition is
        /// given in the same inner coordinates. A ScrollWheel event over the view scrolls it by 20
        /// pixels a step. The scroll position stays within the content.
        /// </summary>
        public static Vector2 BeginScrollView( Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical ) {
            Rect screenPosition = ToScreen( position );
            Vector2 screenMouse = ScreenMouse();
            Event current = Event.current;
            if ( current.type == EventType.ScrollWheel && IsUnderMouse( screenPosition ) ) {
                scrollPosition.x += current.delta.x * 20f;
                scrollPosition.y += current.delta.y * 20f;
                current.type = EventType.Used;
            }
            scrollPosition.x = Math.Max( 0f, Math.Min( scrollPosition.x, viewRect.width - position.width ) );
            scrollPosition.y = Math.Max( 0f, Math.Min( scrollPosition.y, viewRect.height - position.height ) );

            ScrollClip clip = new ScrollClip();
            clip.OffsetX = screenPosition.x - scrollPosition.x - viewRect.x;
            clip.OffsetY = screenPosition.y - scrollPosition.y - viewRect.y;
            clip.Area = clips.Count > 0 ? Intersect( screenPosition, clips[clips.Count - 1].Area ) : screenPosition;
            clips.Add( clip );
            current.mousePosition = new Vector2( screenMouse.x - clip.OffsetX, screenMouse.y - clip.OffsetY );
            return scrollPosition;
        }

        public static void EndScrollView() {
            if ( clips.Count == 0 ) {
                return;
            }
            Vector2 screenMouse = ScreenMouse();
            clips.RemoveAt( clips.Count - 1 );
            Rect origin = ToScreen( new Rect( 0f, 0f, 0f, 0f ) );
            Event.current.mousePosition = new Vector2( screenMouse.x - origin.x, screenMouse.y - origin.y );
        }

        /// <summary>Names the next text field, so that FocusControl can find it.</summary>
        public static void SetNextControlName( string name ) {
            nextControlName = name;
        }

        /// <summary>Gives the keyboard focus to the named text field, now if it was drawn before, or when it is drawn.</summary>
        public static void FocusControl( string name ) {
            int id;
            if ( name != null && controlIdsByName.TryGetValue( name, out id ) ) {
                GUIUtility.keyboardControl = id;
                pendingFocusName = null;
            } else {
                pendingFocusName = name;
            }
        }

        private static string EditText( Rect position, string text ) {
            string name = nextControlName;
            nextControlName = null;
            string key = name != null ? name : "#" + position.ToString();
            int id;
            if ( !controlIdsByName.TryGetValue( key, out id ) ) {
                id = controlIdsByName.Count + 1;
                controlIdsByName[key] = id;
            }
            if ( name != null && name == pendingFocusName ) {
                GUIUtility.keyboardControl = id;
                pendingFocusName = null;
            }

            Event current = Event.current;
            if ( current.type == EventType.MouseDown && IsUnderMouse( ToScreen( position ) ) ) {
                GUIUtility.keyboardControl = id;
            }
            if ( text == null ) {
                text = string.Empty;
            }
            if ( GUIUtility.keyboardControl != id || current.type != EventType.KeyDown ) {
                return text;
            }

            TextEditor editor = (TextEditor)GUIUtility.GetStateObject( typeof( TextEditor ), id );
            if ( editor.text != text ) {
                editor.text = text;
                editor.cursorIndex = text.Length;
            }
            if ( current.keyCode == KeyCode.Backspace ) {
                if ( editor.cursorIndex > 0 ) {
                    editor.text = text.Remove( editor.cursorIndex - 1, 1 );
                    editor.cursorIndex--;
                }
                current.type = EventType.Used;
            } else if ( current.character != '\0' && !char.IsControl( current.character ) ) {
                editor.text = text.Insert( editor.cursorIndex, current.character.ToString() );
                editor.cursorIndex++;
                current.type = EventType.Used;
            }
            return editor.text;
        }

        /// <summary>
        /// A click is a MouseUp inside the control's rect (and inside the scroll view it is in) after a
        /// MouseDown inside the same rect; it takes the MouseUp.
        /// </summary>
        private static bool TakeClick( Rect position ) {
            Event current = Event.current;
            Rect screenRect = ToScreen( position );
            if ( current.type == EventType.MouseDown && IsUnderMouse( screenRect ) ) {
                pressedRects.Add( screenRect );
            }
            if ( current.type != EventType.MouseUp || !IsUnderMouse( screenRect ) || !pressedRects.Contains( screenRect ) ) {
                return false;
            }
            current.type = EventType.Used;
            return true;
        }

        private static bool IsUnderMouse( Rect screenRect ) {
            Vector2 mouse = ScreenMouse();
            if ( clips.Count > 0 && !clips[clips.Count - 1].Area.Contains( mouse ) ) {
                return false;
            }
            return screenRect.Contains( mouse );
        }

        /// <summary>The mouse in screen coordinates, also inside a scroll view.</summary>
        private static Vector2 ScreenMouse() {
            Vector2 mouse = Event.current.mousePosition;
            Rect origin = ToScreen( new Rect( mouse.x, mouse.y, 0f, 0f ) );
            return new Vector2( origin.x, origin.y );
        }

        private static Rect ToScreen( Rect position ) {
            if ( clips.Count == 0 ) {
                return position;
            }
            ScrollClip clip = clips[clips.Count - 1];
            return new Rect( position.x + clip.OffsetX, position.y + clip.OffsetY, position.width, position.height );
        }

        private static Rect Intersect( Rect a, Rect b ) {
            float left = Math.Max( a.xMin, b.xMin );
            float top = Math.Max( a.yMin, b.yMin );
            float right = Math.Min( a.xMax, b.xMax );
            float bottom = Math.Min( a.yMax, b.yMax );
            return new Rect( left, top, Math.Max( 0f, right - left ), Math.Max( 0f, bottom - top ) );
        }

        /// <summary>What a scroll view clips away wholly is not drawn.</summary>
        private static void Record( string kind, Rect position, string text, Texture texture ) {
            if ( Event.current.type != EventType.Repaint ) {
                return;
            }
            Rect screenRect = ToScreen( position );
            if ( clips.Count > 0 ) {
                Rect visible = Intersect( screenRect, clips[clips.Count - 1].Area );
                if ( visible.width <= 0 || visible.height <= 0 ) {
                    return;
                }
            }
            DrawnItem item = new DrawnItem();
            item.Kind = kind;
            item.Rect = screenRect;
            item.Text = text;
            item.Texture = texture;
            DrawnThisFrame.Add( item );
        }
    }

    public static class GUIUtility {
        private static readonly Dictionary<int, object> stateObjects = new Dictionary<int, object>();

        /// <summary>The id of the text field with keyboard focus; 0 for none.</summary>
        public static int keyboardControl { get; set; }

        /// <summary>The state object of that type kept for the control, made on first use.</summary>
        public static object GetStateObject( Type t, int controlID ) {
            object state;
            if ( !stateObjects.TryGetValue( controlID, out state ) || state.GetType() != t ) {
                state = Activator.CreateInstance( t );
                stateObjects[controlID] = state;
            }
            return state;
        }
    }

    /// <summary>The editing state of a text field: typed characters go in at the cursor.</summary>
    public class TextEditor {
        internal string text = string.Empty;
        internal int cursorIndex;

        public void MoveTextEnd() {
            this.cursorIndex = this.text.Length;
        }
    }

    public class GUIStyleState {
        public Color textColor { get; set; }
    }

    /// <summary>
    /// Text measures with a fixed-width font: each character is 0.6 of the font size wide and each
    /// line 1.3 of it high. A fontSize of 0 means the default size, 12.
    /// </summary>
    public class GUIStyle {
        public GUIStyle() {
            this.normal = new GUIStyleState();
        }

        public GUIStyleState normal { get; set; }
        public int fontSize { get; set; }

        public Vector2 CalcSize( GUIContent content ) {
            string[] lines = SplitLines( content );
            int longest = 0;
            for ( int i = 0; i < lines.Length; i++ ) {
                if ( lines[i].Length > longest ) {
                    longest = lines[i].Length;
                }
            }
            return new Vector2( longest * this.CharWidth, lines.Length * this.LineHeight );
        }

        /// <summary>The height of the text wrapped at width.</summary>
        public float CalcHeight( GUIContent content, float width ) {
            string[] lines = SplitLines( content );
            int lineCount = 0;
            for ( int i = 0; i < lines.Length; i++ ) {
                float lineWidth = lines[i].Length * this.CharWidth;
                lineCount += width > 0 && lineWidth > width ? (int)Math.Ceiling( lineWidth / width ) : 1;
            }
            return lineCount * this.LineHeight;
        }

        private float CharWidth {
            get { return ( this.fontSize > 0 ? this.fontSize : 12 ) * 0.6f; }
        }

        private float LineHeight {
            get { return ( this.fontSize > 0 ? this.fontSize : 12 ) * 1.3f; }
        }

        private static string[] SplitLines( GUIContent content ) {
            string text = content.text == null ? string.Empty : content.text;
            return text.Split( '\n' );
        }
    }

    public class GUIContent {
        public GUIContent() {
            this.text = string.Empty;
        }

        public string text { get; set; }
    }

    /// <summary>The host fills customStyles with the styles the game's skin had.</summary>
    public class GUISkin : Object {
        public GUISkin() {
            this.button = new GUIStyle();
            this.textField = new GUIStyle();
            this.window = new GUIStyle();
            this.customStyles = new GUIStyle[0];
        }

        public GUIStyle button { get; set; }
        public GUIStyle textField { get; set; }
        public GUIStyle window { get; set; }
        public GUIStyle[] customStyles { get; set; }
    }

    public enum ScaleMode {
        ScaleAndCrop = 1,
    }
}
