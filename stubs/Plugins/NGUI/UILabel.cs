// NGUI stand-in: a text widget that keeps its text and measures it with a fixed glyph width (no font is drawn).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;

	// The prefab that would size a label is missing: one that the game does not size does not wrap.
	public UILabel() {
		width = 0;
	}

	// The callers set it as they set text.
	public string textThrow {
		get { return text; }
		set { text = value; }
	}

	// Wrapping width in pixels (the widget's width); 0 or less does not wrap.
	public int lineWidth {
		get { return width; }
		set { width = value; }
	}

	// The text with a line break wherever it wraps; markup stays in place.
	public string processedText {
		get { return Layout(null); }
	}

	// Size of the wrapped text in pixels.
	public Vector2 printedSize {
		get {
			List<Glyph> glyphs = new List<Glyph>();
			Layout(glyphs);
			float w = 0f;
			int lines = 0;
			foreach (Glyph g in glyphs) {
				w = Mathf.Max(w, g.x + g.advance);
				lines = g.line + 1;
			}
			return new Vector2(w, lines * fontSize);
		}
	}

	// printedSize in units of the font size.
	public Vector2 relativeSize {
		get { return fontSize > 0 ? printedSize / fontSize : Vector2.zero; }
	}

	// The [url=...] of the glyph under a world position, or null. Lines run down from the top-left corner of the widget.
	public string GetUrlAtPosition(Vector3 worldPos) {
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector2 min, max;
		GetRect(out min, out max);
		float x = p.x - min.x;
		int line = Mathf.FloorToInt((max.y - p.y) / fontSize);
		List<Glyph> glyphs = new List<Glyph>();
		Layout(glyphs);
		foreach (Glyph g in glyphs) {
			if (g.line == line && x >= g.x && x < g.x + g.advance) {
				return g.url;
			}
		}
		return null;
	}

	struct Glyph {
		public int line;
		public float x, advance;
		public string url;
	}

	// Stand-in measure: Latin and symbols take half the font size, wider scripts (Hangul, CJK) the full size.
	float Advance(char c) {
		return c < '\u1100' ? fontSize * 0.5f : fontSize;
	}

	// Lays the text out line by line; returns it with the wrap breaks and adds each visible glyph to glyphs.
	string Layout(List<Glyph> glyphs) {
		string s = text ?? "";
		StringBuilder sb = new StringBuilder();
		float x = 0f;
		int line = 0;
		string url = null;
		for (int i = 0; i < s.Length;) {
			int tag = MarkupLength(s, i, ref url);
			if (tag > 0) {
				sb.Append(s, i, tag);
				i += tag;
				continue;
			}
			char c = s[i];
			if (c == '\n') {
				sb.Append(c);
				x = 0f;
				line++;
				i++;
				continue;
			}
			int len = string.CompareOrdinal(s, i, "[[]", 0, 3) == 0 ? 3 : 1;
			float adv = Advance(c);
			if (width > 0 && x > 0f && x + adv > width) {
				sb.Append('\n');
				x = 0f;
				line++;
			}
			if (glyphs != null) {
				glyphs.Add(new Glyph { line = line, x = x, advance = adv, url = url });
			}
			x += adv;
			sb.Append(s, i, len);
			i += len;
		}
		return sb.ToString();
	}

	static readonly HashSet<string> styleTags = new HashSet<string> {
		"-", "b", "/b", "i", "/i", "u", "/u", "s", "/s", "c", "/c", "sub", "/sub", "sup", "/sup"
	};

	// Length of the markup tag ([ff0000], [-], [b], [url=...], [/url] ...) starting at i, or 0; tracks the open url.
	static int MarkupLength(string s, int i, ref string url) {
		if (s[i] != '[') {
			return 0;
		}
		int end = s.IndexOf(']', i + 1);
		if (end < 0) {
			return 0;
		}
		string tag = s.Substring(i + 1, end - i - 1);
		if (tag.StartsWith("url=")) {
			url = tag.Substring(4);
		} else if (tag == "/url") {
			url = null;
		} else if (!styleTags.Contains(tag) && !IsColour(tag)) {
			return 0;
		}
		return end - i + 1;
	}

	static bool IsColour(string tag) {
		if (tag.Length != 6 && tag.Length != 8) {
			return false;
		}
		foreach (char c in tag) {
			if (!System.Uri.IsHexDigit(c)) {
				return false;
			}
		}
		return true;
	}
}
