// Stand-in for the Word object model (Microsoft.Office.Interop.Word) that Word gives an add-in.
// It is not the real API: only the members this project calls (and the few the Word add-in class
// needs), with state kept in fields and lists. A document is its text; ranges over it follow edits.
// Fields are kept beside the text: a field's result is text in the document, its code is its own.
// A host drives it: Documents.Open, Document.Activate and Document.Close raise the application events.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
	public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
	public delegate void ApplicationEvents4_DocumentChangeEventHandler();
	public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);
	public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);

	public class Application
	{
		internal Document active;
		public Application() { Documents = new Documents(this); }
		public Documents Documents { get; }
		public Document ActiveDocument => active ?? throw new COMException("This command is not available because no document is open.");
		public Selection Selection => ActiveDocument.selection;
		public Window ActiveWindow => ActiveDocument.window;
		public COMAddIns COMAddIns { get; } = new COMAddIns();
		public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
		public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
		public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
		public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
		internal void Opened(Document doc) => DocumentOpen?.Invoke(doc);

		internal void Switched(Document doc)
		{
			active = doc;
			DocumentChange?.Invoke();
			if (doc != null) WindowActivate?.Invoke(doc, doc.window);
		}

		internal bool CancelClose(Document doc)
		{
			bool cancel = false;
			DocumentBeforeClose?.Invoke(doc, ref cancel);
			return cancel;
		}
	}

	public class Documents : StandInList<Document>
	{
		private readonly Application _app;
		internal Documents(Application app) { _app = app; }

		// Opens an empty document under that name: no file is read.
		public Document Open(object FileName)
		{
			var doc = new Document(_app, System.Convert.ToString(FileName));
			items.Add(doc);
			_app.active = doc;
			_app.Opened(doc);
			_app.Switched(doc);
			return doc;
		}
	}

	public class Window
	{
		internal Window(Document doc) { Document = doc; }
		public Document Document { get; }
	}

	public class Document
	{
		internal readonly Application app;
		internal readonly Story story = new Story();
		internal readonly Selection selection;
		internal readonly Window window;

		internal Document(Application app, string fullName)
		{
			this.app = app;
			FullName = fullName;
			selection = new Selection(this);
			window = new Window(this);
			Fields = new Fields(this);
			Bookmarks = new Bookmarks(this);
			InlineShapes = new InlineShapes(this);
		}

		public string FullName { get; set; }
		public string Name => FilePath.Name(FullName);
		public string Path => FilePath.Folder(FullName);
		public bool ReadOnly { get; set; }
		public dynamic CustomDocumentProperties { get; } = new DocumentProperties();
		public Range Content => new Range(story, 0, story.text.Length);
		public Fields Fields { get; }
		public Variables Variables { get; } = new Variables();
		public Bookmarks Bookmarks { get; }
		public Hyperlinks Hyperlinks { get; } = new Hyperlinks();
		public InlineShapes InlineShapes { get; }

		public void Activate()
		{
			if (app.active != this) app.Switched(this);
		}

		public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
		{
			if (app.CancelClose(this)) return;
			app.Documents.items.Remove(this);
			if (app.active == this) app.Switched(app.Documents.items.LastOrDefault());
		}
	}

	// A run of text and the ranges over it, which an edit moves along.
	internal class Story
	{
		internal readonly StringBuilder text = new StringBuilder();
		private readonly List<Range> _ranges = new List<Range>();
		internal void Track(Range range) => _ranges.Add(range);

		// Replaces what `by` covers; `by` then covers the new text. A range after the edit moves with
		// it, one inside the replaced text shrinks to its start, one that holds the replaced text
		// holds the new text, and one that ends where text is inserted does not take that text in.
		internal void Replace(Range by, string value)
		{
			int at = by.start, removed = by.end - by.start, delta = value.Length - removed;
			text.Remove(at, removed).Insert(at, value);
			foreach (Range range in _ranges.Where(r => r != by))
			{
				bool holds = range.start <= at && range.end == at + removed && removed > 0;
				range.end = range.end > at + removed || holds ? range.end + delta : System.Math.Min(range.end, at);
				range.start = range.start >= at + removed ? range.start + delta : System.Math.Min(range.start, at);
				range.end = System.Math.Max(range.end, range.start);
			}

			by.end = at + value.Length;
		}
	}

	public class Range
	{
		internal readonly Story story;
		internal int start, end;

		internal Range(Story story, int start, int end)
		{
			this.story = story;
			this.start = start;
			this.end = end;
			story.Track(this);
		}

		public int Start
		{
			get => start;
			set => end = System.Math.Max(end, start = value);
		}

		public int End
		{
			get => end;
			set => start = System.Math.Min(start, end = value);
		}

		public string Text
		{
			get => story.text.ToString(start, end - start);
			set => story.Replace(this, value ?? "");
		}

		// Replaces the range with a paragraph mark, which the range then covers.
		public void InsertParagraph() => Text = "\r";
	}

	public class Selection : Range
	{
		private readonly Document _doc;
		internal Selection(Document doc) : base(doc.story, 0, 0) { _doc = doc; }
		public Range Range => new Range(story, start, end);
		public InlineShapes InlineShapes => _doc.InlineShapes;

		public void TypeText(string Text)
		{
			this.Text = Text;
			start = end;
		}

		// Inserts the character; the stand-in keeps no character formatting, so Font is not kept.
		public void InsertSymbol(int CharacterNumber, object Font = null, object Unicode = null, object Bias = null) =>
			TypeText(((char)CharacterNumber).ToString());

		// Moves by characters: a selection that spans text first collapses to its start.
		public int MoveLeft(object Unit = null, object Count = null, object Extend = null)
		{
			int count = Count == null ? 1 : System.Convert.ToInt32(Count), moved = 0;
			for (; moved < count && (start != end || start > 0); moved++) start = end = start == end ? start - 1 : start;
			return moved;
		}
	}

	public class InlineShapes : StandInList<InlineShape>
	{
		private readonly Document _doc;
		internal InlineShapes(Document doc) { _doc = doc; }

		// The picture takes the place of the range's text (at the selection without one), as one character.
		public InlineShape AddPicture(string FileName, object LinkToFile = null, object SaveWithDocument = null, object Range = null)
		{
			if (!File.Exists(FileName)) throw new COMException("The file could not be found: " + FileName);
			Range at = Range as Range ?? _doc.selection.Range;
			at.Text = "\u0001";
			var shape = new InlineShape(at);
			items.Add(shape);
			return shape;
		}
	}

	public class InlineShape
	{
		internal InlineShape(Range range) { Range = range; }
		public Range Range { get; }
	}

	public class Fields : StandInList<Field>
	{
		private readonly Document _doc;
		internal Fields(Document doc) { _doc = doc; }

		// Text is the whole field code (Type is not read); the field's result replaces the range.
		public Field Add(Range Range, object Type = null, object Text = null, object PreserveFormatting = null)
		{
			Range.Text = "";
			var field = new Field(_doc, System.Convert.ToString(Text), Range.start);
			items.Add(field);
			field.Update();
			return field;
		}

		public int Update()
		{
			foreach (Field field in this) field.Update();
			return 0;
		}
	}

	public class Field
	{
		private readonly Document _doc;

		internal Field(Document doc, string code, int at)
		{
			_doc = doc;
			Code = new Range(new Story(), 0, 0) { Text = code };
			Result = new Range(doc.story, at, at);
		}

		public Range Code { get; }
		public Range Result { get; }

		// A DOCVARIABLE field shows the document variable it names; other fields keep their result.
		public bool Update()
		{
			Match m = Regex.Match(Code.Text, @"^\s*DOCVARIABLE\s+(""[^""]*""|\S+)", RegexOptions.IgnoreCase);
			if (m.Success) Result.Text = _doc.Variables.Find(m.Groups[1].Value.Trim('"'))?.Value ?? "Error! No document variable supplied.";
			return true;
		}
	}

	public class Variables : StandInList<Variable>
	{
		public Variable this[object Index] =>
			(Index is int i ? items.ElementAtOrDefault(i - 1) : Find(System.Convert.ToString(Index)))
			?? throw new COMException("The requested member of the collection does not exist.");

		public Variable Add(string Name, object Value = null)
		{
			if (Find(Name) != null) throw new COMException("The variable " + Name + " exists.");
			var variable = new Variable(Name) { Value = System.Convert.ToString(Value) };
			items.Add(variable);
			return variable;
		}

		internal Variable Find(string name) => items.FirstOrDefault(v => Same(v.Name, name));
	}

	public class Variable
	{
		internal Variable(string name) { Name = name; }
		public string Name { get; }
		public string Value { get; set; }
	}

	public class Bookmarks : StandInList<Bookmark>
	{
		private readonly Document _doc;
		internal Bookmarks(Document doc) { _doc = doc; }

		public Bookmark this[object Index] =>
			(Index is int i ? items.ElementAtOrDefault(i - 1) : items.FirstOrDefault(b => Same(b.Name, Index)))
			?? throw new COMException("The requested member of the collection does not exist.");

		// A bookmark of a name that exists moves to the new range.
		public Bookmark Add(string Name, object Range = null)
		{
			var at = Range as Range ?? _doc.selection;
			items.RemoveAll(b => Same(b.Name, Name));
			var bookmark = new Bookmark(this, Name, new Range(at.story, at.start, at.end));
			items.Add(bookmark);
			return bookmark;
		}

		public bool Exists(string Name) => items.Any(b => Same(b.Name, Name));
	}

	public class Bookmark
	{
		private readonly Bookmarks _bookmarks;

		internal Bookmark(Bookmarks bookmarks, string name, Range range)
		{
			_bookmarks = bookmarks;
			Name = name;
			Range = range;
		}

		public string Name { get; }
		public Range Range { get; }

		// Removes the bookmark; its text stays.
		public void Delete() => _bookmarks.items.Remove(this);
	}

	public class Hyperlinks : StandInList<Hyperlink>
	{
		// TextToDisplay, when given, replaces the anchor's text.
		public Hyperlink Add(object Anchor, object Address = null, object SubAddress = null, object ScreenTip = null, object TextToDisplay = null, object Target = null)
		{
			var at = (Range)Anchor;
			if (TextToDisplay != null) at.Text = System.Convert.ToString(TextToDisplay);
			var link = new Hyperlink(new Range(at.story, at.start, at.end))
			{
				Address = System.Convert.ToString(Address),
				SubAddress = System.Convert.ToString(SubAddress),
			};
			items.Add(link);
			return link;
		}
	}

	public class Hyperlink
	{
		internal Hyperlink(Range range) { Range = range; }
		public Range Range { get; }
		public string Address { get; set; }
		public string SubAddress { get; set; }
		public string TextToDisplay => Range.Text;
	}
}
