// Stand-in for the Unity engine (not rebuilt): nothing is rendered, but the text that the game
// draws is read back from the meshes it built. A glyph is a quad whose material shows a font
// atlas; the font's uv cells tell which character it is, and the vertices where it stands.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class ScreenText
	{
		struct Glyph { public float x, y, w, h; public char c; }

		/// <summary>The lines of text on the screen now, top to bottom, each read left to right.</summary>
		public static List<string> Lines()
		{
			var glyphs = new List<Glyph>();
			foreach (var g in GameObject.all.Where(o => o.activeInHierarchy))
			{
				var mf = g.GetComponent<MeshFilter>();
				var mr = g.GetComponent<MeshRenderer>();
				if (mf == null || mr == null || !mr.enabled) continue;
				var mesh = mf.mesh;
				for (int s = 0; s < mesh.subMeshCount && s < mr.materials.Length; s++)
				{
					var mat = mr.materials[s];
					if (mat == null || !(mat.mainTexture is Texture2D t) || !t.isFontAtlas) continue;
					var tri = mesh.GetTriangles(s);
					for (int i = 0; i + 5 < tri.Length; i += 6)
					{
						int p = tri[i];
						if (p + 3 >= mesh.vertices.Length || p + 3 >= mesh.uv.Length) continue;
						if (p < mesh.colors.Length && mesh.colors[p].a <= 0) continue;
						float u = 0, v = 0;
						float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
						float v0 = float.MaxValue, v1 = float.MinValue;
						for (int k = 0; k < 4; k++)
						{
							u += mesh.uv[p + k].x / 4; v += mesh.uv[p + k].y / 4;
							v0 = Math.Min(v0, mesh.uv[p + k].y); v1 = Math.Max(v1, mesh.uv[p + k].y);
							var pt = mesh.vertices[p + k];
							x0 = Math.Min(x0, pt.x); y0 = Math.Min(y0, pt.y); x1 = Math.Max(x1, pt.x); y1 = Math.Max(y1, pt.y);
						}
						char c = Font.GlyphAt(u, v);
						// A glyph cut by a clip edge: its quad is too thin to see, or its uv leaves the cell.
						if (x1 - x0 < 1 || y1 - y0 < 1 || Font.GlyphAt(u, v0 + 1e-4f) != c || Font.GlyphAt(u, v1 - 1e-4f) != c) continue;
						if (c <= ' ') continue;
						glyphs.Add(new Glyph { x = x0, y = y0, w = x1 - x0, h = y1 - y0, c = c });
					}
				}
			}
			// A glyph drawn again a few pixels away (a shadow or an outline) is read once.
			var kept = new List<Glyph>();
			foreach (var gl in glyphs)
				if (!kept.Exists(k => k.c == gl.c && Math.Abs(k.x - gl.x) <= 5 && Math.Abs(k.y - gl.y) <= 5)) kept.Add(gl);
			glyphs = kept;
			// Glyphs whose tops lie within half a glyph of each other share a line; a gap wider
			// than half a glyph between neighbours is a space.
			var lines = new List<List<Glyph>>();
			foreach (var gl in glyphs.OrderBy(g => g.y))
			{
				var line = lines.LastOrDefault();
				if (line != null && Math.Abs(line[0].y - gl.y) <= Math.Max(line[0].h, gl.h) / 2) line.Add(gl);
				else lines.Add(new List<Glyph> { gl });
			}
			var result = new List<string>();
			foreach (var line in lines)
			{
				var sb = new System.Text.StringBuilder();
				Glyph? prev = null;
				foreach (var gl in line.OrderBy(g => g.x))
				{
					if (prev is Glyph pg)
					{
						float gap = gl.x - (pg.x + pg.w);
						if (gap > Math.Max(pg.h, gl.h) * 1.5f) sb.Append("   ");
						else if (gap > Math.Max(pg.h, gl.h) / 3) sb.Append(' ');
					}
					sb.Append(gl.c);
					prev = gl;
				}
				result.Add(sb.ToString());
			}
			return result;
		}
	}
}
