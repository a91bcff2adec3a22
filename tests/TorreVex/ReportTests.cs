/*
 * Drives RTFheard's report writers on IR files written by IrFile, then checks the text of the
 * output. Templates is static state that the reports read, so the constructor resets the units to
 * °C and m, and each test sets the project fields, Savepath and type it needs before writing. Each
 * writer runs on a pool thread through Write, so a report that stops on a message box fails after
 * two minutes instead of hanging the run. PDFs are searched through their page content streams,
 * and RTFs are read as plain text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using iTextSharp.text.pdf;
using IRImageView;
using itext_4._2._0;
using Xunit;

namespace TorreVex.Tests
{
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// xunit creates a new instance for each test, so each test writes into its own folder,
        /// which Dispose then deletes with its contents.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "TorreVexReports" + Guid.NewGuid().ToString("N"));

        public ReportTests()
        {
            Directory.CreateDirectory(dir);
            Templates.TempUnit = Templates.PdfTempUnit = "°C";
            Templates.LengthUnit = "m";
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A failing report shows a message box, which waits for a click; the test fails instead.
        /// </summary>
        static void Write(Action report)
        {
            // Wait returns false once the timeout passes, which fails the assertion with the given
            // message.
            Assert.True(Task.Run(report).Wait(120000), "the report did not finish");
        }

        static string PdfText(string path)
        {
            PdfReader reader = new PdfReader(path);
            StringBuilder text = new StringBuilder();
            // Page numbers in PdfReader start at 1, hence the loop bounds. Decoding the content
            // bytes as code page 1252 lets plain strings be found wherever the PDF writes them as
            // literal text operands.
            for (int i = 1; i <= reader.NumberOfPages; i++)
                text.Append(Encoding.GetEncoding(1252).GetString(reader.GetPageContent(i)));
            reader.Close();
            return text.ToString();
        }

        /// <summary>
        /// The numbers come from IrFile's header: emissivity 0.95, humidity 50, distance 1.5 shown
        /// with the metre unit set in the constructor, and the saved date and time as two separate
        /// strings.
        /// </summary>
        static readonly string[] Expected = { "Plant survey", "Thermal image", "General", "a.irt", "b.irt", "0.95", "2024-01-02",
            "03:04:05", "50%", "1.5m", "Analysis", "Point 1", "Line 1", "Area 1", "Object", "Reflected" };

        [Fact]
        public void CreatePDF2AndCreateRTF2WriteTheCoverTheFilesDataAndTheirAnalysis()
        {
            Dictionary<string, RmaImage> dic = new Dictionary<string, RmaImage>();
            foreach (string name in new[] { "a.irt", "b.irt" })
            {
                string path = IrFile.WriteScene(Path.Combine(dir, name));
                dic.Add(path, new RmaImage(path, "Header of " + name));
            }
            Templates.ProjectName = "Plant survey";

            // Savepath is where each writer puts its output, so it is set again before the RTF
            // call.
            Templates.Savepath = Path.Combine(dir, "a.pdf");
            Write(() => new RTFheard().CreatePDF2(dic, new Dictionary<string, string>()));
            string pdf = PdfText(Templates.Savepath);
            Templates.Savepath = Path.Combine(dir, "a.rtf");
            Write(() => new RTFheard().CreateRTF2(dic, new Dictionary<string, string>()));
            string rtf = File.ReadAllText(Templates.Savepath);

            foreach (string text in Expected)
            {
                Assert.Contains(text, pdf);
                Assert.Contains(text, rtf);
            }
            // Only the RTF is checked for the per-image header.
            Assert.Contains("Header of b.irt", rtf);
        }

        [Fact]
        public void WpfCreatRTFWritesTheTablesAndASubjectThatReopensToTheSameFields()
        {
            string path = IrFile.WriteScene(Path.Combine(dir, "c.irt"));
            IRPictureBoxLibrary irbox = new IRPictureBoxLibrary();
            irbox.OpenImage(path);
            Dictionary<string, RmaImage> dic = new Dictionary<string, RmaImage> { { path, new RmaImage(path, "") } };
            Dictionary<string, string> comment = new Dictionary<string, string> { { "Description", "Roof, north side" }, { "Comment", "Twice" } };
            // As MainWindow.setinfo fills Templates.
            Templates.clearComplete();
            Templates.type = 2;
            Templates.ProjectName = "Roof";
            // The date is stored verbatim, and the subject check below expects exactly this string
            // back.
            Templates.MeasurementDate = "1/2/2024 3:04:05 AM";
            Templates.ReportDate = "2024-02-03";
            Templates.Model = "IR160";
            Templates.SerialNum = "SN0001";
            Templates.Manufacturer = "Maker";
            Templates.CusName = "Ann";
            Templates.CusAddress = "1 Road";
            Templates.CusCity = "Town";
            Templates.MeasureName = "Bob";
            Templates.MeasureAddress = "2 Road";
            Templates.MeasureCity = "City";
            Templates.CompanyName = "Co";
            Templates.CompanyAddress = "3 Road";
            Templates.CompanyCity = "Port";
            Templates.CompanyTel = "123";
            Templates.CompanyEMial = "a@b.c";
            // A 12 x 8 logo, so the image decoded from the subject can be matched by its size.
            Templates.Logo = new Bitmap(12, 8);
            Templates.Savepath = Path.Combine(dir, "c.rtf");

            Write(() => new RTFheard().WpfCreatRTF(dic, comment, irbox));

            string s = Encoding.UTF8.GetString(File.ReadAllBytes(Templates.Savepath));
            foreach (string text in new[] { "Point 1", "Line 1", "Area 1", "Max", "Average", "Roof, north side", "Twice" })
                Assert.Contains(text, s);
            // MainWindow.btnReportOpen_Click_1's reading.
            s = s.Substring(s.IndexOf("subject <"));
            // The 9 skips the "subject <" prefix. The length ends at the first ">", which leaves
            // only the Base64 text between the brackets.
            s = s.Substring(9, s.IndexOf(">") - 9);
            s = Encoding.UTF8.GetString(Convert.FromBase64String(s));
            // Every piece except the last is Key:value. The last is a second Base64 block
            // describing the files.
            string[] ss = s.Split(';');
            Hashtable projectsHash = new Hashtable();
            for (int i = 0; i < ss.Length - 1; i++)
            {
                // Splitting at the first colon only keeps values such as "1/2/2024 3:04:05 AM"
                // whole.
                string[] s2 = ss[i].Split(new char[] { ':' }, 2);
                projectsHash.Add(s2[0], s2[1]);
            }
            string ss1 = Encoding.UTF8.GetString(Convert.FromBase64String(ss[ss.Length - 1]));
            // The first comma-separated entry is key=path, with backslashes written doubled, so
            // halving them must give back the original path.
            Assert.Equal(path, ss1.Split(',')[0].Split('=')[1].Replace("\\\\", "\\"));
            // These are the names the subject stores, which differ from some Templates members,
            // e.g. Manufacture for Manufacturer and ComEmail for CompanyEMial.
            string[] fields = { "Type", "2", "ProjectName", "Roof", "MeasurementDate", "1/2/2024 3:04:05 AM", "ReportDate", "2024-02-03",
                "Model", "IR160", "SerialNum", "SN0001", "Manufacture", "Maker", "CusName", "Ann", "CusAddress", "1 Road",
                "CusCity", "Town", "MeasureName", "Bob", "MeasureAddress", "2 Road", "MeasureCity", "City", "ComName", "Co",
                "ComAddress", "3 Road", "ComCity", "Port", "ComTel", "123", "ComEmail", "a@b.c",
                "Description", "Roof, north side", "Comment", "Twice" };
            for (int i = 0; i < fields.Length; i += 2)
                Assert.Equal(fields[i + 1], projectsHash[fields[i]]);
            // The logo is stored inside the subject as a Base64-encoded image.
            using (Image logo = Image.FromStream(new MemoryStream(Convert.FromBase64String(projectsHash["Logo"].ToString()))))
                Assert.Equal(new Size(12, 8), logo.Size);
        }

        [Fact]
        public void WpfCreatePDFAnalysesEachImageOfSeveralFromItsOwnFile()
        {
            // a is the 160 x 120 scene and b is the 4 x 3 image, and both have an area 1.
            string a = IrFile.WriteScene(Path.Combine(dir, "a.irt")), b = IrFile.Write();
            Dictionary<string, RmaImage> dic = new Dictionary<string, RmaImage> { { a, new RmaImage(a, "") }, { b, new RmaImage(b, "") } };
            Templates.clearComplete();
            Templates.type = 2;
            Templates.Savepath = Path.Combine(dir, "ab.pdf");

            // Only a is loaded into the box, so b's figures can only come from reading b's own
            // file.
            Write(() => new RTFheard().WpfCreatePDF(dic, new Dictionary<string, string>(), IrFile.Open(a)));

            // The areas' averages: a's in its section, then b's in the next (IrFile.Write: 21, 22.44, 25, 30).
            string pdf = PdfText(Templates.Savepath);
            // IndexOf returns -1 for a missing value, which falls outside the range. So this
            // checks both that a's average appears and that it comes before b's section.
            Assert.InRange(pdf.IndexOf("(30.2\u00b0C)"), 0, pdf.IndexOf("Details 2:"));
            // b's area 1 covers (1,0) to (2,1): (21 + 22.44 + 25 + 30) / 4 = 24.61, printed to one
            // decimal.
            Assert.Contains("(24.6\u00b0C)", pdf.Substring(pdf.IndexOf("Details 2:")));
        }

        [Fact]
        public void TemplatesConvertTemperaturesAndLengthsBothWays()
        {
            // GetTemp converts from Celsius, or from the unit given, into TempUnit, and ToCelsius
            // converts back. With °F, 100 °C gives 100 × 1.8 + 32 = 212.
            Templates.TempUnit = "°F";
            Assert.Equal(212f, Templates.GetTemp(100f), 3);
            // 273.15 K is 0 °C, hence 32 °F.
            Assert.Equal(32f, Templates.GetTemp(273.15f, "K"), 3);
            Assert.Equal(100f, Templates.ToCelsius(212f, "°F"), 3);
            Templates.TempUnit = "K";
            Assert.Equal(273.15f, Templates.GetTemp(0f), 3);
            Assert.Equal(373.15f, Templates.GetTemp(212f, "°F"), 3);
            Assert.Equal(-273.15f, Templates.ToCelsius(0f, "K"), 3);
            Templates.TempUnit = "°C";
            // With °C, 300 K gives 300 − 273.15 = 26.85.
            Assert.Equal(26.85f, Templates.GetTemp(300f, "K"), 3);

            Templates.LengthUnit = "ft";
            // 3.048 m / 0.3048 = 10 ft, and a length already given in ft stays at 10.
            Assert.Equal(10f, Templates.GetLength(3.048f), 3);
            Assert.Equal(10f, Templates.GetLength(10f, "ft"), 3);
            Templates.LengthUnit = "m";
            // Back in metres, 10 ft × 0.3048 = 3.048.
            Assert.Equal(3.048f, Templates.GetLength(10f, "ft"), 3);
            Assert.Equal(1.5f, Templates.ToMetres(1.5f, "m"), 3);
        }
    }
}
