// Stand-in for Hive's RectGraphics sprites: a quad mesh over the RectTransform, rebuilt when marked.
using System;
using System.Linq;
using UnityEngine;

namespace Hive.RectGraphics
{
    [Flags]
    public enum DityFlag { Mesh = 1, Color = 2, Transform = 4, Geometry = Mesh | Color | Transform }

    public static class BaseGen
    {
        public static Color[] Colors(Color color, int count)
        {
            return Enumerable.Repeat(color, count).ToArray();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(MeshFilter))]
    public class BaseTkSprite : MonoBehaviour
    {
        protected Mesh _mesh;
        DityFlag _marks;
        Color _color = Color.white;

        protected RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        public tk2dSpriteDefinition CurrentSpriteDefinition { get; set; }

        public Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
                MarkRebuild(DityFlag.Color);
            }
        }

        void Awake()
        {
            _mesh = new Mesh();
        }

        void LateUpdate()
        {
            if (_marks != 0)
                UpdateGeometry();
        }

        protected void MarkRebuild(DityFlag flag)
        {
            _marks |= flag;
        }

        protected void RemoveMark(DityFlag flag)
        {
            _marks &= ~flag;
        }

        protected void UpdateFilter()
        {
            GetComponent<MeshFilter>().mesh = _mesh;
        }

        // One quad over the rect, with the whole texture or the sprite definition's UV rect.
        protected virtual void UpdateGeometry()
        {
            UpdateFilter();
            var size = rectTransform.rect.size;
            var uvs = CurrentSpriteDefinition == null ? new Vector2[] { Vector2.zero, new Vector2(1f, 1f) }
                : new Vector2[] { CurrentSpriteDefinition.uvs[0], CurrentSpriteDefinition.uvs[3] };
            _mesh.vertices = new Vector3[] { Vector3.zero, new Vector3(0f, size.y), size, new Vector3(size.x, 0f) };
            _mesh.uv = new Vector2[] { uvs[0], new Vector2(uvs[0].x, uvs[1].y), uvs[1], new Vector2(uvs[1].x, uvs[0].y) };
            _mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
            _mesh.colors = BaseGen.Colors(Color, 4);
            _marks = 0;
        }
    }

    public class TkSprite : BaseTkSprite
    {
        public float opacity
        {
            get { return Color.a; }
            set
            {
                var color = Color;
                color.a = value;
                Color = color;
            }
        }
    }
}
