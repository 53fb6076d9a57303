// Stand-in for the Unity engine: input state and GUI events, both set by the host each frame.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// The keys and mouse buttons held, as the host reports them with SetKey and SetMouseButton.
    /// Mouse button n is the key Mouse0 + n.
    /// </summary>
    public static class Input {
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        /// <summary>In pixels from the bottom-left corner of the screen; set by the host.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey( KeyCode key ) {
            return keysHeld.Contains( key );
        }

        /// <summary>Forgets every held key and button, as if all were released.</summary>
        public static void ResetInputAxes() {
            keysHeld.Clear();
        }

        /// <summary>For the host: a key goes down (true) or up (false).</summary>
        public static void SetKey( KeyCode key, bool isDown ) {
            if ( isDown ) {
                keysHeld.Add( key );
            } else {
                keysHeld.Remove( key );
            }
        }

        /// <summary>For the host: mouse button 0 (left), 1 (right) or 2 (middle) goes down (true) or up (false).</summary>
        public static void SetMouseButton( int button, bool isDown ) {
            SetKey( (KeyCode)( (int)KeyCode.Mouse0 + button ), isDown );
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
