// Stand-in for the VSTO runtime (Microsoft.Office.Tools, .Tools.Excel, .Tools.Word and
// Microsoft.VisualStudio.Tools.Applications.Runtime) that Visual Studio Tools for Office gives an add-in.
// It is not the real API: only the members this project calls, with state kept in fields and lists.
// A host takes an add-in through its life with RunStartup, RegisterComAddIn and RunShutdown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using UserControl = System.Windows.Forms.UserControl;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
	// Marks the class that the runtime starts.
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class StartupObjectAttribute : Attribute
	{
		public StartupObjectAttribute(int number) { Number = number; }
		public int Number { get; }
	}
}

namespace Microsoft.Office.Tools
{
	// What Excel's and Word's application factories share.
	public class Factory
	{
		private readonly RibbonFactory _ribbonFactory = new RibbonFactory();
		public RibbonFactory GetRibbonFactory() => _ribbonFactory;

		public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider,
			string primaryCookie, string identifier, object containerComponent) => new CustomTaskPaneCollection();

		public SmartTagCollection CreateSmartTagCollection(IServiceProvider serviceProvider, object hostItemProvider,
			string primaryCookie, string identifier, object containerComponent) => new SmartTagCollection();
	}

	public interface ICachedDataProvider
	{
		bool IsCacheInitialized { get; }

		void FillCachedData(object component);

		void StartCaching(object component, string memberName);

		void StopCaching(object component, string memberName);

		bool IsCached(object component, string memberName);

		bool NeedsFill(object component, string memberName);
	}

	public abstract class AddInBase
	{
		private readonly IServiceProvider _services;
		private COMAddIn _comAddIn;

		// The service provider hands out the host items, e.g. the host's Application for its type.
		protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
		{
			_services = serviceProvider;
		}

		public event EventHandler Startup;
		public event EventHandler Shutdown;

		// The document's cached data, if the service provider has any.
		protected ICachedDataProvider DataHost => _services?.GetService(typeof(ICachedDataProvider)) as ICachedDataProvider;

		// Host side: Initialize, InitializeDataBindings, CreateRibbonObjects (each ribbon's Load), then FinishInitialization, which runs OnStartup.
		public void RunStartup()
		{
			Initialize();
			InitializeDataBindings();
			foreach (RibbonBase ribbon in CreateRibbonObjects().OfType<RibbonBase>()) ribbon.RaiseLoad();
			FinishInitialization();
		}

		// Host side: lists the add-in in the host's COM add-ins under its ProgID, with the object it hands out.
		public COMAddIn RegisterComAddIn(COMAddIns comAddIns, string progId) => _comAddIn = comAddIns.Add(progId, RequestComAddInAutomationService());

		// Host side: OnShutdown, and the COM add-in entry no longer hands out its object.
		public void RunShutdown()
		{
			OnShutdown();
			if (_comAddIn == null) return;
			_comAddIn.Connect = false;
			_comAddIn.Object = null;
		}

		protected virtual void Initialize() { }
		protected virtual void InitializeDataBindings() { }
		protected virtual void FinishInitialization() { }
		protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
		protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
		protected virtual IRibbonExtension[] CreateRibbonObjects() => new IRibbonExtension[0];
		protected virtual object RequestComAddInAutomationService() => null;
		protected T GetHostItem<T>(Type type, string primaryCookie) => (T)_services.GetService(type);
		protected void BeginInit() { }
		protected void EndInit() { }
	}

	public class CustomTaskPaneCollection : StandInList<CustomTaskPane>, IDisposable
	{
		public CustomTaskPane Add(UserControl control, string title) => Add(control, title, null);

		public CustomTaskPane Add(UserControl control, string title, object window)
		{
			var pane = new CustomTaskPane(control, title, window);
			items.Add(pane);
			return pane;
		}

		public void BeginInit() { }
		public void EndInit() { }
		public void Dispose() => items.Clear();
	}

	public class CustomTaskPane
	{
		private bool _visible;
		private int _width, _height;

		internal CustomTaskPane(UserControl control, string title, object window)
		{
			Control = control;
			Title = title;
			Window = window;
		}

		public UserControl Control { get; }
		public string Title { get; }
		public object Window { get; }
		public MsoCTPDockPosition DockPosition { get; set; }

		// A pane docked at the top takes no width, one docked at the right no height.
		public int Width
		{
			get => _width;
			set => _width = DockPosition == MsoCTPDockPosition.msoCTPDockPositionTop ? throw new COMException("A pane docked at the top has no width.") : value;
		}

		public int Height
		{
			get => _height;
			set => _height = DockPosition == MsoCTPDockPosition.msoCTPDockPositionRight ? throw new COMException("A pane docked at the right has no height.") : value;
		}

		// A host shows or closes the pane by setting Visible; a change raises VisibleChanged.
		public bool Visible
		{
			get => _visible;
			set
			{
				if (_visible == value) return;
				_visible = value;
				VisibleChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler VisibleChanged;
	}

	public class SmartTagCollection : IDisposable
	{
		public void BeginInit() { }
		public void EndInit() { }
		public void Dispose() { }
	}
}

namespace Microsoft.Office.Tools.Excel
{
	using Interop = Microsoft.Office.Interop.Excel;

	public class ApplicationFactory : Factory
	{
		// The same host item each time for the same sheet.
		public Worksheet GetVstoObject(Interop.Worksheet worksheet) => worksheet.vsto ?? (worksheet.vsto = new Worksheet(worksheet));
	}

	public class Worksheet
	{
		private readonly Interop.Worksheet _sheet;

		internal Worksheet(Interop.Worksheet sheet)
		{
			_sheet = sheet;
			Controls = new ControlCollection(sheet);
		}

		public ControlCollection Controls { get; }
		public Interop.RangeIndexer Range => _sheet.Range;
		public Interop.Range Cells => _sheet.Cells;
	}

	public class ControlCollection
	{
		private readonly Interop.Worksheet _sheet;
		private readonly List<NamedRange> _controls = new List<NamedRange>();
		internal ControlCollection(Interop.Worksheet sheet) { _sheet = sheet; }
		public bool Contains(string name) => _controls.Any(c => c.Name == name);

		// Removes the control; the workbook name it made stays.
		public void Remove(string name)
		{
			if (_controls.RemoveAll(c => c.Name == name) == 0) throw new ArgumentException("No control " + name);
		}

		// Adds the control and a workbook name for the range.
		public NamedRange AddNamedRange(Interop.Range range, string name)
		{
			if (Contains(name)) throw new ArgumentException("A control named " + name + " exists.");
			((Interop.Workbook)_sheet.Parent).Names.Add(name, range);
			var control = new NamedRange(name, range);
			_controls.Add(control);
			return control;
		}
	}

	public class NamedRange
	{
		internal NamedRange(string name, Interop.Range range)
		{
			Name = name;
			RefersToRange = range;
		}

		public string Name { get; }
		public Interop.Range RefersToRange { get; }
	}
}

namespace Microsoft.Office.Tools.Word
{
	public class ApplicationFactory : Factory
	{
	}
}
