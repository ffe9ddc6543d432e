// Stand-in for the VSTO ribbon types (Microsoft.Office.Tools.Ribbon) that an Office add-in builds its
// ribbon from. It is not the real API: only the members this project calls. A host reaches the
// controls through RibbonFactory.Ribbons, Tabs, Groups and Items, and clicks a button with PerformClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
	public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

	public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

	public class RibbonControlEventArgs : EventArgs
	{
	}

	public class RibbonUIEventArgs : EventArgs
	{
	}

	public interface IRibbonExtension
	{
	}

	public class RibbonFactory
	{
		// The ribbons made with this factory, in the order they were made.
		public IList<RibbonBase> Ribbons { get; } = new List<RibbonBase>();
		public RibbonTab CreateRibbonTab() => new RibbonTab();
		public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
		public RibbonButton CreateRibbonButton() => new RibbonButton();
		public RibbonDialogLauncher CreateRibbonDialogLauncher() => new RibbonDialogLauncher();
	}

	public class RibbonBase : Component, IRibbonExtension
	{
		public RibbonBase(RibbonFactory factory)
		{
			Factory = factory;
			factory.Ribbons.Add(this);
		}

		public RibbonFactory Factory { get; }
		public string Name { get; set; }
		public string RibbonType { get; set; }
		public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
		public event RibbonUIEventHandler Load;
		internal void RaiseLoad() => Load?.Invoke(this, new RibbonUIEventArgs());
	}

	// Globals.Ribbons: each ribbon made with the factory, found by its type.
	public class RibbonCollectionBase
	{
		private readonly RibbonFactory _factory;
		protected RibbonCollectionBase(RibbonFactory factory) { _factory = factory; }
		public T GetRibbon<T>() where T : RibbonBase => _factory.Ribbons.OfType<T>().FirstOrDefault();
	}

	public class RibbonComponent
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public object Tag { get; set; }
		public void SuspendLayout() { }
		public void ResumeLayout(bool performLayout) { }
		public void PerformLayout() { }
	}

	public class RibbonControl : RibbonComponent
	{
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
	}

	public class RibbonTab : RibbonComponent
	{
		public List<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
	}

	public class RibbonGroup : RibbonComponent
	{
		public List<RibbonControl> Items { get; } = new List<RibbonControl>();
		public RibbonDialogLauncher DialogLauncher { get; set; }
	}

	public class RibbonDialogLauncher : RibbonComponent
	{
	}

	public class RibbonButton : RibbonControl
	{
		public RibbonControlSize ControlSize { get; set; }
		public Image Image { get; set; }
		public bool ShowImage { get; set; }
		public string Description { get; set; }
		public string ScreenTip { get; set; }
		public event RibbonControlEventHandler Click;

		// Host side, a user's click: a button that is disabled or hidden takes none.
		public void PerformClick()
		{
			if (Enabled && Visible) Click?.Invoke(this, new RibbonControlEventArgs());
		}
	}
}
