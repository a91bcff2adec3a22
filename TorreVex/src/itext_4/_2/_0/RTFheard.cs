/*
 * Builds a PDF report of thermal images with iTextSharp. CreatePDF and CreatePDF2 open an A4
 * document on a new file at Templates.Savepath, attach a header table and footer, write a cover
 * page with the project name, then pass the open document to the section builders. WpfRTFanalysis
 * writes one analysis section per image: a table of pictures, then one measurement table for each
 * kind of drawn object. The methods share class state: the stream and baseFont fields, the label
 * strings and the Fontt helper. Templates.TempUnit, Templates.type and the unit converters decide
 * how every value is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.IO;
using IRColorView;
using IRImageView;

namespace itext_4._2._0
{
    internal partial class RTFheard
    {
        #region 弱波标记图与analysis
        /// <summary>
        /// Writes the analysis heading once and then one section per image in dic, in the order the
        /// dictionary gives. An image with no point, line, rectangle or point-to-point objects gets
        /// no section, but the counter ii still advances. As a result, the section numbers follow
        /// each image's position in dic. For example, with three images where the second has no
        /// objects, the captions are numbered 1 and 3.
        /// </summary>
        private static void WpfRTFanalysis(Document document, Dictionary<string, RmaImage> dic, IRImageView.IRPictureBoxLibrary irbox)
        {
            //*****************报告分析*******************
            int ii = 1;
            // A blank paragraph puts space between the earlier content and the analysis heading.
            document.Add(new Paragraph(" "));
            document.Add(new Paragraph(strAdvanced, Fontt(3)));
            foreach (RmaImage rima in dic.Values)
            {
                // Of several images each is read from its own picture box; a single one from the
                // picture box handed in, with its objects as they stand on screen.
                if (dic.Count > 1)
                    irbox = rima.IrBox;
                // Sets the unit on the picture box before its data is read for this image.
                // An unmatched unit string leaves whatever unit the previous image used.
                switch (Templates.TempUnit)
                {
                    case "°C":
                        {
                            irbox.IrTempType = TempType.TEMP_TYPE_C;
                            break;
                        }
                    case "°F":
                        {
                            irbox.IrTempType = TempType.TEMP_TYPE_F;
                            break;
                        }
                    case "K":
                        {
                            irbox.IrTempType = TempType.TEMP_TYPE_K;
                            break;
                        }
                }

                // The header's Ref_Temp, Env and Humid are read once per image and repeated in
                // every row of that image's tables. The colour array is used only for the
                // rectangle charts.
                IRMeterLibrary.IR160struct.IR_Header_t irHeader = irbox.IRImageLibrary.IRHeader;
                int[,] colorArray = irbox.IRImageLibrary.ColorArray;
                List<DrawIRObj.IRPointObj> list_IRPoit = irbox.ListPoint;
                List<DrawIRObj.IRLineObj> list_IRLine = irbox.ListLine;
                List<DrawIRObj.IRRectObj> list_IRRect = irbox.ListRect;
                List<DrawIRObj.IRPointToPointObj> list_IRPointToPoint = irbox.ListPointToPoint;
                // Each of the four object lists is sorted the same way, by Index converted to an
                // int. The order is therefore numeric: object 10 comes after object 2 even when
                // Index holds text. Tables and charts are emitted in this sorted order.
                list_IRPoit.Sort((a, b) =>
                {
                    int ai = Convert.ToInt32(a.Index);
                    int bi = Convert.ToInt32(b.Index);

                    return ai.CompareTo(bi);
                });
                list_IRLine.Sort((a, b) =>
                {
                    int ai = Convert.ToInt32(a.Index);
                    int bi = Convert.ToInt32(b.Index);

                    return ai.CompareTo(bi);
                });
                list_IRRect.Sort((a, b) =>
                {
                    int ai = Convert.ToInt32(a.Index);
                    int bi = Convert.ToInt32(b.Index);

                    return ai.CompareTo(bi);
                });
                list_IRPointToPoint.Sort((a, b) =>
                {
                    int ai = Convert.ToInt32(a.Index);
                    int bi = Convert.ToInt32(b.Index);

                    return ai.CompareTo(bi);
                });
                // An image gets a section only if it has at least one object of any kind.
                // Otherwise nothing is written and no page break is added for it.
                if (list_IRPoit.Count != 0 || list_IRLine.Count != 0 || list_IRRect.Count != 0 || list_IRPointToPoint.Count != 0)
                {
                    //添加图
                    Table table1 = new Table(1);
                    // For an iText Table, Width is a percentage of the usable page width, so this
                    // table spans the full area inside the margins.
                    table1.Width = 100;
                    table1.Padding = 5;
                    table1.DefaultCell.HorizontalAlignment = Cell.ALIGN_CENTER;
                    table1.DefaultCell.VerticalAlignment = Cell.ALIGN_TOP;
                    // The whole annotated image is rendered to JPEG bytes and placed first.
                    // ScaleToFit keeps the aspect ratio within a 250 by 200 point box. Because the
                    // table has one column, each picture gets its own row.
                    Image img = iTextSharp.text.Image.GetInstance(ImageBytes(irbox.GetIRDrawImage(), System.Drawing.Imaging.ImageFormat.Jpeg));
                    img.ScaleToFit(250f, 200f);
                    table1.AddCell(new Cell(img));
                    foreach (DrawIRObj.IRLineObj item in list_IRLine)
                    {
                        // Each line object adds one chart image, made by the Graph overload that
                        // takes the picture box and the line. Points and point-to-point objects
                        // add no picture.
                        Image img1 = Image.GetInstance(ImageBytes(Graph(irbox, item), System.Drawing.Imaging.ImageFormat.Jpeg));
                        img1.ScaleToFit(250f, 200f);
                        table1.AddCell(new Cell(img1));
                    }
                    foreach (DrawIRObj.IRRectObj item in list_IRRect)
                    {
                        // Rectangle charts use the Graph overload that also takes the image's
                        // colour array.
                        Image img1 = Image.GetInstance(ImageBytes(Graph(irbox, item, colorArray), System.Drawing.Imaging.ImageFormat.Jpeg));
                        img1.ScaleToFit(250f, 200f);
                        table1.AddCell(new Cell(img1));
                    }
                    document.Add(table1);
                    document.Add(new Paragraph(" "));
                    // The caption number is ii, the image's 1-based position in dic, not a count
                    // of the sections written so far.
                    document.Add(new Phrase(string.Format("{0} {1}:", strDetails, ii), Fontt(3)));
                    document.Add(new Paragraph(" "));
                    if (list_IRPoit.Count != 0)
                    {
                        // Seven columns with relative widths that add up to 100, so each width
                        // works as a percentage. Every point row below must add exactly seven
                        // cells, or the following cells shift into the wrong columns.
                        Table table2 = new Table(7);
                        int[] widths = new int[] { 16, 24, 12, 14, 14, 10, 10 };
                        table2.SetWidths(widths);
                        table2.Width = 100;
                        table2.DefaultCell.HorizontalAlignment = Cell.ALIGN_CENTER;
                        table2.DefaultCell.VerticalAlignment = Cell.ALIGN_TOP;
                        table2.AddCell(new Phrase(strObjName, Fontt(3)));
                        table2.AddCell(new Phrase(strTemp, Fontt(3)));
                        table2.AddCell(new Phrase(strEmis2, Fontt(3)));
                        table2.AddCell(new Phrase(strRelf2, Fontt(3)));
                        table2.AddCell(new Phrase(strAmbient2, Fontt(3)));
                        table2.AddCell(new Phrase(strHum2, Fontt(3)));
                        table2.AddCell(new Phrase(strDistance2, Fontt(3)));

                        foreach (DrawIRObj.IRPointObj item in list_IRPoit)
                        {
                            
                            table2.AddCell(new Phrase(string.Format("{0} {1}", strPoint, item.Index), Fontt(1)));
                            // The average is shown when the object's flag allows it, or always
                            // when Templates.type is 2. Otherwise an empty cell is added so that
                            // the row still fills all seven columns.
                            if (item.Tempobj.ShowAvgTemp || Templates.type == 2)
                            {
                                table2.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.AvgTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            }
                            else
                            {
                                table2.AddCell(new Phrase(""));
                            }
                            // Formatted with at most two decimals: 0.950 becomes "0.95" and 1
                            // becomes "1".
                            table2.AddCell(new Phrase(item.Tempobj.Eess.ToString("0.##"), Fontt(1)));
                            // Ref_Temp is cast to int before conversion, so any fraction is
                            // dropped first. "0.#" then keeps at most one decimal, so a converted
                            // 23.46 prints as "23.5".
                            table2.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp((int)irHeader.Ref_Temp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            // An ambient value of 0 is printed as "-", so a real reading of
                            // exactly 0 also shows as a dash.
                            if (irHeader.Env == 0)
                                table2.AddCell(new Phrase("-", Fontt(1)));
                            else
                                table2.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp((int)irHeader.Env).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            // Humidity of 0 also prints as "-". Any other value is printed as
                            // stored, with a percent sign and no unit conversion.
                            if (irHeader.Humid == 0)
                                table2.AddCell(new Phrase("-", Fontt(1)));
                            else
                                table2.AddCell(new Phrase(string.Format("{0}%", irHeader.Humid), Fontt(1)));
                            // Distance goes through Templates.GetLength and is labelled with
                            // Templates.LengthUnit, so it follows the length unit setting,
                            // independent of the temperature unit.
                            table2.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetLength(item.Tempobj.Dist).ToString("0.#"), Templates.LengthUnit), Fontt(1)));
                        }
                        document.Add(table2);
                        document.Add(new Paragraph(" "));
                    }
                    // Nine relative widths that add up to 100. The line, rectangle and
                    // point-to-point tables all share them, so changing one column changes all
                    // three tables.
                    int[] widths1 = new int[] { 16, 8, 8, 8, 12, 14, 14, 10, 10 };
                    if (list_IRLine.Count != 0)
                    {
                        // Nine columns. Each line row adds nine cells: a name, maximum, minimum,
                        // average, Eess, Ref_Temp, ambient, humidity and distance.
                        Table table3 = new Table(9);
                        table3.SetWidths(widths1);
                        table3.Width = 100;
                        table3.DefaultCell.HorizontalAlignment = Cell.ALIGN_CENTER;
                        table3.DefaultCell.VerticalAlignment = Cell.ALIGN_TOP;
                        table3.AddCell(new Phrase(strObjName, Fontt(3)));
                        table3.AddCell(new Phrase(strMaxValue, Fontt(3)));
                        table3.AddCell(new Phrase(strMinValue, Fontt(3)));
                        table3.AddCell(new Phrase(strAvgValue, Fontt(3)));
                        table3.AddCell(new Phrase(strEmis2, Fontt(3)));
                        table3.AddCell(new Phrase(strRelf2, Fontt(3)));
                        table3.AddCell(new Phrase(strAmbient2, Fontt(3)));
                        table3.AddCell(new Phrase(strHum2, Fontt(3)));
                        table3.AddCell(new Phrase(strDistance2, Fontt(3)));

                        foreach (DrawIRObj.IRLineObj item in list_IRLine)
                        {
                            table3.AddCell(new Phrase(string.Format("{0} {1}", strLine, item.Index), Fontt(1)));
                            // Maximum and minimum each depend on their own show flag, or on
                            // Templates.type being 2. An empty cell keeps the column position when
                            // a value is hidden.
                            if (item.Tempobj.ShowMaxTemp || Templates.type == 2)
                            {
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.MaxTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            }
                            else
                            {
                                table3.AddCell(new Phrase(""));
                            }
                            if (item.Tempobj.ShowMinTemp || Templates.type == 2)
                            {
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.MinTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            }
                            else
                            {
                                table3.AddCell(new Phrase(""));
                            }
                            // Unlike the point table, the average is written here for every line
                            // regardless of any show flag.
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.AvgTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            table3.AddCell(new Phrase(item.Tempobj.Eess.ToString("0.##"), Fontt(1)));
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp((int)irHeader.Ref_Temp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            if (irHeader.Env == 0)
                                table3.AddCell(new Phrase("-", Fontt(1)));
                            else
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp((int)irHeader.Env).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            if (irHeader.Humid == 0)
                                table3.AddCell(new Phrase("-", Fontt(1)));
                            else
                                table3.AddCell(new Phrase(string.Format("{0}%", irHeader.Humid), Fontt(1)));
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetLength(item.Tempobj.Dist).ToString("0.#"), Templates.LengthUnit), Fontt(1)));
                        }
                        document.Add(table3);
                        document.Add(new Paragraph(" "));
                    }
                    if (list_IRRect.Count != 0)
                    {
                        // Each table3 lives in its own block, so reusing the name does not
                        // conflict.
                        Table table3 = new Table(9);
                        table3.SetWidths(widths1);
                        table3.Width = 100;
                        table3.DefaultCell.HorizontalAlignment = Cell.ALIGN_CENTER;
                        table3.DefaultCell.VerticalAlignment = Cell.ALIGN_TOP;
                        table3.AddCell(new Phrase(strObjName, Fontt(3)));
                        table3.AddCell(new Phrase(strMaxValue, Fontt(3)));
                        table3.AddCell(new Phrase(strMinValue, Fontt(3)));
                        table3.AddCell(new Phrase(strAvgValue, Fontt(3)));
                        table3.AddCell(new Phrase(strEmis2, Fontt(3)));
                        table3.AddCell(new Phrase(strRelf2, Fontt(3))); 
                        table3.AddCell(new Phrase(strAmbient2, Fontt(3)));
                        table3.AddCell(new Phrase(strHum2, Fontt(3)));
                        table3.AddCell(new Phrase(strDistance2, Fontt(3)));

                        foreach (DrawIRObj.IRRectObj item in list_IRRect)
                        {
                            // Rectangle rows have the same layout as line rows and differ only in
                            // the label strArea.
                            table3.AddCell(new Phrase(string.Format("{0} {1}", strArea, item.Index), Fontt(1)));
                            if (item.Tempobj.ShowMaxTemp || Templates.type == 2)
                            {
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.MaxTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            }
                            else
                            {
                                table3.AddCell(new Phrase(""));
                            }
                            if (item.Tempobj.ShowMinTemp || Templates.type == 2)
                            {
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.MinTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            }
                            else
                            {
                                table3.AddCell(new Phrase(""));
                            }
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.AvgTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            table3.AddCell(new Phrase(item.Tempobj.Eess.ToString("0.##"), Fontt(1)));
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp((int)irHeader.Ref_Temp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            if (irHeader.Env == 0)
                                table3.AddCell(new Phrase("-", Fontt(1)));
                            else
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp((int)irHeader.Env).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            if (irHeader.Humid == 0)
                                table3.AddCell(new Phrase("-", Fontt(1)));
                            else
                                table3.AddCell(new Phrase(string.Format("{0}%", irHeader.Humid), Fontt(1)));
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetLength(item.Tempobj.Dist).ToString("0.#"), Templates.LengthUnit), Fontt(1)));
                        }
                        document.Add(table3);
                        document.Add(new Paragraph(" "));
                    }
                    // Point-to-point rows are added in the same order as line rows. The columns
                    // headed by strStart, strEnd and strTempDiffValue are filled from the object's
                    // MaxTemp, MinTemp and AvgTemp.
                    if (list_IRPointToPoint.Count != 0)
                    {
                        Table table3 = new Table(9);
                        table3.SetWidths(widths1);
                        table3.Width = 100;
                        table3.DefaultCell.HorizontalAlignment = Cell.ALIGN_CENTER;
                        table3.DefaultCell.VerticalAlignment = Cell.ALIGN_TOP;
                        table3.AddCell(new Phrase(strObjName, Fontt(3)));
                        table3.AddCell(new Phrase(strStart, Fontt(3)));
                        table3.AddCell(new Phrase(strEnd, Fontt(3)));
                        table3.AddCell(new Phrase(strTempDiffValue, Fontt(3)));
                        table3.AddCell(new Phrase(strEmis2, Fontt(3)));
                        table3.AddCell(new Phrase(strRelf2, Fontt(3)));
                        table3.AddCell(new Phrase(strAmbient2, Fontt(3)));
                        table3.AddCell(new Phrase(strHum2, Fontt(3)));
                        table3.AddCell(new Phrase(strDistance2, Fontt(3)));

                        foreach (DrawIRObj.IRPointToPointObj item in list_IRPointToPoint)
                        {
                            table3.AddCell(new Phrase(string.Format("{0} {1}", strTempDiff, item.Index), Fontt(1)));
                            if (item.Tempobj.ShowMaxTemp || Templates.type == 2)
                            {
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.MaxTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            }
                            else
                            {
                                table3.AddCell(new Phrase(""));
                            }
                            if (item.Tempobj.ShowMinTemp || Templates.type == 2)
                            {
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.MinTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            }
                            else
                            {
                                table3.AddCell(new Phrase(""));
                            }
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp(item.Tempobj.AvgTemp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            table3.AddCell(new Phrase(item.Tempobj.Eess.ToString("0.##"), Fontt(1)));
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp((int)irHeader.Ref_Temp).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            if (irHeader.Env == 0)
                                table3.AddCell(new Phrase("-", Fontt(1)));
                            else
                                table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetTemp((int)irHeader.Env).ToString("0.#"), Templates.TempUnit), Fontt(1)));
                            if (irHeader.Humid == 0)
                                table3.AddCell(new Phrase("-", Fontt(1)));
                            else
                                table3.AddCell(new Phrase(string.Format("{0}%", irHeader.Humid), Fontt(1)));
                            table3.AddCell(new Phrase(string.Format("{0}{1}", Templates.GetLength(item.Tempobj.Dist).ToString("0.#"), Templates.LengthUnit), Fontt(1)));
                        }
                        // No blank paragraph follows this table. The section ends here, before the
                        // page break check.
                        document.Add(table3);
                    }
                    // ii is compared with dic.Count, so the image in the last dictionary position
                    // gets no page break after its section.
                    if (ii != dic.Count)
                    {
                        document.NewPage();
                    }
                }
                // The counter advances for every image, including those skipped for having no
                // objects.
                ii++;
            }
        }
        #endregion

        #region 创建PDF
        /// <summary>
        /// 创建PDF
        /// </summary>
        public void CreatePDF(Dictionary<string, RmaImage> dic, Dictionary<string, string> comment)
        {
            // The whole build is inside the try block. Because FileMode.Create has already emptied
            // the target file, a failure partway through leaves only what had been written up to
            // that point.
            try
            {
                // A4 page with 50-point margins on the left, right, top and bottom.
                Document document = new Document(PageSize.A4, 50, 50, 50, 50);
                // The baseFont field is set before HeadTable, Foot, Fontt or any section builder
                // runs, so they all use this newly loaded font.
                baseFont = LoadBaseFont();
                // FileMode.Create overwrites an existing file at the save path. The stream is
                // handed to the writer and closed by document.Close, or below after an exception.
                PdfWriter writer = PdfWriter.GetInstance(document, stream = new FileStream(Templates.Savepath, FileMode.Create));
                // The header and footer are attached before Open so that they are already in place
                // for the first page. Passing false to HeaderFooter adds no page number to the
                // header.
                HeaderFooter header = new HeaderFooter(HeadTable(), false);
                header.Border = 0;
                document.Header = header;
                document.Footer = Foot();
                // Content can only be added after Open. The cover page content follows.
                document.Open();
                //添加空行
                for (int i = 0; i < 20; i++)
                {
                    // Twenty blank paragraphs push the project name down the cover page.
                    Paragraph paragraph = new Paragraph(" ");
                    document.Add(paragraph);
                }
                Paragraph p1 = new Paragraph(Templates.ProjectName, Fontt(2));
                p1.Alignment = Element.ALIGN_CENTER;
                document.Add(p1);
                // Breaks after the cover so that PDFfast starts its content on a new page.
                document.NewPage();
                PDFfast(document, dic, comment);
                // Close writes out the rest of the PDF through the writer. It must run before the
                // finally block closes the stream.
                document.Close();
            }
            catch (Exception x)
            {
                // The exception is shown in a message box and not rethrown, so the caller returns
                // normally whether or not the report was built.
                MessageBox.Show(x.Message);
            }
            finally
            {
                // The stream field is closed on both paths, so the file handle is released after a
                // failure too. If the FileStream constructor itself throws, the field keeps
                // whatever value it held before.
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// 创建PDF
        /// </summary>
        public void CreatePDF2(Dictionary<string, RmaImage> dic, Dictionary<string, string> comment)
        {
            // Same sequence as CreatePDF, but the body adds a base information section before
            // PDFfast and an analysis section after it.
            try
            {
                Document document = new Document(PageSize.A4, 50, 50, 50, 50);
                baseFont = LoadBaseFont();
                PdfWriter writer = PdfWriter.GetInstance(document, stream = new FileStream(Templates.Savepath, FileMode.Create));
                HeaderFooter header = new HeaderFooter(HeadTable(), false);
                header.Border = 0;
                document.Header = header;
                document.Footer = Foot();
                document.Open();
                //添加空行
                for (int i = 0; i < 20; i++)
                {
                    Paragraph paragraph = new Paragraph(" ");
                    document.Add(paragraph);
                }
                Paragraph p1 = new Paragraph(Templates.ProjectName, Fontt(2));
                p1.Alignment = Element.ALIGN_CENTER;
                document.Add(p1);
                document.NewPage();
                // Base information is written directly after the cover page break, ahead of the
                // PDFfast content.
                PDFBaseInformation(document);
                PDFfast(document, dic, comment);
                // Starts the analysis on a fresh page instead of continuing the page PDFfast ended
                // on.
                document.NewPage();
                // Receives the same image dictionary as PDFfast, so both sections cover the same
                // images.
                PDFanalysis(document, dic);
                document.Close();
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }
        #endregion
    }
}
