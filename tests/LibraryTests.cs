/*
 * Checks the Talvolor helpers group by group: texture and glyph coding lines, rotations and random
 * draws, procedural planes and textures, coroutine movement and real-time waits, Transform, Vector
 * and Mesh extensions, the ordered dictionary and natural sorting. It ends with a brain's collider
 * and lightning line in a live round. Tests that need scene objects call Game.Stage first, and the
 * coroutine tests advance time with Engine.Run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Talvolor;
using UnityEngine;
using Xunit;

namespace InsideDebris.Tests
{
    /// <summary>
    /// The Talvolor library, and the game's small behaviours built on it.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Compares vectors with a 0.001 tolerance, since rotated vectors pick up floating-point
        /// error. The failure message shows both values.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " ~ " + actual); }

        [Fact]
        public void CodingLinesRoundTripAndFloatsRound()
        {
            string texture = Generic.TexturePartEncode("brain-a-0", new Rect(1, 2, 30, 40), true);
            string name; Rect rect; bool rotated;
            Generic.TexturePartDecode(texture, out name, out rect, out rotated);
            Assert.Equal(("brain-a-0", new Rect(1, 2, 30, 40), true), (name, rect, rotated));
            Assert.Equal("brain-a-0", Generic.GetId(texture));

            string glyph = Generic.GlyphPartEncode("g", new Rect(5, 6, 7, 8), false, -1, 2, 9);
            int xOffset, yOffset, xAdvance;
            // Glyph lines add x offset, y offset and advance to the texture fields. The -1 offset
            // checks that signs survive, and each Get helper reads one field.
            Generic.GlyphPartDecode(glyph, out name, out rect, out rotated, out xOffset, out yOffset, out xAdvance);
            Assert.Equal(("g", new Rect(5, 6, 7, 8), false, -1, 2, 9), (name, rect, rotated, xOffset, yOffset, xAdvance));
            Assert.Equal((-1, 2, 9, false), (Generic.GetXOffset(glyph), Generic.GetYOffset(glyph), Generic.GetXAdvance(glyph), Generic.GetRotated(glyph)));

            // 1.23456 kept to two places gives 1.23, and IsRounded holds only for a whole value.
            Assert.Equal(1.23f, 1.23456f.RoundTo(2));
            Assert.True(3f.IsRounded());
            Assert.False(3.5f.IsRounded());
            Assert.Equal(new[] { 3, 2, 1 }, Generic.Reverse(new[] { 1, 2, 3 }));
        }

        [Fact]
        public void CalculationsRotateAndDrawWithoutRepeating()
        {
            Near(Vector3.up, Calculation.RotateVertices(90, Axis.Z, Vector3.right)[0]);
            Near(Vector3.forward, Calculation.RotateVertices(90, Axis.X, Vector3.up)[0]);
            Near(Vector2.up, Calculation.RotateUV(90, Vector2.right)[0]);
            // RandomBooleanArray(8, 3) sets exactly 3 of 8 flags. RandomNumberArray(15, 5) returns
            // each of 5 to 14 once in random order, and an empty range such as (4, 4) yields just
            // -1.
            Assert.Equal(3, Calculation.RandomBooleanArray(8, 3).Count(b => b));
            Assert.Equal(Enumerable.Range(5, 10), Calculation.RandomNumberArray(15, 5).OrderBy(n => n));
            Assert.Equal(new[] { -1 }, Calculation.RandomNumberArray(4, 4));
        }

        [Fact]
        public void ProceduralPlanesMaterialsAndTextures()
        {
            Game.Stage();
            GameObject plane = Procedural.CreateProceduralPlane("plane", Orientation.Vertical, Positioning.LeftDown);
            Mesh mesh = plane.GetComponent<MeshFilter>().sharedMesh;
            // A vertical left-down plane spans the unit square from the origin toward +x and +y.
            // Both the mesh and its material are named [Procedural].
            Assert.Equal(new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one - Vector3.forward }, mesh.vertices);
            Assert.Equal("[Procedural]", mesh.name);
            Assert.Equal("[Procedural]", plane.GetComponent<Renderer>().sharedMaterial.name);
            // The other anchors move the origin. Middle-down centres x, so the first vertex is at
            // -0.5, left-up grows toward -y, and horizontal right-up grows toward -x and -z.
            Assert.Equal(new Vector3(-0.5f, 0, 1), Procedural.CreateProceduralPlaneMesh(Orientation.Horizontal, Positioning.MiddleDown).vertices[0]);
            Assert.Equal(new[] { Vector3.zero, new Vector3(0, -1, 0), Vector3.right, new Vector3(1, -1, 0) }, Procedural.CreateProceduralPlaneMesh(Orientation.Vertical, Positioning.LeftUp).vertices);
            Assert.Equal(new[] { Vector3.zero, Vector3.left, new Vector3(0, 0, -1), new Vector3(-1, 0, -1) }, Procedural.CreateProceduralPlaneMesh(Orientation.Horizontal, Positioning.RightUp).vertices);
            Mesh copy = Procedural.CopyMesh(mesh);
            Assert.NotSame(mesh, copy);
            Assert.Equal(mesh.vertices, copy.vertices);

            Texture2D original = new Texture2D(2, 1), filter = new Texture2D(2, 1);
            original.SetPixel(0, 0, Color.white); original.SetPixel(1, 0, Color.white);
            filter.SetPixel(1, 0, Color.white);
            // Where the filter pixel is white, the result is fully transparent. Where the filter
            // was left unset, the original white stays.
            Texture2D filtered = Procedural.FilteredTexture(original, filter);
            Assert.Equal(Color.white, filtered.GetPixel(0, 0));
            Assert.Equal(new Color(0, 0, 0, 0), filtered.GetPixel(1, 0));
            Assert.Same(original, Procedural.CreateProceduralMaterial(original).mainTexture);
        }

        [Fact]
        public void MovingToAPointBySpeedAndByTime()
        {
            Game.Stage();
            GameObject host = new GameObject("host");
            MonoBehaviour mono = host.AddComponent<StaticGameObject>();
            Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
            // The two overloads take different arguments after the target. b covers 6 units in 1
            // second, so it is at 3 after 0.5 seconds, while a is already 60 to 62 of the way to
            // 100.
            mono.StartCoroutine(Procedural.MoveToPoint(a, new Vector3(100, 0, 0), Space.World, 2));
            mono.StartCoroutine(Procedural.MoveToPoint(b, new Vector3(0, 6, 0), 1f, Space.Self));
            Engine.Run(0.5f);
            Assert.InRange(a.position.x, 60, 62);
            Assert.InRange(b.localPosition.y, 2.9f, 3.1f);
            // By 1.2 seconds both transforms sit exactly on their targets, with no overshoot or
            // leftover gap.
            Engine.Run(0.7f);
            Assert.Equal(new Vector3(100, 0, 0), a.position);
            Assert.Equal(new Vector3(0, 6, 0), b.localPosition);
        }

        [Fact]
        public void TransformAndVectorExtensions()
        {
            Game.Stage();
            Transform root = new GameObject("root").transform;
            Transform item10 = new GameObject("item10").transform, item2 = new GameObject("item2").transform, other = new GameObject("other3").transform;
            item10.parent = root; item2.parent = root; other.parent = root;
            other.tag = "Finish";
            // Setup with Space.Self places other at local (1, 2, 3) under root. Moving root to x
            // 10 afterwards shows only in world values, such as (11, 2, 3).
            other.gameObject.Setup(new Vector3(1, 2, 3), Quaternion.AngleAxis(90, Vector3.up), Vector3.one * 2, root, Space.Self);
            root.position = new Vector3(10, 0, 0);

            Assert.Same(other, root.GetChildWithTag("Finish"));
            Assert.Equal(new[] { item10, item2 }, root.GetChildrenList("item"));
            Assert.Equal(new Vector3(11, 2, 3), root.GetChildrenList().GetPositions(Space.World)[2]);
            Assert.Equal(new Vector3(1, 2, 3), root.GetChildrenList().GetPositions(Space.Self)[2]);
            Assert.Equal(Vector3.one * 2, root.GetChildrenList().GetScales(Space.World)[2]);
            Assert.Equal(Quaternion.AngleAxis(90, Vector3.up), root.GetChildrenList().GetRotations(Space.Self)[2]);
            Assert.Equal(new Vector3(11, 2, 3), root.GetChildrenList().GetProperty<Vector3>(Space.World, Unity.PropertyType.Position)[2]);
            Assert.Equal(Quaternion.AngleAxis(90, Vector3.up), root.GetChildrenList().GetProperty<Quaternion>(Space.Self, Unity.PropertyType.Rotation)[2]);

            List<Transform> list = root.GetChildrenList();
            // ByString puts item2 before item10 and then other3. ByNumber ranks by the number in
            // each name: 2, 3, 10.
            list.ArrangeByName(Unity.ArrangeType.ByString);
            Assert.Equal(new[] { item2, item10, other }, list);
            list.ArrangeByName(Unity.ArrangeType.ByNumber);
            Assert.Equal(new[] { item2, other, item10 }, list);
            List<Transform> keyed = new[] { "2_10", "2_3", "10_1" }.Select(n => new GameObject(n).transform).ToList();
            // With the _ separator, ByString puts 10_1 first, since "1" sorts before "2", and then
            // 2_3 before 2_10. ByNumber orders by value: 2_3, 2_10, 10_1.
            keyed.ArrangeByName(Unity.ArrangeType.ByString, "_");
            Assert.Equal(new[] { "10_1", "2_3", "2_10" }, keyed.Select(t => t.name));
            keyed.ArrangeByName(Unity.ArrangeType.ByNumber, "_");
            Assert.Equal(new[] { "2_3", "2_10", "10_1" }, keyed.Select(t => t.name));
            Transform scaled = new GameObject("scaled").transform, child = new GameObject("child").transform;
            scaled.position = new Vector3(10, 0, 0); scaled.localScale = Vector3.one * 2;
            child.gameObject.Setup(Vector3.right, Quaternion.identity, Vector3.one, scaled, Space.Self);
            // Under a parent at x 10 with scale 2, local (1, 0, 0) lands at world x 10 + 2 × 1 =
            // 12, while the local scale stays 1.
            Assert.Equal((Vector3.right, Vector3.one, new Vector3(12, 0, 0)), (child.localPosition, child.localScale, child.position));

            // (5, 5, 0) is √2 from (4, 4, 0), against √32 for the origin, so index 1 is the
            // nearest. RoundVector drops fractions toward zero: 1.7 becomes 1 and -2.2 becomes -2.
            Assert.Equal(1, new[] { Vector3.zero, new Vector3(5, 5, 0), new Vector3(9, 9, 9) }.GetNearestPointIndex(new Vector3(4, 4, 0)));
            Assert.Equal(5f, new Vector3(3, 4, 0).GetDistance(Vector3.zero));
            Assert.Equal(new Vector3(1, -2, 3), new Vector3(1.7f, -2.2f, 3.9f).RoundVector());
            Assert.Equal(new Vector2(1, 2), new Vector2(1.5f, 2.5f).RoundVector());
            Vector3 random = Vector3.zero.Randomize(-1, 1);
            Assert.True(Mathf.Abs(random.x) <= 1 && Mathf.Abs(random.y) <= 1 && Mathf.Abs(random.z) <= 1);
            Assert.Equal(new Vector2(4, 2), new Texture2D(4, 2).Size());

            Mesh mesh = Procedural.CreateProceduralPlaneMesh(Orientation.Vertical, Positioning.LeftDown);
            mesh.RescaleMesh(3);
            Assert.Equal(new Vector3(3, 3, 0), mesh.vertices[3]);
        }

        [Fact]
        public void OrderedDictionaryAndNaturalSorting()
        {
            Talvolor.OrderedDictionary<string, int> dictionary = new Talvolor.OrderedDictionary<string, int>();
            dictionary.Add("a", 1); dictionary.Add("b", 2); dictionary.Add("c", 3);
            // An int passed to Remove removes by value here: entry b, with value 2, goes and c
            // stays. RemoveAt(0) and the indexer work by position, leaving c's 3 at position 0.
            dictionary.Remove(2);
            Assert.Equal(2, dictionary.Count);
            Assert.Equal(3, dictionary.FindByKey("c"));
            Assert.False(dictionary.ContainsKey("b"));
            dictionary.RemoveAt(0);
            Assert.Equal(3, dictionary[0]);

            List<String> names = new[] { "img10.png", "img2.png", "img1.png", "a9" }.Select(String.Create).ToList();
            names.Sort(new AlphanumComparator<String>());
            Assert.Equal(new[] { "a9", "img1.png", "img2.png", "img10.png" }, names.Select(n => n.Value));
            // Digit runs compare as numbers, so img2 comes before img10. The 14-digit run exceeds
            // the int range and must still rank above 9.
            Assert.True(new AlphanumComparator<String>().Compare(String.Create("log20240101123045"), String.Create("log9")) > 0);
        }

        /// <summary>
        /// Records the real time at which the given wait finishes, so an empty list means the wait
        /// has not finished yet.
        /// </summary>
        static IEnumerator Wait(Coroutine wait, List<float> done)
        {
            yield return wait;
            done.Add(Time.realtimeSinceStartup);
        }

        [Fact]
        public void WaitingInRealTimePausedPersistentOrFramed()
        {
            Game.Stage();
            MonoBehaviour mono = new GameObject("host").AddComponent<StaticGameObject>();
            bool paused = false;
            List<float> paused1 = new List<float>(), persistent = new List<float>(), framed = new List<float>(), loaded = new List<float>();
            // A scale of 0.5 separates real waits from scaled ones. Running 0.5 s, pausing 0.5 s
            // and running 0.3 s gives 1.3 real seconds.
            Time.timeScale = 0.5f;
            mono.StartCoroutine(Wait(WaitForSecondsReal.WaitForSeconds(mono, 1, () => paused), paused1));
            mono.StartCoroutine(Wait(WaitForSecondsReal.WaitForSecondsPersistent(mono, 1), persistent));
            mono.StartCoroutine(Wait(WaitForSecondsReal.WaitForSecondsFramed(mono, 1), framed));
            mono.StartCoroutine(Level.OnLoadLevelComplete(() => loaded.Add(Time.realtimeSinceStartup)));
            Engine.Run(0.5f);
            paused = true;
            Engine.Run(0.5f);
            paused = false;
            Engine.Run(0.3f);
            // By 1.3 s the load callback and the persistent wait, which counts paused time, have
            // each fired once. The pausable wait has counted only 0.8 s, and the framed wait has
            // not finished.
            Assert.Single(loaded);
            Assert.Single(persistent);
            Assert.Empty(paused1);
            Assert.Empty(framed);
            Engine.Run(1);
            // The pausable wait ends near 1.5 s, its 1 s plus the 0.5 s spent paused. The framed
            // wait ends near 2 s, which matches 1 s counted at the 0.5 scale.
            Assert.InRange(paused1[0], 1.45f, 1.6f);
            Assert.InRange(framed[0], 1.95f, 2.1f);
        }

        [Fact]
        public void ModelsScaleToTheScreenAndLinkedBrainsShowJitteringLightning()
        {
            Game game = new Game();
            game.StartRound();
            game.Place(game.Spawner.brainerObjects[0], 200, 600);
            GameObject brain = game.Place(game.Spawner.brainerObjects[0], 500, 600);
            Assert.Equal(48f, brain.GetComponent<SphereCollider>().radius);
            game.Play("touch 200 600; move 500 600");
            LineRenderer line = brain.transform.GetChildrenList("Lightning")[0].GetComponent<LineRenderer>();
            game.Play("wait 0.05");
            // Two snapshots taken 0.05 s apart differ, so the line keeps being redrawn while the
            // brains stay linked.
            Vector3[] before = (Vector3[])line.positions.Clone();
            game.Play("wait 0.05");
            Assert.True(line.positions.Length >= 3);
            Assert.NotEqual(before, line.positions);
            Assert.Equal(Vector3.zero, line.positions[0]);

            // A brain placed after the switch to 1958 × 2560 gets radius 96 and model scale 2,
            // twice the earlier values.
            Engine.SetScreen(1958, 2560);
            GameObject big = game.Place(game.Spawner.brainerObjects[0], 400, 1200);
            Assert.Equal(96f, big.GetComponent<SphereCollider>().radius);
            Assert.Equal(Vector3.one * 2, big.GetComponent<Brain>().model.localScale);
        }
    }
}
