// Stand-in for the shared Office types (Microsoft.Office.Core) that Excel and Word give an add-in.
// It is not the real API: only the members this project calls, with state kept in fields and lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	public enum MsoCTPDockPosition { msoCTPDockPositionRight, msoCTPDockPositionTop, msoCTPDockPositionFloating }

	public enum MsoTriState { msoFalse, msoTrue, msoCTrue }

	public enum RibbonControlSize { RibbonControlSizeRegular, RibbonControlSizeLarge }

	public enum XlConstants { xlBottom }

	// Base of the stand-in collections: enumerating walks a copy, so items can be removed on the way.
	public class StandInList<T> : IEnumerable<T>
	{
		internal readonly List<T> items = new List<T>();
		public int Count => items.Count;
		public IEnumerator<T> GetEnumerator() => items.ToList().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		internal static bool Same(string a, object b) => string.Equals(a, Convert.ToString(b), StringComparison.OrdinalIgnoreCase);
	}

	// The COM add-ins the host has loaded, each under its ProgID.
	public class COMAddIns : StandInList<COMAddIn>
	{
		public COMAddIn Item(ref object Index)
		{
			object index = Index;
			return (index is int i ? items.ElementAtOrDefault(i - 1) : items.FirstOrDefault(a => Same(a.ProgId, index)))
				?? throw new COMException("No COM add-in " + index);
		}

		// Host side: lists a loaded add-in under its ProgID with the object it hands out.
		public COMAddIn Add(string progId, object automationObject)
		{
			items.RemoveAll(a => Same(a.ProgId, progId));
			var addIn = new COMAddIn { ProgId = progId, Object = automationObject, Connect = true };
			items.Add(addIn);
			return addIn;
		}
	}

	public class COMAddIn
	{
		public string ProgId { get; internal set; }
		public bool Connect { get; set; }
		public object Object { get; set; }
	}

	// A document's custom properties (Workbook/Document.CustomDocumentProperties).
	public class DocumentProperties : StandInList<DocumentProperty>
	{
		public DocumentProperty this[object Index] =>
			(Index is int i ? items.ElementAtOrDefault(i - 1) : items.FirstOrDefault(p => Same(p.Name, Index)))
			?? throw new ArgumentException("No document property " + Index);

		public DocumentProperty Add(string Name, bool LinkToContent, object Type = null, object Value = null, object LinkSource = null)
		{
			var property = new DocumentProperty { Name = Name, Value = Value };
			items.Add(property);
			return property;
		}
	}

	public class DocumentProperty
	{
		public string Name { get; set; }
		public object Value { get; set; }
	}

	internal static class FilePath
	{
		// Office names split on either separator, so a Windows path keeps its folder on Linux too.
		internal static string Name(string fullName) => fullName.Substring(fullName.LastIndexOfAny(new[] { '/', '\\' }) + 1);
		internal static string Folder(string fullName) => fullName.Substring(0, Math.Max(0, fullName.LastIndexOfAny(new[] { '/', '\\' })));
	}
}
