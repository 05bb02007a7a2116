/*
 * Wraps ZipFile to pack a directory into an archive and to unpack one, with entry names encoded as
 * UTF-8, and offers an async variant that runs extraction on the thread pool.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace DrabeNex.DccCore.Utility{
    public class ZipHelper{
        public static void CreateZip(string sourceDirectory, string zipFilePath, bool includeBaseDirectory = false){
            PathHelper.EnsureDirectoryExists(zipFilePath);
            ZipFile.CreateFromDirectory(sourceDirectory, zipFilePath, CompressionLevel.Optimal, includeBaseDirectory, Encoding.UTF8);
        }

        public static void ExtractZip(string zipFilePath, string extractDirectory){
            // A missing archive is skipped silently; no error is raised.
            if (!File.Exists(zipFilePath))
                return;
            PathHelper.EnsureDirectoryExists(extractDirectory);
            ZipFile.ExtractToDirectory(zipFilePath, extractDirectory, Encoding.UTF8);
        }

        public static async System.Threading.Tasks.Task ExtractZipAsync(string zipFilePath, string extractDirectory, System.Threading.CancellationToken ct = default){
            // The token goes only to Task.Run, so it can cancel extraction before it starts but
            // cannot stop it once it is running.
            await System.Threading.Tasks.Task.Run(()=>ExtractZip(zipFilePath, extractDirectory), ct).ConfigureAwait(false);
        }
    }
}
