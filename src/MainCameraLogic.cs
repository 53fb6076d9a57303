/*
 * Drives the game from the main camera's Unity callbacks: lazy one-time setup, per-frame logic,
 * fixed-step simulation ticks, GUI drawing, focus tracking and error logging. Update runs
 * StartInternal on the first frame, then runs per-frame logic, then a number of simulation ticks
 * set by game speed, then the delayed render pass. OnGUI, OnPostRender and ActuallyRender share
 * static counters on Game to estimate whether the window really has focus, and input is cleared
 * whenever that estimate says focus was just regained. Errors from Unity's log callback and from
 * the try blocks here all go through LogWritten into one of two error files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class MainCameraLogic : MonoBehaviour {
    /// <summary>
    /// Set once by StartInternal and never cleared here; until it is true, Update and the fixed
    /// tick do nothing but attempt startup, and OnGUI draws nothing.
    /// </summary>
    public static bool HasStarted = false;
    public static MainCameraLogic Instance = null;
    /// <summary>
    /// Makes AlertAndClose act only on its second call.
    /// </summary>
    private static bool hasAlerted = false;
    /// <summary>
    /// Starts an hour in the past so the held-keys overlay in OnGUI is checked on the very first
    /// repaint instead of waiting 4000 ms.
    /// </summary>
    private static DateTime lastNoKeysTime = DateTime.Now.AddHours(-1);
	
	/// <summary>
	/// Public styles and skin are serialized fields filled in the Unity inspector; CurrentSkin is
	/// handed to the GUI manager on every OnGUI call.
	/// </summary>
	public GUIStyle StyleLightNormal;
    public GUIStyle StyleLightNormalNowrap;
    public GUIStyle StyleLightSmall;
    public GUIStyle StyleBlackBig;
    public GUIStyle StyleBlackSemiSmall;
    public GUIStyle StyleBlackSmall;
    public GUIStyle StyleChatText;
    public GUIStyle StyleMediumBold;
	public GUIStyle StyleMediumInfo;
    public GUIStyle StyleMediumSmallerInfo;
    public GUIStyle StyleMediumTooltip;
    public GUIStyle StyleNormal;
    public GUIStyle StyleNormalSmaller;
    public GUIStyle StyleSemiMiniscule;
    public GUIStyle StyleSmallBold;
    public GUIStyle StyleSmallInfo;
    public GUIStyle StyleTinyBold;
    public GUIStyle StyleTinyTiny;
    public GUIStyle StyleIngameOverlay;
    public GUIStyle StyleWinLossGiant;
    public GUISkin CurrentSkin;
	
	
	public static Texture2D texture1;

    private bool hasHadError = false;
    /// <summary>
    /// Unity log strings already seen in this run; outside the editor a repeat of any of them is
    /// dropped before logging.
    /// </summary>
    private readonly List<String> errorMessagesReceivedFromUnityDuringThisExecution = new List<string>();

    /// <summary>
    /// Only records the instance and hooks logging; the heavy setup is deferred to StartInternal on
    /// the first Update or fixed tick.
    /// </summary>
    void Start() {
        Instance = this;
        RegisterLogCallback();
        Application.backgroundLoadingPriority = ThreadPriority.High;
    }

    /// <summary>
    /// Hooks logging here as well as in Start, and again in the first four frames of
    /// MainUpdateLogic, so the handler is in place whichever callback runs first.
    /// </summary>
    void OnEnable() {
        SteamworksController.Initialize();
        RegisterLogCallback();
    }
    private void RegisterLogCallback() {
        Application.RegisterLogCallback(LogWrittenFromUnity);
    }

    /// <summary>
    /// One-time setup that builds Game's sprite lists, shaders, audio clones and camera settings.
    /// HasStarted is set before the try block, so if anything inside throws, the error is logged
    /// and setup is not retried on later frames. LoadFirstCriticalData sits outside the try, so it
    /// runs even when part of the setup failed. The caller returns right after this call, so no
    /// game logic runs on the frame that starts the game.
    /// </summary>
    private void StartInternal() {
        if (HasStarted || hasHadError) {
            return;
        }
        Instance = this;

        HasStarted = true;

        // Writes the hardware summary as a plain Log entry; LogWritten ignores that type, so it
        // goes only to Unity's own log and not to the error files.
        UnityEngine.Debug.Log(
              "graphicsShaderLevel:" + SystemInfo.graphicsShaderLevel
            + "\ngraphicsDeviceID:" + SystemInfo.graphicsDeviceID
            + "\ngraphicsDeviceName:" + SystemInfo.graphicsDeviceName
            + "\ngraphicsDeviceVendor:" + SystemInfo.graphicsDeviceVendor
            + "\ngraphicsDeviceVendorID:" + SystemInfo.graphicsDeviceVendorID
            + "\ngraphicsDeviceVersion:" + SystemInfo.graphicsDeviceVersion
            + "\ngraphicsMemorySize:" + SystemInfo.graphicsMemorySize.ToString()
            + "\ngraphicsPixelFillrate:" + SystemInfo.graphicsPixelFillrate.ToString()
            + "\noperatingSystem:" + SystemInfo.operatingSystem
            + "\nprocessorCount:" + SystemInfo.processorCount.ToString()
            + "\nprocessorType:" + SystemInfo.processorType
            + "\nsupportsImageEffects:" + SystemInfo.supportsImageEffects.ToString()
            + "\nsupportsRenderTextures:" + SystemInfo.supportsRenderTextures.ToString()
            + "\nsupportsShadows:" + SystemInfo.supportsShadows.ToString()
            + "\nsupportsVertexPrograms:" + SystemInfo.supportsVertexPrograms.ToString()
            + "\nsystemMemorySize:" + SystemInfo.systemMemorySize.ToString());

        try {
            // Runs before the lists below are assigned, so it cannot rely on any of the sn fields
            // or shader fields being set.
            Game.Instance.DoFirstFixedUpdateInitialization();

            // Each list takes a width, half the width, a height and half the height.
            Game.Instance.sn2x2    = new SpriteObjectList(2, 1, 2, 1); 
            Game.Instance.sn4x4    = new SpriteObjectList(4, 2, 4, 2); 
            Game.Instance.sn4x128  = new SpriteObjectList(4, 2, 128, 64); 
            Game.Instance.sn8x8    = new SpriteObjectList(8, 4, 8, 4); 
            Game.Instance.sn10x16  = new SpriteObjectList(10, 5, 16, 8); 
            Game.Instance.sn16x16  = new SpriteObjectList(16, 8, 16, 8); 
            Game.Instance.sn16x32  = new SpriteObjectList(16, 8, 32, 16); 
            Game.Instance.sn20x20  = new SpriteObjectList(20, 10, 20, 10); 
            Game.Instance.sn24x24  = new SpriteObjectList(24, 12, 24, 12); 
            Game.Instance.sn32x16  = new SpriteObjectList(32, 16, 16, 8); 
            Game.Instance.sn32x32  = new SpriteObjectList(32, 16, 32, 16); 
            Game.Instance.sn32x64  = new SpriteObjectList(32, 16, 64, 32); 
            Game.Instance.sn32x128 = new SpriteObjectList(32, 16, 128, 64); 
            Game.Instance.sn48x48  = new SpriteObjectList(48, 24, 48, 24); 
            Game.Instance.sn54x54  = new SpriteObjectList(54, 27, 54, 27); 
            Game.Instance.sn84x84  = new SpriteObjectList(84, 42, 84, 42);
            Game.Instance.sn64x8   = new SpriteObjectList(64, 32, 8, 4); 
            Game.Instance.sn64x32  = new SpriteObjectList(64, 32, 32, 16); 
            Game.Instance.sn64x64  = new SpriteObjectList(64, 32, 64, 32); 
            Game.Instance.sn64x96  = new SpriteObjectList(64, 32, 96, 48); 
            Game.Instance.sn64x128 = new SpriteObjectList(64, 32, 128, 64); 
            Game.Instance.sn64x256 = new SpriteObjectList(64, 32, 256, 128); 
            Game.Instance.sn64x512 = new SpriteObjectList(64, 32, 512, 256); 
            Game.Instance.sn96x96  = new SpriteObjectList(96, 48, 96, 48); 
            Game.Instance.sn112x112= new SpriteObjectList(112, 56, 112, 56); 
            Game.Instance.sn128x4  = new SpriteObjectList(128, 64, 4, 2);
            Game.Instance.sn128x16 = new SpriteObjectList(128, 64, 16, 8); 
            Game.Instance.sn128x32 = new SpriteObjectList(128, 64, 32, 16); 
            Game.Instance.sn128x64 = new SpriteObjectList(128, 64, 64, 32); 
            Game.Instance.sn128x72 = new SpriteObjectList(128, 64, 72, 36);
            Game.Instance.sn128x96 = new SpriteObjectList(128, 64, 96, 48); 
            Game.Instance.sn128x128= new SpriteObjectList(128, 64, 128, 64); 
            Game.Instance.sn128x256= new SpriteObjectList(128, 64, 256, 128); 
            Game.Instance.sn128x512= new SpriteObjectList(128, 64, 512, 256); 
            Game.Instance.sn128x768= new SpriteObjectList(128, 64, 768, 384); 
            Game.Instance.sn146x146= new SpriteObjectList(146, 73, 146, 73); 
            Game.Instance.sn180x180= new SpriteObjectList(180, 90, 180, 90); 
            Game.Instance.sn192x96 = new SpriteObjectList(192, 96, 96, 48); 
            Game.Instance.sn200x200= new SpriteObjectList(200, 100, 200, 100); 
            Game.Instance.sn256x32 = new SpriteObjectList(256, 128, 32, 16); 
            Game.Instance.sn256x64 = new SpriteObjectList(256, 128, 64, 32); 
            Game.Instance.sn256x96 = new SpriteObjectList(256, 128, 96, 48); 
            Game.Instance.sn256x128= new SpriteObjectList(256, 128, 128, 64); 
            Game.Instance.sn256x228= new SpriteObjectList(256, 128, 228, 114); 
            Game.Instance.sn256x256= new SpriteObjectList(256, 128, 256, 128);
            Game.Instance.sn256x300= new SpriteObjectList(256, 128, 300, 150); 
            Game.Instance.sn256x512= new SpriteObjectList(256, 128, 512, 256); 
            Game.Instance.sn256x1024=new SpriteObjectList(256, 128, 1024, 512); 
            Game.Instance.sn280x280= new SpriteObjectList(280, 140, 280, 140);
            Game.Instance.sn300x128= new SpriteObjectList(300, 150, 128, 64); 
            Game.Instance.sn300x300= new SpriteObjectList(300, 150, 300, 150); 
            Game.Instance.sn400x128= new SpriteObjectList(400, 200, 128, 64); 
            Game.Instance.sn400x400= new SpriteObjectList(400, 200, 400, 200);
            Game.Instance.sn512x16 = new SpriteObjectList(512, 256, 16, 8); 
            Game.Instance.sn512x32 = new SpriteObjectList(512, 256, 32, 16); 
            Game.Instance.sn512x64 = new SpriteObjectList(512, 256, 64, 32); 
            Game.Instance.sn512x128= new SpriteObjectList(512, 256, 128, 64); 
            Game.Instance.sn512x256= new SpriteObjectList(512, 256, 256, 128); 
            Game.Instance.sn512x512= new SpriteObjectList(512, 256, 512, 256); 
            Game.Instance.sn512x768= new SpriteObjectList(512, 256, 768, 384); 
            Game.Instance.sn512x1024=new SpriteObjectList(512, 256, 1024, 512); 
            Game.Instance.sn664x1024= new SpriteObjectList(664, 332, 1024, 512); 
            Game.Instance.sn700x300= new SpriteObjectList(700, 350, 300, 150); 
            Game.Instance.sn1024x1024= new SpriteObjectList(1024, 512, 1024, 512);
            Game.Instance.sn1024x768= new SpriteObjectList(1024, 512, 768, 384);
            Game.Instance.sn1024x512= new SpriteObjectList(1024, 512, 512, 256); 
            Game.Instance.sn1024x256= new SpriteObjectList(1024, 512, 256, 128); 
            Game.Instance.sn1024x64= new SpriteObjectList(1024, 512, 64, 32); 
            Game.Instance.sn1024x32= new SpriteObjectList(1024, 512, 32, 16); 
            Game.Instance.sn1100x512=new SpriteObjectList(1100, 550, 512, 256); 
            Game.Instance.sn1200x1200= new SpriteObjectList(1200, 600, 1200, 600); 
            Game.Instance.sn1284x1284=new SpriteObjectList(1284, 642, 1284, 642); 
            Game.Instance.sn1440x900= new SpriteObjectList(1440, 720, 900, 450);
            Game.Instance.sn1536x1536= new SpriteObjectList(1536, 768, 1536, 768); 
            Game.Instance.sn1920x256 = new SpriteObjectList(1920, 960, 256, 128);
            Game.Instance.sn1920x1080= new SpriteObjectList(1920, 960, 1080, 540); 
            Game.Instance.sn1920x1280= new SpriteObjectList(1920, 960, 1280, 640); 
            Game.Instance.sn1280x1280= new SpriteObjectList(1280, 640, 1280, 640);
            Game.Instance.sn2048x2048= new SpriteObjectList(2048, 1024, 2048, 1024); 
            Game.Instance.sn2048x1024= new SpriteObjectList(2048, 1024, 1024, 512); 
            Game.Instance.sn3072x3072= new SpriteObjectList(3072, 1536, 3072, 1536); 
            Game.Instance.sn768x512= new SpriteObjectList(768, 384, 512, 256); 
            Game.Instance.sn768x384 = new SpriteObjectList(768, 384, 384, 192); 
            Game.Instance.sn768x768= new SpriteObjectList(768, 384, 768, 384);
            Game.Instance.sn256x768= new SpriteObjectList(256, 128, 768, 384);
            Game.Instance.sn768x256= new SpriteObjectList(768, 384, 256, 128); 
            Game.Instance.sn384x128= new SpriteObjectList(384, 192, 128, 64); 
            Game.Instance.sn384x384= new SpriteObjectList(384, 192, 384, 192); 
            Game.Instance.sn768x180= new SpriteObjectList(768, 384, 180, 90);
            Game.Instance.sn4096x2400= new SpriteObjectList(4096, 2048, 2400, 1200); 
            Game.Instance.sn768x1280= new SpriteObjectList(768, 384, 1280, 640);
            Game.Instance.sn768x128= new SpriteObjectList(768, 384, 128, 64); 
            Game.Instance.sn640x640= new SpriteObjectList(640, 320, 640, 320); 
            Game.Instance.sn3152x1280= new SpriteObjectList(3152, 1576, 1280, 640); 
            Game.Instance.sn3152x3152= new SpriteObjectList(3152, 1576, 3152, 1576); 
            Game.Instance.sn400x300= new SpriteObjectList(400, 200, 300, 150); 
            Game.Instance.sn500x300= new SpriteObjectList(500, 250, 300, 150); 
            Game.Instance.sn550x300= new SpriteObjectList(550, 275, 300, 150); 
            Game.Instance.sn600x32= new SpriteObjectList(600, 300, 32, 16); 
            Game.Instance.sn600x300= new SpriteObjectList(600, 300, 300, 150); 
            Game.Instance.sn12x12  = new SpriteObjectList(12, 6, 12, 6);
            Game.Instance.sn18x16  = new SpriteObjectList(18, 9, 16, 8);
            Game.Instance.sn22x22  = new SpriteObjectList(22, 11, 22, 11);
            Game.Instance.sn1600x16=new SpriteObjectList(1600, 800, 16, 8);
            Game.Instance.sn1600x1600= new SpriteObjectList(1600, 800, 1600, 800);
            Game.Instance.sn1440x16= new SpriteObjectList(1440, 720, 16, 8);
            Game.Instance.sn960x1080= new SpriteObjectList(960, 480, 1080, 540);

            // Shaders are looked up by name; each name must match a shader included in the build
            // for the field to be usable.
            Game.Instance.ssNormal = Shader.Find("Sprite Shader Main");
            Game.Instance.ssAdditive = Shader.Find("Sprite Shader Additive");
            Game.Instance.ssPartialBlend  = Shader.Find("Sprite Shader Partial Blend");
            Game.Instance.ssMultiplicative = Shader.Find("Sprite Shader Multiplicative");
            Game.Instance.ssInverseAdditive = Shader.Find("Sprite Shader Inverse Additive");
            Game.Instance.ssAdditiveDouble = Shader.Find("Sprite Shader Additive Double");
            Game.Instance.ssExperimental  = Shader.Find("Sprite Shader Experimental");
            Game.Instance.ssHSV = Shader.Find("Sprite Shader HSV");
            Game.Instance.ssHSVAdditive = Shader.Find("Sprite Shader HSV Additive");

            // The scene object named "audio" serves both as the music object and as the template
            // that each sound slot is cloned from.
            Game.Instance.musicObj = GameObject.Find("audio");

            // The number of clones comes from the length of the soundObjs array on Game, not from
            // this method; each slot gets its own independent copy.
            for (int i = 0; i < Game.Instance.soundObjs.Length; i++) {
                Game.Instance.soundObjs[i] = (GameObject)Instantiate(Game.Instance.musicObj);
            }

            //get the object for the main camera
            Game.Instance.MainCameraCamera = gameObject.camera;
            // Clears to solid black every frame, so nothing from the previous frame shows through.
            Game.Instance.MainCameraCamera.backgroundColor = Color.black;
            Game.Instance.MainCameraCamera.clearFlags = CameraClearFlags.SolidColor;
        } catch (Exception e) {
            LogWritten("StartInternal: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }
        Game.Instance.LoadFirstCriticalData();
    }

    /// <summary>
    /// Unity's log callback. In a built player a message string already seen is dropped, so a
    /// repeating error is written once. In the editor every message passes. Each message that gets
    /// through is recorded and forwarded with CameFromUnity set, which sends errors to the engine
    /// error file.
    /// </summary>
    public void LogWrittenFromUnity(string LogString, string StackTrace, LogType Type) {
        if (Application.platform != RuntimePlatform.WindowsEditor && (Application.platform != RuntimePlatform.OSXEditor) &&
            errorMessagesReceivedFromUnityDuringThisExecution.Contains(LogString)) {
            return;
        }
        errorMessagesReceivedFromUnityDuringThisExecution.Add(LogString);
        LogWritten(LogString, StackTrace, Type, null, true);
    }

    /// <summary>
    /// Entry point for errors this class catches itself; they go to the unhandled error file.
    /// </summary>
    public void LogWritten(string LogString, string StackTrace, LogType Type, Exception Cause) {
        LogWritten(LogString, StackTrace, Type, Cause, false);
    }
    /// <summary>
    /// Writes errors, asserts and exceptions to a file, and silently drops Warning and Log entries.
    /// The Debug.Log call near the end re-enters the Unity callback as a Log-type message, which
    /// this switch then drops, so logging a message does not loop.
    /// </summary>
    public void LogWritten(string LogString, string StackTrace, LogType Type, Exception Cause, bool CameFromUnity) {
        switch (Type) {
            case LogType.Warning:
            case LogType.Log:
                return;
            default:
                // The first pthread_getschedparam error is logged with a snapshot of audio, memory
                // and download counters and shows a message in game. Every later one returns
                // without being written.
                if (LogString.Contains("pthread_getschedparam")) {
                    if (!Game.HasHadPThreadError) {
                        // The counters are read at the moment of the first error, so the file
                        // shows the load state when sound failed.
                        LogString += " (audioObjects: " + Game.Instance.audioObjects.Count
                            + ", inProgressWWWs: " + Game.Instance.inProgressWWWCount
                            + ", GC.GetTotalMemory: " + System.GC.GetTotalMemory(false).ToString("#,##0")
                            + ", LoadedTextureWWWs: " + GameImage.LoadedTextureWWWs.ToString("#,##0")
                            + " [" + GameImage.LoadedTextureWWWErrors.ToString("#,##0") + "]"
                            + ", LoadedMusicWWWs: " + GameMusic.LoadedMusicWWWs.ToString("#,##0")
                            + " [" + GameMusic.LoadedMusicWWWErrors.ToString("#,##0") + "]"
                            + ", LoadedWebServiceWWWs: " + ZenmevelWebServices.LoadedWebServiceWWWs.ToString("#,##0")
                            + " [" + ZenmevelWebServices.LoadedWebServiceWWWErrors.ToString("#,##0") + "]"
                            + ", LoadedUpdateWWWs: " + Game.LoadedUpdateWWWs.ToString("#,##0")
                            + " [" + Game.LoadedUpdateWWWErrors.ToString("#,##0") + "]"
                            + ")";
                        Game.HasHadPThreadError = true;
                        ZenmevelGUIManager.Instance.AddLocalMessage("Sound disabled by pthread_getschedparam error!  Advice: save your game and restart the program asap.");
                    } else {
                        //don't repeatedly spam in-game, just log once 
                        return;
                    }
                }
               
                // Null log or stack strings become empty text, so the file entry always has both
                // labeled sections.
                string message = DateTime.Now + " (" + Game.GameVersionString + ")"
                    + "\n-----------------------------------" + Type + "-----------------------------------"
                    + "Log String: " + (LogString == null ? String.Empty : LogString)
                    + "\nStack Trace: " + (StackTrace == null ? String.Empty : StackTrace)
                    + "\n";
                UnityEngine.Debug.Log(message);
                // The file is picked by source: Unity's callback writes to the engine file, while
                // errors caught in this class write to UnhandledErrors.txt, the file ExitAndOpen
                // opens.
                if (CameFromUnity) {
                    Configuration.WriteToErrorFile("ErrorsReportedByEngine.txt", "ErrorsReportedByEngine", message);
                } else {
                    Configuration.WriteToErrorFile("UnhandledErrors.txt", "UnhandledErrors", message);
                }
                break;
        }
    }

    /// <summary>
    /// The first call only sets hasAlerted. The second and any later call opens the error file and
    /// force-closes the game.
    /// </summary>
    private static void AlertAndClose(string LogString, LogType Type) {
        if (hasAlerted) {
            ExitAndOpen();
        } else {
            hasAlerted = true;
        }
    }

    /// <summary>
    /// Opens UnhandledErrors.txt from the local application data folder with the system's default
    /// handler. Any failure to open it is swallowed, so ForceClose still runs.
    /// </summary>
    private static void ExitAndOpen() {
        try {
            Process.Start(Configuration.GetLocalApplicationDataFolder() + "UnhandledErrors.txt"); 
        } catch {
        }
        Game.Instance.ForceClose();
    }

    /// <summary>
    /// Unity calls this several times per GUI frame, once for each event (layout, input, repaint).
    /// Work that must happen once per frame is gated on the Repaint event, while drawing the GUI
    /// runs on every event so input events reach the controls.
    /// </summary>
    void OnGUI() {
        if (!HasStarted || (Game.Instance.GameSettings == null)|| hasHadError)
            return;
        // While the window is judged unfocused, the call returns before the counter at the end, so
        // OnGUICallsSinceApplicationLastGotFocus does not grow.
        if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(true, true)) {
            return;
        }

        if ((Event.current.type == EventType.KeyDown)||(Event.current.type == EventType.KeyUp)) {
            // A key event claimed by an input override is consumed here and never reaches the GUI
            // manager.
            if (InputBindings.CheckOnGUIEventOverrides())
                return;
        }

        // While the overlay is open, input is cleared on every GUI event, so keys and clicks made
        // in the overlay do not leak into the game.
        if (SteamworksController.IsOverlayActive)
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();

        GUI.depth = 1;

        // Layout is the first event of a GUI frame and Repaint the last, so these flags let other
        // code tell which pass is running.
        Game.IsFirstOnGUICallOfGUIFrame = (Event.current.rawType == EventType.Layout);
        Game.IsLastOnGUICallBeforeActualRepaint = (Event.current.rawType == EventType.Repaint);

        if (Game.IsLastOnGUICallBeforeActualRepaint) {
            Game.Instance.SetLastGUIMultiStageProcess();
        }

        // Mouse input from the GUI is ignored for the first 20 completed OnGUI calls after focus
        // returns, so the click that refocused the window is not acted on.
        if (Game.OnGUICallsSinceApplicationLastGotFocus > 20) {
            Game.Instance.CheckMouseInputFromGUI();
        }
        
        try {
            if (Game.Instance.GameSettings != null && Language.Current != null) {
                if (Game.IsLastOnGUICallBeforeActualRepaint) {
                    // Delayed text and image setup run only on the Repaint pass, so each happens
                    // once per frame and not once per event.
                    DelayedGUIText.RenderAll();

                    Game.Instance.InitializeImages();
                }
                ZenmevelGUIManager.Instance.EnsureSkinIsSet(this.CurrentSkin);
                ZenmevelGUIManager.Instance.DrawGUI();

                if (Game.IsLastOnGUICallBeforeActualRepaint) {
                    if (Game.Instance.IsHUDEnabled) {
                        // Shows the currently held keys joined with "+" near the mouse pointer.
                        // When a repaint finds no keys held, checks pause for 4000 ms. So while
                        // idle the keys are sampled about every four seconds; once a combination
                        // is caught it is shown on every repaint until the keys are released.
                        if ((DateTime.Now - lastNoKeysTime).TotalMilliseconds >= 4000) {
                            System.Text.StringBuilder keysString = new System.Text.StringBuilder();
                            for (int i = 0; i < Game.Instance.ActiveKeyboardKeyCodes.Length; i++) {
                                if (Game.Instance.ActiveKeyboardKeyCodes[i]) {
                                    if (keysString.Length > 0)
                                        keysString.Append("+");
                                    // The index into ActiveKeyboardKeyCodes is cast straight to
                                    // KeyCode, so entry 97 prints as "A".
                                    keysString.Append(((KeyCode)i).ToString());
                                }
                            }
                            if (keysString.Length > 0) {
                                GUIStyle headerStyle = UnityRenderer.GetGUIStyle(FontType.TinyTiny);
                                // Sets the color on the style object returned by UnityRenderer, so
                                // other code that draws with the TinyTiny style sees white text
                                // too.
                                headerStyle.normal.textColor = ColorMath.White;
                                GUI.Label(new Rect(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X + 20, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y + 20, 1000, 40), keysString.ToString(), headerStyle);
                            } else {
                                lastNoKeysTime = DateTime.Now;
                            }
                        }
                    }
                }
            }
        } catch (Exception e) {
            LogWritten("OnGUI: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }

        // Counts only calls that got this far, including ones whose body threw; the earlier
        // returns skip it.
        Game.OnGUICallsSinceApplicationLastGotFocus++;
    }

    /// <summary>
    /// One simulation tick, called zero or more times per Update by the game-speed accumulator or
    /// the hyperspeed loop. Before startup it tries StartInternal and stops there. While a
    /// multi-stage process is running it pauses the music and stops. It also skips ticks while
    /// items remain to load and no turn has run.
    /// </summary>
    void UsedToBeFixedUpdate() {
        if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(true, false)) {
            return;
        }
        if (hasHadError) {
            return;
        }
        if (!HasStarted) {
            StartInternal();
            return;
        }
        try {
            bool isStillProcessing = (Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None);
            if (isStillProcessing) {
                if (Game.Instance.currentMusic != null) {
                    // Only pauses the music with 0.2f; MainUpdateLogic advances the running
                    // process on its own, once per frame.
                    Game.Instance.currentMusic.Pause(0.2f);
                }
                return;
            }
            if (Game.Instance == null) {
                return;
            }
            // Remaining items with no completed turn means initial loading is still going on, so
            // the simulation is held back until it ends.
            if (Game.Instance.RemainingItems > 0 && Game.Instance.ConsecutiveTurnCount == 0)
                return;
            

            Game.Instance.RunFrame();
        } catch (Exception e) {
            LogWritten("FixedUpdate: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }
    }

    /// <summary>
    /// Unity's mouse position has its origin at the bottom-left, while the GUI uses the top-left,
    /// so Y is flipped: with ActualHeight 1080, a raw Y of 100 becomes 980.
    /// </summary>
    public void HandleMouseFronmUpdate() {
        int mouseX = Mathf.RoundToInt(Input.mousePosition.x);
        int mouseY = Game.Instance.ActualHeight - Mathf.RoundToInt(Input.mousePosition.y);
        ZenmevelMouseInput.NonGUIInstance.Update(mouseX, mouseY);
    }

    /// <summary>
    /// Per-frame order: startup on the first frame only; per-frame logic; simulation ticks, either
    /// in a hyperspeed burst or through the time accumulator; and last the delayed render pass.
    /// </summary>
    private void Update() {
        if (!HasStarted) {
            StartInternal();
            return;
        }
        MainUpdateLogic();
        
        bool hadAHyperspeedLoop = false;
        //extra hyperspeed stuff
        if (Game.Instance.RunStatus == RunStatus.Running && Game.Instance.GameSpeed >= 10) {
            int HumanCount = 0;
            for (int i = 0; i < 8; i++) {
                Player player = Game.Instance.players[i];
                switch (player.Type) {
                    case PlayerType.Open:
                    case PlayerType.Player:
                        HumanCount++;
                        break;
                }
            }
            //only do hyperspeed when there's a single human player
            if (HumanCount == 1) {
                hadAHyperspeedLoop = true;
                // Clearing the accumulator stops ticks that were owed before the burst from being
                // run again in the next normal frame.
                Game.TimeSinceLastSimFrame = 0;

                Game.HyperspeedStopwatch.Stop();
                Game.HyperspeedStopwatch.Reset();
                Game.HyperspeedStopwatch.Start();
                // The loop ends only on the stopwatch, so each burst holds the frame for about 250
                // ms no matter how many ticks fit into that time.
                while (Game.HyperspeedStopwatch.ElapsedMilliseconds < 250) {
                    this.UsedToBeFixedUpdate();
                }
                Game.HyperspeedStopwatch.Stop();
            }
        }

        if (!hadAHyperspeedLoop) {
            // Scales frame time by game speed. A negative effective speed s divides it by (-s +
            // 1), so -1 halves it. A speed above 1 multiplies it by (s + 1), so 2 triples it.
            // Speeds from 0 to 1 leave it unchanged.
            double amountOfElapsedTime = Time.deltaTime;

            float effectiveGameSpeed = Game.TranslateGameSpeedToEffectiveGameSpeed(Game.Instance.GameSpeed);
            if (effectiveGameSpeed < 0) {
                amountOfElapsedTime /= -effectiveGameSpeed + 1.0f;
            } else if (effectiveGameSpeed > 1) {
                amountOfElapsedTime *= effectiveGameSpeed + 1.0f;
            }

            Game.TimeSinceLastSimFrame += amountOfElapsedTime;
            // Fixed-step accumulator: with 0.15 seconds accumulated and a fixedDeltaTime of 0.045,
            // three ticks run and 0.015 carries over to the next frame.
            while (Game.TimeSinceLastSimFrame > Time.fixedDeltaTime) {
                Game.TimeSinceLastSimFrame -= Time.fixedDeltaTime;
                this.UsedToBeFixedUpdate();
            }
        }
        ActuallyRender();
    }

    /// <summary>
    /// Per-frame work that runs once per Update, whatever the number of simulation ticks. It
    /// handles resizing, pausing when unfocused, multi-stage processes, animation, streaming,
    /// network, frame-rate settings, delta times, input and the loading display.
    /// </summary>
    private void MainUpdateLogic() {
        this.HandleMouseFronmUpdate();
        try {
            //ZENMEVEL - the code doesn't register the screen size change if you change it while paused. We need to set this here so it happens whenver that is the case
            int newActualWidth = (int)Mathf.Ceil(camera.pixelWidth);
            int newActualHeight = (int)Mathf.Ceil(camera.pixelHeight);
            // A change in either dimension, or the lobby options needing a redraw, recomputes the
            // display variables; otherwise only the orthographic setup below is reapplied.
            if (Game.Instance.ActualWidth != newActualWidth || Game.Instance.ActualHeight != newActualHeight || LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame) {
                Game.Instance.ActualWidth = newActualWidth;
                Game.Instance.ActualHeight = newActualHeight;
                Game.Instance.InitializeDisplayVariablesFromDeviceDimensions();
            }
            Game.Instance.SetOrthographicPerfect();
        } catch (Exception e) {
            LogWritten("FixedUpdate: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }

        if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(true, false)) {
            // Runs before the HasStarted check, so an unfocused window can ask for a pause even
            // before startup finishes.
            Game.Instance.PeriodicallyPauseIfNotPausedAlready();
        }
        if (!HasStarted || hasHadError) {
            return;
        }

        bool isStillProcessing = (Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None);
        if (isStillProcessing) {
            // While a multi-stage process runs, it advances once per frame and the rest of the
            // frame logic, including input and network handling, is skipped.
            Game.Instance.ContinueMultiStageProcess();
            return;
        }

        if (Game.Instance.GameSettings == null || Language.Current == null) {
            return;
        }

        Game.Instance.UpdateNonFixedAnimations();

        Game.Instance.UpdateStreaming();
        Game.Instance.DoNetworkHandling();
        SteamworksController.PerCycleCheck();
        Game.Instance.PingHandling();

        // During the first four frames that reach this point, the log callback is registered
        // again.
        if (Game.numberOfFrames < 4) {
            Game.numberOfFrames++;
            RegisterLogCallback();
        }

        //used to be in FixedUpdate, but we should be calling this precisely once for each frame when running multiple times
        //per frame gets incredibly confusing for GUI handling of clicks
        if (!Game.Instance.HasStartedInit) {
            Game.Instance.InitializeGame();
        }
        // Read before input and network handling, so the loading check below uses the count from
        // the start of this frame.
        int numItemsLeftGuess = Game.Instance.RemainingItems;

        // Startup runs ticks every 0.045 s at up to 60 FPS. Without performance options it uses
        // 0.066 s and 30 FPS. Otherwise the option values apply, and only then is the maximum
        // delta time set as well.
        if (Game.Instance.RunStatus == RunStatus.Startup) {
            Time.fixedDeltaTime = 0.045f;
            Application.targetFrameRate = 60;
        } else {
            if (Game.Instance.Options == null || Game.Instance.Options.Performance == null) {
                Time.fixedDeltaTime = 0.066f;
                Application.targetFrameRate = 30;
            } else {
                Time.fixedDeltaTime = Game.Instance.Options.Performance.FixedDeltaTime;
                Time.maximumDeltaTime = Game.Instance.Options.Performance.MaxDeltaTime;
                Application.targetFrameRate = Game.Instance.Options.Performance.TargetFramerate;
            }
        }

        Game.Instance.GameDeltaTime = Time.deltaTime;
        // When the current fixed step differs from the configured one, frame time is rescaled by
        // configured/current. During startup, with 0.045 current and 0.066 configured, deltaTime
        // is multiplied by about 1.47.
        if ((Time.fixedDeltaTime != Game.Instance.Options.Performance.FixedDeltaTime) && (Time.fixedDeltaTime > 0)) {
            Game.Instance.RealFullDeltaTime = Time.deltaTime * (Game.Instance.Options.Performance.FixedDeltaTime / Time.fixedDeltaTime);
        } else {
            Game.Instance.RealFullDeltaTime  = Time.deltaTime;
        }
        // Controls use the same scaling, but only when the current step is shorter than the
        // configured one; a longer step leaves controls on raw frame time.
        if ((Time.fixedDeltaTime < Game.Instance.Options.Performance.FixedDeltaTime) && (Time.fixedDeltaTime > 0)) {
            Game.Instance.RealControlsDeltaTime = Time.deltaTime * (Game.Instance.Options.Performance.FixedDeltaTime / Time.fixedDeltaTime);
        } else {
            Game.Instance.RealControlsDeltaTime = Time.deltaTime;
        }
        ZenmevelGUIManager.Instance.DeltaTimeSinceLastRepaint += Game.Instance.RealControlsDeltaTime;
        Game.Instance.DeltaTimeSinceLastDoubleClickSelect += Game.Instance.GameDeltaTime;

        // The first 20 completed OnGUI calls after focus returns clear input instead of reading
        // it, matching the mouse gate in OnGUI.
        if (Game.OnGUICallsSinceApplicationLastGotFocus > 20) {
            Game.Instance.CanDoFullInputCheck = true;
            Game.Instance.CheckInput();
        } else {
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus(); 
        }

        if (!Game.IsUILess) {
            SteamworksController.PerCycleCheck();
            Game.Instance.ScrollHandling();
            NetworkClientWrapper.Instance.CheckClient();
            NetworkServerWrapper.Instance.CheckServer();
            NetworkClientWrapper.Instance.DiscoveryStatusCheck();
        }

        try {
            // While loading, LoadingItems keeps the highest remaining count seen. From 0 with 250
            // remaining it becomes 250, stays 250 when 120 remain, and drops to 0 when none
            // remain. The display is updated in loading mode and the method returns. Once a turn
            // has run, or nothing is loading, it resets to 0 and the normal display is updated.
            if (Game.Instance.LoadingItems > 0 || numItemsLeftGuess > 100) {
                bool loadCompleted = (Game.Instance.ConsecutiveTurnCount != 0);
                if (!loadCompleted) {
                    if (Game.Instance.LoadingItems < numItemsLeftGuess)
                        Game.Instance.LoadingItems = numItemsLeftGuess;

                    if (numItemsLeftGuess == 0) {
                        Game.Instance.LoadingItems = 0;
                    }
                    Game.Instance.UpdateDisplay(false);
                    return;
                }
            }
            Game.Instance.LoadingItems = 0;
            Game.Instance.UpdateDisplay(true);
        } catch (Exception e) {
            LogWritten("Update: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }
    }

    /// <summary>
    /// Runs after the camera has rendered, which shows the window is really drawing. It resets the
    /// Update counter that ActuallyRender uses to detect lost focus, marks the app as focused, and
    /// renders the delayed post-render pass.
    /// </summary>
    void OnPostRender() {
        if (!HasStarted || hasHadError) {
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            return;
        }
        // If focus had been judged lost, this render means it has returned, so input held from
        // before is cleared.
        if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(false, false)) {
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
        }
        
        Game.NumberUpdateCallsSinceLastPostRender = 0;
        Game.ApplicationHasFocus = true;
        Game.Instance.HasIssuedPauseCommandSinceFocusWasLost = false;

        DelayedRenderer.RenderAll(true);
    }

    /// <summary>
    /// Called at the end of each Update. It skips rendering when the app is judged unfocused,
    /// updates the per-second frame counters, and runs the delayed non-post-render pass.
    /// </summary>
    private void ActuallyRender() {
        if (Game.GetApplicationShouldActAsIfItDoesNotHaveFocus(false, true)) {
            //we do NOT normally clear the input here, because we want to be able to reduce our best estimate of whether the app has focus, and OnPostRender can re-establish it
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            return;
        }

        if (!HasStarted || Game.Instance == null) {
            return;
        }

        //The logic we have for figuring out if the game is active includes knowing when Update is being called betwen OnGUI calls
        if (Game.NumberUpdateCallsSinceLastPostRender > 1) {
            Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus++;
            Game.ApplicationHasFocus = false;
            return;
        }
        Game.NumberUpdateCallsSinceLastPostRender++;

        // FramesPerSecond[0] counts the frames of the current wall-clock second. When the second
        // changes, older counts shift one slot toward the end and the oldest is dropped.
        if (Game.lastUpdateSecond != System.DateTime.Now.Second) {
            Game.lastUpdateSecond = System.DateTime.Now.Second;
            for (int i = Game.FramesPerSecond.Length - 1; i > 0; i--) {
                Game.FramesPerSecond[i] = Game.FramesPerSecond[i - 1];
            }
            Game.FramesPerSecond[0] = 0;
        }
        Game.FramesPerSecond[0]++;
        float totalForAverage = 0, elementsForAverage = 0;
        int framesThisSecond = 0;
        // The average leaves out slot 0, since that second is still partial, and any second with
        // zero frames. With [17, 60, 58, 0] it gives (60 + 58) / 2 = 59.
        for (int i = 1; i < Game.FramesPerSecond.Length; i++) {
            framesThisSecond = Game.FramesPerSecond[i];
            if (framesThisSecond == 0)
                continue; //don't count a second if there were no frames -- this will happen when you boot the game or go from 360 to default

            totalForAverage += framesThisSecond;
            elementsForAverage++;
        }
        if (elementsForAverage > 0)
            Game.AverageFramesPerSecond = totalForAverage / elementsForAverage;

        DelayedRenderer.RenderAll(false);
    }

    void OnApplicationPause() {
    }

    /// <summary>
    /// Resetting the counter brings back the 20-call input gate in OnGUI and MainUpdateLogic.
    /// </summary>
    void OnApplicationFocus() {
        Game.ApplicationHasFocus = true;
        Game.OnGUICallsSinceApplicationLastGotFocus = 0;
        Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
    }

    /// <summary>
    /// Cleanup happens only in the editor, where play mode can stop while the editor keeps running.
    /// Any exception from clearing the game is swallowed so quitting can still finish.
    /// </summary>
    void OnApplicationQuit() {
        if (Application.platform == RuntimePlatform.WindowsEditor || (Application.platform == RuntimePlatform.OSXEditor)) {
            if (AILoop.Instance != null)
                AILoop.Instance.PerformEditorOnApplicationQuitDuties();
            MapUntangling.StopUntanglingMap();
            try {
                if (Game.Instance != null)
                    Game.Instance.ClearEntireGame(true, true);
            } catch {
            }
        }
    }


}
