/*
 * Central logging and assertion handling. Every overload funnels into the four-argument
 * ZenmevelDebugLog, which echoes to the Unity console, appends to a text file and can post an
 * on-screen message. A static mode field decides what an assertion failure does.
 */
using System;
using UnityEngine;

public static class ZenmevelDebugging {
    #region Assertion
    public enum WhatToDoWhenAssertionFailsMode {
        ThrowException,
        LogToDebugLogAndLocalMessages,
        LogToDebugLog,
        Nothing
    }

    /// <summary>
    /// A static setting shared by every caller; changing it affects all later assertion failures.
    /// </summary>
    public static WhatToDoWhenAssertionFailsMode AssertionFailureMode = WhatToDoWhenAssertionFailsMode.LogToDebugLogAndLocalMessages;

    /// <summary>
    /// Nothing returns at once, the two logging modes write a silent log entry, and ThrowException
    /// raises a plain Exception carrying the message.
    /// </summary>
    public static void ProcessAssertionFailure( string Message ) {
        switch ( AssertionFailureMode ) {
            case WhatToDoWhenAssertionFailsMode.Nothing:
                return;
            case WhatToDoWhenAssertionFailsMode.LogToDebugLog:
                ZenmevelDebugLog( Message, Verbosity.Silent );
                return;
            case WhatToDoWhenAssertionFailsMode.LogToDebugLogAndLocalMessages:
                ZenmevelDebugLog( Message, Verbosity.Silent );
				return;
            case WhatToDoWhenAssertionFailsMode.ThrowException:
                throw new Exception( Message );
        }
    }

    /// <summary>
    /// Writes a silent log entry and also shows the message on screen in light yellow.
    /// </summary>
    public static void TellTheDeveloper( string Message ) {
        ZenmevelDebugging.ZenmevelDebugLog( Message, Verbosity.Silent );
        ZenmevelGUIManager.Instance.AddLocalMessage( Message, ColorMath.LightYellow );
    }
    #endregion

    #region ZenmevelDebugLog wrappers
    /// <summary>
    /// Logs the exception text plus its stack trace with Displayed verbosity, so it also appears on
    /// screen in red.
    /// </summary>
    public static void ZenmevelDebugLog( Exception Exception ) {
        ZenmevelDebugLog( Exception.ToString() + System.Environment.NewLine + System.Environment.NewLine + Exception.StackTrace, DebugLogDestination.ZenmevelDebugLog, Verbosity.Displayed );
    }

    public static void ZenmevelDebugLog( string Message ) {
        ZenmevelDebugLog( Message, DebugLogDestination.ZenmevelDebugLog, Verbosity.Silent );
    }

    public static void ZenmevelDebugLog( string Message, Verbosity Verbosity ) {
        ZenmevelDebugLog( Message, DebugLogDestination.ZenmevelDebugLog, Verbosity );
    }

    /// <summary>
    /// Same as the Verbosity overload but passes false for the stack trace, so only five spaces
    /// follow the message.
    /// </summary>
    public static void ZenmevelDebugLogSingleLine( string Message, Verbosity Verbosity ) {
        ZenmevelDebugLog( Message, DebugLogDestination.ZenmevelDebugLog, false, Verbosity );
    }

    public static void ZenmevelDebugLog( string Message, DebugLogDestination Destination, Verbosity Verbosity ) {
        ZenmevelDebugLog( Message, Destination, true, Verbosity );
    }

    /// <summary>
    /// The console echo happens only on the main thread when running in the Windows editor. When
    /// the configured directory is empty the message goes to the Unity console only. Otherwise it
    /// is appended to a file named after the destination enum, with a timestamp header. Displayed
    /// verbosity additionally posts the text in light red.
    /// </summary>
    public static void ZenmevelDebugLog( string Message, DebugLogDestination Destination, bool IncludeStackTrace, Verbosity Verbosity ) {
        if ( Game.Instance.MainThread == System.Threading.Thread.CurrentThread &&  Application.platform == RuntimePlatform.WindowsEditor ) { //only if running in Unity itself, and on the main thread
            Debug.Log( Message );
        }

        // Any exception from file writing or the GUI is swallowed, so logging never throws to the
        // caller.
        try {
            if ( Configuration.CurrentDirectory == string.Empty ) {
                Debug.Log( Message );
            } else {
                // With a stack trace the message is followed by blank lines, the current
                // Environment.StackTrace and more blank lines; without one, five spaces act as the
                // separator.
                string toUse = Message + ( IncludeStackTrace ? System.Environment.NewLine + System.Environment.NewLine + System.Environment.StackTrace + System.Environment.NewLine + System.Environment.NewLine : "     " );
                // The final argument evaluates to 2 * 2^20 = 2,097,152.
                Configuration.AppendTextToFile( Configuration.CurrentDirectory + Destination.ToString() + ".txt",
                    ( System.DateTime.Now + " " ) + "Game v" + 8001 + " " + System.Environment.NewLine + toUse, (int) ( Math.Pow ( 2, 20 ) * 2 ) ); //lets give them two megs of debug log, to make it less likely that all their old data will be wiped out, leaving them nothing about what went wrong the last time
                if ( Verbosity == Verbosity.Displayed )
                    ZenmevelGUIManager.Instance.AddLocalMessage( toUse, ColorMath.LightRed );
            }
        } catch {
            //well, just ignore the problem silently, the error is not fatal
        }
    }
    #endregion
}
