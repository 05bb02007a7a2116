/*
 * Finds the program that opens PDF files by reading the class root of the registry. The .pdf key's
 * default value names a file type, and that type's shell\open\command default value holds a
 * command line whose first quoted part is returned. A missing key or value, or any exception,
 * gives an empty string.
 */
using Microsoft.Win32;

namespace DrabeNex.DccApp.Components.FileAssociation.Impls
{
    /// <summary>
    /// 从注册表中读取pdf的打开关系
    /// </summary>
    public class PDFAssociation : IFileAssociationFinder
    {
        //HKEY_CLASSES_ROOT\.pdf
        //HKEY_CLASSES_ROOT\Acrobat.Document.2017\shell\open\command
        //默认应用字符串
        //"C:\Program Files (x86)\Adobe\Acrobat DC\Acrobat\Acrobat.exe" "%1"
        public string GetExecutePath()
        {
            string pdfRoot = ".pdf";
            string ext = "";
            string executePath = "";
            try
            {
                //获取pdf关联程序的类型  对于我来说是： Acrobat.Document.17
                using (RegistryKey? root = Registry.ClassesRoot.OpenSubKey(pdfRoot))
                {
                    if (root != null)
                    {
                        ext = root.GetValue("")?.ToString() ?? "";

                        //通过类型找到关联程序
                        if (!string.IsNullOrEmpty(ext))
                        {
                            //组合节点
                            string openKey = $"{ext}\\shell\\open\\command";
                            using (RegistryKey? root2 = Registry.ClassesRoot.OpenSubKey(openKey))
                            {
                                if (root2 != null)
                                {
                                    // The command has the form "C:\App\Reader.exe" "%1", so
                                    // splitting on quotes puts the path at index 1. A command
                                    // without quotes has no index 1, and the exception goes to the
                                    // catch.
                                    executePath = root2.GetValue(null)?.ToString()?.Split('"')[1];
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
            return executePath ?? "";
        }

        public string Name { get; set; } = "pdf";

        public string Ext { get; set; } = ".pdf";
    }
}
