// Stand-in for the Excel object model (Microsoft.Office.Interop.Excel) that Excel gives an add-in.
// It is not the real API: only the members this project calls, with state kept in fields and lists.
// Members that the real interop types give as Variant are `dynamic`, as with embedded interop types.
// There is no formula engine: a formula is kept as text and CalculateFull raises Calculating.
// A host drives it: Workbooks.Open, Workbook/Worksheet.Activate, Range.Select, Hyperlink.Follow and
// Workbook.Close raise the application events that Excel raises for those actions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Extensibility;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
	public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
	public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
	public delegate void AppEvents_WorkbookDeactivateEventHandler(Workbook Wb);
	public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
	public delegate void AppEvents_WindowActivateEventHandler(Workbook Wb, Window Wn);
	public delegate void AppEvents_SheetActivateEventHandler(object Sh);
	public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);
	public delegate void AppEvents_SheetFollowHyperlinkEventHandler(object Sh, Hyperlink Target);

	public enum XlMousePointer { xlDefault, xlWait }

	public enum XlCellType { xlCellTypeFormulas }

	[Flags]
	public enum XlSpecialCellsValue { xlNumbers = 1, xlTextValues = 2, xlErrors = 4 }

	public enum XlSearchDirection { xlNext }

	public enum XlLineStyle { xlContinuous = 1 }

	public enum XlBordersIndex { }

	public enum XlUnderlineStyle { xlUnderlineStyleNone, xlUnderlineStyleSingle, xlUnderlineStyleDouble, xlUnderlineStyleSingleAccounting, xlUnderlineStyleDoubleAccounting }

	public enum Constants { xlBottom = -4107 }

	public class Application
	{
		public Application()
		{
			Workbooks = new Workbooks(this);
			AddIns = new AddIns(this);
		}

		public Workbooks Workbooks { get; }
		public Workbook ActiveWorkbook { get; internal set; }
		public dynamic ActiveSheet => ActiveWorkbook?.active;
		public Range ActiveCell => ActiveWorkbook?.active.activeCell;
		public dynamic Selection => ActiveWorkbook?.active.selection;
		public bool DisplayAlerts { get; set; } = true;
		public bool ScreenUpdating { get; set; } = true;
		/// <summary>
		/// Fixed here, whatever a host runs; Excel reports the version of the running application.
		/// </summary>
		public string Version { get; set; } = "16.0";
		/// <summary>
		/// Zero unless a host sets it, where Excel gives the handle of its main window.
		/// </summary>
		public int Hwnd { get; set; }
		public XlMousePointer Cursor { get; set; }
		public AddIns AddIns { get; }
		public ErrorCheckingOptions ErrorCheckingOptions { get; } = new ErrorCheckingOptions();
		public COMAddIns COMAddIns { get; } = new COMAddIns();

		// 007 binds this spelling late.
		public COMAddIns COMAddins => COMAddIns;

		// The cell whose worksheet function runs: the host sets it before calling the function.
		public dynamic Caller { get; set; }

		// Raised by CalculateFull: a host that wants formula results computes them here.
		public event Action Calculating;
		public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
		public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
		public event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
		public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
		public event AppEvents_WindowActivateEventHandler WindowActivate;
		public event AppEvents_SheetActivateEventHandler SheetActivate;
		public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
		public event AppEvents_SheetFollowHyperlinkEventHandler SheetFollowHyperlink;
		public void CalculateFull() => Calculating?.Invoke();
		internal void Opened(Workbook wb) => WorkbookOpen?.Invoke(wb);

		internal void Switched(Workbook old, Workbook wb)
		{
			if (old != null) WorkbookDeactivate?.Invoke(old);
			if (wb == null) return;
			WorkbookActivate?.Invoke(wb);
			WindowActivate?.Invoke(wb, wb.window);
		}

		internal bool CancelClose(Workbook wb)
		{
			bool cancel = false;
			WorkbookBeforeClose?.Invoke(wb, ref cancel);
			return cancel;
		}

		internal void SheetActivated(Worksheet ws) => SheetActivate?.Invoke(ws);
		internal void SelectionChanged(Worksheet ws, Range target) => SheetSelectionChange?.Invoke(ws, target);
		internal void Followed(Worksheet ws, Hyperlink target) => SheetFollowHyperlink?.Invoke(ws, target);
	}

	public class ErrorCheckingOptions
	{
		public bool NumberAsText { get; set; } = true;
	}

	// Automation add-ins under their ProgID: Installed connects (IDTExtensibility2) or disconnects one.
	public class AddIns : StandInList<AddIn>
	{
		private readonly Application _app;
		internal AddIns(Application app) { _app = app; }

		// Host side: lists an automation add-in object, not yet installed.
		public AddIn Add(string progId, object automationObject)
		{
			var addIn = new AddIn(_app, progId, automationObject);
			items.Add(addIn);
			return addIn;
		}
	}

	public class AddIn
	{
		private readonly Application _app;
		private bool _installed;

		internal AddIn(Application app, string title, object automationObject)
		{
			_app = app;
			Title = title;
			Object = automationObject;
		}

		public string Title { get; }
		public object Object { get; }

		public bool Installed
		{
			get => _installed;
			set
			{
				if (_installed == value) return;
				_installed = value;
				Array custom = new object[0];
				if (!(Object is IDTExtensibility2 addIn)) return;
				if (value) addIn.OnConnection(_app, ext_ConnectMode.ext_cm_AfterStartup, this, ref custom);
				else addIn.OnDisconnection(ext_DisconnectMode.ext_dm_UserClosed, ref custom);
			}
		}
	}

	public class Workbooks : StandInList<Workbook>
	{
		private readonly Application _app;
		internal Workbooks(Application app) { _app = app; }

		// An empty workbook of one sheet under that name: no file is read.
		public Workbook Open(string Filename)
		{
			var wb = new Workbook(_app, Filename);
			items.Add(wb);
			Workbook old = _app.ActiveWorkbook;
			_app.ActiveWorkbook = wb;
			_app.Opened(wb);
			_app.Switched(old, wb);
			return wb;
		}
	}

	public class Window { }

	public class Workbook
	{
		internal readonly Application app;
		internal readonly Window window = new Window();
		internal Worksheet active;

		internal Workbook(Application app, string fullName)
		{
			this.app = app;
			FullName = fullName;
			Names = new Names();
			Sheets = new Sheets(this);
			Sheets.Add();
		}

		public string FullName { get; set; }
		public string Name => FilePath.Name(FullName);
		public string Path => FilePath.Folder(FullName);
		public bool ReadOnly { get; set; }
		public Names Names { get; }
		public Sheets Sheets { get; }
		public dynamic ActiveSheet => active;
		public dynamic CustomDocumentProperties { get; } = new DocumentProperties();

		public void Activate()
		{
			Workbook old = app.ActiveWorkbook;
			if (old == this) return;
			app.ActiveWorkbook = this;
			app.Switched(old, this);
		}

		public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
		{
			// SaveChanges and Filename are ignored and nothing is written to disk, where Excel
			// saves, discards or prompts as SaveChanges asks.
			if (app.CancelClose(this)) return;
			app.Workbooks.items.Remove(this);
			if (app.ActiveWorkbook != this) return;
			app.ActiveWorkbook = null;
			app.Switched(this, null);
			app.Workbooks.items.LastOrDefault()?.Activate();
		}
	}

	public class Sheets : StandInList<Worksheet>
	{
		private readonly Workbook _wb;
		internal Sheets(Workbook wb) { _wb = wb; }

		public Worksheet Add()
		{
			var ws = new Worksheet(_wb, "Sheet" + (Count + 1));
			items.Add(ws);
			_wb.active = ws;
			return ws;
		}
	}

	internal class Cell
	{
		public object Value;
		public string Formula;
		public Comment Comment;
	}

	public class Worksheet
	{
		internal const int MaxRow = 1048576, MaxCol = 16384;
		internal const float ColumnWidth = 48, RowHeight = 15;
		internal readonly Workbook wb;
		internal readonly Dictionary<(int r, int c), Cell> cells = new Dictionary<(int r, int c), Cell>();
		// Formats as layers: the last layer that covers a cell and names the key (or null: cleared) wins.
		internal readonly List<(int r1, int c1, int r2, int c2, string key, object value)> formats = new List<(int, int, int, int, string, object)>();
		internal readonly HashSet<int> hiddenRows = new HashSet<int>(), hiddenColumns = new HashSet<int>();
		internal Range selection, activeCell;
		internal Tools.Excel.Worksheet vsto;
		private readonly Dictionary<(int, int, int, int, Kind), Range> _ranges = new Dictionary<(int, int, int, int, Kind), Range>();

		internal Worksheet(Workbook wb, string name)
		{
			this.wb = wb;
			Name = name;
			selection = activeCell = At(1, 1, 1, 1);
			Shapes = new Shapes(this);
			Hyperlinks = new Hyperlinks(this);
		}

		public string Name { get; set; }
		public dynamic Parent => wb;
		public Range Cells => At(1, 1, MaxRow, MaxCol);
		public Range Rows => At(1, 1, MaxRow, MaxCol, Kind.Rows);
		public Range Columns => At(1, 1, MaxRow, MaxCol, Kind.Columns);
		public RangeIndexer Range => new RangeIndexer(this);

		/// <summary>
		/// Counts only cells holding a value, formula or comment; Excel's used range also takes in
		/// cells that carry formatting alone.
		/// </summary>
		public Range UsedRange => cells.Count == 0 ? At(1, 1, 1, 1)
			: At(cells.Keys.Min(k => k.r), cells.Keys.Min(k => k.c), cells.Keys.Max(k => k.r), cells.Keys.Max(k => k.c));

		public Shapes Shapes { get; }
		public Hyperlinks Hyperlinks { get; }
		public ListObjects ListObjects { get; } = new ListObjects();
		public bool ProtectContents { get; private set; }

		// Host side: locked cells can then not be changed or cleared.
		public void Protect(object Password = null) => ProtectContents = true;
		public void Unprotect(object Password = null) => ProtectContents = false;

		public void Activate()
		{
			wb.Activate();
			if (wb.active == this) return;
			wb.active = this;
			wb.app.SheetActivated(this);
		}

		// The same Range object each time for the same cells.
		internal Range At(int r1, int c1, int r2, int c2, Kind kind = Kind.Cells)
		{
			if (!_ranges.TryGetValue((r1, c1, r2, c2, kind), out Range range)) _ranges[(r1, c1, r2, c2, kind)] = range = new Range(this, r1, c1, r2, c2, kind);
			return range;
		}

		internal object Format(int r, int c, string key, object unset)
		{
			for (int i = formats.Count - 1; i >= 0; i--)
			{
				var f = formats[i];
				if (r >= f.r1 && r <= f.r2 && c >= f.c1 && c <= f.c2 && (f.key == null || f.key == key)) return f.key == null ? unset : f.value;
			}

			return unset;
		}

		// Left edge of a column and top edge of a row in points; hidden ones have no width or height.
		internal float X(int c) => ColumnWidth * (c - 1 - hiddenColumns.Count(h => h < c));
		internal float Y(int r) => RowHeight * (r - 1 - hiddenRows.Count(h => h < r));

		internal Range Resolve(object cell)
		{
			switch (cell)
			{
				case Range range: return range;
				case Name name: return name.RefersToRange;
				case string address:
					string[] parts = address.Split(':');
					if (!TryParse(parts[0], out var a)) return wb.Names.Item(address).RefersToRange;
					var b = a;
					if (parts.Length == 2 && !TryParse(parts[1], out b)) throw new COMException("Bad address " + address);
					return At(Math.Min(a.r, b.r), Math.Min(a.c, b.c), Math.Max(a.r, b.r), Math.Max(a.c, b.c));
				default: throw new COMException("Bad range " + cell);
			}
		}

		private static bool TryParse(string address, out (int r, int c) cell)
		{
			Match m = Regex.Match(address, @"^\$?([A-Za-z]{1,3})\$?(\d+)$");
			cell = (0, 0);
			if (!m.Success) return false;
			foreach (char ch in m.Groups[1].Value.ToUpperInvariant()) cell.c = cell.c * 26 + ch - 'A' + 1;
			cell.r = int.Parse(m.Groups[2].Value);
			return true;
		}
	}

	// Worksheet.Range[Cell1, Cell2]: each an address, a Name or a Range; the box that spans both.
	public class RangeIndexer
	{
		private readonly Worksheet _ws;
		internal RangeIndexer(Worksheet ws) { _ws = ws; }

		public Range this[object Cell1, object Cell2 = null]
		{
			get
			{
				Range a = _ws.Resolve(Cell1), b = Cell2 == null || Cell2 is Missing ? a : _ws.Resolve(Cell2);
				return _ws.At(Math.Min(a.r1, b.r1), Math.Min(a.c1, b.c1), Math.Max(a.r2, b.r2), Math.Max(a.c2, b.c2));
			}
		}
	}

	internal enum Kind { Cells, Rows, Columns }

	public class Range : IEnumerable
	{
		internal readonly Worksheet ws;
		internal readonly int r1, c1, r2, c2;
		private readonly Kind _kind;
		private readonly List<(int r, int c)> _list;

		internal Range(Worksheet ws, int r1, int c1, int r2, int c2, Kind kind = Kind.Cells, List<(int r, int c)> list = null)
		{
			this.ws = ws;
			(this.r1, this.c1, this.r2, this.c2, _kind, _list) = (r1, c1, r2, c2, kind, list);
		}

		public Worksheet Worksheet => ws;
		public int Row => r1;
		public int Column => c1;
		public int Count => _list?.Count ?? (_kind == Kind.Rows ? r2 - r1 + 1 : _kind == Kind.Columns ? c2 - c1 + 1 : (r2 - r1 + 1) * (c2 - c1 + 1));
		public Range Cells => _list == null ? ws.At(r1, c1, r2, c2) : new Range(ws, r1, c1, r2, c2, Kind.Cells, _list);
		public Range Rows => ws.At(r1, c1, r2, c2, Kind.Rows);
		public Range Columns => ws.At(r1, c1, r2, c2, Kind.Columns);
		public Range EntireRow => ws.At(r1, 1, r2, Worksheet.MaxCol, Kind.Rows);
		public Range EntireColumn => ws.At(1, c1, Worksheet.MaxRow, c2, Kind.Columns);

		// [row, column] counts from this range's corner; [i] is the i-th cell, row or column.
		public Range this[object RowIndex, object ColumnIndex = null]
		{
			get
			{
				int i = Convert.ToInt32(RowIndex) - 1, width = c2 - c1 + 1;
				if (ColumnIndex != null && !(ColumnIndex is Missing))
				{
					int j = Convert.ToInt32(ColumnIndex) - 1;
					return ws.At(r1 + i, c1 + j, r1 + i, c1 + j);
				}

				if (_kind == Kind.Rows) return ws.At(r1 + i, c1, r1 + i, c2, Kind.Rows);
				if (_kind == Kind.Columns) return ws.At(r1, c1 + i, r2, c1 + i, Kind.Columns);
				var (r, c) = _list?[i] ?? (r1 + i / width, c1 + i % width);
				return ws.At(r, c, r, c);
			}
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 1; i <= Count; i++) yield return this[i];
		}

		public dynamic Value
		{
			get => Read(x => x.Value);
			// Text starting with "=" stays a plain value here and any formula is dropped, where
			// Excel enters such text as a formula when it is assigned to Value.
			set => Write((object)value, (x, v) => { x.Value = v; x.Formula = null; });
		}

		public dynamic Value2
		{
			// The same as Value here, where Excel's Value2 gives dates and currency as plain
			// doubles.
			get => Value;
			set => Value = value;
		}

		// Host side: the result a formula computes; the formula stays.
		public void SetResult(object value) => Write(value, (x, v) => x.Value = v);

		// A formula is text starting with "="; for a constant, Formula gives the value as text.
		public dynamic Formula
		{
			get => Read(x => x.Formula ?? Convert.ToString(x.Value));
			set => Write((object)value, (x, v) =>
			{
				string s = Convert.ToString(v);
				bool isFormula = s.StartsWith("=");
				x.Formula = isFormula ? s : null;
				x.Value = isFormula || s.Length == 0 ? null : s;
			});
		}

		/// <summary>
		/// The raw value as text, ignoring NumberFormat and column width, where Excel gives the
		/// text the cell displays.
		/// </summary>
		public string Text => Convert.ToString(Cell(r1, c1, false)?.Value);

		public dynamic Name
		{
			// A range that no workbook name refers to gives null here, where Excel raises an
			// error.
			get => ws.wb.Names.items.OfType<ExcelName>().FirstOrDefault(n => n.range != null && n.range.Same(this));
			set => ws.wb.Names.Add((object)value, this);
		}

		public float Left => ws.X(c1);
		public float Top => ws.Y(r1);
		public float Width => ws.X(c2 + 1) - ws.X(c1);

		// Settable on whole rows or whole columns only, as in Excel.
		public bool Hidden
		{
			get => r1 == 1 && r2 == Worksheet.MaxRow ? ws.hiddenColumns.Contains(c1) : ws.hiddenRows.Contains(r1);
			set
			{
				bool columns = r1 == 1 && r2 == Worksheet.MaxRow;
				if (!columns && !(c1 == 1 && c2 == Worksheet.MaxCol)) throw new COMException("Unable to set the Hidden property of the Range class");
				HashSet<int> set = columns ? ws.hiddenColumns : ws.hiddenRows;
				for (int i = columns ? c1 : r1; i <= (columns ? c2 : r2); i++)
				{
					if (value) set.Add(i);
					else set.Remove(i);
				}
			}
		}

		public Font Font => new Font(this);
		public Interior Interior => new Interior(this);
		public Borders Borders => new Borders(this);
		public dynamic NumberFormat { get => Get("General"); set => Set((object)value); }
		public dynamic Locked { get => Get(true); set => Set((object)value); }
		public dynamic HorizontalAlignment { get => Get(0); set => Set((object)value); }
		public dynamic VerticalAlignment { get => Get(0); set => Set((object)value); }
		public dynamic WrapText { get => Get(false); set => Set((object)value); }
		public dynamic ShrinkToFit { get => Get(false); set => Set((object)value); }
		public dynamic MergeCells { get => Get(false); set => Set((object)value); }
		public dynamic ReadingOrder { get => Get(0); set => Set((object)value); }
		public dynamic Orientation { get => Get(0); set => Set((object)value); }
		public Comment Comment => Cell(r1, c1, false)?.Comment;

		public Comment AddComment(object Text = null)
		{
			Cell cell = Cell(r1, c1, true);
			if (cell.Comment != null) throw new COMException("The cell already has a comment.");
			return cell.Comment = new Comment(ws, cell, Convert.ToString(Text));
		}

		public void ClearComments()
		{
			foreach (var cell in Stored()) cell.Value.Comment = null;
		}

		// Removes values, formulas, comments, formats and the hyperlinks anchored here.
		public dynamic Clear()
		{
			Guard();
			foreach (var cell in Stored()) ws.cells.Remove(cell.Key);
			ws.Hyperlinks.items.RemoveAll(h => Contains(h.Range.r1, h.Range.c1));
			return ClearFormats();
		}

		public dynamic ClearFormats()
		{
			SetFormat(null, null);
			return true;
		}

		public dynamic Select()
		{
			if (ws.wb.app.ActiveWorkbook != ws.wb || ws.wb.active != ws) throw new COMException("Select method of Range class failed");
			ws.selection = this;
			var (r, c) = _list?[0] ?? (r1, c1);
			ws.activeCell = ws.At(r, c, r, c);
			ws.wb.app.SelectionChanged(ws, this);
			return true;
		}

		// Column widths are fixed in this stand-in: nothing to fit.
		public dynamic AutoFit() => true;

		// Moves values, formulas and comments to the block of the same size at Destination.
		public dynamic Cut(object Destination)
		{
			// Formats and hyperlinks stay at the source and no formula elsewhere is rewritten,
			// where Excel's Cut moves formats too and adjusts references to the moved cells.
			var to = (Range)Destination;
			int dr = to.r1 - r1, dc = to.c1 - c1;
			var moved = Stored();
			foreach (var cell in moved) ws.cells.Remove(cell.Key);
			foreach (var cell in to.ws.At(to.r1, to.c1, r2 + dr, c2 + dc).Stored()) to.ws.cells.Remove(cell.Key);
			foreach (var cell in moved) to.ws.cells[(cell.Key.r + dr, cell.Key.c + dc)] = cell.Value;
			return true;
		}

		// The first cell, row by row, whose formula (or value) text holds What, ignoring case.
		public Range Find(object What, object After = null, object LookIn = null, object LookAt = null, object SearchOrder = null,
			XlSearchDirection SearchDirection = XlSearchDirection.xlNext, object MatchCase = null, object MatchByte = null, object SearchFormat = null)
		{
			// After, LookIn, LookAt, SearchOrder and MatchCase are ignored: the match is always
			// partial and case-insensitive and starts at the top-left cell, where Excel starts
			// after the After cell and wraps round.
			string what = Convert.ToString(What);
			var hit = Stored().Select(k => k.Key).OrderBy(k => k.r).ThenBy(k => k.c)
				.Where(k => (ws.cells[k].Formula ?? Convert.ToString(ws.cells[k].Value)).IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0)
				.Select(k => ws.At(k.r, k.c, k.r, k.c));
			return hit.FirstOrDefault();
		}

		// The cells that hold a formula (there are no computed values to filter on).
		public Range SpecialCells(XlCellType Type, object Value = null)
		{
			// Value is ignored, and only this range is searched, where Excel, called on a single
			// cell, searches the whole used range.
			var found = Stored().Where(k => k.Value.Formula != null).Select(k => k.Key).OrderBy(k => k.r).ThenBy(k => k.c).ToList();
			if (found.Count == 0) throw new COMException("No cells were found.");
			return new Range(ws, found.Min(k => k.r), found.Min(k => k.c), found.Max(k => k.r), found.Max(k => k.c), Kind.Cells, found);
		}

		internal bool Same(Range other) => other.ws == ws && other.r1 == r1 && other.c1 == c1 && other.r2 == r2 && other.c2 == c2;
		internal string Address => "$" + Letters(c1) + "$" + r1 + (r1 == r2 && c1 == c2 ? "" : ":$" + Letters(c2) + "$" + r2);
		internal object GetFormat(string key, object unset) => ws.Format(_list?[0].r ?? r1, _list?[0].c ?? c1, key, unset);

		// Enums are kept as numbers, as Excel hands them back.
		internal void SetFormat(string key, object value)
		{
			// No protection check here, so a protected sheet takes format changes, which Excel
			// refuses unless the protection allows formatting; only Write and Clear call Guard.
			value = value is Enum ? Convert.ToInt32(value) : value;
			if (_list == null) ws.formats.Add((r1, c1, r2, c2, key, value));
			else _list.ForEach(cell => ws.formats.Add((cell.r, cell.c, cell.r, cell.c, key, value)));
		}

		private object Get(object unset, [CallerMemberName] string key = null) => GetFormat(key, unset);
		private void Set(object value, [CallerMemberName] string key = null) => SetFormat(key, value);
		private static string Letters(int c) => (c > 26 ? Letters((c - 1) / 26) : "") + (char)('A' + (c - 1) % 26);
		private bool Contains(int r, int c) => _list?.Contains((r, c)) ?? (r >= r1 && r <= r2 && c >= c1 && c <= c2);
		private List<KeyValuePair<(int r, int c), Cell>> Stored() => ws.cells.Where(k => Contains(k.Key.r, k.Key.c)).ToList();

		private Cell Cell(int r, int c, bool create)
		{
			if (!ws.cells.TryGetValue((r, c), out Cell cell) && create) ws.cells[(r, c)] = cell = new Cell();
			return cell;
		}

		// One cell gives its value; more give a 1-based object[rows, columns].
		private object Read(Func<Cell, object> read)
		{
			if (r1 == r2 && c1 == c2) return read(Cell(_list?[0].r ?? r1, _list?[0].c ?? c1, false) ?? new Cell());
			var values = (object[,])Array.CreateInstance(typeof(object), new[] { r2 - r1 + 1, c2 - c1 + 1 }, new[] { 1, 1 });
			for (int r = r1; r <= r2; r++)
			{
				for (int c = c1; c <= c2; c++) values[r - r1 + 1, c - c1 + 1] = read(Cell(r, c, false) ?? new Cell());
			}

			return values;
		}

		// A 2-D array is spread over the cells; any other value goes into every cell.
		private void Write(object value, Action<Cell, object> write)
		{
			Guard();
			var values = value as object[,];
			for (int r = r1; r <= r2; r++)
			{
				for (int c = c1; c <= c2; c++)
				{
					// An array smaller than the range throws IndexOutOfRangeException here, where
					// Excel fills the cells beyond it with #N/A.
					if (Contains(r, c)) write(Cell(r, c, true), values == null ? value : values[r - r1 + values.GetLowerBound(0), c - c1 + values.GetLowerBound(1)]);
				}
			}
		}

		private void Guard()
		{
			if (ws.ProtectContents && Convert.ToBoolean(GetFormat("Locked", true))) throw new COMException("The cell that you are trying to change is protected.");
		}
	}

	// Base of Font, Interior and Borders: each property is a format of the range's cells.
	public abstract class RangeFormat
	{
		// A font of comment characters has no range and keeps its own values.
		internal readonly Range range;
		private readonly string _prefix;
		private readonly Dictionary<string, object> _own = new Dictionary<string, object>();

		internal RangeFormat(Range range, string prefix)
		{
			this.range = range;
			_prefix = prefix;
		}

		protected object Get(object unset, [CallerMemberName] string key = null) =>
			range != null ? range.GetFormat(_prefix + key, unset) : _own.TryGetValue(key, out object value) ? value : unset;

		protected void Set(object value, [CallerMemberName] string key = null)
		{
			if (range != null) range.SetFormat(_prefix + key, value);
			else _own[key] = value;
		}
	}

	public class Font : RangeFormat
	{
		internal Font(Range range) : base(range, "Font.") { }
		public dynamic Bold { get => Get(false); set => Set((object)value); }
		public dynamic Italic { get => Get(false); set => Set((object)value); }
		public dynamic Underline { get => Get((int)XlUnderlineStyle.xlUnderlineStyleNone); set => Set((object)value); }
		public dynamic Strikethrough { get => Get(false); set => Set((object)value); }
		public dynamic Subscript { get => Get(false); set => Set((object)value); }
		public dynamic Superscript { get => Get(false); set => Set((object)value); }
		public dynamic Shadow { get => Get(false); set => Set((object)value); }
		public dynamic Size { get => Get(11.0); set => Set((object)value); }
		public dynamic Name { get => Get("Calibri"); set => Set((object)value); }
		public dynamic FontStyle { get => Get("Regular"); set => Set((object)value); }
		public dynamic Color { get => Get(0.0); set => Set((object)value); }
		public dynamic Background { get => Get(0); set => Set((object)value); }
	}

	public class Interior : RangeFormat
	{
		// A negative colour index is "no fill".
		private const int None = -4142;
		internal Interior(Range range) : base(range, "Interior.") { }
		public dynamic ColorIndex { get => Get(None); set => Set((object)value); }
		public dynamic Color { get => Get(0.0); set => Set((object)value); }
		public dynamic ThemeColor { get => Get(0); set => Set((object)value); }
		public dynamic TintAndShade { get => Get(0.0); set => Set((object)value); }
		public dynamic PatternColorIndex { get => Get(None); set => Set((object)value); }
		public dynamic PatternColor { get => Get(0.0); set => Set((object)value); }
		public dynamic PatternThemeColor { get => Get(0); set => Set((object)value); }
		public dynamic Pattern { get => Get(0); set => Set((object)value); }
	}

	// Borders of all edges together; Borders[index] is one edge, kept apart.
	public class Borders : RangeFormat
	{
		private const int None = -4142;
		internal Borders(Range range) : base(range, "Borders.") { }
		public Border this[XlBordersIndex Index] => new Border(range, (int)Index);
		public dynamic LineStyle { get => Get(None); set => Set((object)value); }
		public dynamic Color { get => Get(0.0); set => Set((object)value); }
		public dynamic ColorIndex { get => Get(None); set => Set((object)value); }
		public dynamic Weight { get => Get(0); set => Set((object)value); }
	}

	public class Border : RangeFormat
	{
		internal Border(Range range, int index) : base(range, "Borders[" + index + "].") { }
		public dynamic LineStyle { get => Get(-4142); set => Set((object)value); }
	}

	public class Comment
	{
		private readonly Cell _cell;
		private readonly string _text;

		internal Comment(Worksheet ws, Cell cell, string text)
		{
			_cell = cell;
			_text = text;
			Shape = new Shape(ws) { Width = 96, Height = 56 };
		}

		public Shape Shape { get; }
		public string Text() => _text;
		public void Delete() => _cell.Comment = null;
	}

	public class Shape
	{
		private readonly Worksheet _ws;
		internal Shape(Worksheet ws) { _ws = ws; }
		public string AlternativeText { get; set; }
		public float Left { get; set; }
		public float Top { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }
		public TextFrame TextFrame { get; } = new TextFrame();

		public Range TopLeftCell
		{
			get
			{
				int r = 1, c = 1;
				while (c < Worksheet.MaxCol && _ws.X(c + 1) <= Left) c++;
				while (r < Worksheet.MaxRow && _ws.Y(r + 1) <= Top) r++;
				return _ws.At(r, c, r, c);
			}
		}

		public void Delete() => _ws.Shapes.items.Remove(this);
	}

	public class TextFrame
	{
		/// <summary>
		/// Each call gives new Characters with a Font of its own, so formatting set through it is
		/// kept nowhere, where Excel applies it to the text.
		/// </summary>
		public Characters Characters(object Start = null, object Length = null) => new Characters();
	}

	public class Characters
	{
		public Font Font { get; } = new Font(null);
	}

	public class Shapes : StandInList<Shape>
	{
		private readonly Worksheet _ws;
		internal Shapes(Worksheet ws) { _ws = ws; }
		/// <summary>
		/// Only a 1-based number works here; Excel also takes a shape's name, which Convert.ToInt32
		/// turns into a FormatException.
		/// </summary>
		public Shape Item(object Index) => items[Convert.ToInt32(Index) - 1];

		// A width or height of -1 takes the picture's own size; the alternative text is the file name.
		public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
		{
			using (var image = System.Drawing.Image.FromFile(Filename))
			{
				if (Width < 0) Width = image.Width * 72f / image.HorizontalResolution;
				if (Height < 0) Height = image.Height * 72f / image.VerticalResolution;
			}

			var shape = new Shape(_ws) { AlternativeText = System.IO.Path.GetFileName(Filename), Left = Left, Top = Top, Width = Width, Height = Height };
			items.Add(shape);
			return shape;
		}
	}

	public class Hyperlinks : StandInList<Hyperlink>
	{
		private readonly Worksheet _ws;
		internal Hyperlinks(Worksheet ws) { _ws = ws; }

		// A new link on a cell replaces the one it had.
		public Hyperlink Add(object Anchor, string Address, object SubAddress = null, object ScreenTip = null, object TextToDisplay = null)
		{
			// ScreenTip and TextToDisplay are ignored and the cell's value is left alone, where
			// Excel writes TextToDisplay into the cell, or the address into an empty one.
			var range = (Range)Anchor;
			items.RemoveAll(h => h.Range.Same(range));
			var link = new Hyperlink(_ws, range, Address, SubAddress as string);
			items.Add(link);
			return link;
		}
	}

	public class Hyperlink
	{
		private readonly Worksheet _ws;

		internal Hyperlink(Worksheet ws, Range range, string address, string subAddress)
		{
			_ws = ws;
			Range = range;
			Address = address;
			SubAddress = subAddress;
		}

		public Range Range { get; }
		public string Address { get; set; }
		public string SubAddress { get; set; }

		// Host side, a click: a link to a workbook name selects its range, then SheetFollowHyperlink is raised.
		public void Follow()
		{
			// A SubAddress is read only as a workbook name, so a cell reference such as
			// "Sheet1!A1" throws; Address is never opened, where Excel opens it.
			if (!string.IsNullOrEmpty(SubAddress)) _ws.wb.Names.Item(SubAddress).RefersToRange.Select();
			_ws.wb.app.Followed(_ws, this);
		}
	}

	public class ListObjects : StandInList<ListObject>
	{
		// Host side: makes a table of the range.
		public ListObject Add(Range Source, string Name)
		{
			var list = new ListObject(this) { Range = Source, Name = Name };
			items.Add(list);
			return list;
		}
	}

	public class ListObject
	{
		private readonly ListObjects _owner;
		internal ListObject(ListObjects owner) { _owner = owner; }
		public string Name { get; set; }
		public Range Range { get; internal set; }
		public Range ListColumns => Range.Columns;

		// The cells stay; only the table goes.
		public void Unlist() => _owner.items.Remove(this);
	}

	public class Names : StandInList<Name>
	{
		public Name Item(object Index = null, object IndexLocal = null, object RefersTo = null) =>
			(Index is int i ? items.ElementAtOrDefault(i - 1) : items.FirstOrDefault(n => Same(n.Name, Index)))
			?? throw new COMException("No name " + Index);

		// Adding a name that exists points it at the new range.
		public Name Add(object Name = null, object RefersTo = null, object Visible = null, object MacroType = null, object ShortcutKey = null,
			object Category = null, object NameLocal = null, object RefersToLocal = null, object CategoryLocal = null, object RefersToR1C1 = null,
			object RefersToR1C1Local = null)
		{
			var name = items.OfType<ExcelName>().FirstOrDefault(n => Same(n.Name, Name));
			if (name == null) items.Add(name = new ExcelName(this) { Name = Convert.ToString(Name) });
			// RefersTo must be a Range here; Excel also takes a reference formula given as text,
			// on which this cast throws.
			name.range = (Range)RefersTo;
			return name;
		}
	}

	// An interface, as in the interop assembly, so that it can have a member called Name.
	public interface Name
	{
		string Name { get; set; }

		string Value { get; }

		Range RefersToRange { get; }

		void Delete();
	}

	public class ExcelName : Name
	{
		private readonly Names _owner;
		internal Range range;
		internal ExcelName(Names owner) { _owner = owner; }
		public string Name { get; set; }
		/// <summary>
		/// The sheet name is never quoted, where Excel puts one containing spaces inside quotes, as
		/// in ='My sheet'!$A$3.
		/// </summary>
		public string Value => "=" + range.ws.Name + "!" + range.Address;
		public Range RefersToRange => _owner.items.Contains(this) ? range : throw new COMException("The name has been deleted.");
		public void Delete() => _owner.items.Remove(this);
	}
}
