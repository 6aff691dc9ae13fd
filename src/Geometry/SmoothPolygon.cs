/*
 * Builds a Unity mesh that fills 2D polygons with holes cut out. SmoothPolygonMeshBase stores the
 * polygon and hole vertex arrays and a dirty flag. Adding or removing arrays sets the flag, and so
 * does changing a reshaper setting. In play mode Start and Update call UpdateView, which runs
 * RebuildMesh only while the flag is set. SmoothPolygon's rebuild can trim short edges with
 * ReshapePolygon, subtracts the holes and triangulates with Clipper2. It then feeds the triangles
 * through a MeshBuilder, whose parallel lists are copied into one reused Mesh on the MeshFilter.
 */
using System.Collections.Generic;
using Clipper2Lib;
using UnityEngine;

namespace Geometry {
	public enum MeshBuilderAutoshape {
		None,
		TriangleStrip
	}

	/// <summary>
	/// Keeps vertices, UVs and colors in parallel lists that AddVertex grows together. Triangles
	/// are indices into Vertices, added directly through AddTriangle or generated by the
	/// TriangleStrip autoshape.
	/// </summary>
	public class MeshBuilder {
		public MeshBuilder() {
			Autoshape = MeshBuilderAutoshape.None;

			Vertices = new List<Vector3>();
			Triangles = new List<int>();
			Uvs = new List<Vector2>();
			Colors = new List<Color>();

			DefaultUv = Vector2.zero;
			DefaultColor = Color.white;
		}

		public List<Vector3> Vertices { get; private set; }
		public List<int> Triangles { get; private set; }
		public List<Vector2> Uvs { get; private set; }
		public List<Color> Colors { get; private set; }

		public MeshBuilderAutoshape Autoshape { get; private set; }

		/// <summary>
		/// Counts vertices added since the last ApplyAutoshape. SetAutoshape resets it as well, so
		/// every mode change starts a fresh strip that needs two vertices before its first triangle
		/// appears.
		/// </summary>
		private int _autoshapeVerticesCount;
		public MeshBuilder SetAutoshape(MeshBuilderAutoshape autoshape) {
			ApplyAutoshape();
			Autoshape = autoshape;

			return this;
		}
		public MeshBuilder ApplyAutoshape() {
			_autoshapeVerticesCount = 0;

			return this;
		}

		public Vector2 DefaultUv { get; set; }
		public Color DefaultColor { get; set; }
		public MeshBuilder AddVertex(Vector3 vertex) {
			return AddVertex(vertex, DefaultUv, DefaultColor);
		}
		public MeshBuilder AddVertex(Vector3 vertex, Vector2 uv) {
			return AddVertex(vertex, uv, DefaultColor);
		}
		public MeshBuilder AddVertex(Vector3 vertex, Color color) {
			return AddVertex(vertex, DefaultUv, color);
		}
		public MeshBuilder AddVertex(Vector3 vertex, Vector2 uv, Color color) {
			Vertices.Add(vertex);
			Uvs.Add(uv);
			Colors.Add(color);

			switch (Autoshape) {
				case MeshBuilderAutoshape.None: break;

				case MeshBuilderAutoshape.TriangleStrip:
					_autoshapeVerticesCount++;
					// Each vertex after the second closes a triangle with the two before it,
					// indexed from the end of Vertices. The winding alternates so all strip
					// triangles face the same way: vertices 0, 1, 2 give (2, 1, 0), and a fourth
					// vertex gives (1, 2, 3).
					if (_autoshapeVerticesCount > 2) {
						int count = Vertices.Count - 1;
						if (_autoshapeVerticesCount % 2 == 1) {
							Triangles.Add(count);
							Triangles.Add(count - 1);
							Triangles.Add(count - 2);
						}
						else {
							Triangles.Add(count - 2);
							Triangles.Add(count - 1);
							Triangles.Add(count);
						}
					}
					break;

				default: Debug.LogFormat("{0} is not supported", Autoshape); break;
			}
			
			return this;
		}

		public MeshBuilder AddTriangle(int vertexIdx1, int vertexIdx2, int vertexIdx3) {
			Triangles.Add(vertexIdx1);
			Triangles.Add(vertexIdx2);
			Triangles.Add(vertexIdx3);
			return this;
		}

		public Mesh Build() {
			var mesh = new Mesh();
			Fill(mesh);
			return mesh;
		}

		public void Fill(Mesh mesh) {
			mesh.Clear();
			mesh.SetVertices(Vertices);
			mesh.SetTriangles(Triangles, 0);
			mesh.SetUVs(0, Uvs);
			mesh.SetColors(Colors);

			mesh.RecalculateBounds();
		}

		public void Clear() {
			Vertices.Clear();
			Triangles.Clear();
			Uvs.Clear();
			Colors.Clear();
		}
	}

	[RequireComponent(typeof(MeshFilter))]
	public abstract class SmoothPolygonMeshBase : MonoBehaviour {
		public const bool DefaultReshaperEnabled = false;
		public const float DefaultReshaperThreshold = 20f;

		protected bool _dirty;
		/// <summary>
		/// Arrays are kept by reference. Editing one after adding it sets no dirty flag, so the
		/// edit shows only after another change or a forced UpdateView.
		/// </summary>
		protected List<Vector3[]> _polygons = new List<Vector3[]>();
		protected List<Vector3[]> _holes = new List<Vector3[]>();
		protected Mesh _mesh;

		private MeshFilter _meshFilter;
		protected MeshFilter MeshFilter { get { return _meshFilter ?? (_meshFilter = GetComponent<MeshFilter>()); } }

		[SerializeField]
		private bool _reshaperEnabled;
		public bool ReshaperEnabled {
			get { return _reshaperEnabled; }
			set {
				// OR-ing keeps a rebuild that is already pending, while assigning the same value
				// requests none.
				_dirty |= !(_reshaperEnabled == value);
				_reshaperEnabled = value;
			}
		}

		[SerializeField]
		private float _reshaperThreshold = DefaultReshaperThreshold;
		public float ReshaperThreshold {
			get { return _reshaperThreshold; }
			set {
				_dirty |= !(_reshaperThreshold == value);
				_reshaperThreshold = value;
			}
		}

		[ContextMenu("Add Debug Polygon")]
		void AddDebugPolygon() {
			var points = new Vector3[] {
				Vector3.one,
				new Vector3(1, 0),
				Vector3.zero,
				Vector3.one,
			};
			AddPolygon(points);
		}

		/// <summary>
		/// polygonVertices points must be set in clockwise order
		/// </summary>
		/// <param name="polygonVertices">Polygon vertices.</param>
		public void AddPolygon(Vector3[] polygonVertices) {
			if (polygonVertices == null || polygonVertices.Length < 3) {
				Debug.LogError("Failed to add polygon");
				return;
			}

			_polygons.Add(polygonVertices);
			_dirty = true;
		}

		/// <summary>
		/// holePolygonVertices points must be set in clockwise order
		/// </summary>
		/// <param name="polygonVertices">Polygon vertices.</param>
		public void AddHole(Vector3[] polygonVertices) {
			if (polygonVertices == null || polygonVertices.Length < 3) {
				Debug.LogError("Failed to add hole polygon");
				return;
			}

			_holes.Add(polygonVertices);
			_dirty = true;
		}

		public void RemoveAllPolygons() {
			_polygons.Clear();
			_dirty = true;
		}

		public void RemoveAllHoles() {
			_holes.Clear();
			_dirty = true;
		}

		public void Clear() {
			RemoveAllPolygons();
			RemoveAllHoles();
		}

		protected virtual void Start() {
			if (!Application.isPlaying) return;
			UpdateView();
		}

		protected virtual void Update() {
			if (!Application.isPlaying) return;
			UpdateView();
		}

		protected virtual void OnDestroy() {
			if (!Application.isPlaying) return;

			if (_mesh != null) {
				Destroy(_mesh);
				_mesh = null;
			}
		}

		protected abstract void RebuildMesh();

		/// <summary>
		/// Cut polygon edges by threshold
		/// </summary>
		/// <param name="polygonVertices">Polygon vertices.</param>
		/// <param name="threshold">Threshold.</param>
		protected Vector3[] ReshapePolygon(Vector3[] polygonVertices, float threshold) {
			// Walks the ring once. An edge shorter than threshold is dropped by extending the
			// edges on both sides of it as lines to their cross point. Example with threshold 20
			// and points A(0,0), B(100,0), C(100,90), D(90,100), E(0,100): C-D is about 14 long,
			// so lines x = 100 and y = 100 meet at (100,100), and the result is B, (100,100), E,
			// A.
			int pointCount = polygonVertices.Length;
			var ret = new List<Vector3>(pointCount);
			int startPointIndex = -1;
			Vector3 startPoint = Vector3.zero;
			Vector3 endPoint = Vector3.zero;

			// Starts on the first edge longer than threshold, so the walk begins on an edge that
			// is kept. The closing edge from the last point back to the first is not tested here.
			for (int i = 1; i < pointCount; i++) {
				startPoint = polygonVertices[i - 1];
				endPoint = polygonVertices[i];

				if (Vector3.Distance(startPoint, endPoint) > threshold) {
					startPointIndex = i;
					break;
				}
			}

			// no need to reshape
			if (startPointIndex < 0) {
				return polygonVertices;
			}

			// now we must move to another point
			// why? to enable reshaping of the last edge
			startPointIndex = MoveIndex(startPointIndex, 1, pointCount);

			int homeIndex = startPointIndex;
			bool moved = false;
			do {
				// Corners are read as Vector2, so points taken from a corner or a cut have z = 0.
				Vector2 cornerPoint = polygonVertices[startPointIndex];

				// On a short edge, endPoint moves to where the current edge's line meets the next
				// edge's line, and the corner is skipped. If the two lines are parallel, the short
				// edge is kept.
				if (Vector3.Distance(endPoint, cornerPoint) < threshold) {
					Vector2 nextPoint = polygonVertices[MoveIndex(startPointIndex, 1, pointCount)];
					Vector2 cutPoint = Vector2.zero;
					if (CalculateLinesCrossPoint(startPoint, endPoint, cornerPoint, nextPoint, out cutPoint)) {
						endPoint = cutPoint;
						moved = true;
						startPointIndex = MoveIndex(startPointIndex, 1, pointCount);
						// moved marks that this cut endPoint is not yet in ret. The code after the
						// loop relies on it when the lap ends on a cut.
						continue;
					}
				}

				ret.Add(endPoint);
				moved = false;

				startPoint = endPoint;
				endPoint = cornerPoint;
				startPointIndex = MoveIndex(startPointIndex, 1, pointCount);
			} while (startPointIndex != homeIndex);

			if (moved) {
				ret.Add(endPoint);
			}

			if (ret.Count < 3) {
				return polygonVertices;
			}

			return ret.ToArray();
		}

		/// <summary>
		/// Writes each line as a*x + b*y + c = 0 with a = -s.y and b = s.x, then solves the pair by
		/// Cramer's rule. The lines are infinite, so cp can lie outside both segments. det is zero
		/// for parallel or zero-length lines. Example: B(100,0)-C(100,90) gives -90x + 9000 = 0, so
		/// x = 100.
		/// </summary>
		protected static bool CalculateLinesCrossPoint(
			Vector2 line1_p1, Vector2 line1_p2,
			Vector2 line2_p1, Vector2 line2_p2,
			out Vector2 cp) {
			cp = Vector2.zero;

			Vector2 s = line1_p2 - line1_p1;
			float line1_a = -s.y;
			float line1_b = s.x;
			float line1_c = s.y * line1_p1.x - s.x * line1_p1.y;

			s = line2_p2 - line2_p1;
			float line2_a = -s.y;
			float line2_b = s.x;
			float line2_c = s.y * line2_p2.x - s.x * line2_p2.y;

			float det = line1_a * line2_b - line2_a * line1_b;
			if (det == 0) return false;
			cp.x = (line2_c * line1_b - line1_c * line2_b) / det;
			cp.y = (line1_c * line2_a - line2_c * line1_a) / det;
			return true;
		}

		/// <summary>
		/// C# % keeps the sign of the dividend, so a negative result has len added. For example,
		/// MoveIndex(0, -1, 5) = 4.
		/// </summary>
		protected static int MoveIndex(int index, int offset, int len) {
			index = (index + offset) % len;
			if (index < 0) {
				index += len;
			}
			return index;
		}

		/// <summary>
		/// _dirty is cleared only after RebuildMesh returns, so a rebuild that throws is tried
		/// again on the next call.
		/// </summary>
		public void UpdateView(bool force = false) {
			if (!(_dirty || force)) return;

			RebuildMesh();

			_dirty = false;
		}
	}

	/// <summary>
	/// The polygons, less the holes, triangulated into one mesh that the MeshFilter shows.
	/// </summary>
	public class SmoothPolygon : SmoothPolygonMeshBase {
		private readonly MeshBuilder _builder = new MeshBuilder();

		protected override void RebuildMesh() {
			var polygons = new PathsD();
			foreach (var polygon in _polygons) {
				polygons.Add(ToPath(ReshaperEnabled ? ReshapePolygon(polygon, ReshaperThreshold) : polygon));
			}
			var holes = new PathsD();
			foreach (var hole in _holes) {
				holes.Add(ToPath(hole));
			}

			_builder.Clear();
			PathsD triangles;
			// Only x and y reach Clipper, and holes are never reshaped. The NonZero rule merges
			// overlapping polygons, and 4 is the number of decimal places kept.
			var area = Clipper.Difference(polygons, holes, FillRule.NonZero, 4);
			// If triangulation fails, the builder stays empty and Fill leaves the mesh cleared.
			if (Clipper.Triangulate(area, 4, out triangles, true) == TriangulateResult.success) {
				foreach (var triangle in triangles) {
					int first = _builder.Vertices.Count;
					foreach (var point in triangle) {
						_builder.AddVertex(new Vector3((float)point.x, (float)point.y));
					}
					// Clockwise, as the polygons are given.
					bool clockwise = !Clipper.IsPositive(triangle);
					// Each triangle gets three vertices of its own. A positive triangle swaps its
					// last two indices (first = 6 gives 6, 8, 7 instead of 6, 7, 8), so all
					// triangles end up with one winding.
					_builder.AddTriangle(first, clockwise ? first + 1 : first + 2, clockwise ? first + 2 : first + 1);
				}
			}

			if (_mesh == null) {
				_mesh = new Mesh();
			}
			_builder.Fill(_mesh);
			MeshFilter.mesh = _mesh;
		}

		private static PathD ToPath(Vector3[] points) {
			var path = new PathD(points.Length);
			foreach (var point in points) {
				path.Add(new PointD(point.x, point.y));
			}
			return path;
		}
	}
}
