/*
 * Checks the game's rendering and UI components: mesh building, polygon triangulation, scrolling,
 * visual effects and a material cache. Each test creates GameObjects, adds components, steps the
 * engine frame by frame and reads back meshes, transforms, colours or log lines. Area gives the
 * signed area of one triangle, so one value checks both winding and covered area. ScrollTests
 * builds a fresh scroll view in its constructor for every test, and its Drag helper simulates a
 * press, moves and a release.
 */
using System;
using System.Linq;
using Geometry;
using Hive.RectGraphics;
using Hive.RectGraphics.PixelArt;
using PixelArt;
using PixelArt.Gameplay;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public class MeshTests : GameTest
{
    /// <summary>
    /// Takes the cross product of edges v1-v0 and v2-v0 and halves it; the sign gives the winding.
    /// Example: (1,0),(0,1),(0,0) gives ((0-1)(0-0)-(0-1)(1-0))/2 = 0.5.
    /// </summary>
    static float Area(Mesh mesh, int triangle)
    {
        var v = mesh.triangles.Skip(triangle * 3).Take(3).Select(i => mesh.vertices[i]).ToArray();
        return ((v[1].x - v[0].x) * (v[2].y - v[0].y) - (v[2].x - v[0].x) * (v[1].y - v[0].y)) / 2f;
    }

    [Fact]
    public void TileGridDrawsAQuadPerFilledCell()
    {
        var grid = new GameObject("Grid").AddComponent<TileGrid>();
        grid.GetComponent<RectTransform>().rect = new Rect(0, 0, 300, 200);
        // Only uvs[0] and uvs[3] matter here: they are the opposite corners of each quad's UV
        // rectangle.
        grid.CurrentSpriteDefinition = new tk2dSpriteDefinition { uvs = new[] { new Vector2(0.25f, 0.5f), Vector2.zero, Vector2.zero, new Vector2(0.75f, 1f) } };
        // Voxels [0,0], [1,0], [1,1] and [2,1] are nonzero, giving four quads, so 16 vertices and
        // 24 indices. A 300x200 rect over 3x2 cells makes each cell 100 units.
        grid.Map = new ColoringMap { Voxels = new int[,,] { { { 1 }, { 0 } }, { { 1 }, { 2 } }, { { 0 }, { 3 } } } };
        Engine.Frame();

        var mesh = grid.GetComponent<MeshFilter>().mesh;
        Assert.Equal(16, mesh.vertices.Length);
        Assert.Equal(24, mesh.triangles.Length);
        Assert.Equal(new[] { new Vector3(0, 0), new Vector3(0, 100), new Vector3(100, 100), new Vector3(100, 0) }, mesh.vertices.Take(4));
        // Vertex 12 starts the fourth quad, which is cell x=2, y=1, at (200,100).
        Assert.Equal(new Vector3(200, 100), mesh.vertices[12]);
        Assert.Equal(new[] { new Vector2(0.25f, 0.5f), new Vector2(0.25f, 1f), new Vector2(0.75f, 1f), new Vector2(0.75f, 0.5f) }, mesh.uv.Take(4));

        grid.Map = null;
        // A null map empties the mesh.
        Engine.Frame();
        Assert.Empty(mesh.vertices);
    }

    [Fact]
    public void MeshBuilderStripsKeepOneWinding()
    {
        var builder = new MeshBuilder().SetAutoshape(MeshBuilderAutoshape.TriangleStrip);
        // Only one vertex gets a colour and one gets a UV, yet both arrays are expected to be
        // filled out to all four vertices.
        builder.AddVertex(new Vector3(0, 0)).AddVertex(new Vector3(0, 1)).AddVertex(new Vector3(1, 0), Color.white).AddVertex(new Vector3(1, 1), Vector2.zero);

        var mesh = builder.Build();

        // The second triangle is flipped to keep the winding. Traced: (2,1,0) and (1,2,3) both
        // give area +0.5.
        Assert.Equal(new[] { 2, 1, 0, 1, 2, 3 }, mesh.triangles);
        Assert.Equal(Math.Sign(Area(mesh, 0)), Math.Sign(Area(mesh, 1)));
        Assert.Equal(4, mesh.uv.Length);
        Assert.Equal(4, mesh.colors.Length);
    }

    [Fact]
    public void SmoothPolygonTriangulatesThePolygonLessTheHole()
    {
        var polygon = new GameObject("Polygon").AddComponent<SmoothPolygon>();
        polygon.AddPolygon(new[] { new Vector3(0, 0), new Vector3(0, 10), new Vector3(10, 10), new Vector3(10, 0) });
        polygon.AddHole(new[] { new Vector3(3, 3), new Vector3(3, 7), new Vector3(7, 7), new Vector3(7, 3) });
        // Two points do not make a polygon; this one is rejected and logged as a failure.
        polygon.AddPolygon(new[] { Vector3.zero, Vector3.one });
        Engine.Frame();

        var mesh = polygon.GetComponent<MeshFilter>().mesh;
        var areas = Enumerable.Range(0, mesh.triangles.Length / 3).Select(t => Area(mesh, t)).ToArray();
        // Outer area 100 minus hole area 16 gives 84. Every triangle is negative, so all share one
        // winding.
        Assert.Equal(84f, -areas.Sum(), 3);
        Assert.All(areas, (a) => Assert.True(a < 0));
        Assert.Contains("Failed to add polygon", Log);

        mesh.Clear();
        polygon.ReshaperEnabled = false;
        Engine.Frame();
        // With the reshaper off, the cleared mesh is expected to stay empty after the next frame.
        Assert.Empty(mesh.vertices);

        Engine.Frame();
        UnityEngine.Object.Destroy(polygon.gameObject);
        // Destroying the GameObject destroys its mesh as well; Unity objects compare false once
        // destroyed.
        Assert.False(mesh);
    }

    [Fact]
    public void TheReshaperCutsEdgesShorterThanTheThreshold()
    {
        var polygon = new GameObject("Polygon").AddComponent<SmoothPolygon>();
        // The cut corner between (100,5) and (95,0) removes 12.5 from the 10000 of the square. An
        // area of exactly 10000 shows that the short edge was cut back to the corner.
        polygon.AddPolygon(new[] { new Vector3(0, 0), new Vector3(0, 100), new Vector3(100, 100), new Vector3(100, 5), new Vector3(95, 0) });
        polygon.ReshaperEnabled = true;
        Engine.Frame();

        var mesh = polygon.GetComponent<MeshFilter>().mesh;
        Assert.Equal(10000f, -Enumerable.Range(0, mesh.triangles.Length / 3).Sum(t => Area(mesh, t)), 2);
    }
}

public class ScrollTests : GameTest
{
    ScrollScaleV2 _scroll;
    /// <summary>
    /// The last border reported by OnBorderReached, or null if none has been reported.
    /// </summary>
    Border? _reached;

    public ScrollTests()
    {
        _scroll = new GameObject("Scroll").AddComponent<ScrollScaleV2>();
        _scroll.GetComponent<RectTransform>().rect = new Rect(0, 0, 100, 100);
        // A 300-wide content in a 100-wide view lets the content travel up to 100 either way, as
        // JumpToStopsAtTheBorders shows.
        _scroll.Borders = new Rect(0, 0, 300, 300);
        _scroll.ElasticZone = 10f;
        _scroll.OnBorderReached += (sender, border) => _reached = border;
        Engine.Frame();
    }

    // Drags the pointer along x and releases it; gives where the content was before the release.
    float Drag(params float[] xs)
    {
        // The pointer is pressed at the origin first, so each move counts from zero.
        Input.SetPointer(Vector3.zero, true);
        Engine.Frame();
        foreach (var x in xs)
        {
            Input.SetPointer(new Vector3(x, 0), true);
            Engine.Frame();
        }
        // Read before the release, because the release may start a fling or a bounce.
        float held = X;
        Input.SetPointer(new Vector3(xs.Last(), 0), false);
        Engine.Frame();
        return held;
    }

    float X { get { return _scroll.transform.localPosition.x; } }

    [Fact]
    public void DragMovesTheContentAndEasesItPastABorder()
    {
        Assert.Equal(30f, Drag(30f));

        _scroll.JumpTo(Vector2.zero, false);
        // 15 units past the 100 limit are eased to half, giving 107.5.
        Assert.Equal(107.5f, Drag(115f), 3);
    }

    [Fact]
    public void AFlingBouncesBackFromEitherEdgeAlike()
    {
        Drag(20, 40, 60, 80);
        Engine.Frames(120);
        float left = X;
        // After the fling passes the edge, it must report Left and settle strictly inside 0..100.
        Assert.Equal(Border.Left, _reached);

        _scroll.JumpTo(Vector2.zero, false);
        Drag(-20, -40, -60, -80);
        Engine.Frames(120);
        Assert.Equal(Border.Right, _reached);
        Assert.True(left > 0f && left < 100f);
        // The mirrored fling must end exactly opposite the first one.
        Assert.Equal(-left, X, 3);
    }

    [Fact]
    public void JumpToStopsAtTheBorders()
    {
        _scroll.JumpTo(new Vector2(500, -500), false);
        // Passing false jumps at once, clamped to ±100 on each axis.
        Assert.Equal(new Vector3(100, -100), _scroll.transform.localPosition);

        _scroll.JumpTo(new Vector2(-500, 500));
        // Without false the move is animated, so frames are needed before it arrives clamped.
        Engine.Frames(70);
        Assert.Equal(new Vector3(-100, 100), _scroll.transform.localPosition);
    }

    [Fact]
    public void ScaledContentMovesInItsParentsUnits()
    {
        _scroll.Borders = new Rect(0, 0, 10000, 10000);
        Drag(10, 20);
        Engine.Frames(60);
        float fling = X;

        var canvas = new GameObject("Canvas").transform;
        canvas.localScale = new Vector3(2, 2, 1);
        _scroll.transform.SetParent(canvas);
        _scroll.transform.localScale = new Vector3(3, 3, 1);
        _scroll.JumpTo(Vector2.zero, false);
        // A 20-unit pointer move under a parent scaled by 2 is 10 units of localPosition. The
        // content's own scale of 3 does not enter into it.
        Assert.Equal(10f, Drag(10, 20));
        Engine.Frames(60);
        Assert.Equal(fling / 2, X, 3);
    }
}

public class EffectTests : GameTest
{
    static tk2dBaseSprite Sprite(Color color)
    {
        var sprite = new GameObject("Sprite").AddComponent<tk2dBaseSprite>();
        sprite.color = color;
        return sprite;
    }

    [Fact]
    public void TheResultFrameFadesInAndOut()
    {
        var red = new Color(1, 0, 0, 1);
        var sprite = Sprite(red);
        var frame = new GameObject("Frame").AddComponent<ColoringResultFrame>();
        // _sprites is private, so it is set through reflection.
        SetField(frame, "_sprites", new[] { sprite });

        frame.Show(1f);
        // Show starts from zero alpha.
        Assert.Equal(0f, sprite.color.a);
        Engine.Frames(30);
        Assert.InRange(sprite.color.a, 0.4f, 0.6f);
        Engine.Frames(31);
        // The fade-in must restore the original colour exactly, RGB included.
        Assert.Equal(red, sprite.color);

        frame.Hide(1f);
        Engine.Frames(61);
        // Hide fades only alpha and keeps red.
        Assert.Equal(new Color(1, 0, 0, 0), sprite.color);
    }

    [Fact]
    public void ConfettiBurstsOnceAtATimeAndMayRestartWhenEnded()
    {
        var confetti = new GameObject("Confetti").AddComponent<Confetti>();
        int ended = 0;
        confetti.Explode(0.5f, () =>
        {
            // The end callback re-explodes only on the first end, so exactly one extra burst
            // follows.
            if (++ended == 1)
                confetti.Explode(1f);
        });
        // Called while a burst is pending, this is expected to be ignored.
        confetti.Explode();
        Engine.Frames(20);
        // The 0.5 delay means nothing has played yet; "plays" matches any play line.
        Assert.Equal(0, Count("plays"));

        Engine.Frames(160);
        Assert.Equal(1, ended);
        Assert.Equal(1, Count("ParticleSystem: Confetti plays"));
        // One burst plays the firework sound three times and vibrates three times.
        Assert.Equal(3, Count("Sound: pixel_art_fireworks_03 plays"));
        Assert.Equal(3, Count("Handheld: vibrate"));
        Assert.Equal(Vector3.zero, confetti.transform.position);

        Engine.Frames(200);
        // The restart from the callback plays the second burst.
        Assert.Equal(2, Count("ParticleSystem: Confetti plays"));
    }

    [Fact]
    public void TheBoosterRewardFliesToTheBoosterIcon()
    {
        var root = new GameObject("Gameplay");
        SceneManager.MoveGameObjectToScene(root, new Scene("Gameplay"));
        var animator = new GameObject("Reward").AddComponent<GetBoosterAnimator>();
        animator.transform.SetParent(root.transform);
        animator.Icon = new GameObject("Icon").AddComponent<TkSprite>();
        animator.Flash = new GameObject("Flash").AddComponent<TkSprite>();
        animator.Flash.opacity = 0f;
        var booster = new GameObject("Booster").AddComponent<Booster>();
        booster.ViewIcon = new GameObject("BoosterIcon");
        booster.ViewIcon.transform.position = new Vector3(200, 300);
        bool acted = false;

        animator.Play(booster, () => acted = true);
        // Play moves the animator into the scene that holds Game.Instance.
        Assert.Equal(Game.Instance.gameObject.scene, animator.gameObject.scene);
        float flash = 0f;
        for (int i = 0; i < 20; i++, Engine.Frame())
            flash = Math.Max(flash, animator.Flash.opacity);
        Assert.InRange(flash, 0.75f, 0.8f);
        Assert.False(acted);

        Engine.Frames(150);
        Assert.True(acted);
        Assert.False(animator);
        Assert.False(animator.Icon.gameObject.activeSelf);
        // It ends 80 units above the booster icon at (200,300), at z -50.
        Assert.Equal(new Vector3(200, 380, -50), animator.transform.position);
        Assert.Equal(Vector3.one * 0.5f, animator.transform.localScale);
        // The booster icon is expected back at its normal scale.
        Assert.Equal(Vector3.one, booster.ViewIcon.transform.localScale);
    }

    [Fact]
    public void TheSpriteInvertsAgainstTheBackground()
    {
        var sprite = Sprite(new Color(1, 0, 0, 1));
        Game.Instance.WorldCamera.backgroundColor = new Color(0, 0, 0, 1);
        SetField(new GameObject("Inverter").AddComponent<BGColorInverter>(), "_sprite", sprite);
        Engine.Frame();
        // A black background turns the sprite white; the alpha stays at 1.
        Assert.Equal(Color.white, sprite.color);

        Game.Instance.WorldCamera.backgroundColor = Color.white;
        Engine.Frame();
        // A white background gives near-black rather than pure black.
        Assert.Equal(new Color(0.05f, 0.05f, 0.05f, 1), sprite.color);
    }

    [Fact]
    public void TheShineTurnsAndTheAnimatorsPushTheirColour()
    {
        var shine = new GameObject("Shine").AddComponent<ShineController>();
        shine.RaysLayer1 = new GameObject("Rays1").transform;
        shine.RaysLayer2 = new GameObject("Rays2").transform;
        shine.RotationSpeed1 = 90;
        shine.RotationSpeed2 = -30;
        var sprite = new GameObject("Tinted").AddComponent<tk2dColorAnimator>();
        var label = new GameObject("Label").AddComponent<TextLabelColorAnimator>();
        var blue = new Color(0, 0, 1, 1);
        Assert.Equal(Color.white, sprite.Color);

        sprite.Color = blue;
        label.Color = blue;
        Engine.Frames(60);

        // After 60 frames each layer has turned by its own speed: 90 degrees and -30 degrees.
        Assert.Equal(90f, shine.RaysLayer1.localEulerAngles.z, 2);
        Assert.Equal(-30f, shine.RaysLayer2.localEulerAngles.z, 2);
        Assert.Equal(blue, sprite.GetComponent<tk2dBaseSprite>().color);
        Assert.Equal(blue, label.GetComponent<TextLabel>().Color);
        // The label is drawn once, not on every frame, for a colour set once.
        Assert.Equal(1, Count("TextLabel: Label drawn in RGBA(0, 0, 1, 1)"));
    }

    [Fact]
    public void TheWheelsMotionAmountFollowsItsSpin()
    {
        var wheel = new GameObject("Wheel").AddComponent<ExampleWheelController>();
        var body = wheel.gameObject.AddComponent<Rigidbody>();
        wheel.motionVectorRenderer = wheel.gameObject.AddComponent<Renderer>();
        wheel.acceleration = 600;
        Engine.Frame();
        // The material property is read by shader property ID.
        int motion = Shader.PropertyToID("_MotionAmount");

        Input.SetKey(KeyCode.UpArrow, true);
        Engine.Frames(2);
        // Two frames in, the motion amount is rising but still small.
        Assert.InRange(wheel.motionVectorRenderer.material.GetFloat(motion), 0.05f, 0.15f);
        Engine.Frames(60);
        Input.SetKey(KeyCode.UpArrow, false);

        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat(motion));
        // After 60 frames it holds 0.25, and the spin is -100 around x.
        Assert.Equal(-100f, body.angularVelocity.x, 3);
    }

    [Fact]
    public void TheMaterialFactoryCachesAndDisposes()
    {
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");

        // Materials are cached per shader name, so the same instance comes back.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        // An unknown shader name throws instead of returning null.
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));

        factory.Dispose();
        Assert.False(bloom);
        // Dispose destroys the cached materials and empties the cache, so the next Get builds a
        // new one.
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
