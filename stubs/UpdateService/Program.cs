// Stand-in for the game maker's update service, which this machine lacks. It serves, over HTTP on
// 127.0.0.1, a version list and the updates themselves from a folder on this machine:
//   UpdateService <folder> <port>
// <folder>/<version>.zip are official updates, <folder>/beta/<version>.zip beta ones. GET
// /versions.txt lists them, one "official|beta <version> <address>" line each; GET /<path> gives
// the file. It runs until it is ended.
using System;
using System.IO;
using System.Net;
using System.Text;

public static class Program {
    public static int Main( string[] args ) {
        if ( args.Length != 2 ) {
            Console.Error.WriteLine( "usage: UpdateService <folder> <port>" );
            return 2;
        }
        string folder = Path.GetFullPath( args[0] );
        string address = "http://127.0.0.1:" + int.Parse( args[1] ) + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add( address );
        listener.Start();
        Console.WriteLine( "update service at " + address + " serving " + folder );
        while ( true ) {
            HttpListenerContext context = listener.GetContext();
            string path = context.Request.Url.AbsolutePath.TrimStart( '/' );
            byte[] body = null;
            if ( path == "versions.txt" ) {
                body = Encoding.UTF8.GetBytes( List( folder, "official", address ) + List( Path.Combine( folder, "beta" ), "beta", address + "beta/" ) );
            } else if ( !path.Contains( ".." ) && File.Exists( Path.Combine( folder, path ) ) ) {
                body = File.ReadAllBytes( Path.Combine( folder, path ) );
            } else {
                context.Response.StatusCode = 404;
            }
            Console.WriteLine( "update service: " + context.Request.HttpMethod + " /" + path + " -> " + context.Response.StatusCode );
            if ( body != null )
                context.Response.OutputStream.Write( body, 0, body.Length );
            context.Response.Close();
        }
    }

    private static string List( string Folder, string Kind, string Address ) {
        StringBuilder list = new StringBuilder();
        if ( Directory.Exists( Folder ) ) {
            foreach ( string file in Directory.GetFiles( Folder, "*.zip" ) ) {
                string name = Path.GetFileName( file );
                list.Append( Kind + " " + Path.GetFileNameWithoutExtension( name ) + " " + Address + name + "\n" );
            }
        }
        return list.ToString();
    }
}
