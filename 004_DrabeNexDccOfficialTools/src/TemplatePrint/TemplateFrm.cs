/*
 * Edits one print template file (.tpl). Load reads it through TemplateLoader; the property grid
 * edits the page settings, and the two grids the print items and the extend items. Save writes the
 * template back to the same path as JSON and closes with OK, so the next template print reads it.
 */
using System.ComponentModel;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccOfficialTools.TemplatePrint.FilePrinter;

namespace DrabeNex.DccOfficialTools.TemplatePrint;

public partial class TemplateFrm : AntdUI.Window
{
    private readonly string _path;
    private Template? _template;

    public TemplateFrm(string path)
    {
        _path = path;
        InitializeComponent();
    }

    private void TemplateFrm_Load(object? sender, EventArgs e)
    {
        _template = new TemplateLoader(_path).Load();
        if (_template == null)
        {
            MessageBox.Show("模板文件不正确", "温馨提醒");
            Close();
            return;
        }
        pgTemplate.SelectedObject = _template;
        // The grids edit the template's own lists.
        dgvItems.DataSource = new BindingList<PrintItem>(_template.PrintItems);
        dgvExtend.DataSource = new BindingList<ExtendDataItem>(_template.ExtendDataItems);
    }

    private void btnSave_Click(object? sender, EventArgs e)
    {
        if (_template == null) return;
        dgvItems.EndEdit();
        dgvExtend.EndEdit();
        try
        {
            File.WriteAllText(_path, JsonHelper.ToJson(_template), System.Text.Encoding.UTF8);
        }
        catch (Exception ex)
        {
            MessageBox.Show("保存失败:" + ex.Message, "温馨提醒");
            return;
        }
        DialogResult = DialogResult.OK;
    }
}
