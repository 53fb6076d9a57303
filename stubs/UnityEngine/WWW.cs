// Stand-in for the Unity engine: WWW reads what the address names at once, a file:// file or an
// http:// reply.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine {
    /// <summary>
    /// The download is done when the constructor returns. A file:// URL gives the file's bytes and
    /// an http:// URL the reply's body, or an error when they cannot be read; any other URL gives
    /// an error.
    /// </summary>
    public class WWW : IDisposable {
        private const string FilePrefix = "file://";

        public WWW( string url ) {
            this.bytes = new byte[0];
            if ( url.StartsWith( "http://", StringComparison.OrdinalIgnoreCase ) ) {
                try {
                    using ( WebClient client = new WebClient() )
                        this.bytes = client.DownloadData( url );
                } catch ( WebException e ) {
                    this.error = e.Message + " (" + url + ")";
                }
                return;
            }
            if ( !url.StartsWith( FilePrefix, StringComparison.OrdinalIgnoreCase ) ) {
                this.error = "Unsupported address in this stand-in (" + url + ")";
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

        /// <summary>The bytes read as UTF-8 text.</summary>
        public string text {
            get { return Encoding.UTF8.GetString( this.bytes ); }
        }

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
