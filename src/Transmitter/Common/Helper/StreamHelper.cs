/*
 * Gzip-compresses a byte array in memory and returns the compressed bytes.
 */
using System.IO.Compression;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper;

public static class StreamHelper
{
    /// <summary>
    /// Compress byte array
    /// </summary>
    /// <param name="data">Bytes the data to compress</param>
    public static byte[] CompressByteArray(byte[] data)
    {
        using (var inputStream = new MemoryStream())
        {
            using (var gZipStream = new GZipStream(inputStream, CompressionMode.Compress))
            {
                gZipStream.Write(data, 0, data.Length);
                // Closing the gzip stream writes its remaining data and footer into the memory
                // stream, so ToArray returns a complete gzip payload.
                gZipStream.Close();
                return inputStream.ToArray();
            }
        }
    }
}
