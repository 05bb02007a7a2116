/*
 * Paging state with a size, a 1-based index and a total count, plus helpers for the previous and
 * next page numbers and for page URLs built from a format template.
 */
using System;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    [Serializable]
    public class PageInfo : MarshalByRefObject
    {
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public int PageCount
        {
            get
            {
                // Rounds up: 25 items at 12 per page gives 3; a PageSize of 0 throws
                // DivideByZeroException.
                return (int)Math.Ceiling(this.Total / (decimal)this.PageSize);
            }
        }
        public int Total { get; set; }
        private string _tempUrl = string.Empty;
        public PageInfo()
        {
            this.PageSize = 12;
            this.PageIndex = 1;
            this.Total = 0;
        }

        public void SetTemplateUrl(String url)
        {
            this._tempUrl = url;
        }

        public String BuildUrl(int pageIndex)
        {
            // The template is a String.Format pattern in which {0} becomes the page index.
            return String.Format(this._tempUrl, pageIndex);
        }

        public string GetPrev()
        {
            if (this.PageIndex == 1)
                return "1";
            return Math.Abs(this.PageIndex - 1).ToString();
        }
        public string GetNext()
        {
            // On or past the last page, the next page is the last page itself (at least 1).
            if (this.PageIndex >= this.PageCount)
                return Math.Max(PageCount, 1).ToString();
            return (this.PageIndex + 1).ToString();
        }

        public int GetNextNumber()
        {
            if (this.PageIndex >= this.PageCount)
                return Math.Max(PageCount, 1);
            return (this.PageIndex + 1);
        }
    }
}
