// The short host example: it does Unity's part for the game, whose entry class is MainCameraLogic.
// It builds the scene the game expects, calls the Unity messages each frame, replays an input
// script and prints what the GUI drew.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program {
    private const string ScriptHelp = "script lines: <frame> click|rclick|dclick|move <x> <y> | <frame> drag <x1> <y1> <x2> <y2> | <frame> wheel <d>"
        + " | <frame> key <KeyCode> | <frame> type <text> | <frame> blur | <frame> screen";
    /// <summary>A drag moves the cursor from its first point to its second over this many frames.</summary>
    private const int DragFrames = 4;

    /// <summary>The GUI events of each frame, in order; a drag puts its later events in later frames.</summary>
    private static readonly Dictionary<int, List<Event>> eventsByFrame = new Dictionary<int, List<Event>>();
    /// <summary>Where the cursor is, in GUI coordinates (from the top-left corner).</summary>
    private static Vector2 cursor;

    public static int Main( string[] args ) {
        string dataFolder = "data";
        string localFolder = null;
        string inputFile = null;
        int frames = 300;
        // The game's own arguments follow the host's options; Unity hands them on as they are.
        for ( int i = 0; i + 1 < args.Length && args[i].StartsWith( "--" ); i += 2 ) {
            switch ( args[i] ) {
                case "--data": dataFolder = args[i + 1]; break;
                case "--local": localFolder = args[i + 1]; break;
                case "--frames": frames = int.Parse( args[i + 1] ); break;
                case "--input": inputFile = args[i + 1]; break;
                default:
                    Console.Error.WriteLine( "usage: Host [--data DIR] [--local DIR] [--frames N] [--input FILE] [game arguments...]; " + ScriptHelp );
                    return 2;
            }
        }
        Dictionary<int, List<string[]>> script = ReadScript( inputFile );

        // The game looks for RuntimeData/ in the working folder, as in an install folder, and
        // keeps settings and logs in the local application data folder.
        dataFolder = Path.GetFullPath( dataFolder );
        Configuration.LocalApplicationDataFolder = Path.GetFullPath( localFolder ?? Path.Combine( Path.GetTempPath(), "game-local" ) );
        Directory.SetCurrentDirectory( dataFolder );
        Application.dataPath = Path.Combine( dataFolder, "Game_Data" );

        MainCameraLogic logic = CreateScene();
        cursor = new Vector2( Screen.width / 2, Screen.height / 2 );
        Call( logic, "OnEnable" );
        Call( logic, "Start" );
        Call( logic, "OnApplicationFocus" );

        int frame = 1;
        for ( ; frame <= frames && !Application.QuitRequested; frame++ ) {
            GUI.ClearFrame();
            Time.deltaTime = 1f / 60f;
            Input.mousePosition = new Vector3( cursor.x, Screen.height - cursor.y, 0 );
            Call( logic, "Update" );
            MonoBehaviour.StepCoroutines();
            // A key pressed by the script stays held through one Update, then is released.
            Input.ResetInputAxes();
            bool printScreen = false;
            bool blur = false;
            List<string[]> lines;
            if ( script.TryGetValue( frame, out lines ) ) {
                foreach ( string[] line in lines ) {
                    printScreen |= line[1] == "screen";
                    blur |= line[1] == "blur";
                    if ( line[1] != "screen" && line[1] != "blur" )
                        AddEvents( frame, line );
                }
            }
            List<Event> events;
            if ( !eventsByFrame.TryGetValue( frame, out events ) )
                events = new List<Event>();
            eventsByFrame.Remove( frame );
            RunGUI( logic, events );
            // A frame that loses the focus is not rendered: the game notices Updates without OnPostRender.
            if ( !blur )
                Call( logic, "OnPostRender" );
            if ( printScreen )
                PrintScreen( "frame " + frame );
        }
        Call( logic, "OnApplicationQuit" );
        PrintScreen( "last frame" );
        if ( Application.QuitRequested )
            Console.WriteLine( "the game quit at frame " + ( frame - 1 ) );
        return 0;
    }

    private static MainCameraLogic CreateScene() {
        Screen.SetResolution( 1280, 800, false );
        GameObject camera = new GameObject( "Main Camera" );
        camera.AddComponent<Camera>();
        new GameObject( "audio" ).AddComponent<AudioSource>();
        MainCameraLogic logic = camera.AddComponent<MainCameraLogic>();
        // What Unity's inspector would fill: the text styles and the skin with its custom styles.
        foreach ( FieldInfo field in typeof( MainCameraLogic ).GetFields() ) {
            if ( field.FieldType == typeof( GUIStyle ) )
                field.SetValue( logic, new GUIStyle { fontSize = field.Name.Contains( "Small" ) || field.Name.Contains( "Tiny" ) ? 10 : 12 } );
        }
        logic.CurrentSkin = new GUISkin();
        GUIStyle[] customStyles = new GUIStyle[20];
        for ( int i = 0; i < customStyles.Length; i++ )
            customStyles[i] = new GUIStyle { fontSize = 12 };
        logic.CurrentSkin.customStyles = customStyles;
        return logic;
    }

    /// <summary>Unity calls the messages by name, whatever their access.</summary>
    private static void Call( MonoBehaviour target, string message ) {
        MethodInfo method = target.GetType().GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
        if ( method == null )
            return;
        try {
            method.Invoke( target, null );
        } catch ( TargetInvocationException e ) {
            Console.Error.WriteLine( message + ": " + e.InnerException );
            Application.LogException( e.InnerException );
        }
    }

    /// <summary>
    /// One GUI frame: Layout, then each input event (each after its own Layout), then Repaint, all
    /// at the cursor. A mouse event moves the cursor to its point first. A player sends no MouseMove
    /// event: a move only moves the cursor.
    /// </summary>
    private static void RunGUI( MainCameraLogic logic, List<Event> events ) {
        RunGUIEvent( logic, new Event { type = EventType.Layout, mousePosition = cursor } );
        foreach ( Event e in events ) {
            if ( e.isMouse ) {
                cursor = e.mousePosition;
                Input.mousePosition = new Vector3( cursor.x, Screen.height - cursor.y, 0 );
            } else {
                e.mousePosition = cursor;
            }
            if ( e.type == EventType.MouseDown || e.type == EventType.MouseUp || e.type == EventType.MouseDrag ) {
                Input.SetMouseButton( e.button, e.type != EventType.MouseUp );
            } else if ( e.type == EventType.KeyDown ) {
                Input.SetKey( e.keyCode, true );
            } else if ( e.type == EventType.MouseMove ) {
                continue;
            }
            RunGUIEvent( logic, new Event { type = EventType.Layout, mousePosition = cursor } );
            RunGUIEvent( logic, e );
        }
        RunGUIEvent( logic, new Event { type = EventType.Repaint, mousePosition = cursor } );
    }

    private static void RunGUIEvent( MainCameraLogic logic, Event e ) {
        Event.current = e;
        Call( logic, "OnGUI" );
    }

    private static void AddEvents( int frame, string[] line ) {
        string[] args = line.Length > 2 ? line[2].Split( ' ' ) : new string[0];
        switch ( line[1] ) {
            case "click":
            case "rclick":
            case "dclick":
            case "move":
            case "drag":
                Vector2 at = Point( args, 0 );
                Vector2 to = line[1] == "drag" ? Point( args, 2 ) : at;
                // As on a real screen, the mouse never leaves it.
                if ( !OnScreen( at ) || !OnScreen( to ) ) {
                    Console.Error.WriteLine( "frame " + frame + ": " + line[1] + " " + line[2] + " is outside the " + Screen.width + "x" + Screen.height + " screen; not delivered" );
                    return;
                }
                AddMouseEvents( frame, line[1], at, to );
                return;
            case "wheel":
                Queue( frame, new Event { type = EventType.ScrollWheel, delta = new Vector2( 0, float.Parse( args[0] ) ) } );
                return;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse( typeof( KeyCode ), line[2] );
                Queue( frame, new Event { type = EventType.KeyDown, keyCode = key } );
                Queue( frame, new Event { type = EventType.KeyUp, keyCode = key } );
                return;
            case "type":
                foreach ( char c in line[2] )
                    Queue( frame, new Event { type = EventType.KeyDown, character = c } );
                return;
            default:
                throw new FormatException( "unknown script command '" + line[1] + "'; " + ScriptHelp );
        }
    }

    /// <summary>
    /// A click is a press and a release; a double click two of them, the second with clickCount 2.
    /// A drag presses at its first point, moves with the button held over the next frames and
    /// releases at its second point.
    /// </summary>
    private static void AddMouseEvents( int frame, string command, Vector2 at, Vector2 to ) {
        if ( command == "move" ) {
            Queue( frame, new Event { type = EventType.MouseMove, mousePosition = at } );
            return;
        }
        int button = command == "rclick" ? 1 : 0;
        for ( int count = 1; count <= ( command == "dclick" ? 2 : 1 ); count++ ) {
            Queue( frame, new Event { type = EventType.MouseDown, mousePosition = at, button = button, clickCount = count } );
            if ( command != "drag" )
                Queue( frame, new Event { type = EventType.MouseUp, mousePosition = at, button = button, clickCount = count } );
        }
        if ( command != "drag" )
            return;
        Vector2 last = at;
        for ( int step = 1; step <= DragFrames; step++ ) {
            float part = (float)step / DragFrames;
            Vector2 point = new Vector2( at.x + ( to.x - at.x ) * part, at.y + ( to.y - at.y ) * part );
            Queue( frame + step, new Event { type = EventType.MouseDrag, mousePosition = point, delta = new Vector2( point.x - last.x, point.y - last.y ), button = 0, clickCount = 1 } );
            last = point;
        }
        Queue( frame + DragFrames + 1, new Event { type = EventType.MouseUp, mousePosition = to, button = 0, clickCount = 1 } );
    }

    private static void Queue( int frame, Event e ) {
        if ( !eventsByFrame.ContainsKey( frame ) )
            eventsByFrame[frame] = new List<Event>();
        eventsByFrame[frame].Add( e );
    }

    private static bool OnScreen( Vector2 point ) {
        return point.x >= 0 && point.y >= 0 && point.x < Screen.width && point.y < Screen.height;
    }

    private static Vector2 Point( string[] args, int first ) {
        return new Vector2( float.Parse( args[first] ), float.Parse( args[first + 1] ) );
    }

    private static Dictionary<int, List<string[]>> ReadScript( string file ) {
        Dictionary<int, List<string[]>> script = new Dictionary<int, List<string[]>>();
        if ( file == null )
            return script;
        foreach ( string raw in File.ReadAllLines( file ) ) {
            string text = raw.Trim();
            if ( text.Length == 0 || text.StartsWith( "#" ) )
                continue;
            // frame, command, and the rest (the text of "type" may hold spaces)
            string[] parts = text.Split( new char[] { ' ' }, 3 );
            int frame = int.Parse( parts[0] );
            if ( !script.ContainsKey( frame ) )
                script[frame] = new List<string[]>();
            script[frame].Add( parts );
        }
        return script;
    }

    private static void PrintScreen( string heading ) {
        Console.WriteLine( "--- screen, " + heading + " ---" );
        foreach ( GUI.DrawnItem item in GUI.DrawnThisFrame ) {
            if ( !string.IsNullOrEmpty( item.Text ) || item.Kind != "Label" && item.Kind != "Box" && item.Kind != "Texture" )
                Console.WriteLine( "{0} [{1},{2} {3}x{4}] {5}", item.Kind, item.Rect.x, item.Rect.y, item.Rect.width, item.Rect.height, item.Text.Replace( "\n", " / " ) );
        }
    }
}
