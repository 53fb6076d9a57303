// Stand-in for the Unity engine: WWW reads file:// URLs at once and fetches nothing from the network.
using System;
using System.IO;

namespace UnityEngine {
    /// <summary>
    /// The download is done when the constructor returns. A file:// URL gives the file's bytes, or
    /// an error when the file cannot be read; any other URL gives an error.
    /// </summary>
    public class WWW : IDisposable {
        private const string FilePrefix = "file://";

        public WWW( string url ) {
            this.bytes = new byte[0];
            if ( !url.StartsWith( FilePrefix, StringComparison.OrdinalIgnoreCase ) ) {
                this.error = "Could not resolve host: no network in this stand-in (" + url + ")";
                return;
            }
            string path = url.Substring( FilePrefix.Length );
            try {
                this.bytes = File.ReadAllBytes( path );
            } catch ( Exception e ) {
                this.error = "Couldn't open file " + path + ": " + e.Message;
            }
        }

        /// <summary>Always true: the constructor has already read the file.</summary>
        public bool isDone {
            get { return true; }
        }

        public byte[] bytes { get; private set; }

        /// <summary>Null when the download succeeded.</summary>
        public string error { get; private set; }

        /// <summary>The clip of the sound read; it plays nothing, so it keeps no samples.</summary>
        public AudioClip GetAudioClip( bool threeD, bool stream ) {
            return new AudioClip();
        }

        public void Dispose() {
        }
    }
}
