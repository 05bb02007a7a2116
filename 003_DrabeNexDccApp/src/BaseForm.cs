/*
 * Provides derived windows with shared helpers. They show modal message boxes on the default
 * desktop and run actions, hides and closes on this form's UI thread. A blocking POST fetches a
 * project file's download details, sending the user id and JWT as headers. A per-file JSON record
 * is loaded from and saved to a given path.
 */
using AntdUI;

using GeneralUpdate.Core;

using GeneralUpdate.Core.Report;

using PdfiumViewer;





using DrabeNex.DccCore.Utility;

using DrabeNex.DccShare;

using System.IO.Compression;

using System.Net;


using System.Text;

namespace DrabeNex.DccApp
{
	public class BaseForm : AntdUI.BaseForm
	{

		public BaseForm()
		{

		}
		public void ShowNotice(string message)
		{

			MessageBox.Show(message, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification | MessageBoxOptions.DefaultDesktopOnly);
		}

		/// <summary>
		/// Returns whichever of Yes, No or Cancel the user picks, with Yes as the default button.
		/// </summary>
		public DialogResult ShowConfirm(string message)
		{

			return MessageBox.Show(message, "确认框", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification | MessageBoxOptions.DefaultDesktopOnly);
		}
		public void ModController(Control sender, Action senderAction)
		{
			// Off the UI thread, Invoke runs the action on this form's thread and the caller waits
			// for it to finish; otherwise the action runs inline.
			if(sender.InvokeRequired)
			{
				this.Invoke(new Action(() => { senderAction(); }));
			}
			else
			{
				senderAction();
			}
		}
		public void HideForm(Form sender)
		{
			if(sender.InvokeRequired)
			{
				this.Invoke(new Action(() => { sender.Hide(); }));
			}
			else
			{
				sender.Hide();
			}
		}
		public void CloseForm(Form sender)
		{
			if(sender.InvokeRequired)
			{
				this.Invoke(new Action(() => { sender.Close(); }));
			}
			else
			{
				sender.Close();
			}
		}
		/// <summary>
		/// Blocks the calling thread on Result until the server answers. Data is returned only when
		/// the envelope is non-null, IsError is false and Data is present; every other outcome
		/// throws with the server message or the status code.
		/// </summary>
		public DTOResult<WorkProjectFileServerInfo> GetDownloadInfo(string id, AccessToken acs)
		{
			string _server = SELBETROEnviroment.MainConfig.RFServerUri;



			HttpClientHandler _cachehandler = new HttpClientHandler();
			_cachehandler.AutomaticDecompression = DecompressionMethods.None;

			using(System.Net.Http.HttpClient _client = new System.Net.Http.HttpClient(_cachehandler))
			{
				HttpContent jsonContent = new StringContent(JsonHelper.ToJson(new { id }));
				jsonContent.Headers.Add("uid", acs.UserId);
				jsonContent.Headers.Add("jwt", acs.JWTToken);
				jsonContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

				HttpResponseMessage _ress = _client.PostAsync(_server + "/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProjectFile/WorkProjectFileDetail", jsonContent).Result;
				if(_ress.IsSuccessStatusCode)
				{
					AjaxResult<DTOResult<WorkProjectFileServerInfo>>? _rev = JsonHelper.ToObject<AjaxResult<DTOResult<WorkProjectFileServerInfo>>>(_ress.Content.ReadAsStringAsync().Result);
					if(_rev != null && _rev.IsError == false && _rev.Data != null)
					{
						return _rev?.Data;
					}
					throw new Exception("文件信息获取失败-" + _rev?.Message);
				}
				else
				{
					throw new Exception($"文件信息获取失败-{_ress.StatusCode}");
				}
			}
		}

		public AppStoreFileInfo? GetFileLogInfo(string logPath)
		{
			// A missing file yields null rather than an exception.
			if(File.Exists(logPath))
			{
				string _ori = File.ReadAllText(logPath);
				return JsonHelper.ToObject<AppStoreFileInfo>(_ori);
			}
			return null;
		}

		public void SetFileLogInfo(string logPath, AppStoreFileInfo fileInfo)
		{
			string _new = JsonHelper.ToJson(fileInfo);
			// Replaces any existing record in full, written as UTF-8.
			File.WriteAllText(logPath, _new, Encoding.GetEncoding("utf-8"));
		}

	}
}
