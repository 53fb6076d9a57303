// Stand-in for the Unity engine: input state and GUI events, both set by the host each frame.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Keys and mouse buttons as the host reports them. SetKey and SetMouseButton change what is
    /// held; a change also counts as pressed or released for the current frame, until the host
    /// calls EndFrame.
    /// </summary>
    public static class Input {
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> buttonsUp = new HashSet<int>();

        static Input() {
            inputString = string.Empty;
        }

        /// <summary>In pixels from the bottom-left corner of the screen.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>The characters typed this frame.</summary>
        public static string inputString { get; set; }

        public static bool anyKey {
            get { return keysHeld.Count > 0 || buttonsHeld.Count > 0; }
        }

        public static bool GetKey( KeyCode key ) {
            return keysHeld.Contains( key );
        }

        public static bool GetKeyDown( KeyCode key ) {
            return keysDown.Contains( key );
        }

        public static bool GetKeyUp( KeyCode key ) {
            return keysUp.Contains( key );
        }

        /// <summary>0 is the left button, 1 the right, 2 the middle.</summary>
        public static bool GetMouseButton( int button ) {
            return buttonsHeld.Contains( button );
        }

        public static bool GetMouseButtonDown( int button ) {
            return buttonsDown.Contains( button );
        }

        public static bool GetMouseButtonUp( int button ) {
            return buttonsUp.Contains( button );
        }

        /// <summary>Forgets every held key and button, as if all were released.</summary>
        public static void ResetInputAxes() {
            keysHeld.Clear();
            keysDown.Clear();
            keysUp.Clear();
            buttonsHeld.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }

        /// <summary>For the host: a key goes down (true) or up (false).</summary>
        public static void SetKey( KeyCode key, bool isDown ) {
            if ( isDown ) {
                if ( keysHeld.Add( key ) ) {
                    keysDown.Add( key );
                }
            } else if ( keysHeld.Remove( key ) ) {
                keysUp.Add( key );
            }
        }

        /// <summary>For the host: a mouse button goes down (true) or up (false).</summary>
        public static void SetMouseButton( int button, bool isDown ) {
            if ( isDown ) {
                if ( buttonsHeld.Add( button ) ) {
                    buttonsDown.Add( button );
                }
            } else if ( buttonsHeld.Remove( button ) ) {
                buttonsUp.Add( button );
            }
        }

        /// <summary>For the host, at the end of each frame: presses, releases and typed text were this frame's only.</summary>
        public static void EndFrame() {
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            inputString = string.Empty;
        }
    }

    /// <summary>
    /// One GUI event. The host makes one for each OnGUI call and sets it as Event.current, e.g.
    /// new Event { type = EventType.MouseUp, mousePosition = new Vector2( 100, 40 ) }.
    /// </summary>
    public class Event {
        private static Event currentEvent = new Event();
        private EventType eventType;
        private EventType rawEventType;

        public Event() {
            this.type = EventType.Ignore;
        }

        /// <summary>Setting it starts a new GUI pass (see GUI).</summary>
        public static Event current {
            get { return currentEvent; }
            set {
                currentEvent = value;
                GUI.StartPass();
            }
        }

        /// <summary>Setting Used marks the event as taken; rawType keeps the type it had before.</summary>
        public EventType type {
            get { return this.eventType; }
            set {
                this.eventType = value;
                if ( value != EventType.Used ) {
                    this.rawEventType = value;
                }
            }
        }

        public EventType rawType {
            get { return this.rawEventType; }
        }

        /// <summary>In pixels from the top-left corner of the screen.</summary>
        public Vector2 mousePosition { get; set; }

        /// <summary>The wheel movement of a ScrollWheel event.</summary>
        public Vector2 delta { get; set; }

        /// <summary>0 is the left button, 1 the right, 2 the middle.</summary>
        public int button { get; set; }

        public int clickCount { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public EventModifiers modifiers { get; set; }

        public bool isMouse {
            get {
                switch ( this.eventType ) {
                    case EventType.MouseDown:
                    case EventType.MouseUp:
                    case EventType.MouseMove:
                    case EventType.MouseDrag:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }

    public enum EventType {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12,
    }

    [System.Flags]
    public enum EventModifiers {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Command = 8,
    }
}
