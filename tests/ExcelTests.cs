/*
 * Builds workbooks through ExcelBuilder and ExcelBuilderWithOpenXml in a fresh temp folder and
 * reads them back with the Open XML SDK. Each file is first validated against the schema. Then its
 * rows, cell types, style indexes, column widths, merges and sheet direction are checked. The
 * first test drives ExcelBuilder with no Excel present, so it produces an Open XML file. The
 * others call ExcelBuilderWithOpenXml directly from CreateOpenXML to Close, and one of them
 * expects Close to throw.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Validation;
using Xunit;

namespace Utils.Tests
{
    public class ExcelTests : TempDirTests
    {

        // Opens the file, checks it against the schema and returns a copy of its one worksheet.
        private static Worksheet ReadValid(String path)
        {
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(path, false))
            {
                // Selecting the descriptions makes a failed assert print every validation error.
                Assert.Empty(new OpenXmlValidator().Validate(doc).Select(e => e.Description));
                // The clone outlives the document, which the using block closes; Single fails if
                // the file has more than one sheet.
                return (Worksheet)doc.WorkbookPart.WorksheetParts.Single().Worksheet.CloneNode(true);
            }
        }

        [Fact]
        public void ReportFallsBackToOpenXml()
        {
            ExcelBuilder excel = new ExcelBuilder();
            String err;
            excel.Create(12, out err, dir, "rep");
            Assert.Equal("", err);
            // The title spans three cells, and the empty element with true adds a fourth and ends
            // the row, so row 1 holds four cells.
            excel.AddElement("Report", false, 3, true, true, 14);
            excel.AddElement("", true);
            excel.AddElement("Item", false, 1, false, true);
            excel.AddElement("Total", false, 1, false, true);
            excel.AddElement("Rate", true, 1, false, true);
            excel.AddElement("Paper");
            // With the "N" format, the text "1,234" is stored as the number 1234 with style index
            // 2.
            excel.AddElement("1,234", false, 1, false, false, -1, "N");
            excel.AddElement("12.5", true);
            excel.SetRange(3, 3, 2, 3, "#,##0");
            // In a block, a null becomes an empty value, "3" stays a string cell and the int 7 is
            // written as "7".
            excel.AddElement(new object[,] { { "Ink", "3", null }, { "Pen", "x", 7 } });
            excel.SaveAs(Path.Combine(dir, "copy.xlsx"));
            excel.Active();

            String path = excel.GetFilePathOpenXml();
            Assert.Equal(dir, Path.GetDirectoryName(path));
            // The name is the prefix from Create followed by fourteen digits.
            Assert.Matches(@"^rep\d{14}\.xlsx$", Path.GetFileName(path));
            Row[] rows = ReadValid(path).Descendants<Row>().ToArray();
            Assert.Equal(new uint[] { 1, 2, 3, 4, 5 }, rows.Take(5).Select(r => r.RowIndex.Value));
            Assert.Equal(4, rows[0].Elements<Cell>().Count());
            Assert.Equal("Report", rows[0].Elements<Cell>().First().InlineString.InnerText);

            Cell[] values = rows[2].Elements<Cell>().ToArray();
            Assert.Equal("Paper", values[0].CellValue.Text);
            Assert.Equal(CellValues.String, values[0].DataType.Value);
            Assert.Equal("1234", values[1].CellValue.Text);
            Assert.Equal(CellValues.Number, values[1].DataType.Value);
            Assert.Equal(2u, values[1].StyleIndex.Value);
            Assert.Equal("12.5", values[2].CellValue.Text);
            Assert.Equal(3u, values[2].StyleIndex.Value);

            Cell[] block = rows[3].Elements<Cell>().ToArray();
            Assert.Equal(new[] { "Ink", "3", "" }, block.Select(c => c.CellValue.Text));
            Assert.Equal(CellValues.String, block[1].DataType.Value);
            Assert.Equal("7", rows[4].Elements<Cell>().Last().CellValue.Text);
        }

        [Fact]
        public void OpenXmlWorkbookWithFormulaMergeAndWidths()
        {
            String path = Path.Combine(dir, "book.xlsx");
            ExcelBuilderWithOpenXml excel = new ExcelBuilderWithOpenXml();
            String err;
            // The width 15 shows up on each of the three used columns, and the sheet is right to
            // left by default.
            excel.CreateOpenXML(15, path, out err);
            Assert.Equal("", err);
            excel.AddElement("Item", false, 1, false, true);
            excel.AddElement("Note", false, 1, false, true);
            excel.AddElement("Amount", true, 1, false, true);
            excel.AddElement("a", false, 1);
            // Text with a line break gets its own style index, 5, as asserted for row 2.
            excel.AddElement("first\nsecond", false, 1);
            excel.AddElement("10", true, 1);
            excel.AddElement(new object[,] { { "b", "", "20" } });
            // The formula goes into row 4, column C, as its only cell, and "N" gives it style 2,
            // the same index the numeric format got in the first test.
            excel.SetFormula(4, "C", "SUM(C2:C3)", "N");
            excel.AddElement("Total", false, 1);
            excel.SetFormula(6, "C", "C4*2");
            excel.AddElement("end", true, 1);
            excel.MergeCells("A5:B5");
            excel.Close();

            Worksheet sheet = ReadValid(path);
            Assert.True(sheet.GetFirstChild<SheetViews>().GetFirstChild<SheetView>().RightToLeft.Value);
            Assert.Equal(new[] { "1-1:15", "2-2:15", "3-3:15" },
                sheet.Descendants<Column>().Select(c => c.Min + "-" + c.Max + ":" + c.Width));
            Assert.Equal("A5:B5", sheet.Descendants<MergeCell>().Single().Reference.Value);

            Row[] rows = sheet.Descendants<Row>().ToArray();
            // Rows run 1 to 8 without gaps, although rows 4 and 6 were placed by SetFormula rather
            // than by AddElement.
            Assert.Equal(new uint[] { 1, 2, 3, 4, 5, 6, 7, 8 }, rows.Select(r => r.RowIndex.Value));
            Assert.Equal("C6", rows[5].Elements<Cell>().Single().CellReference.Value);
            Assert.True(rows[0].Descendants<Bold>().Any());
            Assert.Equal(5u, rows[1].Elements<Cell>().ElementAt(1).StyleIndex.Value);
            Cell total = rows[3].Elements<Cell>().Single();
            Assert.Equal("C4", total.CellReference.Value);
            Assert.Equal("SUM(C2:C3)", total.CellFormula.Text);
            Assert.Equal(2u, total.StyleIndex.Value);
        }

        // A vertical tab has no place in XML, so the sheet cannot be saved.
        [Fact]
        public void FailedSaveThrows()
        {
            ExcelBuilderWithOpenXml excel = new ExcelBuilderWithOpenXml();
            String err;
            excel.CreateOpenXML(9, Path.Combine(dir, "bad.xlsx"), out err);
            // AddElement accepts the vertical tab; the error surfaces only when Close writes the
            // sheet.
            excel.AddElement("a\vb", true, 1);
            Assert.ThrowsAny<ArgumentException>(() => excel.Close());
        }

        [Fact]
        public void OneCellRowsGetAColumnWidth()
        {
            String path = Path.Combine(dir, "narrow.xlsx");
            ExcelBuilderWithOpenXml excel = new ExcelBuilderWithOpenXml();
            String err;
            // With the fourth argument false, no SheetViews element is written, as asserted below.
            excel.CreateOpenXML(9, path, out err, false);
            excel.AddElement("a", true, 1);
            excel.AddElement("b", true, 1);
            excel.Close();

            Worksheet sheet = ReadValid(path);
            Assert.Null(sheet.GetFirstChild<SheetViews>());
            // Rows of one cell each still produce a single Column entry covering column 1.
            Assert.Equal(1u, sheet.Descendants<Column>().Single().Max.Value);
        }
    }
}
