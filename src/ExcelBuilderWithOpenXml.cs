/*
 * Writes a single-sheet Excel workbook through the Open XML SDK, building rows cell by cell in
 * memory and saving them on close. CreateOpenXML must run first. It creates the package and its
 * one worksheet part, plus a fixed stylesheet whose cell format indexes 2, 3 and 5 are later
 * assigned by number. AddElement appends cells to a pending row held in _rowCur and moves to the
 * next row when Eol is set. SetFormula and AddFormula place a formula cell at an explicit row and
 * close that row, and all of these share the row counter _X and the column counter _Y. Close
 * writes the pending row, sizes the columns reached by AddElement, attaches views, columns, rows
 * and merges, and saves the package.
 */
using System;
namespace Utils
{
    using System.Linq;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Spreadsheet;
    using System.Data;
    using System.IO;

    public class ExcelBuilderWithOpenXml
    {
        /// <summary>
        /// Only sets the counters to row 1, column 1 and prepares an empty stylesheet; no file
        /// exists until CreateOpenXML, so element calls made before it return without effect.
        /// </summary>
        public ExcelBuilderWithOpenXml()
        {
            _filePath = "";
            _X = 1;
            _Y = 1;
            _MaxY = 1;
            _ColumnWidth = 10;
            // create a stylesheet
            _styleSheet = new Stylesheet();
            _numberingFormats = new NumberingFormats();
            _cellFormats = new CellFormats();
            _cellStyleFormats = new CellStyleFormats();
            _bRTL = true;

            //Basic font:
            _fontBold = new Font();
            DocumentFormat.OpenXml.Spreadsheet.Bold bold = new DocumentFormat.OpenXml.Spreadsheet.Bold();
            _fontBold.Append(bold);
        }
        private static uint decimal2FormatID;
        private String _filePath;
        private DocumentFormat.OpenXml.Packaging.SpreadsheetDocument _sheetDoc;
        private DocumentFormat.OpenXml.Packaging.WorkbookPart _wbOpenXml;
        private DocumentFormat.OpenXml.Spreadsheet.SheetData _wsOpenXml;
        private DocumentFormat.OpenXml.Packaging.WorksheetPart _worksheetPart;
        private DocumentFormat.OpenXml.Spreadsheet.Columns _columns;
        private DocumentFormat.OpenXml.Spreadsheet.MergeCells _mergeCells;
        /// <summary>
        /// Row being filled by AddElement; it enters the sheet data only when the next row starts,
        /// a formula closes it, or Close runs.
        /// </summary>
        private DocumentFormat.OpenXml.Spreadsheet.Row _rowCur;
        private DocumentFormat.OpenXml.Spreadsheet.Font _fontBold;
        /// <summary>
        /// Index of the pending row, or of the next row to be opened; xIncrement advances it and
        /// AddFormula resets it to one past the formula row.
        /// </summary>
        private UInt32 _X;
        /// <summary>
        /// _Y is the 1-based position of the next cell in the current row, and _MaxY is the largest
        /// value _Y has reached, so it is one more than the widest row's cell count.
        /// </summary>
        private int _Y;
        private int _MaxY;//current max colex+1
        /// <summary>
        /// Width applied in Close to each column from 1 to _MaxY - 1.
        /// </summary>
        private decimal _ColumnWidth;
        // create a stylesheet
        private DocumentFormat.OpenXml.Spreadsheet.Stylesheet _styleSheet;
        private DocumentFormat.OpenXml.Spreadsheet.NumberingFormats _numberingFormats;
        private DocumentFormat.OpenXml.Spreadsheet.CellFormats _cellFormats;
        private DocumentFormat.OpenXml.Spreadsheet.CellStyleFormats _cellStyleFormats;
        private bool _bRTL;
        public long X
        {
            get
            {
                return _X;
            }
        }

        /// <summary>
        /// Creates the excel workbook with its stylesheet in OpenXML
        /// </summary>
        /// <param name="ColWidth"></param>
        /// <param name="filePath"></param>
        /// <param name="err"></param>
        /// <param name="RTL"></param>
        public void CreateOpenXML(decimal ColWidth, string filePath, out string err, bool RTL = true)
        {
            // Any failure below is caught and reported through err instead of thrown, so callers
            // see failures only by checking err.
            err = "";
            try
            {
                _filePath = filePath;
                _bRTL = RTL;
                // The package is created at filePath and stays open until Close calls
                // _sheetDoc.Close.
                _sheetDoc = SpreadsheetDocument.Create(filePath, SpreadsheetDocumentType.Workbook);
                _wbOpenXml = _sheetDoc.AddWorkbookPart();
                _worksheetPart = _wbOpenXml.AddNewPart<WorksheetPart>();
                // Sheet data and columns are kept in fields and attached to the worksheet only in
                // Close, once all rows are known.
                _wsOpenXml = new SheetData();
                _worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();
                _wbOpenXml.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
                _columns = new Columns();
                _ColumnWidth = ColWidth;

                WorkbookStylesPart stylePart = _sheetDoc.WorkbookPart.AddNewPart<WorkbookStylesPart>();
                stylePart.Stylesheet = _styleSheet;

                // build fonts
                DocumentFormat.OpenXml.Spreadsheet.Fonts fonts = new DocumentFormat.OpenXml.Spreadsheet.Fonts();
                Font myFontStyle = new Font();
                FontName myFontName = new FontName();
                myFontName.Val = "Calibri";
                FontSize myFontSize = new FontSize();
                myFontSize.Val = 11;
                myFontStyle.FontName = myFontName;
                myFontStyle.FontSize = myFontSize;
                fonts.Append(myFontStyle);

                fonts.Count = (UInt32)fonts.ChildElements.Count;
                // build fills
                Fills fills = new Fills();
                Fill fill;
                PatternFill patternFill;
                fill = new Fill();
                patternFill = new PatternFill();
                patternFill.PatternType = PatternValues.None;
                fill.PatternFill = patternFill;
                fills.Append(fill);
                fill = new Fill();
                patternFill = new PatternFill();
                patternFill.PatternType = PatternValues.Gray125;
                fill.PatternFill = patternFill;
                fills.Append(fill);
                fills.Count = (UInt32)fills.ChildElements.Count;
                // build borders
                Borders borders = new Borders();
                Border border;
                border = new Border();
                border.LeftBorder = new LeftBorder();
                border.RightBorder = new RightBorder();
                border.TopBorder = new TopBorder();
                border.BottomBorder = new BottomBorder();
                border.DiagonalBorder = new DiagonalBorder();
                borders.Append(border);
                borders.Count = (UInt32)borders.ChildElements.Count;
                // build cell style formats
                CellStyleFormats cellStyleFormats = new CellStyleFormats();
                CellFormat cellFormat;
                cellFormat = new CellFormat();
                cellFormat.NumberFormatId = 0;
                cellFormat.FontId = 0;
                cellFormat.FillId = 0;
                cellFormat.BorderId = 0;
                cellStyleFormats.Append(cellFormat);
                cellStyleFormats.Count = (UInt32)cellStyleFormats.ChildElements.Count;
                // build cell formats
                uint iExcelIndex = 164;
                NumberingFormats numberingFormats = new NumberingFormats();
                CellFormats cellFormats = new CellFormats();
                // The order of cell formats fixes the StyleIndex values used elsewhere: 0 is the
                // default, 1 date-time (164), 2 "#,##0" (165) used for N, 3 "#,##0.00" (166) used
                // for N2, 4 text "@" (167), and 5 wrap text.
                cellFormat = new CellFormat();
                cellFormat.NumberFormatId = 0;
                cellFormat.FontId = 0;
                cellFormat.FillId = 0;
                cellFormat.BorderId = 0;
                cellFormat.FormatId = 0;
                cellFormats.Append(cellFormat);
                NumberingFormat numberingFormat;
                numberingFormat = new NumberingFormat();
                numberingFormat.NumberFormatId = UInt32Value.FromUInt32(iExcelIndex++);
                numberingFormat.FormatCode = StringValue.FromString("dd/mm/yyyy hh:mm:ss");
                numberingFormats.Append(numberingFormat);
                cellFormat = new CellFormat();
                cellFormat.NumberFormatId = numberingFormat.NumberFormatId;
                cellFormat.FontId = 0;
                cellFormat.FillId = 0;
                cellFormat.BorderId = 0;
                cellFormat.FormatId = 0;
                cellFormat.ApplyNumberFormat = BooleanValue.FromBoolean(true);
                cellFormats.Append(cellFormat);
                numberingFormat = new NumberingFormat();
                numberingFormat.NumberFormatId = UInt32Value.FromUInt32(iExcelIndex++);
                numberingFormat.FormatCode = StringValue.FromString(@"#,##0");
                numberingFormats.Append(numberingFormat);
                cellFormat = new CellFormat();
                cellFormat.NumberFormatId = numberingFormat.NumberFormatId;
                cellFormat.FontId = 0;
                cellFormat.FillId = 0;
                cellFormat.BorderId = 0;
                cellFormat.FormatId = 0;
                cellFormat.ApplyNumberFormat = BooleanValue.FromBoolean(true);
                cellFormats.Append(cellFormat);
                numberingFormat = new NumberingFormat();
                numberingFormat.NumberFormatId = UInt32Value.FromUInt32(iExcelIndex++);
                numberingFormat.FormatCode = StringValue.FromString(@"#,##0.00");
                numberingFormats.Append(numberingFormat);
                cellFormat = new CellFormat();
                cellFormat.NumberFormatId = numberingFormat.NumberFormatId;
                cellFormat.FontId = 0;
                cellFormat.FillId = 0;
                cellFormat.BorderId = 0;
                cellFormat.FormatId = 0;
                cellFormat.ApplyNumberFormat = BooleanValue.FromBoolean(true);
                cellFormats.Append(cellFormat);
                numberingFormat = new NumberingFormat();
                numberingFormat.NumberFormatId = UInt32Value.FromUInt32(iExcelIndex++);
                numberingFormat.FormatCode = StringValue.FromString(@"@");
                numberingFormats.Append(numberingFormat);
                cellFormat = new CellFormat();
                cellFormat.NumberFormatId = numberingFormat.NumberFormatId;
                cellFormat.FontId = 0;
                cellFormat.FillId = 0;
                cellFormat.BorderId = 0;
                cellFormat.FormatId = 0;
                cellFormat.ApplyNumberFormat = BooleanValue.FromBoolean(true);
                cellFormats.Append(cellFormat);
                // Format 5 keeps the default number format and turns on wrapping; AddElement
                // assigns it to text that contains a line break.
                cellFormat = new CellFormat();
                cellFormat.FontId = 0;
                cellFormat.FillId = 0;
                cellFormat.BorderId = 0;
                cellFormat.FormatId = 0;
                cellFormat.ApplyAlignment = true;
                cellFormat.Alignment = new Alignment() { WrapText = true };
                cellFormats.Append(cellFormat);

                numberingFormats.Count = (UInt32)numberingFormats.ChildElements.Count;
                cellFormats.Count = (UInt32)cellFormats.ChildElements.Count;

                // The stylesheet's children are appended in the order the SpreadsheetML schema
                // requires: numFmts, fonts, fills, borders, cellStyleXfs, cellXfs, then
                // cellStyles, dxfs and tableStyles. Excel may refuse a file whose children are in
                // another order.
                _styleSheet.Append(numberingFormats);
                _styleSheet.Append(fonts);
                _styleSheet.Append(fills);
                _styleSheet.Append(borders);
                _styleSheet.Append(cellStyleFormats);
                _styleSheet.Append(cellFormats);
                // finalize
                CellStyles cellStyles = new CellStyles();
                CellStyle cellStyle = new CellStyle();
                cellStyle.Name = "Normal";
                cellStyle.FormatId = 0;
                cellStyle.BuiltinId = 0;
                cellStyles.Append(cellStyle);
                cellStyles.Count = (UInt32)cellStyles.ChildElements.Count;
                _styleSheet.Append(cellStyles);
                // finalize
                DifferentialFormats differentialFormats = new DifferentialFormats();
                differentialFormats.Count = 0;
                _styleSheet.Append(differentialFormats);
                // finalize
                TableStyles tableStyles = new TableStyles();
                tableStyles.Count = 0;
                tableStyles.DefaultTableStyle = "TableStyleMedium9";
                tableStyles.DefaultPivotStyle = "PivotStyleLight16";
                _styleSheet.Append(tableStyles);
            }
            catch (Exception ex)
            {
                // Only the message is kept, and fields assigned before the failure stay set.
                err = "Create Excel File Exception : " + ex.Message;
            }
        }
        /// <summary>
        /// Looks for a Column element covering exactly Index, with Min and Max both equal to it,
        /// and updates its width. Otherwise it appends a one-column entry marked CustomWidth. A
        /// Column spanning several indexes is never matched.
        /// </summary>
        private void SetColumnWidth(uint Index, DoubleValue dwidth)
        {

            var columnProperty = from r in _columns.Elements<Column>()
                                 where r.Min == Index
                                 where r.Max == Index
                                 select r;
            if (columnProperty.Count() > 0)
            {
                columnProperty.First().Width = dwidth;
            }
            else
            {

                var c = new Column { Min = Index, Max = Index, Width = dwidth, CustomWidth = true };

                _columns.Append(c);
            }
        }
        public void SetRange(long FromX, long ToX, long FromY, long ToY, string NumberFormat = "")
        {

        }
        /// <summary>
        /// Writes a 2-D array with dimension 0 as sheet rows and dimension 1 as columns, ending
        /// each row after its last column. For a 2 by 3 array, elements (0,0) to (0,2) fill one
        /// sheet row and (1,0) to (1,2) the next.
        /// </summary>
        public void AddElement(object[,] DataArr)
        {

            for (int x = 0; x < DataArr.GetLength(0); x++)
            {
                for (int y = 0; y < DataArr.GetLength(1); y++)
                {
                    string NumberFormat = "";
                    double d;
                    // An empty element (null or DBNull) becomes "", and any other value its text.
                    string txt = Convert.ToString(DataArr[x, y]);
                    // Text that parses as a double gets the format "@", which makes SetCellType
                    // skip its numeric branch. Array numbers are therefore stored as string cells
                    // with their text intact, so "007" stays "007".
                    if (!String.IsNullOrEmpty(txt))
                        if (Double.TryParse(txt, out d))
                            NumberFormat = "@";
                    // With a bool as third argument this binds to the overload without ColumnSpan,
                    // so false, false and -1 are bCenter, isHeader and fontSize.
                    AddElement(txt, y + 1 == DataArr.GetLength(1), false, false, -1, NumberFormat);
                }
            }
        }
        /// <summary>
        /// Builds a formula cell with a cached value of 0 and places it at refCol and refRow
        /// through AddFormula. A format starting with N passes the text "0" to SetCellType, so the
        /// cell becomes a number and N or N2 picks style 2 or 3. Any other format passes empty
        /// text, which fails to parse and makes the cell a string.
        /// </summary>
        public void SetFormula(long refRow, string refCol, string formulaTxt, string NumberFormat = "")
        {
            Cell cell = new Cell();

            CellFormula cellFormula = new CellFormula();
            cellFormula.Text = formulaTxt;
            string actTxt = "";
            if (NumberFormat.StartsWith("N"))
                actTxt = (0).ToString();
            SetCellType(cell, ref actTxt, NumberFormat);
            CellValue cellValue = new CellValue();
            cellValue.Text = "0";
            cell.Append(cellFormula);
            cell.Append(cellValue);
            AddFormula(cell, refRow, refCol);
        }
        /// <summary>
        /// Collects merge ranges such as "A1:C1" in a list created on first use; the range text is
        /// not checked, and the list is attached to the worksheet only in Close.
        /// </summary>
        public void MergeCells(string mergeCellRange)
        {
            if (_mergeCells == null)
                _mergeCells = new MergeCells();
            _mergeCells.Append(new MergeCell { Reference = new StringValue(mergeCellRange) });
        }
        /// <summary>
        /// Appends the given cell to row refRow and closes that row. A pending row with another
        /// number is written first with its own number, and the cell gets a row by itself.
        /// </summary>
        public void AddFormula(Cell cell, long refRow, string refCol)
        {
            if (_wsOpenXml == null)
                return;
            // With no pending row, xIncrement opens one at _X without advancing _X.
            if (_rowCur == null)
                xIncrement();
            // When _X already equals refRow, the formula joins the cells added to the pending row.
            // Otherwise the pending row is written only if it holds cells, so an empty pending row
            // is dropped.
            if (_X != refRow)
            {
                if (_rowCur.HasChildren)
                    _wsOpenXml.AppendChild(_rowCur);
                _rowCur = new Row { RowIndex = (uint)refRow };
            }
            // The next added element starts the row after refRow.
            _X = (uint)refRow + 1;
            // Example: with refRow 5, refCol "C" and a pending row 3 holding cells, row 3 is
            // written first, then row 5 holding C5, and _X becomes 6.
            cell.CellReference = refCol + refRow;
            _rowCur.Append(cell);
            _wsOpenXml.AppendChild(_rowCur);
            _rowCur = null;
        }
        /// <summary>
        /// Chooses number or string from the text with its commas removed, and a "@" format always
        /// gives a string cell. With no format, a number containing '.' gets N2 and one containing
        /// only ',' gets N. So "1,234.5" gets style 3 and text "1234.5", "1,234" gets style 2 and
        /// "1234", and "42" becomes a number with no style. txt is passed by ref so the caller
        /// stores the comma-free text.
        /// </summary>
        public void SetCellType(Cell dataCell, ref string txt, string NumberFormat = "")
        {

            double num;
            if (double.TryParse(txt.Replace(",", ""), out num) && NumberFormat != "@")
            {
                if (NumberFormat == "")
                {
                    if (txt.IndexOf(",") != -1 || txt.IndexOf(".") != -1)
                    {//122,112
                        if (txt.IndexOf('.') > -1)
                        {
                            NumberFormat = "N2";
                        }
                        else
                            NumberFormat = "N";
                    }
                }

                // Format strings other than N and N2 still make the cell numeric but leave
                // StyleIndex unset.
                if (NumberFormat == "N2")
                    dataCell.StyleIndex = 3;
                else if (NumberFormat == "N")
                    dataCell.StyleIndex = 2;
                txt = txt.Replace(",", "");
                dataCell.DataType = CellValues.Number;
            }
            else
                dataCell.DataType = CellValues.String;

        }
        /// <summary>
        /// Fills ColumnSpan cells, with txt in the first and empty strings after it, without
        /// merging them. With Eol set, the loop stops after the first cell because that cell
        /// already ends the row. ColumnSpan 3 with Eol false adds "txt", "" and "".
        /// </summary>
        public void AddElement(string txt, bool Eol = false, int ColumnSpan = 1, bool bCenter = false,
            bool isHeader = false, int fontSize = -1, string NumberFormat = "", int ColWidth = -1)
        {
            for (int i = 0; i < ColumnSpan; i++)
            {
                AddElement(i == 0 ? txt : "", Eol, bCenter, isHeader, fontSize, NumberFormat, ColWidth);
                if (Eol)
                    break;
            }
        }
        public void AddElement(string txt, bool Eol = false,
            bool bCenter = false, bool isHeader = false, int fontSize = -1, string NumberFormat = "", int ColWidth = -1)
        {
            // Before CreateOpenXML has created the sheet data, the call does nothing.
            if (_wsOpenXml == null)
                return;
            if (_rowCur == null)
                xIncrement();
            Cell cell = new Cell();

            // Header text is stored as a bold inline string and skips SetCellType, so a numeric
            // header stays text.
            if (isHeader)
            {
                cell.DataType = CellValues.InlineString;
                InlineString inlineString = new InlineString();
                Run run = new Run();
                run.Append(new Text(txt));
                RunProperties runProperties = new RunProperties();
                runProperties.Append(new DocumentFormat.OpenXml.Spreadsheet.Bold());
                run.RunProperties = runProperties;
                inlineString.Append(run);
                cell.Append(inlineString);

            }
            else
            {
                SetCellType(cell, ref txt, NumberFormat);
                CellValue cellValue = new CellValue();
                cellValue.Text = txt;
                cell.Append(cellValue);
            }

            // A line break selects wrap-text format 5 and replaces any number style chosen above;
            // the check runs on the text after SetCellType removed its commas.
            if (txt.IndexOf("\n") >= 0)
            {
                cell.StyleIndex = 5;
            }


            // Cells get no CellReference, so each cell's column comes from its order in the row.
            _rowCur.AppendChild(cell);
            yIncrement();
            // Eol writes the row and opens the next one, so a trailing Eol leaves an empty row
            // pending, and Close still writes it.
            if (Eol)
                xIncrement();

        }


        /// <summary>
        /// Writes the pending row and advances _X only when a row is pending. The first call
        /// therefore opens row 1 without advancing, and the first call after AddFormula opens the
        /// row at refRow + 1.
        /// </summary>
        private void xIncrement()
        {
            if (_rowCur != null)
            {
                _wsOpenXml.AppendChild(_rowCur);
                _X++;
            }
            _Y = 1;
            _rowCur = new Row();
            _rowCur.RowIndex = _X;
        }
        /// <summary>
        /// Moves the column position by ColumnSpan and records the highest position; after a row of
        /// 4 cells _Y is 5 and _MaxY is at least 5.
        /// </summary>
        private void yIncrement(int ColumnSpan = 1)
        {
            _Y += ColumnSpan;
            if (_MaxY < _Y)
                _MaxY = _Y;
        }

        /// <summary>
        /// A failed save throws to the caller.
        /// </summary>
        public void Close()
        {
            // Writes the pending row, even when it holds no cells.
            if (_rowCur != null)
                _wsOpenXml.AppendChild(_rowCur);
            // Columns 1 to _MaxY - 1 get the configured width; cells placed by AddFormula don't
            // move _MaxY.
            for (int i = 1; i < _MaxY; i++)
                SetColumnWidth((uint)i, Convert.ToDouble(_ColumnWidth));

            var sheets = _sheetDoc.WorkbookPart.Workbook.AppendChild(new Sheets());
            // Sheet views, columns, sheet data and merge cells are appended in the order the
            // worksheet schema requires.
            if (_bRTL)
                _worksheetPart.Worksheet.Append(new SheetViews(
                     new SheetView { WorkbookViewId = 0, RightToLeft = true }
                  ));
            _worksheetPart.Worksheet.Append(_columns);
            _worksheetPart.Worksheet.Append(_wsOpenXml);
            _worksheetPart.Worksheet.AppendChild(_mergeCells);
            // The single sheet is registered as Sheet1 with SheetId 1 and points at the first
            // worksheet part, which is the only one CreateOpenXML adds.
            sheets.AppendChild(new Sheet()
            {
                Id = _sheetDoc.WorkbookPart.GetIdOfPart
                    (_sheetDoc.WorkbookPart.WorksheetParts.First()),
                SheetId = 1,
                Name = "Sheet1"

            }
               );
            // The worksheet is saved before the package is closed.
            _worksheetPart.Worksheet.Save();
            _sheetDoc.Close();
        }

        /// <summary>
        /// Returns the cell at columnName plus rowIndex, creating it if missing. A missing row is
        /// also created and appended at the end of sheetData. A new cell goes before the first
        /// existing cell whose reference is greater by case-insensitive string comparison, so with
        /// cells A2 and D2, C2 lands between them. The lookups read CellReference.Value, so they
        /// rely on every cell in the row having a reference.
        /// </summary>
        private static Cell GetCell(string columnName, uint rowIndex, SheetData sheetData)
        {
            string cellReference = columnName + rowIndex;
            Row row;
            if (sheetData.Elements<Row>().Where((Row r) => r.RowIndex == rowIndex).Count() != 0)
            {
                row = sheetData.Elements<Row>().Where((Row r) => r.RowIndex == rowIndex).First();
            }
            else
            {
                row = new Row
                {
                    RowIndex = rowIndex
                };
                sheetData.Append(row);
            }
            if (row.Elements<Cell>().Where(
                (Cell c) => c.CellReference.Value == cellReference
                ).Count() > 0)
            {
                return row.Elements<Cell>().Where(
                    (Cell c) => c.CellReference.Value == cellReference).First();
            }

            Cell cell;
            Cell refCell = null;
            foreach (Cell item in row.Elements<Cell>())
            {
                if (string.Compare(item.CellReference.Value, cellReference, true) > 0)
                {
                    refCell = item;
                    break;
                }
            }
            cell = new Cell();
            cell.CellReference = cellReference;
            row.InsertBefore(cell, refCell);
            return cell;
        }
        /// <summary>
        /// Appends a cell format using the last font in fs, with number format, fill, border and
        /// style format all 0. Three fonts give FontId 2, so the font it should use has to be added
        /// just before the call.
        /// </summary>
        private static void AddCellFormat(CellFormats cf, Fonts fs)
        {
            CellFormat cFmt = new CellFormat()
            {
                NumberFormatId = 0,
                FontId = (uint)fs.Elements<Font>().Count() - 1,
                FillId = 0,
                BorderId = 0,
                FormatId = 0,
                ApplyFill = true
            };
            cf.Append(cFmt);

        }
    }
}
