/*
 * Reads and writes xlsx sheets through MiniExcel, renaming entity properties of T to Excel column
 * captions. ConvertConfiguration turns Mappings and IsOnlyMapping into MiniExcel dynamic columns,
 * and both Export and GetEnumerable call it, so one mapping governs writing and reading. GetList
 * and GetColumnNames fall back to the first sheet from GetSheetNames when no sheet name is given.
 * ValidColumns checks a JSON mapping, or one built from ExportAttribute captions, against the
 * properties of T and the header row, tagging each entry with a status. Template export writes to
 * FullName, which must be set before calling it.
 */
using System.Reflection;
using DrabeNex.DccShare.Extensions;

namespace DrabeNex.DccShare.Offices
{
    public class MiniExcelHelper : AbstractExcelHelper<string, string, string, string>
    {

        /// <summary>
        /// 把实体类型转换为可配置列的MiniExcel配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public MiniExcelLibs.OpenXml.OpenXmlConfiguration ConvertConfiguration<T>()
        {
            MiniExcelLibs.OpenXml.OpenXmlConfiguration configuration = new MiniExcelLibs.OpenXml.OpenXmlConfiguration();
            //先获取实体记录类型
            List<System.Reflection.PropertyInfo> properties = typeof(T).GetProperties(false, false);
            // Only-mapping mode gives every property a column and hides it unless Mappings names
            // it; for example, property Code with mapping {Name "code", SrcName "编码"} is read and
            // written under header 编码, while an unmapped property Remark is ignored.
            if (IsOnlyMapping && Mappings != null && Mappings.Count > 0)
            {
                //遍历实体所有属性，如果Mappings有对应的配置，则把属性名改为Mappings对应的.SrcName,否则忽略该下羞
                //属性名字忽略大小写比较
                Dictionary<string, Objects.MatchName> mps =
                    Mappings.ToDictionary(p => p.Name, p => p, StringComparer.OrdinalIgnoreCase);
                List<MiniExcelLibs.Attributes.DynamicExcelColumn> cs =
                properties.ConvertAll(p =>
                {
                    MiniExcelLibs.Attributes.DynamicExcelColumn ec =
                        new MiniExcelLibs.Attributes.DynamicExcelColumn(p.Name);
                    ec.Name = p.Name;
                    ec.Ignore = true;
                    // ec.Key is the property name passed to the constructor, so the
                    // case-insensitive lookup decides whether this property is shown and under
                    // which header.
                    if (mps.TryGetValue(ec.Key, out Objects.MatchName? found))
                    {
                        ec.Name = found.SrcName;
                        ec.Ignore = false;
                    }
                    return ec;
                });
                configuration.DynamicColumns = cs.ToArray();
            }
            else
            {
                //把属性替换为描述名称
                Dictionary<string, string> psDic =
                       properties.ToDictionary(p => p.Name, p => p.Name, StringComparer.OrdinalIgnoreCase);
                List<MiniExcelLibs.Attributes.DynamicExcelColumn> cols =
                    new List<MiniExcelLibs.Attributes.DynamicExcelColumn>();
                // With Mappings null, no column is added and DynamicColumns ends up an empty
                // array.
                Mappings?.ForEach(
                    m =>
                    {
                        if (string.IsNullOrWhiteSpace(m.Name))
                        {
                            return;
                        }
                        if (string.IsNullOrWhiteSpace(m.SrcName))
                        {
                            return;
                        }
                        //只取在类型T中存在的属性
                        if (!psDic.TryGetValue(m.Name, out string? _found))
                        {
                            return;
                        }
                        MiniExcelLibs.Attributes.DynamicExcelColumn ec =
                            new MiniExcelLibs.Attributes.DynamicExcelColumn(_found)
                            {
                                Name = m.SrcName
                            };
                        cols.Add(ec);
                    }
                    );
                configuration.DynamicColumns = cols.ToArray();
            }
            return configuration;
        }
        /// <summary>
         /// 使用模板导出
         /// </summary>
         /// <typeparam name="T"></typeparam>
         /// <param name="list"></param>
         /// <param name="templatePath"></param>
         /// <returns></returns>
        public MiniExcelHelper ExportByTemplate<T>(List<T> list, string templatePath) where T : class, new()
        {

            // FullName is the output path and templatePath the template workbook; returning this
            // lets calls be chained.
            MiniExcelLibs.MiniExcel.SaveAsByTemplate(FullName, templatePath, list);
            return this;
        }
        /// <summary>
        /// 使用模板导出
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="templatePath"></param>
        /// <returns></returns>
        public MiniExcelHelper ExportByTemplate<T>(T value, string templatePath) where T : class, new()
        {
            MiniExcelLibs.MiniExcel.SaveAsByTemplate(FullName, templatePath, value);
            return this;
        }

        public MiniExcelHelper Export<T>(List<T> list, string fileName, string sheetName = null) where T : class, new()
        {
            // A blank sheet name becomes the type name, e.g. entity Order is written to sheet
            // "Order".
            if (string.IsNullOrWhiteSpace(sheetName))
            {
                sheetName = typeof(T).Name;
            }
            MiniExcelLibs.OpenXml.OpenXmlConfiguration conf =
                ConvertConfiguration<T>();
            // These settings are applied after ConvertConfiguration, so the mapped dynamic columns
            // stay in place.
            conf.TableStyles = MiniExcelLibs.OpenXml.TableStyles.None;
            conf.AutoFilter = false;
            conf.FastMode = true;
            // A null list is replaced by one default-constructed row, so a sheet with headers is
            // still written.
            list ??= [new T()];

            MiniExcelLibs.MiniExcel.Insert(fileName, list, sheetName,
                MiniExcelLibs.ExcelType.XLSX, conf, true,
                true);
            return this;
        }
        /// <summary>
        /// 指定工作表名，获取这个工作表包含的列
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public List<string> GetColumnNames(string fileName, string sheetName)
        {
            // A blank file name yields null, which ValidColumns treats as "headers unknown".
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(sheetName))
            {
                sheetName = GetSheetNames(fileName)?.FirstOrDefault();
            }
            ICollection<string> names = MiniExcelLibs.MiniExcel.GetColumns(fileName, true,
          sheetName: sheetName, excelType: MiniExcelLibs.ExcelType.XLSX);
            // Line breaks inside header cells are removed, CRLF first, so a header written over
            // two lines as "单位" and "名称" becomes "单位名称" and can match a SrcName.
            return names?.Select(item => item.Replace("\r\n", "").Replace("\n", "").Replace("\r", "")).ToList();
        }
        public IEnumerable<T> GetEnumerable<T>(string fileName, string sheetName = null) where T : class, new()
        {
            return GetEnumerable<T>(fileName, null, sheetName);
        }
        public IEnumerable<T> GetEnumerable<T>(string fileName, Func<T, bool>? filter, string sheetName = null) where T : class, new()
        {
            if (string.IsNullOrWhiteSpace(sheetName))
            {
                sheetName = GetSheetNames(fileName)?.FirstOrDefault();
            }
            MiniExcelLibs.OpenXml.OpenXmlConfiguration conf =
         ConvertConfiguration<T>();
            // Without this, blank rows in the sheet would come back as objects with default
            // values.
            conf.IgnoreEmptyRows = true;
            IEnumerable<T?> list =
            MiniExcelLibs.MiniExcel.Query<T>(fileName,
             sheetName: sheetName, excelType: MiniExcelLibs.ExcelType.UNKNOWN, configuration: conf);
            // The result stays deferred: rows are read and the filter is applied only as the
            // caller enumerates.
            if (filter == null)
            {
                return list!;
            }
            return list.Where(filter)!;
        }

        public List<T> GetList<T>(string fileName, string sheetName = null) where T : class, new()
        {
            IEnumerable<T> en = GetEnumerable<T>(fileName, sheetName);
            if (en == null)
            {
                return null;
            }
            // ToList forces the whole sheet to be read here.
            return en.ToList();
        }

        public List<T> GetList<T>(string fileName, Func<T, bool>? filter, string sheetName = null) where T : class, new()
        {
            IEnumerable<T> en = GetEnumerable<T>(fileName, filter, sheetName);
            if (en == null)
            {
                return null;
            }
            return en.ToList();
        }
        public List<string>? GetSheetNames(string fileName)
        {
            return MiniExcelLibs.MiniExcel.GetSheetNames(fileName);
        }
        /// <summary>
        /// 获取Excel转实体类时，字段映射关系
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="matchJson"></param>
        /// <param name="fileName"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public List<Objects.MatchName> ValidColumns<T>(string matchJson, string fileName, string sheetName = "")
        {
            List<Objects.MatchName>? mappings =
                JsonHelper.ToObject<List<Objects.MatchName>>(matchJson);
            // With no usable JSON, each entity property maps to its ExportAttribute caption, or to
            // its own name when it has no caption.
            if (mappings == null || mappings.Count == 0)
            {
                mappings = typeof(T).GetEntityProperties().ConvertAll(p => new Objects.MatchName()
                {
                    Name = p.Name,
                    SrcName = p.GetCustomAttribute<Attributes.ExportAttribute>()?.Caption ?? p.Name
                });
            }
           // cols is null when fileName is blank; sheetName may be blank and then means the first
           // sheet.
           List<string>? cols =GetColumnNames(fileName,sheetName);
           Dictionary<string, string> pdic =  typeof(T).GetEntityProperties().ToDictionary(x => x.Name,x=>x.Name,StringComparer.OrdinalIgnoreCase);
          // The name check runs first, so an unknown property is reported as such even when its
          // column is also absent; only entries passing both checks get Index 1, all others stay
          // -1. Example: mapping {Code, "编码"} against headers ["编码", "备注"] gives Code the valid
          // status.
          foreach(Objects.MatchName p in  mappings)
          {
            p.Index = -1;
            if(string.IsNullOrWhiteSpace(p.Name)||!pdic.ContainsKey(p.Name))
            {
                p.TagString = "字段名不存在";
                continue;
            }
            if (cols != null && !cols.Contains(p.SrcName, StringComparer.OrdinalIgnoreCase))
            {
                p.TagString = "Excel列不存在";
                continue;
            }
            if (cols == null)
            {
                p.TagString = "字段有效，Excel列名未知";
                continue;
            }
            p.TagString = "有效";
            p.Index = 1;
          }
          // Without headers, no surplus columns can be found, so the checked list is returned as
          // is.
          if(cols == null) return mappings;
          //把Excel里存在的，映射里没映射的字段，放到后面
          List<string> lc =cols.Where(c=> !mappings.Any(m=>string.Equals(m.SrcName,c,StringComparison.OrdinalIgnoreCase))).ToList();
          foreach(string c in lc)
          {
            mappings.Add(new Objects.MatchName{
              Name = string.Empty,
              SrcName = c,
              TagString = "多余的Excel列",
              Index = -1
            });
          }
          return mappings;

        }
    }
}
