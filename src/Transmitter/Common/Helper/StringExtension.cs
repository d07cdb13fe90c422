/*
 * Extension helpers that copy a string into a SecureString and build short text identifiers from
 * message and application profile fields.
 */
using Torritix.Astra.Sdk.Transmitter.Common.Entities;
using Torritix.Astra.Sdk.Transmitter.Common.Metadata;
using System.Diagnostics.CodeAnalysis;
using System.Security;

namespace Torritix.Astra.Sdk.Transmitter.Common.Helper;

[ExcludeFromCodeCoverage]
public static class StringExtension
{
    /// <summary>
    /// Convers string to secure string
    /// </summary>
    public static SecureString? ToSecureString(this string plainString)
    {
        // Null input gives null, while an empty string gives an empty SecureString.
        if (plainString == null)
        {
            return null;
        }

        var secureString = new SecureString();
        foreach (var c in plainString)
        {
            secureString.AppendChar(c);
        }
        return secureString;
    }

    /// <summary>
    /// Returns Route Info in format of schemaId : version : PriorityType
    /// </summary>
    public static string ToRouteInfo(this MessageBase message)
    {
        return $"{message.SchemaId}:{message.SchemaVersion}:{message.Priority}";
    }

    public static string ToAppShortInfo(this ApplicationProfile applicationProfile)
    {
        // Each part is cut to a fixed prefix, 3 characters of the source agent and 8 of the
        // application id, and shorter values are kept whole; "Desktop" and "1234567890ab" give
        // "Des_12345678".
        string sourceAgent = applicationProfile.SourceAgent.Length >= 3
            ? applicationProfile.SourceAgent.Substring(0, 3) : applicationProfile.SourceAgent;

        string applicationId = applicationProfile.ApplicationId.Length >= 8
            ? applicationProfile.ApplicationId.Substring(0, 8) : applicationProfile.ApplicationId;

        return sourceAgent + "_" + applicationId;
    }
}
