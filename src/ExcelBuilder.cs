/*
 * Builds a worksheet either by driving an installed Excel through COM or, when Excel cannot be
 * started, by handing each call to ExcelBuilderWithOpenXml, which targets a timestamped .xlsx
 * file. Create must run first and chooses the path, and _bNoOffice records that choice, which the
 * writing methods check before touching COM objects. Cells are filled at a cursor, _X for row and
 * _Y for column, both starting at 1, which the AddElement overloads advance. Active ends the
 * sequence by showing Excel or closing the Open XML builder, and GetFilePathOpenXml reports the
 * fallback file's path.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace Utils
{
    /// <summary>
    /// excel builder
    /// </summary>
    public class ExcelBuilder
    {
        private Microsoft.Office.Interop.Excel.Application _excelApplication;
        private Microsoft.Office.Interop.Excel.Workbook _wb;
        private Worksheet _ws;
        // true is no office installed
        private bool _bNoOffice;
        /// <summary>
        /// Created only on the fallback path; the COM fields then stay null.
        /// </summary>
        private ExcelBuilderWithOpenXml _excelBuilderWithOpenXml;
        /// <summary>
        /// Current row, 1-based, which only grows as elements are written. On the fallback path it
        /// stays at 1, because the Open XML builder keeps its own position.
        /// </summary>
        private long _X = 1;
        /// <summary>
        /// Current column, 1-based, reset to 1 whenever a new row starts.
        /// </summary>
        private long _Y = 1;
        private Decimal _ColumnWidth = 10;
        /// <summary>
        /// Set only when Create falls back to Open XML.
        /// </summary>
        private String _filePath = "";

        /// <summary>
        /// constructor
        /// </summary>
        public ExcelBuilder()
        {
        }

        public long X
        {
            get
            {
                return _X;
            }
        }

        /// <summary>
        /// Returns the generated file path on the fallback path and an empty string when Excel was
        /// used, so callers can tell which path ran.
        /// </summary>
        public String GetFilePathOpenXml()
        {
            if (_bNoOffice)
            {
                return _filePath;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// creates the excel file
        /// </summary>
        /// <param name="out err"></param>
        public void Create(Decimal ColWidth, out String err, String wd = "", String preFile = "", bool RTL = true)
        {
            err = "";
            try
            {
                // The COM object is created from a class id at run time. Any failure here is
                // swallowed and leaves _excelApplication null, quitting Excel if it had started,
                // which selects the Open XML fallback below.
                _excelApplication =
                (Microsoft.Office.Interop.Excel.Application)System.Activator.CreateInstance(
                System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                if (_excelApplication != null)
                {
                    if (RTL)
                    {
                        // The direction applies to sheets created afterwards, so it is set before
                        // the workbook is added.
                        _excelApplication.DefaultSheetDirection = (int)Constants.xlRTL;
                    }
                    // Screen updating stays off until Active turns it back on.
                    _excelApplication.ScreenUpdating = false;
                    _wb = _excelApplication.Workbooks.Add(XlSheetType.xlWorksheet);
                    _ws = (Worksheet)_excelApplication.ActiveSheet;
                    ((Range)_ws.Columns["A:Z"]).ColumnWidth = ColWidth;
                    // Manual calculation keeps Excel from recalculating the sheet after every cell
                    // write.
                    _excelApplication.Calculation = XlCalculation.xlCalculationManual;
                    _ColumnWidth = ColWidth;
                }
            }
            catch (Exception)
            {
                if (_excelApplication != null)
                {
                    _excelApplication.Quit();
                    _excelApplication = null;
                }
            }
            // create an open xml file
            if (_excelApplication == null)
            {
                _bNoOffice = true;
                _excelBuilderWithOpenXml = new ExcelBuilderWithOpenXml();
                // The file name is preFile followed by a fourteen-digit local timestamp, year down
                // to second, placed in wd; with an empty wd the name is used as a relative path.
                _filePath = System.IO.Path.Combine(wd, preFile + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx");
                // The first argument is a fixed 16, not ColWidth. Any error from this call is
                // returned in err, replacing the empty value set above.
                _excelBuilderWithOpenXml.CreateOpenXML(16, _filePath, out err, true);
                return;
            }
        }

        /// <summary>
        /// sets the range
        /// </summary>
        /// <param name="FromX"></param>
        /// <param name="ToX"></param>
        /// <param name="FromY"></param>
        /// <param name="ToY"></param>
        /// <param name="NumberFormat"></param>
        public void SetRange(long FromX, long ToX, long FromY, long ToY, String NumberFormat = "")
        {
            // Number formats for ranges are not forwarded to the Open XML builder, so on that path
            // this call does nothing.
            if (_bNoOffice && _excelBuilderWithOpenXml != null)
            {
                return;
            }
            // _ws is null when, for example, Create was not called.
            if (_ws == null)
            {
                return;
            }
            // X is the row and Y the column, so SetRange(2, 5, 1, 3, ...) covers A2:C5.
            Range x = _ws.Cells[FromX, FromY];
            Range y = _ws.Cells[ToX, ToY];
            Range range = _ws.Range[x, y];
            // With an empty format the range is left untouched, so the call has no effect.
            if (!String.IsNullOrEmpty(NumberFormat))
            {
                range.NumberFormat = NumberFormat;
            }
        }

        /// <summary>
        /// add an element
        /// </summary>
        /// <param name="DataArr"></param>
        public void AddElement(object[,] DataArr)
        {
            if (_bNoOffice && _excelBuilderWithOpenXml != null)
            {
                _excelBuilderWithOpenXml.AddElement(DataArr);
                return;
            }
            if (_ws == null)
            {
                return;
            }
            // The first dimension is rows and the second columns, and the whole block is written
            // at the cursor in one assignment. Starting at row 3, column 1, a 2 by 4 array fills
            // A3:D4 and moves the cursor to row 5, column 1.
            int rows = DataArr.GetLength(0);
            int columns = DataArr.GetLength(1);
            Range x = _ws.Cells[_X, _Y];
            Range y = _ws.Cells[_X + rows - 1, _Y + columns - 1];
            _ws.Range[x, y].Value2 = DataArr;
            _X += rows;
            _Y = 1;
        }

        /// <summary>
        /// add an element
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="Eol"></param>
        /// <param name="ColumnSpan"></param>
        /// <param name="bCenter"></param>
        public void AddElement(String txt, bool Eol = false, int ColumnSpan = 1, bool bCenter = false, bool isHeader = false,
                            int fontSize = -1, String NumberFormat = "", int ColWidth = -1)
        {
            // On the fallback path all options are forwarded unchanged and this object's cursor
            // does not move.
            if (_bNoOffice && _excelBuilderWithOpenXml != null)
            {
                _excelBuilderWithOpenXml.AddElement(txt, Eol, ColumnSpan, bCenter, isHeader, fontSize, NumberFormat, ColWidth);
                return;
            }
            if (_ws == null)
            {
                return;
            }
            // The number format and width are applied to the first cell only, even when the text
            // spans several columns.
            Range elem = _ws.Cells[_X, _Y];
            if (!String.IsNullOrEmpty(NumberFormat))
            {
                elem.NumberFormat = NumberFormat;
            }
            if (ColWidth != -1)
            {
                elem.ColumnWidth = ColWidth;
            }
            _ws.Cells[_X, _Y] = txt;
            if (isHeader)
            {
                elem.Font.Bold = true;
            }
            if (fontSize != -1)
            {
                elem.Font.Size = fontSize;
            }
            // The merge covers ColumnSpan cells to the right, so at column 2 with span 3 cells B
            // to D are merged, and centering then applies to the merged block.
            if (ColumnSpan > 1)
            {
                Range range = _ws.Range[_ws.Cells[_X, _Y],
                    _ws.Cells[_X, _Y + ColumnSpan - 1]];
                range.Select();
                range.Merge();
                if (bCenter)
                {
                    range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                }
            }
            else if (bCenter)
            {
                elem.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            }
            // Eol moves to column 1 of the next row whatever the span. Otherwise the column
            // advances past the merged cells, so from column 2 with span 3 the next element lands
            // in column 5.
            if (Eol)
            {
                xIncrement();
            }
            else
            {
                yIncrement(ColumnSpan);
            }
            return;
        }

        /// <summary>
        /// active
        /// </summary>
        public void Active()
        {
            // On the fallback path Active only closes the Open XML builder, and nothing is shown.
            if (_bNoOffice)
            {
                if (_excelBuilderWithOpenXml != null)
                {
                    _excelBuilderWithOpenXml.Close();
                }
                return;
            }
            // Excel becomes visible with screen updating restored, and the workbook stays open
            // there.
            _excelApplication.ScreenUpdating = true;
            _excelApplication.Visible = true;
            // After release, _wb and _ws must not be used again, so SaveAs and any other writes
            // must run before Active.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(_wb);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(_ws);
        }

        /// <summary>
        /// save as
        /// </summary>
        /// <param name="filePath"></param>
        public void SaveAs(String filePath)
        {
            // The Open XML fallback writes its own file at Active, see GetFilePathOpenXml.
            if (_bNoOffice)
            {
                return;
            }
            // On the Excel path the file is saved through the worksheet to filePath.
            _ws.SaveAs(filePath);
        }

        /// <summary>
        /// increment X
        /// </summary>
        private void xIncrement()
        {
            // Starts a new row at column 1, used after an element that ends a line.
            _X += 1;
            _Y = 1;
        }

        /// <summary>
        /// increment Y
        /// </summary>
        private void yIncrement(int ColumnSpan = 1)
        {
            // Moves the column past every cell the element covered.
            _Y += ColumnSpan;
        }
    }
}
