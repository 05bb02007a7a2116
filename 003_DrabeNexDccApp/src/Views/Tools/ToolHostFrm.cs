/*
 * Builds a window around a plug-in tool described by ExtendResourceConfig: the title and an
 * optional icon come from the config, and ViewType picks the content. For ViewType 0, StartView
 * names a type and optionally its assembly. That assembly is loaded from the Tools folder if it is
 * not already present, and an instance of the type is docked into the form when it is a
 * UserControl. For ViewType 1, StartView is opened in a WebViewApp. Any other value leaves the
 * form empty.
 */
using DrabeNex.DccApp.Utility;

namespace DrabeNex.DccApp.Views.Tools
{
    public partial class ToolHostFrm : BaseForm
    {
        public ExtendResourceConfig ExtendResourceConfig { get => _toolConfig; }
        private ExtendResourceConfig _toolConfig;

        string _method = string.Empty;
        public ToolHostFrm(ExtendResourceConfig toolConfig, string method)
        {
            InitializeComponent();
            _method = method;
            _toolConfig = toolConfig;
            //工具窗体创建
            this.Text = toolConfig.Title;
            //Logo
            if (!string.IsNullOrEmpty(toolConfig.Logo))
            {
                // Logo is a path relative to the Tools folder under the application directory.
                var iconPath = Path.Combine(AppContext.BaseDirectory, "Tools", toolConfig.Logo);
                if (File.Exists(iconPath))
                {
                    this.Icon = new Icon(iconPath);
                }
                else
                {
                    this.ShowIcon = false;
                }
            }
            else
            {
                this.ShowIcon = false;
            }
            this.AutoSize = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            switch (_toolConfig.ViewType)
            {
                case 0:
                    //Native
                    {
                        if (!string.IsNullOrEmpty(_toolConfig.StartView))
                        {
                            //检查依赖的程序集先进行加载
                            var classStr = toolConfig.StartView.Split(',').Select(s => s.Trim()).ToArray();
                            // StartView is split on commas and the second part is taken as an
                            // assembly name; for Ns.ToolView,ToolLib it tries ToolLib.dll in the
                            // tool's AppId folder under Tools, then in Tools/OfficialTools, and
                            // loads the first that exists into the default load context.
                            if (classStr.Length > 1)
                            {
                                // Skipping a name that is already loaded keeps the same assembly
                                // from being loaded a second time from a file.
                                if (!this.isAssemblyLoaded(classStr[1]))
                                {
                                    var dllFile = Path.Combine(AppContext.BaseDirectory, "Tools", toolConfig.AppId, classStr[1] + ".dll");
                                    if (File.Exists(dllFile))
                                    {
                                        System.Reflection.Assembly.LoadFrom(dllFile);
                                    }
                                    else
                                    {
                                        dllFile = Path.Combine(AppContext.BaseDirectory, "Tools", "OfficialTools", classStr[1] + ".dll");
                                        if (File.Exists(dllFile))
                                        {
                                            var assembly = System.Reflection.Assembly.LoadFrom(dllFile);
                                        }
                                    }
                                }
                            }
                            // If neither file exists nothing is loaded; when FindType then returns
                            // null, or a type not derived from Control, no content is added.
                            var type = ReflectionUtility.FindType(toolConfig.StartView, true, true);
                            if (type != null && ReflectionUtility.HasBase<System.Windows.Forms.Control>(type))
                            {
                                // Activator needs a public parameterless constructor; a
                                // Control-derived type that is not a UserControl is created but
                                // never added.
                                if (Activator.CreateInstance(type) is UserControl control)
                                {
                                    control.Anchor = AnchorStyles.Left | AnchorStyles.Top;
                                    this.Controls.Add(control);
                                    control.Dock = DockStyle.Fill;
                                    control.Show();
                                    this.ClientSize = new Size(control.Width, control.Height);
                                    this.Invalidate();
                                    this.Update();
                                }
                            }
                        }
                    }
                    break;
                case 1:
                    //Html
                    {
                        if (!string.IsNullOrEmpty(_toolConfig.StartView))
                        {
                            var webView = new Home.WebViewApp();
                            webView.OpenWeb(_toolConfig.StartView);
                            webView.Dock = DockStyle.Fill;
                            this.Controls.Add(webView);
                            webView.Show();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 检查依赖项是否已经加载
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <returns></returns>
        bool isAssemblyLoaded(string assemblyName)
        {
            // Matches simple names only, ignoring case, so ToolLib matches a loaded toollib of any
            // version.
            return AppDomain.CurrentDomain.GetAssemblies().Any(asm => string.Equals(asm.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
