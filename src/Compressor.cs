/*
 * Turns strings into Base64 text and back using two formats: a GZip stream preceded by the
 * uncompressed byte length, and a zip archive whose first entry is read. CompressStringGZip and
 * DecompressStringGZip are a matched pair and must be called with the same optional flag, because
 * that flag adds or expects a one-character marker. DecompressStringBig tries the zip format first
 * and then falls back to the GZip format without the marker.
 */
using System;
using System.IO;
using System.Text;
using Ionic.Zlib;
using Ionic.Zip;

public class Compressor
{
    public static string CompressStringGZip( string text, bool IsOptional )
    {
        // In optional mode, short text (under 2000 characters), or any text while the game exports
        // the unit relative chart, is stored uncompressed behind a '0' marker; for example "abc"
        // becomes "0abc".
        if ( IsOptional == true )
        {
            if ( text.Length < 2000 || Game.Instance.IsExportingUnitRelativeChart == true )
            {
                return "0" + text;
            }
        }

        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(text);
        byte[] compressedData;
        using ( MemoryStream ms = new MemoryStream() )
        {
            // The stream is opened with leave-open true, so closing it flushes the GZip trailer
            // into ms while ms stays readable for the copy below.
            using ( GZipStream Compress = new GZipStream( ms,
                                                          CompressionMode.Compress,
                                                          true) )
            {
                Compress.Write(buffer, 0, buffer.Length);
                Compress.Close();
            }
            ms.Position = 0;
            compressedData = new byte[ms.Length];
            ms.Read( compressedData, 0, compressedData.Length);
        }
        // The output layout is the four-byte UTF-8 byte count in machine byte order, followed by
        // the GZip bytes; the decompressor sizes its buffer from that header.
        byte[] gZipBuffer = new byte[compressedData.Length + 4];
        System.Buffer.BlockCopy( compressedData, 0, gZipBuffer, 4, compressedData.Length );
        System.Buffer.BlockCopy( System.BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4 );

        string ToReturn = System.Convert.ToBase64String(gZipBuffer);
        // '1' marks compressed content for DecompressStringGZip.
        if ( IsOptional == true )
            ToReturn = "1" + ToReturn;
        return ToReturn;
    }
    public static string DecompressStringGZip( string compressedText, bool IsOptional )
    {
        if ( IsOptional )
        {
            // The marker character is read unconditionally, so empty input throws here in optional
            // mode.
            char FirstChar = compressedText[0];
            compressedText = compressedText.Substring( 1 );
            if ( FirstChar == '0' )
                return compressedText;
        }

        byte[] gZipBuffer = System.Convert.FromBase64String(compressedText);
        using ( MemoryStream ms = new MemoryStream() )
        {
            // The header holds the UTF-8 byte count, not the character count, so the buffer
            // matches what UTF8.GetString decodes.
            int msgLength = System.BitConverter.ToInt32( gZipBuffer, 0 );
            ms.Write( gZipBuffer, 4, gZipBuffer.Length - 4 );

            byte[] buffer = new byte[msgLength];

            ms.Position = 0;
            using (GZipStream Decompress = new GZipStream(ms, CompressionMode.Decompress) )
            {
                Decompress.Read( buffer, 0, buffer.Length );
                Decompress.Close();
            }

            return System.Text.Encoding.UTF8.GetString(buffer);
        }
    }
    public static string DecompressStringBig( string compressedText )
    {
        try
        {
            return System.Text.Encoding.UTF8.GetString(DecompressBytesBig( System.Convert.FromBase64String( compressedText ) ));
        }
        catch ( Exception ex )
        {
            //let's assume that maybe this can be decompressed with the old one instead...
            try
            {
                // The fallback is called without the optional flag, so text that carries a '0' or
                // '1' marker does not decode here.
                return DecompressStringGZip(compressedText, false);           
            }
            catch
            {
            }
            // Reached only when both formats fail; the zip-path exception is logged along with the
            // input and then rethrown, not the fallback's exception.
            Configuration.WriteToErrorFile("DecompressStringErrors.txt", "DecompressStringBig", "compressedText:" + compressedText + "\nERROR: " + ex.ToString());
            throw;
        }
    }
    public static byte[] DecompressBytesBig( byte[] input )
    {
        using( MemoryStream ms = new MemoryStream( input ) )
        using( ZipInputStream GZipStream = new ZipInputStream( ms ) )
        using( MemoryStream destination = new MemoryStream() )
        {
            // Only the first archive entry is read; with no entry the result is an empty array.
            if ( GZipStream.GetNextEntry() != null )
            {
                byte[] buffer = new byte[4096];
                while(true)
                {
                    // Reads 4096-byte chunks until Read returns zero.
                    int countRead = GZipStream.Read( buffer, 0, buffer.Length );
                    if ( countRead > 0 )
                    {
                        destination.Write(buffer, 0, countRead);
                    } 
                    else 
                    {
                        break;
                    }
                }

            }
            
            using ( BinaryReader br = new BinaryReader(destination) )
            {
                byte[] Depressed = new byte[destination.Length];
                destination.Seek( 0, SeekOrigin.Begin );
                br.Read( Depressed, 0, (int)destination.Length );
                return Depressed;
            }
        }
        
    }
}
