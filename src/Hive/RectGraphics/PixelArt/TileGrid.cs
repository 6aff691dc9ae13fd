/*
 * Draws a tile map as a sprite mesh. UpdateGeometry sizes a cell by dividing the RectTransform's
 * size by the map's size. For each map cell whose layer-0 value isn't SpriteType.Undefined, it
 * appends one quad covering that cell, textured with the current sprite definition's UV rect.
 * Setting Map to a different object marks the geometry for rebuild. The nested Gen helpers build a
 * grid with shared vertices instead: row-major points, per-point UVs and two triangles per cell.
 */
using System.Collections.Generic;
using UnityEngine;
using PixelArt;

namespace Hive.RectGraphics.PixelArt
{
	public class TileGrid : BaseTkSprite 
	{
		static class Gen
		{
			public static Vector3[] Vertices (Rect rect, Vector2Int gridSize)
			{
				Vector2 qSize = rect.size;
				qSize.x /= gridSize.x;
				qSize.y /= gridSize.y;

				// Holds (w + 1) × (h + 1) corners, row by row from the bottom, starting at the
				// origin because only rect.size is used. For example, a 30×20 rect over a 3×2 grid
				// gives 12 points spaced 10 apart.
				Vector3[] res = new Vector3[(gridSize.x + 1) * (gridSize.y + 1)];
				int i = 0;
				for (int j = 0; j <= gridSize.y; j++)
					for (int l = 0; l <= gridSize.x; l++)
					{
						res [i] = new Vector3(l * qSize.x, j * qSize.y);
						i++;
					}
				return res;
			}

			public static Vector2[] UVs(Vector2Int size, Vector4 tileUV)
			{
				return UVs (size.x, size.y, tileUV);
			}

			public static Vector2[] UVs (int w, int h, Vector4 tileUV)
			{
				Vector2[] res = new Vector2[(w + 1) * (h + 1)];

				// Corner UVs alternate by point parity, so neighbouring cells get mirrored copies
				// of the tile. In this layout y and z are the two v values and x and w the two u
				// values.
				Vector2[,] pattern = new Vector2[,]
				{
					{
						new Vector2 (tileUV.x, tileUV.y),
						new Vector2 (tileUV.w, tileUV.y)
					},
					{
						new Vector2 (tileUV.x, tileUV.z),
						new Vector2 (tileUV.w, tileUV.z)
					}
				};

				int i = 0;
				for (int j = 0; j <= h; j++)
				for (int l = 0; l <= w; l++)
				{
					res[i] = pattern [j % 2, l % 2];
					i++;
				}
				return res;
			}

			public static int[] Triangles (Vector2Int size)
			{
				return Triangles (size.x, size.y);
			}

			public static int[] Triangles (int w, int h) 
			{
				int[] res = new int[w * h * 6];

				int i = 0, j = 0;
				for (int y = 0; y < h; y ++)
				{
					for (int x = 0; x < w; x ++)
					{
						// j is the cell's lower-left corner, y·(w+1)+x. The extra j++ after each
						// row skips the last column, so with w = 2 row 1 starts at index 3.
						res[i] = j;
						res[i+3] = res[i+2] = j + 1;
						res[i+4] = res[i+1] = j + w + 1;
						res[i+5] = j + w + 2;
						i+=6;
						j++;
					}
					j++;
				}
				return res;
			}
		}

		protected ColoringMap _map;

		public ColoringMap Map
		{
			get
			{
				return _map;
			}
			set
			{
				if (_map == value)
					return;
				_map = value;
				MarkRebuild (DityFlag.Geometry);
			}
		}

		protected override void UpdateGeometry()
		{
			tk2dSpriteDefinition spriteDef = CurrentSpriteDefinition;

			if (spriteDef == null)
			{
				base.UpdateGeometry ();
				return;
			}

			base.UpdateFilter();

			_mesh.Clear();

			if (_map != null)
			{
				var q = rectTransform.rect;

				if(q.width > 0f && q.height > 0f)
				{
					// Cell (l, j) spans l·cellWidth to (l+1)·cellWidth horizontally. For example,
					// a 200×100 rect over a 4×2 map gives 50×50 cells, and cell (1,1) covers
					// (50,50)-(100,100).
					Vector2Int gridSize = new Vector2Int (_map.Size.x, _map.Size.y);
					Vector2 qAbsoluteSize = q.size;
					qAbsoluteSize.x /= gridSize.x;
					qAbsoluteSize.y /= gridSize.y;

					List<Vector3> vertices = new List<Vector3>();
					List<Vector2> uvs = new List<Vector2>();
					List<int> triangles = new List<int>();
					List<Color> colors = new List<Color> ();
					for (int j = 0; j < _map.Size.y; j ++)
					{
						for (int l = 0; l < _map.Size.x; l ++)
						{
							int type = _map.Voxels [l, j, 0];
							if (type == (int)SpriteType.Undefined)
								continue;

							Vector2[] uv = spriteDef.uvs;
							// Every drawn cell uses the same sprite UVs, taken from uvs[0] and
							// uvs[3]. The voxel value only decides whether the cell is drawn.
							Vector4 uvRect = new Vector4 (uv[0].x, uv[0].y, uv[3].x, uv[3].y); 
							Vector4 rect = new Vector4 (
								l * qAbsoluteSize.x,
								j * qAbsoluteSize.y,
								(l + 1) * qAbsoluteSize.x,
								(j + 1) * qAbsoluteSize.y
							);
							AddQuad (rect, uvRect, Color, ref vertices, ref uvs, ref triangles, ref colors);
						}
					}

					_mesh.vertices = vertices.ToArray();
					_mesh.uv = uvs.ToArray();
					_mesh.triangles = triangles.ToArray();
					_mesh.colors = colors.ToArray();
				}
			}

			RemoveMark (DityFlag.Mesh);
			RemoveMark (DityFlag.Color);
			RemoveMark (DityFlag.Transform);
		}

		private void AddQuad(Vector4 qVert, Vector4 qUV, Color color, 
			ref List<Vector3> vertices,
			ref List<Vector2> uvs,
			ref List<int> triangles,
			ref List<Color> colors)
		{
			// Corners go bottom-left, top-left, top-right, bottom-right, with UVs in the same
			// order. The triangles are (0,1,2) and (2,3,0), offset by iLocal.
			int iLocal = vertices.Count;

			vertices.AddRange(new Vector3[]
				{
					new Vector3 (qVert.x, qVert.y),
					new Vector3 (qVert.x, qVert.w),
					new Vector3 (qVert.z, qVert.w),
					new Vector3 (qVert.z, qVert.y)
				});

			uvs.AddRange(new Vector2[]
				{
					new Vector2 (qUV.x, qUV.y),
					new Vector2 (qUV.x, qUV.w),
					new Vector2 (qUV.z, qUV.w),
					new Vector2 (qUV.z, qUV.y)
				});

			triangles.AddRange(new int[]
				{
					iLocal, iLocal + 1, iLocal + 2,
					iLocal + 2, iLocal + 3, iLocal
				});

			colors.AddRange(BaseGen.Colors(color, 4));
		}
	}
}
