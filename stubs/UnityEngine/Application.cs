// Stand-in for the Unity engine: application, log, time, screen and system values that the host sets.
using System;

namespace UnityEngine {
    public static class Application {
        public delegate void LogCallback( string condition, string stackTrace, LogType type );

        private static LogCallback logCallback;

        static Application() {
            dataPath = AppDomain.CurrentDomain.BaseDirectory;
            targetFrameRate = -1;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
        }

        /// <summary>Always LinuxPlayer: the game's Windows and OSX paths delete files.</summary>
        public static RuntimePlatform platform {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>Set by the host; the game starts its search for the data folder here.</summary>
        public static string dataPath { get; set; }

        public static int targetFrameRate { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }

        /// <summary>True once the game has called Quit; the host reads it and ends its loop.</summary>
        public static bool QuitRequested { get; private set; }

        public static void Quit() {
            QuitRequested = true;
        }

        /// <summary>The handler replaces any earlier one; Debug messages go to it.</summary>
        public static void RegisterLogCallback( LogCallback handler ) {
            logCallback = handler;
        }

        /// <summary>For the host: an exception thrown out of a message (Update, OnGUI, ...) goes to the handler as an error, and the run goes on.</summary>
        public static void LogException( Exception e ) {
            LogCallback handler = logCallback;
            if ( handler != null ) {
                handler( e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Error );
            }
        }

        /// <summary>Hands the message to the registered handler, with the stack from the caller of Debug.Log (two frames up).</summary>
        internal static void Deliver( object message, LogType type ) {
            LogCallback handler = logCallback;
            if ( handler == null ) {
                return;
            }
            string condition = message == null ? "Null" : message.ToString();
            handler( condition, new System.Diagnostics.StackTrace( 2, false ).ToString(), type );
        }
    }

    public static class Debug {
        public static void Log( object message ) {
            Application.Deliver( message, LogType.Log );
        }
    }

    public enum LogType {
        Error = 0,
        Warning = 2,
        Log = 3,
    }

    public enum RuntimePlatform {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        LinuxPlayer = 13,
    }

    public enum ThreadPriority {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4,
    }

    /// <summary>The host sets deltaTime each frame; the game sets the fixed step.</summary>
    public static class Time {
        static Time() {
            deltaTime = 0.02f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3f;
        }

        public static float deltaTime { get; set; }
        public static float fixedDeltaTime { get; set; }
        public static float maximumDeltaTime { get; set; }
    }

    public struct Resolution {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    /// <summary>A screen of plain values; the host may set them, SetResolution changes them.</summary>
    public static class Screen {
        static Screen() {
            width = 1280;
            height = 800;
            Resolution desktop = new Resolution();
            desktop.width = 1280;
            desktop.height = 800;
            desktop.refreshRate = 60;
            currentResolution = desktop;
            resolutions = new Resolution[] { desktop };
        }

        public static int width { get; set; }
        public static int height { get; set; }
        public static bool fullScreen { get; set; }

        /// <summary>The desktop mode, or in full screen the mode set.</summary>
        public static Resolution currentResolution { get; set; }

        public static Resolution[] resolutions { get; set; }

        public static void SetResolution( int width, int height, bool fullscreen ) {
            SetResolution( width, height, fullscreen, 0 );
        }

        public static void SetResolution( int width, int height, bool fullscreen, int preferredRefreshRate ) {
            Screen.width = width;
            Screen.height = height;
            Screen.fullScreen = fullscreen;
            if ( fullscreen ) {
                Resolution mode = new Resolution();
                mode.width = width;
                mode.height = height;
                mode.refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : currentResolution.refreshRate;
                currentResolution = mode;
            }
        }
    }

    /// <summary>A machine with no graphics device; the host may set other values.</summary>
    public static class SystemInfo {
        static SystemInfo() {
            graphicsDeviceName = "None";
            graphicsDeviceVendor = "None";
            graphicsDeviceVersion = "None";
            operatingSystem = Environment.OSVersion.ToString();
            processorCount = Environment.ProcessorCount;
            processorType = string.Empty;
        }

        public static int graphicsDeviceID { get; set; }
        public static string graphicsDeviceName { get; set; }
        public static string graphicsDeviceVendor { get; set; }
        public static int graphicsDeviceVendorID { get; set; }
        public static string graphicsDeviceVersion { get; set; }
        public static int graphicsMemorySize { get; set; }
        public static int graphicsPixelFillrate { get; set; }
        public static int graphicsShaderLevel { get; set; }
        public static string operatingSystem { get; set; }
        public static int processorCount { get; set; }
        public static string processorType { get; set; }
        public static bool supportsImageEffects { get; set; }
        public static bool supportsRenderTextures { get; set; }
        public static bool supportsShadows { get; set; }
        public static bool supportsVertexPrograms { get; set; }
        public static int systemMemorySize { get; set; }
    }
}
