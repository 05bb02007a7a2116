// Stand-in for the outside collaboration server of the office tools' collaboration dialog
// (servers.dat: UploadUrl and CollaborationUrl). POST /upload takes the dialog's multipart upload
// (part "file", fields ID and Title), keeps the file and answers with the AjaxResult shape the
// dialog reads (IsError, Code, Message, Data). GET /collaboration?uid=&file=&minutes= serves the
// file uploaded under that ID for the given minutes from its upload, and refuses it after.
using System.Collections.Concurrent;

var app = WebApplication.CreateBuilder(args).Build();
var folder = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "files")).FullName;
var uploads = new ConcurrentDictionary<string, (string Path, string Name, DateTime At)>();

object Reply(bool error, int code, string message, object data = null) => new { IsError = error, Code = code, Message = message, Data = data };

app.MapPost("/upload", async (HttpRequest request) =>
{
    var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
    var file = form?.Files["file"];
    var id = form?["ID"].ToString();
    if (file == null || string.IsNullOrEmpty(id)) return Results.Json(Reply(true, 400, "缺少文件或文件ID"));
    var path = Path.Combine(folder, Guid.NewGuid().ToString("N"));
    using (var stream = File.Create(path)) await file.CopyToAsync(stream);
    var title = form["Title"].ToString();
    uploads[id] = (path, (title == "" ? Path.GetFileNameWithoutExtension(file.FileName) : title) + Path.GetExtension(file.FileName), DateTime.UtcNow);
    return Results.Json(Reply(false, 200, "上传成功", new { ID = id, Title = title, file.Length }));
});

app.MapGet("/collaboration", (string file, int minutes) =>
{
    if (!uploads.TryGetValue(file, out var upload)) return Results.NotFound("文件未上传");
    if (DateTime.UtcNow >= upload.At.AddMinutes(minutes)) return Results.Problem("协作链接已过期", statusCode: 410);
    return Results.File(upload.Path, "application/octet-stream", upload.Name);
});

app.Run();
