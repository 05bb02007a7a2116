/*
 * Decides how a local copy should be opened by comparing its version metadata with the server's
 * record of the same file. LocalFileVersionSnapshot carries the local side. Evaluate checks, in
 * order, that the server record exists, that the local file exists with metadata for the same ID,
 * the version order, the content hash and finally the sign time.
 */
using System;
using System.IO;
using System.Text.Json;

namespace DrabeNex.DccShare.Files;

public sealed record LocalFileVersionSnapshot(
    string FileId,
    int BigVersion,
    int Version,
    DateTime LastSignTime,
    string CheckMD5,
    string LocalFileHash,
    bool HasMetadata
);

public static class OpenVersionPolicy
{
    public static OpenVersionDecision Evaluate(
        string filePath,
        WorkProjectFileServerInfo server,
        LocalFileVersionSnapshot local,
        bool canConvertToPdf)
    {
        if (server == null || string.IsNullOrWhiteSpace(server.ID))
            return OpenVersionDecision.ServerUnavailable;

        if (!File.Exists(filePath))
            return OpenVersionDecision.LocalChanged;
        // A copy with no metadata, or tagged with another file's ID, counts as locally changed and
        // is not compared any further.
        if (local == null || !local.HasMetadata || local.FileId != server.ID)
            return OpenVersionDecision.LocalChanged;

        // BigVersion is compared first and Version only breaks ties: a local 2.9 against a server
        // 3.0 means the server is newer.
        var serverIsNewer = local.BigVersion < server.BigVersion ||
            (local.BigVersion == server.BigVersion && local.Version < server.Version);
        if (serverIsNewer)
        {
            return canConvertToPdf
                ? OpenVersionDecision.StalePdfCopy
                : OpenVersionDecision.StaleUnsupported;
        }

        var localIsNewer = local.BigVersion > server.BigVersion ||
            (local.BigVersion == server.BigVersion && local.Version > server.Version);
        if (localIsNewer) return OpenVersionDecision.LocalChanged;

        // The stored CheckMD5 is used when present; LocalFileHash is used only when CheckMD5 is
        // blank.
        var localHash = string.IsNullOrWhiteSpace(local.CheckMD5)
            ? local.LocalFileHash
            : local.CheckMD5;
        if (!string.IsNullOrWhiteSpace(server.CheckMD5))
        {
            return string.Equals(localHash, server.CheckMD5, StringComparison.OrdinalIgnoreCase)
                ? OpenVersionDecision.Current
                : OpenVersionDecision.LocalChanged;
        }

        // Without a server hash, Current needs a non-default local sign time equal to the
        // server's; an unset sign time always gives LocalChanged.
        return local.LastSignTime != default && local.LastSignTime == server.LastSignTime
            ? OpenVersionDecision.Current
            : OpenVersionDecision.LocalChanged;
    }
}
