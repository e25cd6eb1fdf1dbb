// Stand-in for Word's interop assembly (Microsoft.Office.Interop.Word) for AGENGINE.
// Word itself is not rebuilt here: this works on the .docx package (a zip) directly,
// editing the text of word/document.xml. Only the members AGENGINE calls are provided.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
            Selection = new Selection(this);
        }

        public Documents Documents { get; }
        public Selection Selection { get; }
        public Document ActiveDocument { get; internal set; }

        public void Quit() => ActiveDocument = null;
    }

    public class Documents
    {
        private readonly Application app;
        internal Documents(Application app) => this.app = app;

        // Loads the package and its word/document.xml; the document becomes the active one.
        public Document Open(string FileName)
        {
            var doc = new Document(FileName);
            app.ActiveDocument = doc;
            return doc;
        }
    }

    public class Document
    {
        private const string MainPart = "word/document.xml";
        private readonly byte[] package;   // the opened .docx as read at Open

        internal Document(string path)
        {
            FullName = path;
            package = File.ReadAllBytes(path);
            using (var zip = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
            {
                var entry = zip.GetEntry(MainPart) ?? throw new InvalidDataException(path + " has no " + MainPart);
                using (var reader = new StreamReader(entry.Open(), Encoding.UTF8))
                    Xml = reader.ReadToEnd();
            }
        }

        public string FullName { get; }
        internal string Xml { get; set; }   // text of word/document.xml

        // Writes a copy of the opened package with word/document.xml replaced by the edited text.
        public void SaveAs(string FileName = null)
        {
            string target = FileName ?? FullName;
            using (var ms = new MemoryStream())
            {
                ms.Write(package, 0, package.Length);
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Update, leaveOpen: true))
                {
                    zip.GetEntry(MainPart)?.Delete();
                    using (var writer = new StreamWriter(zip.CreateEntry(MainPart).Open(), new UTF8Encoding(false)))
                        writer.Write(Xml);
                }
                File.WriteAllBytes(target, ms.ToArray());
            }
        }
    }

    public class Selection
    {
        internal Selection(Application app) => Find = new Find(app);
        public Find Find { get; }
    }

    public class Find
    {
        private readonly Application app;
        internal Find(Application app) => this.app = app;

        // Word's parameter order. Only FindText, ReplaceWith and Replace are used
        // (Replace: 0 = none, 1 = first occurrence, 2 = all); the match options are ignored
        // and the search is ordinal, over element text only (not tags). Returns whether found.
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord,
            ref object MatchWildcards, ref object MatchSoundsLike, ref object MatchAllWordForms,
            ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith,
            ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            Document doc = app.ActiveDocument ?? throw new InvalidOperationException("No document is open.");
            string find = Escape(Convert.ToString(FindText));
            if (find.Length == 0) return false;
            string with = Escape(Convert.ToString(ReplaceWith));
            int mode = Replace == null ? 0 : Convert.ToInt32(Replace);

            string xml = doc.Xml;
            var sb = new StringBuilder();
            int pos = 0, at = 0;
            bool found = false;
            while ((at = xml.IndexOf(find, at, StringComparison.Ordinal)) >= 0)
            {
                if (xml.LastIndexOf('<', at) > xml.LastIndexOf('>', at)) { at++; continue; } // inside a tag
                found = true;
                if (mode == 0) break;
                sb.Append(xml, pos, at - pos).Append(with);
                pos = at = at + find.Length;
                if (mode == 1) break;
            }
            if (found && mode != 0) doc.Xml = sb.Append(xml, pos, xml.Length - pos).ToString();
            return found;
        }

        private static string Escape(string s) =>
            (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
    }
}
