/*
 * Covers small helpers: secure file writes, the range of `SecureRandom`, gzip compression, string
 * and route formatting, lenient JSON parsing, and how `UploadResult` masks credentials in
 * exception messages.
 */
using System.IO.Compression;
using System.Text;
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Helper;
using static Torritix.Astra.Sdk.Transmitter.Common.Tests.TestSupport;

namespace Torritix.Astra.Sdk.Transmitter.Common.Tests;

public class UtilityTests
{
    [Fact]
    public void FilesRandomsStreamsAndStrings_DoTheirWork()
    {
        var folder = SecureFileHelper.CreateSecureDirectory(Path.GetTempPath(), "astra-secure-" + Guid.NewGuid());
        var file = Path.Combine(folder.FullName, "cache.json");
        SecureFileHelper.WriteAllTextSecure(file, "{\"a\":1}");
        // The second write replaces the first rather than appending, as the read-back of `{}`
        // shows.
        SecureFileHelper.WriteAllTextSecure(file, "{}");
        Assert.Equal("{}", File.ReadAllText(file));
        // A missing parent folder is not created, so the write throws.
        Assert.Throws<DirectoryNotFoundException>(() => SecureFileHelper.WriteAllTextSecure(Path.Combine(folder.FullName, "missing", "f"), ""));

        using var random = new SecureRandom();
        // All 300 draws fall in 5..9: the upper bound of `Next` is exclusive.
        Assert.All(Enumerable.Range(0, 300), _ => Assert.InRange(random.Next(5, 10), 5, 9));
        Assert.InRange(random.NextDouble(), 0, 1);

        var data = Encoding.UTF8.GetBytes(new string('x', 1000));
        // A standard `GZipStream` can read the output back, so the result is gzip data.
        using var unzip = new GZipStream(new MemoryStream(StreamHelper.CompressByteArray(data)), CompressionMode.Decompress);
        var restored = new MemoryStream();
        unzip.CopyTo(restored);
        Assert.Equal(data, restored.ToArray());

        Assert.Equal(6, "secret".ToSecureString()!.Length);
        Assert.Equal("1000:2:3", new Message { SchemaId = 1000, SchemaVersion = 2, Priority = 3 }.ToRouteInfo());
        Assert.Equal("Sou_aaaaaaaa", App().ToAppShortInfo());
        Assert.Equal("AB_12", new Metadata.ApplicationProfile { SourceAgent = "AB", ApplicationId = "12" }.ToAppShortInfo());
    }

    [Fact]
    public void Json_IsParsedSafelyAndWrapped()
    {
        Assert.True("{\"Error\":{\"Code\":10300}}".TryParseJson(out AuthErrorResponse parsed));
        Assert.Equal(10300, parsed.Error.Code);
        // Text that isn't JSON returns false instead of throwing.
        Assert.False("<html>".TryParseJson(out AuthErrorResponse _));
        Assert.Equal("{\"Value\":\"text\"}", JsonHelper.MessageUpload("text").ToString(Newtonsoft.Json.Formatting.None));
    }

    [Fact]
    public void UploadResultException_HidesSecrets()
    {
        var plain = new InvalidOperationException("Timeout after 3 retries");
        var result = new UploadResult { Exception = plain };
        // A message with no secrets keeps the very same exception instance.
        Assert.Same(plain, result.Exception);

        result.Exception = new Exception("PUT https://a.example/c/f.zip?sv=2024&sig=abc%2Bdef&se=1 failed, Authorization: Bearer eyJ.x.y, token: none");
        // The `sig` query value and the bearer token become `***`. Other query values and `token:
        // none` are kept.
        Assert.Equal("PUT https://a.example/c/f.zip?sv=2024&sig=***&se=1 failed, Authorization: Bearer ***, token: none", result.Exception!.Message);

        result.Exception = null;
        Assert.Null(result.Exception);
    }
}
