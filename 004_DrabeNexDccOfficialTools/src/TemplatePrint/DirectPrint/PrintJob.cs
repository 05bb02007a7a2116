/*
 * Sends one file to a printer without a dialog: a PrintDocument named after the file, on the given
 * printer, whose pages the caller draws. Returns false when the printer is not installed.
 */
using System.Drawing.Printing;

namespace DrabeNex.DccOfficialTools.TemplatePrint.DirectPrint
{
    internal static class PrintJob
    {
        public static bool Run(string filePath, string printerName, Action<PrintPageEventArgs> printPage)
        {
            // Mono fails on a printer name it does not know, so the name is checked first.
            if (!PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName)) return false;
            using var document = new PrintDocument { DocumentName = Path.GetFileName(filePath), PrintController = new StandardPrintController() };
            document.PrinterSettings.PrinterName = printerName;
            if (!document.PrinterSettings.IsValid) return false;
            document.PrintPage += (sender, e) => printPage(e);
            document.Print();
            return true;
        }
    }
}
