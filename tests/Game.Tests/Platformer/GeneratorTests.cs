/*
 * Checks the mesh generators and the platform placer directly rather than through play. Generator
 * and Generated set up a generator on an outline collider and return the mesh it writes. Tests
 * compare that mesh's vertices, triangles, colours and UVs with figures worked out from the
 * outline. They also check which colliders the generators leave enabled after a first step, and
 * how PlatformPlacerConfig answers lookups by angle and by sprite.
 */
using UnityEngine;
using Xunit;

// The level-building tools and ShadowGenerator, run as the editor runs them (Generate, the
// placer's queries) and at play (Start, the debug button).
public class GeneratorTests : GameTest
{
	// An L-shaped outline 4 wide and 3 high, area 6.
	static readonly Vector2[] LShape = { new Vector2(0f, 0f), new Vector2(4f, 0f), new Vector2(4f, 1f), new Vector2(1f, 1f), new Vector2(1f, 3f), new Vector2(0f, 3f) };

	/// <summary>
	/// With no outline, a fixed three-point edge (0,0), (5,1), (10,1) is used, which the strip
	/// test's expected vertices come from. The generator is captured out of Host.Build and given a
	/// Diffuse material by name.
	/// </summary>
	static T Generator<T>(params Vector2[] outline) where T : MeshGenerator
	{
		T generator = null;
		Host.Build(() =>
		{
			GameObject go = new GameObject(typeof(T).Name);
			if (outline.Length > 0) go.AddComponent<PolygonCollider2D>().points = outline;
			else go.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(0f, 0f), new Vector2(5f, 1f), new Vector2(10f, 1f) };
			generator = go.AddComponent<T>();
			Set(generator, "m_Material", new Material(Shader.Find("Diffuse")));
		});
		return generator;
	}

	/// <summary>
	/// Calls Generate and returns the MeshFilter's shared mesh.
	/// </summary>
	static Mesh Generated(MeshGenerator generator)
	{
		generator.Generate();
		return generator.GetComponent<MeshFilter>().sharedMesh;
	}

	// Twice the signed area of each triangle: all the same sign, and together the outline's area.
	static float[] Areas(Mesh mesh)
	{
		int[] t = mesh.triangles;
		Vector3[] v = mesh.vertices;
		float[] areas = new float[t.Length / 3];
		for (int i = 0; i < areas.Length; i++)
		{
			Vector3 a = v[t[3 * i]], b = v[t[3 * i + 1]], c = v[t[3 * i + 2]];
			// This is the cross product of ab and ac. For example (0,0), (1,0), (0,1) gives 1·1 −
			// 0·0 = 1, positive for counter-clockwise order.
			areas[i] = (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
		}
		return areas;
	}

	[Fact]
	public void TheGradientGeneratorFillsItsOutlineWithAColourRampFromBottomToTop()
	{
		GradientGenerator gradient = Generator<GradientGenerator>(LShape);
		Host.Step();
		// After its first step the gradient generator has turned the outline collider off.
		Assert.False(gradient.GetComponent<PolygonCollider2D>().enabled);
		Mesh mesh = Generated(gradient);
		// The vertices are the outline points in order. A six-point outline gives four triangles,
		// all with negative area, meaning clockwise winding. Their sum of −12 is twice the L's
		// area of 6.
		Assert.Equal(System.Array.ConvertAll(LShape, p => (Vector3)p), mesh.vertices);
		float[] areas = Areas(mesh);
		Assert.Equal(4, areas.Length);
		Assert.All(areas, a => Assert.True(a < 0f));
		Assert.Equal(-12f, System.Linq.Enumerable.Sum(areas), 3);
		// Colours run from white at y 0 to black at the top, y 3. Point 3 at y 1 is a third of the
		// way; point 5 at y 3 is black.
		Assert.Equal(Color.white, mesh.colors[0]);
		Assert.Equal(Color.black, mesh.colors[5]);
		Assert.Equal(Color.Lerp(Color.white, Color.black, 1f / 3f), mesh.colors[3]);
		Assert.Equal(LShape, mesh.uv);
		Assert.Same(Get(gradient, "m_Material"), gradient.GetComponent<MeshRenderer>().sharedMaterial);
	}

	// The texture repeats every span; a shape that is not only visual keeps colliding.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheTiledGeneratorRepeatsItsTextureEverySpan(bool visualOnly)
	{
		TiledMaterialGenerator tiled = Generator<TiledMaterialGenerator>(LShape);
		Set(tiled, "m_TextureSpan", 2f);
		Set(tiled, "m_VisualOnly", visualOnly);
		Host.Step();
		// Only a shape that is not visual-only keeps its collider enabled.
		Assert.Equal(!visualOnly, tiled.GetComponent<PolygonCollider2D>().enabled);
		Mesh mesh = Generated(tiled);
		// With a span of 2, point 2 at (4, 1) gets UV (2, 0.5), each coordinate divided by the
		// span. The 12 indices are four triangles, as in the gradient mesh.
		Assert.Equal(new Vector2(2f, 0.5f), mesh.uv[2]);
		Assert.Equal(12, mesh.triangles.Length);
	}

	[Fact]
	public void TheStripGeneratorHangsAStripBelowItsEdge()
	{
		HorizontalStripGenerator strip = Generator<HorizontalStripGenerator>();
		Host.Step();
		Assert.False(strip.GetComponent<EdgeCollider2D>().enabled);
		Mesh mesh = Generated(strip);
		// Each edge point gives a pair: the point itself and one 50 below it. UV x runs from 0 to
		// 1 over the edge's 10 units of width, with top UV y 1 and bottom 0.05 for every pair.
		// Each pair joins the next as two triangles.
		Assert.Equal(new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, -50f, 0f), new Vector3(5f, 1f, 0f), new Vector3(5f, -49f, 0f), new Vector3(10f, 1f, 0f), new Vector3(10f, -49f, 0f) }, mesh.vertices);
		Assert.Equal(new[] { new Vector2(0f, 1f), new Vector2(0f, 0.05f), new Vector2(0.5f, 1f), new Vector2(0.5f, 0.05f), new Vector2(1f, 1f), new Vector2(1f, 0.05f) }, mesh.uv);
		Assert.Equal(new[] { 0, 1, 2, 1, 3, 2, 2, 3, 4, 3, 5, 4 }, mesh.triangles);
	}

	// A shadow fills its outline and fades out sideways from its steep sides, in two strips drawn with it;
	// generating again replaces the strips.
	[Fact]
	public void TheShadowGeneratorFillsItsOutlineAndFadesFromItsSides()
	{
		// A 6 by 3 rectangle listed clockwise, whose vertical sides at x 0 and 6 are the steep
		// ones.
		ShadowGenerator shadow = Generator<ShadowGenerator>(new Vector2(0f, 0f), new Vector2(0f, 3f), new Vector2(6f, 3f), new Vector2(6f, 0f));
		Color color = new Color(0f, 0f, 0f, 0.25f);
		Host.Step();
		Assert.False(shadow.GetComponent<PolygonCollider2D>().enabled);
		Mesh main = Generated(shadow);
		// Every main vertex takes the shadow colour, black at quarter alpha.
		Assert.All(main.colors, c => Assert.Equal(color, c));
		// Changing sortingOrder and generating again checks that the new strips copy the
		// renderer's order. After a step exactly two EdgeShadow children exist, so the first pair
		// is gone.
		shadow.GetComponent<MeshRenderer>().sortingOrder = 4;
		shadow.Generate();
		Host.Step();
		Assert.Equal(2, shadow.transform.childCount);
		float[] sides = new float[2];
		for (int i = 0; i < 2; i++)
		{
			Transform strip = shadow.transform.GetChild(i);
			Assert.Equal("EdgeShadow", strip.name);
			Assert.Equal(4, strip.GetComponent<MeshRenderer>().sortingOrder);
			Mesh mesh = strip.GetComponent<MeshFilter>().sharedMesh;
			Vector3[] v = mesh.vertices;
			// Each strip has two inner-outer vertex pairs. The outer vertex sits one unit sideways
			// in x, with the shadow colour inside and alpha 0 outside. The left side at x 0 fades
			// toward −1 and the right side at 6 toward +1.
			Assert.Equal(2, v.Length / 2);
			sides[i] = v[1].x - v[0].x;
			for (int k = 0; k < v.Length; k += 2)
			{
				Assert.Equal(new Vector3(sides[i], 0f, 0f), v[k + 1] - v[k]);
				Assert.Equal(color, mesh.colors[k]);
				Assert.Equal(0f, mesh.colors[k + 1].a);
			}
			Assert.Equal(sides[i] < 0f ? 0f : 6f, v[2].x);
			Assert.Equal(v[0].x, v[2].x);
		}
		// Sorting makes the final check independent of child order.
		System.Array.Sort(sides);
		Assert.Equal(new[] { -1f, 1f }, sides);
	}

	/// <summary>
	/// Joint pixels are given in sprite pixels. End sprites carry only the joint that meets the
	/// middle section.
	/// </summary>
	static PlatformPlacerConfig.PlatformConfig Config(Sprite middle, Sprite left, Sprite right)
	{
		return new PlatformPlacerConfig.PlatformConfig
		{
			m_MiddleSprite = middle, m_MiddleLeftPixel = new Vector2(2f, 10f), m_MiddleRightPixel = new Vector2(62f, 20f),
			m_LeftSprite = left, m_LeftRightPixel = new Vector2(30f, 5f),
			m_RightSprite = right, m_RightLeftPixel = new Vector2(4f, 8f)
		};
	}

	// Joint pixels come back counted from the sprite's bottom; ends have one joint; angles index the list.
	[Fact]
	public void ThePlacerAnswersSpritesAndJointsByAngleAndAngleBySprite()
	{
		Sprite flat = new Sprite("flat", 64f, 64f), up = new Sprite("up", 64f, 80f), upLeft = new Sprite("upLeft", 32f, 80f), upRight = new Sprite("upRight", 32f, 80f);
		PlatformPlacerConfig placer = new GameObject("Placer").AddComponent<PlatformPlacerConfig>();
		Set(placer, "m_ConfigList", new[] { Config(flat, null, null), Config(up, upLeft, upRight) });
		Sprite sprite;
		Vector2 left, right;
		// Up11 is answered by the second entry, with y flipped against the 80-high sprite. Middle
		// left (2, 10) becomes (2, 70) and right (62, 20) becomes (62, 60).
		Assert.True(placer.GetPlatformInfo(PlatformPlacerConfig.PlatformAngle.Up11, PlatformPlacerConfig.PlatformSection.Middle, out sprite, out left, out right));
		Assert.Same(up, sprite);
		Assert.Equal(new Vector2(2f, 70f), left);
		Assert.Equal(new Vector2(62f, 60f), right);
		// For the left end, the outer joint with no value comes back as (0, 80), which is (0, 0)
		// flipped; the joint (30, 5) becomes (30, 75).
		Assert.True(placer.GetPlatformInfo(PlatformPlacerConfig.PlatformAngle.Up11, PlatformPlacerConfig.PlatformSection.LeftEnd, out sprite, out left, out right));
		Assert.Same(upLeft, sprite);
		Assert.Equal(new Vector2(0f, 80f), left);
		Assert.Equal(new Vector2(30f, 75f), right);
		// Flat has no end sprites and Down11 has no entry in the two-item list, so both lookups
		// return false.
		Assert.False(placer.GetPlatformInfo(PlatformPlacerConfig.PlatformAngle.Flat, PlatformPlacerConfig.PlatformSection.RightEnd, out sprite, out left, out right));
		Assert.False(placer.GetPlatformInfo(PlatformPlacerConfig.PlatformAngle.Down11, PlatformPlacerConfig.PlatformSection.Middle, out sprite, out left, out right));
		PlatformPlacerConfig.PlatformAngle angle;
		// An end sprite is found by FindPlatformAngle. On a miss it returns false and leaves the
		// angle at Flat.
		Assert.True(placer.FindPlatformAngle(upRight, out angle));
		Assert.Equal(PlatformPlacerConfig.PlatformAngle.Up11, angle);
		Assert.False(placer.FindPlatformAngle(new Sprite("other", 8f, 8f), out angle));
		Assert.Equal(PlatformPlacerConfig.PlatformAngle.Flat, angle);
	}

	[Fact]
	public void TheDebugButtonGoesToTheMainMenu()
	{
		// Scene index 1 is registered as MainMenu. Clicking the drawn main menu button requests
		// that level on the next step.
		Host.RegisterScene(1, "MainMenu", () => { });
		Host.Build(() => new GameObject("Debug").AddComponent<PlatformGUI>());
		Host.Step();
		Assert.Contains("main menu", GUI.drawn);
		GUI.Click("main menu");
		Host.Step();
		Assert.Equal(new[] { "MainMenu" }, Host.LevelRequests);
	}
}
