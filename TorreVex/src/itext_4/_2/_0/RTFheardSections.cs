/*
 * Writes thermal image reports as PDF or RTF with iTextSharp. Each public Create method first
 * calls OpenDocument, which loads the shared baseFont, opens the file at Templates.Savepath,
 * attaches the writer, header and footer, and writes the cover page. It then adds sections in a
 * fixed order through PDFBaseInformation, PDFfast and PDFanalysis or WpfRTFanalysis, closes the
 * document, and closes the stream in a finally block. Fontt reads the static baseFont, so every
 * section needs OpenDocument to have run first. RTF reports also carry a base64 subject built by
 * Subject, and any failure is shown in a message box instead of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.rtf;
using IRImageView;

namespace itext_4._2._0
{
    internal partial class RTFheard
    {
        #region 报告文字
        // The texts of the reports. App.StringInit sets them from the language dictionary in use;
        // until it runs they are English.
        public static string strMeasurementDate = "Measurement date";
        public static string strReportDate = "Report date";
        public static string strDataReport = "Report data";
        public static string strMeasureName = "Measurement site";
        public static string strMeasureAddress = "Site address";
        public static string strMeasureCity = "Site city";
        public static string strProjectTitle = "Project title";
        public static string strTempDiffValue = "Difference";
        public static string strAvgValue = "Average";
        public static string strDescription = "Description";
        public static string strModel = "Model";
        public static string strManufacture = "Manufacturer";
        public static string strInstrument = "Instrument";
        public static string strSerial = "Serial number";
        public static string strComInfo = "Company";
        public static string strComName = "Company name";
        public static string strComAddress = "Address";
        public static string strComCity = "City";
        public static string strComTel = "Telephone";
        public static string strComMail = "E-mail";
        public static string strOperator = "Operator";
        public static string strCusInfo = "Customer";
        public static string strCusName = "Customer name";
        public static string strCusAddress = "Customer address";
        public static string strCusCity = "Customer city";
        public static string strCusTel = "Telephone";
        public static string strCusFax = "Fax";
        public static string strCusMail = "E-mail";
        public static string strThermalImage = "Thermal image";
        public static string strVisibleImage = "Visible image";
        public static string strGeneral = "General";
        public static string strFileName = "File name";
        public static string strEmis = "Emissivity";
        public static string strSaveDate = "Date";
        public static string strAmbient = "Ambient temperature";
        public static string strSaveHour = "Time";
        public static string strRelf = "Reflected temperature";
        public static string strMaxTemp = "Maximum temperature";
        public static string strHum = "Humidity";
        public static string strMinTemp = "Minimum temperature";
        public static string strDistance = "Distance";
        public static string strComments = "Comments";
        public static string strMaxValue = "Max";
        public static string strMinValue = "Min";
        public static string strAdvanced = "Analysis";
        public static string strDetails = "Details";
        public static string strObjName = "Object";
        public static string strTemp = "Temperature";
        /// <summary>
        /// The second forms of Emissivity, Reflected, Ambient, Distance and Humidity are separate
        /// fields, so a language can give them texts that differ from the General table's labels.
        /// </summary>
        public static string strEmis2 = "Emissivity";
        public static string strRelf2 = "Reflected";
        public static string strAmbient2 = "Ambient";
        public static string strDistance2 = "Distance";
        public static string strHum2 = "Humidity";
        public static string strPoint = "Point";
        public static string strLine = "Line";
        public static string strArea = "Area";
        public static string strTempDiff = "Difference";
        public static string strStart = "Start";
        public static string strEnd = "End";
        #endregion

        /// <summary>
        /// The font of every text of the report being written; LoadBaseFont sets it first.
        /// </summary>
        private static BaseFont baseFont;

        #region 字体、页眉、页脚
        /// <summary>
        /// The font named by Templates.fontName from the system fonts folder (e.g. arial.ttf,
        /// simsun.ttc), or Helvetica when that folder has no such file.
        /// </summary>
        private static BaseFont LoadBaseFont()
        {
            // The lookup covers only the system fonts folder, never the program's own folder.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            // A .ttf file is tried before a .ttc file of the same name.
            string file = Path.Combine(folder, Templates.fontName + ".ttf");
            if (File.Exists(file))
                return BaseFont.CreateFont(file, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
            file = Path.Combine(folder, Templates.fontName + ".ttc");
            if (File.Exists(file))
                return BaseFont.CreateFont(file + ",0", BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
            // Helvetica with WINANSI covers only the WinAnsi character set and is not embedded.
            return BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, BaseFont.NOT_EMBEDDED);
        }

        /// <summary>
        /// 1 body text, 2 the cover title, 3 headings.
        /// </summary>
        private static Font Fontt(int n)
        {
            // Any n other than 2 or 3, including 1, gives 9 pt body text. Each call builds a new
            // Font on baseFont, so LoadBaseFont must already have set it.
            switch (n)
            {
                case 2:
                    return new Font(baseFont, 26, Font.BOLD);
                case 3:
                    return new Font(baseFont, 11, Font.BOLD);
                default:
                    return new Font(baseFont, 9, Font.NORMAL);
            }
        }

        /// <summary>
        /// The page header: the logo, then the company name.
        /// </summary>
        private static Phrase HeadTable()
        {
            Phrase phrase = new Phrase();
            // The logo is optional; without one the header holds only the company name.
            if (Templates.Logo != null)
            {
                Image logo = Image.GetInstance(ImageBytes(Templates.Logo, ImageFormat.Png));
                // ScaleToFit keeps the aspect ratio inside 90 by 30 points: a 300x100 logo becomes
                // 90x30, and a 600x100 logo becomes 90x15.
                logo.ScaleToFit(90f, 30f);
                // A Chunk built from an image with offsets 0,0 places the logo inline on the
                // header line, before the name.
                phrase.Add(new Chunk(logo, 0, 0));
            }
            phrase.Add(new Chunk("   " + Templates.CompanyName, Fontt(1)));
            return phrase;
        }

        /// <summary>
        /// The page footer: the page number, centred.
        /// </summary>
        private static HeaderFooter Foot()
        {
            // Passing true as the second argument numbers the footer: iText appends the page
            // number to the empty phrase, so the footer shows only the number.
            HeaderFooter footer = new HeaderFooter(new Phrase("", Fontt(1)), true);
            // Without this the HeaderFooter draws its default border lines.
            footer.Border = Rectangle.NO_BORDER;
            footer.Alignment = Element.ALIGN_CENTER;
            return footer;
        }

        /// <summary>
        /// A System.Drawing image encoded in the given format, as iText takes images.
        /// </summary>
        private static byte[] ImageBytes(System.Drawing.Image image, ImageFormat format)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, format);
                // ToArray copies the bytes out before the using block disposes the stream.
                return stream.ToArray();
            }
        }
        #endregion

        #region 报告内容
        /// <summary>
        /// The report fields of Templates: project, dates, instrument, customer and company.
        /// </summary>
        private static void PDFBaseInformation(Document document)
        {
            document.Add(new Paragraph(strDataReport, Fontt(3)));
            document.Add(new Paragraph(" "));
            // There are two columns with relative widths of 35 and 65, and Width is in percent of
            // the page's text width.
            Table table = new Table(2);
            table.SetWidths(new int[] { 35, 65 });
            table.Width = 100;
            table.Padding = 3;
            AddRow(table, strProjectTitle, Templates.ProjectName);
            AddRow(table, strMeasurementDate, Templates.MeasurementDate);
            AddRow(table, strReportDate, Templates.ReportDate);
            // A span of 2 makes the heading fill a whole row, so the label/value pairs after it
            // stay aligned.
            AddHeading(table, strInstrument, 2);
            AddRow(table, strModel, Templates.Model);
            AddRow(table, strSerial, Templates.SerialNum);
            AddRow(table, strManufacture, Templates.Manufacturer);
            AddHeading(table, strCusInfo, 2);
            AddRow(table, strCusName, Templates.CusName);
            AddRow(table, strCusAddress, Templates.CusAddress);
            AddRow(table, strCusCity, Templates.CusCity);
            AddRow(table, strMeasureName, Templates.MeasureName);
            AddRow(table, strMeasureAddress, Templates.MeasureAddress);
            AddRow(table, strMeasureCity, Templates.MeasureCity);
            AddHeading(table, strComInfo, 2);
            AddRow(table, strComName, Templates.CompanyName);
            AddRow(table, strComAddress, Templates.CompanyAddress);
            AddRow(table, strComCity, Templates.CompanyCity);
            AddRow(table, strComTel, Templates.CompanyTel);
            AddRow(table, strComMail, Templates.CompanyEMial);
            document.Add(table);
            // The page break makes the image section start on a new page.
            document.NewPage();
        }

        /// <summary>
        /// Per image: the thermal and the visible picture, the image's header text and the
        /// measurement conditions of its file; then the Description and Comment texts, if given.
        /// </summary>
        private static void PDFfast(Document document, Dictionary<string, RmaImage> dic, Dictionary<string, string> comment)
        {
            // Images are written in the dictionary's enumeration order. Subject numbers pos in
            // this same order.
            foreach (RmaImage rima in dic.Values)
            {
                IRMeterLibrary.IrImageLibrary lib = rima.IrBox.IRImageLibrary;
                IRMeterLibrary.IR160struct.IR_Header_t irHeader = lib.IRHeader;
                string unit = Templates.PdfTempUnit;

                Table table1 = new Table(2);
                table1.Width = 100;
                table1.Padding = 5;
                table1.DefaultCell.HorizontalAlignment = Cell.ALIGN_CENTER;
                table1.AddCell(new Phrase(strThermalImage, Fontt(3)));
                table1.AddCell(new Phrase(strVisibleImage, Fontt(3)));
                // The thermal picture comes from the picture box's draw image and is encoded as
                // JPEG. ScaleToFit keeps its ratio, so 320x240 becomes 220x165.
                Image img = Image.GetInstance(ImageBytes(rima.IrBox.GetIRDrawImage(), ImageFormat.Jpeg));
                img.ScaleToFit(220f, 180f);
                table1.AddCell(new Cell(img));
                if (lib.VisibleImage != null)
                {
                    Image visible = Image.GetInstance(ImageBytes(lib.VisibleImage, ImageFormat.Jpeg));
                    visible.ScaleToFit(220f, 180f);
                    table1.AddCell(new Cell(visible));
                }
                else
                {
                    // The empty cell keeps the row at two cells when the file has no visible
                    // image.
                    table1.AddCell(new Phrase(""));
                }
                document.Add(table1);
                document.Add(new Paragraph(rima.Header, Fontt(1)));
                document.Add(new Paragraph(" "));

                // Save_Time is yyyyMMddHHmmss; any other text is shown as it is.
                string saveTime = lib.FilePara.Save_Time.TrimEnd('\0');
                string saveDate = saveTime, saveHour = "";
                DateTime time;
                // A matching 14-digit text splits into a yyyy-MM-dd date and an HH:mm:ss time. On
                // failure the whole text goes into the date cell and the time cell stays empty.
                if (DateTime.TryParseExact(saveTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                {
                    saveDate = time.ToString("yyyy-MM-dd");
                    saveHour = time.ToString("HH:mm:ss");
                }
                // Each AddRow fills two of the four cells, so calls pair up into rows: file name
                // with emissivity, date with ambient, time with reflected, maximum with humidity,
                // and minimum with distance. Changing the order of the calls moves values between
                // columns.
                Table table2 = new Table(4);
                table2.SetWidths(new int[] { 22, 28, 22, 28 });
                table2.Width = 100;
                table2.Padding = 3;
                AddHeading(table2, strGeneral, 4);
                AddRow(table2, strFileName, Path.GetFileName(rima.Path));
                // "0.##" drops trailing zeros: 0.95 stays "0.95", 0.90 becomes "0.9", and 1
                // becomes "1".
                AddRow(table2, strEmis, irHeader.Emiss.ToString("0.##"));
                AddRow(table2, strSaveDate, saveDate);
                // As in the analysis tables, a zero ambient temperature or humidity is not recorded.
                AddRow(table2, strAmbient, irHeader.Env == 0 ? "-" : Templates.GetTemp(irHeader.Env).ToString("0.#") + unit);
                AddRow(table2, strSaveHour, saveHour);
                AddRow(table2, strRelf, Templates.GetTemp(irHeader.Ref_Temp).ToString("0.#") + unit);
                // The maximum and minimum are taken from lib.RectMaxTemp and RectMinTemp and
                // converted by Templates.GetTemp.
                AddRow(table2, strMaxTemp, Templates.GetTemp(lib.RectMaxTemp).ToString("0.#") + unit);
                AddRow(table2, strHum, irHeader.Humid == 0 ? "-" : irHeader.Humid + "%");
                AddRow(table2, strMinTemp, Templates.GetTemp(lib.RectMinTemp).ToString("0.#") + unit);
                AddRow(table2, strDistance, Templates.GetLength(irHeader.Dist).ToString("0.#") + Templates.LengthUnit);
                document.Add(table2);
                document.Add(new Paragraph(" "));
            }
            string text;
            // A missing key skips its section, but a key present with empty text still writes the
            // heading.
            if (comment.TryGetValue("Description", out text))
            {
                document.Add(new Paragraph(strDescription, Fontt(3)));
                document.Add(new Paragraph(text, Fontt(1)));
                document.Add(new Paragraph(" "));
            }
            if (comment.TryGetValue("Comment", out text))
            {
                document.Add(new Paragraph(strComments, Fontt(3)));
                document.Add(new Paragraph(text, Fontt(1)));
            }
        }

        /// <summary>
        /// The analysis of each image, from its own picture box, each on its own pages.
        /// </summary>
        private static void PDFanalysis(Document document, Dictionary<string, RmaImage> dic)
        {
            // ii counts images so that a page break falls between images and never after the last
            // one; three images give two breaks.
            int ii = 1;
            foreach (RmaImage rima in dic.Values)
            {
                // Each image goes to WpfRTFanalysis as a one-entry dictionary together with its
                // own picture box.
                Dictionary<string, RmaImage> one = new Dictionary<string, RmaImage>();
                one.Add(rima.Path, rima);
                WpfRTFanalysis(document, one, rima.IrBox);
                if (ii != dic.Count)
                {
                    document.NewPage();
                }
                ii++;
            }
        }

        private static void AddHeading(Table table, string text, int colspan)
        {
            Cell cell = new Cell(new Phrase(text, Fontt(3)));
            cell.Colspan = colspan;
            table.AddCell(cell);
        }

        /// <summary>
        /// The call adds two cells, which is a full row in a two-column table and half a row in the
        /// four-column table.
        /// </summary>
        private static void AddRow(Table table, string label, string value)
        {
            table.AddCell(new Phrase(label, Fontt(1)));
            table.AddCell(new Phrase(value, Fontt(1)));
        }

        /// <summary>
        /// The temperatures along a line, as a chart.
        /// </summary>
        private static System.Drawing.Image Graph(IRPictureBoxLibrary irbox, DrawIRObj.IRLineObj line)
        {
            // The WinForms chart control is created off screen at 800x600 pixels, rendered with
            // GetImage, and disposed by the using block.
            using (ZedGraph.ZedGraphControl zed = new ZedGraph.ZedGraphControl())
            {
                zed.Size = new System.Drawing.Size(800, 600);
                // The object's Index is converted to an int and passed to LineGraph with the
                // line's TempList.
                myZedGraph.myGraph.LineGraph(zed, line.TempList, Convert.ToInt32(line.Index));
                return zed.GetImage();
            }
        }

        /// <summary>
        /// The temperatures inside an area, as a five-band histogram in the palette's colours.
        /// </summary>
        private static System.Drawing.Image Graph(IRPictureBoxLibrary irbox, DrawIRObj.IRRectObj rect, int[,] colorArray)
        {
            // RectGraph counts values it reads as ushort: each temperature goes in as tenths of a
            // degree above the image's lowest temperature, which fits and keeps the order.
            List<int> data = new List<int>();
            // The offset base is the whole image's lowest temperature, not the area's own, so
            // every area value is at least zero.
            float minTemp = irbox.IRImageLibrary.RectMinTemp;
            foreach (float temp in rect.TempList)
                data.Add((int)Math.Round((temp - minTemp) * 10));
            using (ZedGraph.ZedGraphControl zed = new ZedGraph.ZedGraphControl())
            {
                zed.Size = new System.Drawing.Size(800, 600);
                // The area's own maximum and minimum go in unshifted, next to the shifted data.
                myZedGraph.myGraph.RectGraph(zed, data, rect.Tempobj.MaxTemp, rect.Tempobj.MinTemp, colorArray, Convert.ToInt32(rect.Index));
                return zed.GetImage();
            }
        }
        #endregion

        #region 创建报告
        /// <summary>
        /// The report file being written: document.Close closes it, a report that fails closes it
        /// in its finally.
        /// </summary>
        private FileStream stream;

        /// <summary>
        /// Opens the report file at Templates.Savepath as PDF or RTF (an RTF with the subject given),
        /// with header and footer, and writes the cover page.
        /// </summary>
        private Document OpenDocument(bool rtf, string subject)
        {
            // The page is A4 with 50-point margins on all four sides.
            Document document = new Document(PageSize.A4, 50, 50, 50, 50);
            // baseFont is set here, before HeadTable and Foot call Fontt.
            baseFont = LoadBaseFont();
            // FileMode.Create replaces any existing file at the path. The stream is kept in the
            // field so the caller's finally can close it.
            stream = new FileStream(Templates.Savepath, FileMode.Create);
            if (rtf)
            {
                RtfWriter2.GetInstance(document, stream);
                // Only RTF reports get the subject, which btnReportOpen_Click_1 reads back.
                document.AddSubject(subject);
            }
            else
            {
                PdfWriter.GetInstance(document, stream);
            }
            // false means no page number in the header, unlike the footer.
            HeaderFooter header = new HeaderFooter(HeadTable(), false);
            header.Border = 0;
            document.Header = header;
            document.Footer = Foot();
            // Header and footer are set before Open so the first page has them too.
            document.Open();
            // Twenty blank paragraphs push the title down the cover page.
            for (int i = 0; i < 20; i++)
            {
                document.Add(new Paragraph(" "));
            }
            Paragraph p1 = new Paragraph(Templates.ProjectName, Fontt(2));
            p1.Alignment = Element.ALIGN_CENTER;
            document.Add(p1);
            document.NewPage();
            return document;
        }

        private static string Base64(string text)
        {
            // The text is UTF-8 encoded before base64, so any characters survive the round trip.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private static string LogoText()
        {
            // The logo is PNG bytes in base64, or an empty value when there is no logo.
            return Templates.Logo == null ? "" : Convert.ToBase64String(ImageBytes(Templates.Logo, ImageFormat.Png));
        }

        /// <summary>
        /// The RTF subject btnReportOpen_Click_1 reads back: "&lt;" + base64 of the "key:value;" list,
        /// whose last segment is the base64 of "path=..,header=..,pos=..;" for each image in report
        /// order, + "&gt;". Backslashes are doubled in that list, as the reader halves them.
        /// </summary>
        private static string Subject(string[] pairs, Dictionary<string, RmaImage> dic)
        {
            // pairs alternates key and value and must have an even length:
            // {"Type","1","Title","X"} gives "Type:1;Title:X;".
            StringBuilder list = new StringBuilder();
            for (int i = 0; i < pairs.Length; i += 2)
                list.AppendFormat("{0}:{1};", pairs[i], pairs[i + 1]);
            StringBuilder images = new StringBuilder();
            int pos = 1;
            // pos starts at 1 and follows the dictionary's enumeration order, the same order
            // PDFfast writes the images in.
            foreach (RmaImage rima in dic.Values)
                images.AppendFormat("path={0},header={1},pos={2};", rima.Path.Replace("\\", "\\\\"), rima.Header.Replace("\\", "\\\\"), pos++);
            // The image list is appended without a key, so it is always the last segment.
            list.Append(Base64(images.ToString()));
            return "<" + Base64(list.ToString()) + ">";
        }

        /// <summary>
        /// The subject of a report project (any type but 2): title, font and logo.
        /// </summary>
        private static string ProjectSubject(Dictionary<string, RmaImage> dic)
        {
            // Type 1 marks a report project, and its subject keeps only title, font and logo
            // besides the images.
            return Subject(new string[] { "Type", "1", "Title", Templates.ProjectName, "Font", Templates.fontName, "Logo", LogoText() }, dic);
        }

        /// <summary>
        /// 创建RTF: as CreatePDF2.
        /// </summary>
        public void CreateRTF2(Dictionary<string, RmaImage> dic, Dictionary<string, string> comment)
        {
            try
            {
                // The sections are the cover, the report fields, the images with their texts, then
                // the analysis starting on a new page.
                Document document = OpenDocument(true, ProjectSubject(dic));
                PDFBaseInformation(document);
                PDFfast(document, dic, comment);
                document.NewPage();
                PDFanalysis(document, dic);
                document.Close();
            }
            catch (Exception x)
            {
                // The error is shown and not rethrown, so the caller cannot tell a failed report
                // from a finished one.
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            finally
            {
                // The stream is closed here even when document.Close was never reached, which
                // covers a failure partway through. Closing it a second time after document.Close
                // does no harm.
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// 创建RTF: a report project, as CreatePDF.
        /// </summary>
        public void CreateRTF(Dictionary<string, RmaImage> dic, Dictionary<string, string> comment)
        {
            try
            {
                // This report has only the cover and the image pages, without the report fields or
                // the analysis.
                Document document = OpenDocument(true, ProjectSubject(dic));
                PDFfast(document, dic, comment);
                document.Close();
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// The single-image report as PDF: the report fields, the image with the Description and
        /// Comment texts, and the analysis of the picture box.
        /// </summary>
        public void WpfCreatePDF(Dictionary<string, RmaImage> dic, Dictionary<string, string> comment, IRPictureBoxLibrary irbox)
        {
            try
            {
                // A PDF gets no subject, so only RTF reports can be read back.
                Document document = OpenDocument(false, null);
                PDFBaseInformation(document);
                PDFfast(document, dic, comment);
                document.NewPage();
                WpfRTFanalysis(document, dic, irbox);
                document.Close();
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// The single-image report as RTF, as WpfCreatePDF; its subject (type 2) keeps the report
        /// fields, the Description and Comment texts, the logo and the image path.
        /// </summary>
        public void WpfCreatRTF(Dictionary<string, RmaImage> dic, Dictionary<string, string> comment, IRPictureBoxLibrary irbox)
        {
            try
            {
                // The subject is built before the file is opened, and comment["Description"] and
                // comment["Comment"] throw if either key is missing, unlike PDFfast's TryGetValue.
                // The failure is caught below, and no file is created.
                string subject = Subject(new string[] {
                    "Type", "2", "ProjectName", Templates.ProjectName, "MeasurementDate", Templates.MeasurementDate,
                    "ReportDate", Templates.ReportDate, "Model", Templates.Model, "SerialNum", Templates.SerialNum,
                    "Manufacture", Templates.Manufacturer, "CusName", Templates.CusName, "CusAddress", Templates.CusAddress,
                    "CusCity", Templates.CusCity, "MeasureName", Templates.MeasureName, "MeasureAddress", Templates.MeasureAddress,
                    "MeasureCity", Templates.MeasureCity, "ComName", Templates.CompanyName, "ComAddress", Templates.CompanyAddress,
                    "ComCity", Templates.CompanyCity, "ComTel", Templates.CompanyTel, "ComEmail", Templates.CompanyEMial,
                    "Description", comment["Description"], "Comment", comment["Comment"], "Logo", LogoText() }, dic);
                Document document = OpenDocument(true, subject);
                PDFBaseInformation(document);
                PDFfast(document, dic, comment);
                document.NewPage();
                // The analysis uses the passed picture box for every entry of dic, where
                // PDFanalysis uses each image's own box.
                WpfRTFanalysis(document, dic, irbox);
                document.Close();
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }
        #endregion
    }
}
