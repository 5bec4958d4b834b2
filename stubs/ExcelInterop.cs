// Stand-in for the Excel interop types that ExcelBuilder uses. Excel is a host program reached
// over COM, and neither it nor COM exists on the machines this is built on: these declarations
// only let ExcelBuilder compile. Creating Excel fails there, and ExcelBuilder goes on with
// ExcelBuilderWithOpenXml. Workbooks, Range, Font and XlCalculation are declared in src/Utils.cs.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        int DefaultSheetDirection { get; set; }
        bool ScreenUpdating { get; set; }
        bool Visible { get; set; }
        Workbooks Workbooks { get; }
        object ActiveSheet { get; }
        XlCalculation Calculation { get; set; }
        void Quit();
    }

    public interface Workbook
    {
    }

    public interface Worksheet
    {
        // Indexed as Cells[row, column], Columns["A:Z"] and Range[cell1, cell2].
        dynamic Cells { get; }
        dynamic Columns { get; }
        dynamic Range { get; }
        void SaveAs(string Filename);
    }

    // Excel's own numbers, as the COM server expects them.
    public enum Constants
    {
        xlRTL = -5004,
    }

    public enum XlSheetType
    {
        xlWorksheet = -4167,
    }

    public enum XlHAlign
    {
        xlHAlignCenter = -4108,
    }
}
