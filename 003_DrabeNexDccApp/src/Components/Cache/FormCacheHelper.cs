/*
 * Helps show forms. One method places a form next to a screen point inside that screen's work
 * area, and the others show forms through FormCache. Show and ShowDialog build a fresh cache on
 * each call, so every call opens a new form. ShowSingle keeps caches in a static dictionary keyed
 * by name, so the same key reuses its live window.
 */
using System.Windows.Forms;

namespace DrabeNex.DccApp.Components.Cache
{
    public class FormCacheHelper
    {
        /// <summary>
        /// 菜单窗口从托盘拉出来
        /// </summary>
        /// <param name="screenPoint">当前光标的屏幕位置</param>
        /// <param name="form">要显示的窗口</param>
        public static void ShowForm(Point screenPoint, Form form)
        {
            // 上下偏移量
            const int up = 10;
            const int down = 0;
            // 计算显示位置
            int x = screenPoint.X + up;
            int y = screenPoint.Y + down;
            // 取得当前屏幕的工作区域
            var screen = Screen.FromPoint(screenPoint);
            var workingArea = screen.WorkingArea;
            // 确保窗体不超出屏幕
            int rightBound = workingArea.Right - form.Width;
            int bottomBound = workingArea.Bottom - form.Height;

            // Clamps the form into the work area. With an area of 0..1920 by 0..1040, a 300 by 200
            // form and the point (1800, 1000), x goes from 1810 to 1620 and y from 1000 to 840. A
            // form wider than the area starts at its left edge.
            int finalX = Math.Max(workingArea.Left, Math.Min(x, rightBound));
            int finalY = Math.Max(workingArea.Top, Math.Min(y, bottomBound));

            // 设置窗体位置
            form.Location = new Point(finalX, finalY);
        }


        private static readonly Dictionary<string, Form> CommonForms = new(StringComparer.OrdinalIgnoreCase);


        /// <summary>
        /// 一般情况下这个方法足够使用了\
        /// 但是这个只适用于Designer中定义了的组件，比如正常创建form类，并在打开的时候设置了一些属性，然后关闭窗体以后，再次创建form类，属性还是之前的那些。
        /// 除非强制清除缓存。
        /// </summary>
        private static readonly Dictionary<string, IFormCache> Forms = new(StringComparer.OrdinalIgnoreCase);

        public static void Show<TForm>(IWin32Window? owner = null, Action<TForm, bool>? initAction = null) where TForm : Form, new()
        {
            FormCache<TForm> cache = new FormCache<TForm>();
            cache.ShowSingleWithNewFlag(owner, initAction);
        }

        public static DialogResult ShowDialog<TForm>(IWin32Window? owner = null, Action<TForm>? initAction = null) where TForm : Form, new()
        {
            FormCache<TForm> cache = new FormCache<TForm>();
            return cache.ShowDialog(owner, initAction);
        }

        #region 基于cache对象机制

        public static void ShowSingle<TForm>(IWin32Window? owner = null, Action<TForm, bool>? initAction = null) where TForm : Form, new()
        {
            ShowSingle<TForm>(typeof(TForm).FullName!, owner, initAction);
        }

        public static void ShowSingle<TForm>(string key, IWin32Window? owner = null, Action<TForm, bool>? initAction = null) where TForm : Form, new()
        {
            // A blank key falls back to the type's full name, the same key the overload without a
            // key uses.
            if (string.IsNullOrWhiteSpace(key))
                key = typeof(TForm).FullName!;
            if (!Forms.TryGetValue(key, out var cl))
            {
                cl = new FormCache<TForm>();
                Forms.Add(key, cl);
            }

            // Keys compare without case. If a key already holds a cache for another form type, the
            // cast fails and nothing is shown.
            if (cl is IFormCache<TForm> cache)
                cache.ShowSingleWithNewFlag(owner, initAction);
        }

        #endregion
    }
}
