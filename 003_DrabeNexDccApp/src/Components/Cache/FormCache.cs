/*
 * Holds at most one form of a given type. ShowDialog always builds a new one, while ShowSingleWithNewFlag
 * reuses the held form until it is disposed and then builds another. ShowSingle wraps ShowSingleWithNewFlag
 * and drops the is-new flag.
 */
using System;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Components.Cache
{
	public class FormCache<TForm> : IFormCache<TForm> where TForm : Form, new()

	{
		/// <summary>
		/// 暂存窗体对象
		/// </summary>
		public virtual TForm? Instance { get; private set; }

		public void Dispose()
		{
			Instance?.Dispose();
		}

		public DialogResult ShowDialog(IWin32Window? owner = null, Action<TForm>? initAction = null)
		{
			Instance = new TForm();
			initAction?.Invoke(Instance);
			return Instance.ShowDialog(owner);
		}

		public void ShowSingle(IWin32Window? owner = null, Action<TForm>? initAction = null)
		{
			ShowSingleWithNewFlag(owner, (frm, isNew) =>
			{
				initAction?.Invoke(frm);
			});
		}

		public void ShowSingleWithNewFlag(IWin32Window? owner = null, Action<TForm, bool>? initAction = null)
		{
			bool isNew = false;
			if (Instance == null || Instance.IsDisposed)
			{
				Instance = new TForm();
				isNew = true;
			}

			// The callback runs before Show, so a new form is set up before it first appears. The
			// flag tells the callback whether this is a fresh instance.
			initAction?.Invoke(Instance, isNew);

			if (isNew)
				Instance.Show(owner);
			else
				Instance.Activate();

			//不管之前是不是最小化状态，都默认还原
			if (Instance.WindowState == FormWindowState.Minimized)
				Instance.WindowState = FormWindowState.Normal;
		}
	}
}
