using System;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Desktop.Common.Helpers
{
    /// <summary>
    /// The font of the PDF reports, for every family name asked: DejaVu Sans where Debian's
    /// fonts-dejavu-core put it, else Arial from the Windows fonts folder.
    /// </summary>
    internal class ReportFontResolver : IFontResolver
    {
        private const string RegularFace = "Report#Regular";
        private const string BoldFace = "Report#Bold";

        private const string LinuxFontsFolder = "/usr/share/fonts/truetype/dejavu";

        private static readonly string WindowsFontsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // Every family gets the same face and italic is ignored, so italic text comes out
            // upright.
            return new FontResolverInfo(isBold ? BoldFace : RegularFace);
        }

        public byte[] GetFont(string faceName)
        {
            TorbebexLogger.GetLogger.Debug("Method: GetFont {0} - Started", faceName);

            // Any face name other than BoldFace gets the regular files.
            var candidates = faceName == BoldFace
                ? new[] { Path.Combine(LinuxFontsFolder, "DejaVuSans-Bold.ttf"), Path.Combine(WindowsFontsFolder, "arialbd.ttf") }
                : new[] { Path.Combine(LinuxFontsFolder, "DejaVuSans.ttf"), Path.Combine(WindowsFontsFolder, "arial.ttf") };
            // The Linux file is tried first, so DejaVu wins where both exist; with neither,
            // GetFont throws.
            var file = candidates.FirstOrDefault(File.Exists);
            if (file == null)
            {
                throw new FileNotFoundException("No font for the report: " + string.Join(", ", candidates));
            }

            TorbebexLogger.GetLogger.Debug("Method: GetFont {0} - Finished", file);
            return File.ReadAllBytes(file);
        }
    }
}
