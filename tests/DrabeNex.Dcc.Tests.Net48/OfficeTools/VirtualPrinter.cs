using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Docnet.Core;
using Docnet.Core.Models;

namespace DrabeNex.Dcc.Tests.Net48.OfficeTools
{
    /// <summary>
    /// The CUPS queue of the cups-pdf virtual printer (set up by .ci/run): every job lands as a PDF
    /// in its output folder, ~/PDF of the user that printed (cups-pdf's "Out ${HOME}/PDF"), or
    /// CUPS_PDF_OUT when set. Printed pages are read back with PDFium.
    /// </summary>
    public sealed class VirtualPrinter
    {
        public const string Name = "PDF";
        /// <summary>A second cups-pdf queue (set up by .ci/run), not the default, writing to the same folder.</summary>
        public const string Other = "PDF2";

        private readonly string _folder = Environment.GetEnvironmentVariable("CUPS_PDF_OUT")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        private readonly HashSet<string> _before;

        /// <summary>Remembers what the output folder holds now; Printed returns only newer files.</summary>
        public VirtualPrinter()
        {
            _before = new HashSet<string>(Existing());
        }

        private IEnumerable<string> Existing() =>
            Directory.Exists(_folder) ? Directory.GetFiles(_folder, "*.pdf") : Enumerable.Empty<string>();

        /// <summary>Waits until count new PDFs are complete, then gives them in the order printed.</summary>
        public List<string> Printed(int count)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                var files = Existing().Where(f => !_before.Contains(f)).OrderBy(Job).ToList();
                if (files.Count >= count && files.All(Complete)) return files;
                if (clock.Elapsed > TimeSpan.FromSeconds(60))
                    throw new TimeoutException($"{files.Count} of {count} jobs printed in {_folder}");
                Thread.Sleep(300);
            }
        }

        /// <summary>cups-pdf names each file after the job, "…-job_12.pdf": jobs in the order sent.</summary>
        private static int Job(string pdf)
        {
            var match = Regex.Match(Path.GetFileName(pdf), @"job_(\d+)\.pdf$");
            return match.Success ? int.Parse(match.Groups[1].Value) : int.MaxValue;
        }

        private static bool Complete(string pdf)
        {
            try
            {
                using var document = DocLib.Instance.GetDocReader(pdf, new PageDimensions(1));
                return document.GetPageCount() > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string Text(string pdf)
        {
            using var document = DocLib.Instance.GetDocReader(pdf, new PageDimensions(1));
            return string.Concat(Enumerable.Range(0, document.GetPageCount()).Select(i =>
            {
                using var page = document.GetPageReader(i);
                return page.GetText();
            }));
        }

        /// <summary>The share of the first page's area painted in a colour close to (r, g, b).</summary>
        public static double Share(string pdf, int r, int g, int b)
        {
            using var document = DocLib.Instance.GetDocReader(pdf, new PageDimensions(0.5));
            using var page = document.GetPageReader(0);
            var bgra = page.GetImage();
            var hits = 0;
            for (var i = 0; i < bgra.Length; i += 4)
                if (bgra[i + 3] > 200 && Math.Abs(bgra[i] - b) < 60 && Math.Abs(bgra[i + 1] - g) < 60 && Math.Abs(bgra[i + 2] - r) < 60) hits++;
            return hits / (bgra.Length / 4.0);
        }

        /// <summary>The queue that printed the job: CUPS lists finished jobs as "PDF2-12  root …".</summary>
        public static string Queue(string pdf)
        {
            var lpstat = Process.Start(new ProcessStartInfo("lpstat", "-W completed -o") { RedirectStandardOutput = true, UseShellExecute = false });
            var jobs = lpstat.StandardOutput.ReadToEnd();
            lpstat.WaitForExit();
            return Regex.Match(jobs, $@"^(\S+)-{Job(pdf)}\s", RegexOptions.Multiline).Groups[1].Value;
        }

        public static int Pages(string pdf)
        {
            using var document = DocLib.Instance.GetDocReader(pdf, new PageDimensions(1));
            return document.GetPageCount();
        }
    }
}
