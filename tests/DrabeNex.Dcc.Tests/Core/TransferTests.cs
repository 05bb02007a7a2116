/*
 * Exercises the upload and download services against LocalHttpServer instances that check or echo
 * what they receive, plus URL validation and zip packing. The nested Progress records every report
 * so the last one can be checked once the call returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DrabeNex.DccCore.FileDownloader;
using DrabeNex.DccCore.FileUploader;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using DrabeNex.DccShare.FileUploader;
using Xunit;

namespace DrabeNex.Dcc.Tests.Core
{
    public class TransferTests
    {
        /// <summary>
        /// Shadows System.Progress&lt;T&gt;, which raises its callback asynchronously; here each
        /// report is stored during Report itself, under a lock, so the last one is already in place
        /// when the awaited call returns.
        /// </summary>
        private class Progress<T> : IProgress<T>
        {
            public List<T> Reports { get; } = new List<T>();
            public void Report(T value) { lock (Reports) Reports.Add(value); }
        }

        [Fact]
        public async Task UploadPostsTheFileWithTheTokenHeadersAndFormFields()
        {
            using var dir = new TestDirectory();
            File.WriteAllText(dir.File("plan.txt"), "drawing-content");
            using var server = new LocalHttpServer(context =>
            {
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // The reply packs the uid and jwt headers and whether the body holds the file text
                // and a projectId form field, joined by |, so one string comparison checks all
                // four.
                var reply = $"{context.Request.Headers["uid"]}|{context.Request.Headers["jwt"]}|{body.Contains("drawing-content")}|{body.Contains("name=projectId")}";
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            });
            var progress = new Progress<UploadProgress>();

            var result = await new FileUploadService().UploadFileWithProgressAsync(dir.File("plan.txt"), server.Url + "Upload",
                progress, new AccessToken("u1", "t1"), new Dictionary<string, string> { ["projectId"] = "p1" });

            Assert.True(result.Success, result.ErrorMessage);
            // u1 and t1 come from the AccessToken, and True|True from the two body checks.
            Assert.Equal("u1|t1|True|True", result.Response);
            Assert.Equal(UploadStatus.Completed, progress.Reports.Last().Status);
        }

        [Fact]
        public async Task UploadOfAMissingFileOrToAFailingServerIsAFailedResult()
        {
            using var dir = new TestDirectory();
            File.WriteAllText(dir.File("a.txt"), "x");
            using var server = new LocalHttpServer(context => context.Response.StatusCode = 500);
            var service = new FileUploadService();

            // A missing file and a 500 reply both come back as a failed result rather than an
            // exception, and a null progress is accepted.
            Assert.False((await service.UploadFileWithProgressAsync(dir.File("none.txt"), server.Url, null, new AccessToken())).Success);
            var failed = await service.UploadFileWithProgressAsync(dir.File("a.txt"), server.Url, null, new AccessToken());
            Assert.False(failed.Success);
            // The error message carries the status code's name, InternalServerError for 500.
            Assert.Contains("InternalServerError", failed.ErrorMessage);
        }

        [Fact]
        public async Task DownloadWritesTheBodyAndReportsFullProgress()
        {
            using var dir = new TestDirectory();
            // The bytes count 0 to 255 and wrap, 20000 in all, so any lost or reordered chunk
            // changes the written file.
            var data = Enumerable.Range(0, 20000).Select(i => (byte)i).ToArray();
            using var server = new LocalHttpServer(context =>
            {
                // Only /file.bin is served; any other path gets a 404, which the last assertion
                // expects to be a failed download.
                if (context.Request.Url.AbsolutePath != "/file.bin") { context.Response.StatusCode = 404; return; }
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
            });
            var progress = new Progress<DownloadProgress>();
            var service = new FileDownloadService();

            var result = await service.DownloadFileAsync(server.Url + "file.bin", dir.File("file.bin"), progress);

            Assert.True(result.Success, result.ErrorMessage);
            Assert.Equal(data, File.ReadAllBytes(dir.File("file.bin")));
            // With the full length declared and sent, the final report must reach 100 percent.
            Assert.Equal(100, progress.Reports.Last().Percentage);
            Assert.False((await service.DownloadFileAsync(server.Url + "missing", dir.File("m.bin"))).Success);
        }

        [Fact]
        public void UrlValidationAcceptsFileLinksAndRejectsOthers()
        {
            var ok = UrlValidator.ValidateForDownload("http://example.com/docs/plan.pdf");
            Assert.True(ok.IsValid);
            Assert.Equal("plan.pdf", ok.FileName);
            Assert.False(UrlValidator.ValidateForDownload("not a url").IsValid);
            // A file: link is refused even though it names a file.
            Assert.False(UrlValidator.ValidateForDownload("file:///etc/passwd").IsValid);

            using var advanced = new AdvancedUrlValidator();
            // Loopback and a unique local IPv6 address both count as blocked domains.
            Assert.True(advanced.IsDomainBlocked("http://127.0.0.1/x"));
            Assert.True(advanced.IsDomainBlocked("http://[fd00::1]/x"));
        }

        [Fact]
        public void ZipPacksTheFolderContents()
        {
            using var dir = new TestDirectory();
            var source = Directory.CreateDirectory(dir.File("vm")).FullName;
            File.WriteAllText(Path.Combine(source, "app.json"), "{}");
            var zip = dir.File("out/vm.zip");

            // The out folder does not exist beforehand, so CreateZip has to make it; the archive's
            // entry names are relative to the source folder, here just app.json.
            ZipHelper.CreateZip(source, zip, false);

            using var archive = ZipFile.OpenRead(zip);
            Assert.Equal(new[] { "app.json" }, archive.Entries.Select(e => e.FullName));
        }
    }
}
