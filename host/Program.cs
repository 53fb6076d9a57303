// The short host example: it does Unity's part for the game, whose entry class is MainCameraLogic.
// It builds the scene the game expects, calls the Unity messages each frame, replays an input
// script and prints what the GUI drew.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program {
    private const string ScriptHelp = "script lines: <frame> click <x> <y> | <frame> key <KeyCode> | <frame> type <text> | <frame> screen";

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
        Directory.SetCurrentDirectory( dataFolder );
        Application.dataPath = Path.Combine( dataFolder, "Game_Data" );
        Configuration.LocalApplicationDataFolder = Path.GetFullPath( localFolder ?? Path.Combine( Path.GetTempPath(), "game-local" ) );

        MainCameraLogic logic = CreateScene();
        Call( logic, "OnEnable" );
        Call( logic, "Start" );
        Call( logic, "OnApplicationFocus" );

        int frame = 1;
        for ( ; frame <= frames && !Application.QuitRequested; frame++ ) {
            GUI.ClearFrame();
            Time.deltaTime = 1f / 60f;
            Call( logic, "Update" );
            MonoBehaviour.StepCoroutines();
            // A key pressed by the script stays held through one Update, then is released.
            Input.ResetInputAxes();
            List<Event> events = new List<Event>();
            bool printScreen = false;
            List<string[]> lines;
            if ( script.TryGetValue( frame, out lines ) ) {
                foreach ( string[] line in lines )
                    printScreen |= AddEvents( line, events );
            }
            RunGUI( logic, events );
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

    /// <summary>One GUI frame: Layout, then each input event (each after its own Layout), then Repaint.</summary>
    private static void RunGUI( MainCameraLogic logic, List<Event> events ) {
        RunGUIEvent( logic, new Event { type = EventType.Layout } );
        foreach ( Event e in events ) {
            if ( e.type == EventType.MouseDown || e.type == EventType.MouseUp ) {
                Input.mousePosition = new Vector3( e.mousePosition.x, Screen.height - e.mousePosition.y, 0 );
                Input.SetMouseButton( 0, e.type == EventType.MouseDown );
            } else if ( e.type == EventType.KeyDown ) {
                Input.SetKey( e.keyCode, true );
            }
            RunGUIEvent( logic, new Event { type = EventType.Layout } );
            RunGUIEvent( logic, e );
        }
        RunGUIEvent( logic, new Event { type = EventType.Repaint } );
    }

    private static void RunGUIEvent( MainCameraLogic logic, Event e ) {
        Event.current = e;
        Call( logic, "OnGUI" );
    }

    private static bool AddEvents( string[] line, List<Event> events ) {
        switch ( line[1] ) {
            case "click":
                string[] xy = line[2].Split( ' ' );
                Vector2 at = new Vector2( float.Parse( xy[0] ), float.Parse( xy[1] ) );
                events.Add( new Event { type = EventType.MouseDown, mousePosition = at, button = 0, clickCount = 1 } );
                events.Add( new Event { type = EventType.MouseUp, mousePosition = at, button = 0, clickCount = 1 } );
                return false;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse( typeof( KeyCode ), line[2] );
                events.Add( new Event { type = EventType.KeyDown, keyCode = key } );
                events.Add( new Event { type = EventType.KeyUp, keyCode = key } );
                return false;
            case "type":
                foreach ( char c in line[2] )
                    events.Add( new Event { type = EventType.KeyDown, character = c } );
                return false;
            case "screen":
                return true;
            default:
                throw new FormatException( "unknown script command '" + line[1] + "'; " + ScriptHelp );
        }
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
