/*
 * Edits the client's startup options: Load copies the shared main config into the controls, and
 * Save writes them back and stores both configs. The homepage box is filled from a "homepage"
 * history list, and each save adds the chosen homepage to it. Save also adds or removes this
 * program from the current user's Windows Run key, except on Linux.
 */
using DrabeNex.DccApp.Utility;
using DrabeNex.DccCore;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using System;
using Microsoft.Win32;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Settings;

public class CTLStart : UserControl
{
    /// <summary>
    /// Shared by Load, which fills the dropdown from it, and Save, which adds the current homepage
    /// to it.
    /// </summary>
    private ComboBoxHistory history = new ComboBoxHistory("homepage");
    private IContainer components;

    private Label label1;

    private ComboBox cbbHomepage;

    private Label label2;

    private CheckBox cckStart;

    private Label label3;

    private Button btnSave;

    private Label label4;

    private CheckBox cckAppStart;

    private Label label5;

    private ComboBox cbbFileTaskType;

    public CTLStart()
    {
        InitializeComponent();
        // Gives the list a selection before Load replaces it with the configured mode.
        cbbFileTaskType.SelectedIndex = 0;
    }


    private void CTLStart_Load(object sender, EventArgs e)
    {
        cckStart.Checked = SELBETROEnviroment.MainConfig.StartWithOS;
        cbbHomepage.Text = SELBETROEnviroment.MainConfig.Homepage;
        cckAppStart.Checked = SELBETROEnviroment.MainConfig.AutoOpen;
        // The stored value is used directly as the list index: 0 is single-task mode and 1 is
        // multi-task mode. Any other value outside -1..1 makes the setter throw.
        cbbFileTaskType.SelectedIndex = SELBETROEnviroment.MainConfig.FileOpenTaskType;

        // The text is set first, so a configured homepage that is not in the history still shows.
        history.Load();
        foreach (var item in history.History)
        {
            cbbHomepage.Items.Add(item);
        }
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        SELBETROEnviroment.MainConfig.StartWithOS = cckStart.Checked;
        SELBETROEnviroment.MainConfig.Homepage = cbbHomepage.Text;
        SELBETROEnviroment.MainConfig.AutoOpen = cckAppStart.Checked;
        SELBETROEnviroment.MainConfig.FileOpenTaskType = cbbFileTaskType.SelectedIndex;
        history.AddToHistory(SELBETROEnviroment.MainConfig.Homepage);

        // The Run key exists only on Windows, so this step is skipped on Linux while the other
        // settings still save.
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            this.SetAutoStart("tdsc", cckStart.Checked);

        SELBETROEnviroment.SaveMainConfig();
        ConfigHelper.SaveUserConfig();
    }


    /// <summary>
    /// Stores this program's path under appCode in the current user's Run key, or removes that
    /// value. CreateSubKey opens the key if it exists, or creates it. Any failure is logged and not
    /// rethrown, so Save goes on and still stores the configs.
    /// </summary>
    private void SetAutoStart(string appCode, bool autoStart)
    {
        try
        {
            if (autoStart)
            {
                //获取程序执行路径
                string path = Application.ExecutablePath;
                //获取操作注册表的对象
                RegistryKey rk = Registry.CurrentUser;
                //找到要操作的目录，这里是开机启动目录
                RegistryKey st = rk.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                st.SetValue(appCode, path);
                st.Close();
                rk.Close();
            }
            else
            {
                string path = Application.ExecutablePath;
                //获取操作注册表的对象
                RegistryKey rk = Registry.CurrentUser;
                //找到要操作的目录，这里是开机启动目录
                RegistryKey st = rk.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                // Passing false means a value that is already gone raises no error.
                st.DeleteValue(appCode, false);//不进行异常提示     
                st.Close();
                rk.Close();
            }
        }
        catch (Exception exc)
        {
            LogHelper.Error(exc, "");
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    private void InitializeComponent()
    {
        label1 = new Label();
        cbbHomepage = new ComboBox();
        label2 = new Label();
        cckStart = new CheckBox();
        label3 = new Label();
        btnSave = new Button();
        label4 = new Label();
        cckAppStart = new CheckBox();
        label5 = new Label();
        cbbFileTaskType = new ComboBox();
        SuspendLayout();
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(19, 141);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(92, 17);
        label1.TabIndex = 6;
        label1.Text = "自定义官方网页";
        // 
        // cbbHomepage
        // 
        cbbHomepage.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
        cbbHomepage.FormattingEnabled = true;
        cbbHomepage.Location = new System.Drawing.Point(124, 138);
        cbbHomepage.Name = "cbbHomepage";
        cbbHomepage.Size = new System.Drawing.Size(427, 25);
        cbbHomepage.TabIndex = 5;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new System.Drawing.Point(43, 23);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(68, 17);
        label2.TabIndex = 8;
        label2.Text = "开机自启动";
        // 
        // cckStart
        // 
        cckStart.AutoSize = true;
        cckStart.Location = new System.Drawing.Point(124, 23);
        cckStart.Name = "cckStart";
        cckStart.Size = new System.Drawing.Size(51, 21);
        cckStart.TabIndex = 7;
        cckStart.Text = "启用";
        cckStart.UseVisualStyleBackColor = true;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
        label3.Location = new System.Drawing.Point(124, 79);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(206, 17);
        label3.TabIndex = 9;
        label3.Text = "*以下为软件启动后自动打开以下设置";
        // 
        // btnSave
        // 
        btnSave.Location = new System.Drawing.Point(124, 226);
        btnSave.Name = "btnSave";
        btnSave.Size = new System.Drawing.Size(75, 23);
        btnSave.TabIndex = 10;
        btnSave.Text = "保存";
        btnSave.UseVisualStyleBackColor = true;
        btnSave.Click += btnSave_Click;
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Location = new System.Drawing.Point(55, 111);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(56, 17);
        label4.TabIndex = 12;
        label4.Text = "定时任务";
        // 
        // cckAppStart
        // 
        cckAppStart.AutoSize = true;
        cckAppStart.Location = new System.Drawing.Point(124, 111);
        cckAppStart.Name = "cckAppStart";
        cckAppStart.Size = new System.Drawing.Size(51, 21);
        cckAppStart.TabIndex = 11;
        cckAppStart.Text = "开启";
        cckAppStart.UseVisualStyleBackColor = true;
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Location = new System.Drawing.Point(31, 176);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(80, 17);
        label5.TabIndex = 13;
        label5.Text = "文件任务模式";
        // 
        // cbbFileTaskType
        // 
        cbbFileTaskType.DropDownStyle = ComboBoxStyle.DropDownList;
        cbbFileTaskType.FormattingEnabled = true;
        cbbFileTaskType.Items.AddRange(new object[] { "单任务模式", "多任务模式" });
        cbbFileTaskType.Location = new System.Drawing.Point(124, 172);
        cbbFileTaskType.Name = "cbbFileTaskType";
        cbbFileTaskType.Size = new System.Drawing.Size(121, 25);
        cbbFileTaskType.TabIndex = 14;
        // 
        // CTLStart
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(cbbFileTaskType);
        Controls.Add(label5);
        Controls.Add(label4);
        Controls.Add(cckAppStart);
        Controls.Add(btnSave);
        Controls.Add(label3);
        Controls.Add(label2);
        Controls.Add(cckStart);
        Controls.Add(label1);
        Controls.Add(cbbHomepage);
        Name = "CTLStart";
        Size = new System.Drawing.Size(572, 313);
        Load += CTLStart_Load;
        ResumeLayout(false);
        PerformLayout();
    }
}
