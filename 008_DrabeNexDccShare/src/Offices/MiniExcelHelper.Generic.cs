/*
 * Fixes the entity type T once, so callers can export and read a sheet without repeating the type
 * argument. Each method forwards to the generic method of the same purpose in MiniExcelHelper, so
 * column mapping and sheet-name defaults behave exactly as there.
 */
namespace DrabeNex.DccShare.Offices
{
    /// <summary>
    /// Excel对象帮助类泛型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class MiniExcelHelper<T> : MiniExcelHelper where T : class, new()
    {
        public MiniExcelHelper Export(List<T> list, string fileName, string sheetName = null)
        {
            return Export<T>(list, fileName, sheetName);
        }
        public IEnumerable<T> GetEnumerable(string fileName, string sheetName = null)
        {
            return GetEnumerable<T>(fileName, filter: null, sheetName);
        }
        public IEnumerable<T> GetEnumerable(string fileName, Func<T, bool>? filter, string sheetName = null)
        {
            return GetEnumerable<T>(fileName, filter, sheetName);
        }
        /// <summary>
        /// Returns null only when the underlying enumerable is null; otherwise the copy into a list
        /// reads every row at this point instead of lazily.
        /// </summary>
        public List<T>? GetList(string fileName, string sheetName = null)
        {
            var en = GetEnumerable<T>(fileName, sheetName);
            if (en == null)
            {
                return null;
            }
            return [.. en];
        }

        public List<T>? GetList(string fileName, Func<T, bool>? filter, string sheetName = null)
        {
            IEnumerable<T> en = GetEnumerable<T>(fileName, filter, sheetName);
            if (en == null)
            {
                return null;
            }
            return [.. en];
            }
    }
}
