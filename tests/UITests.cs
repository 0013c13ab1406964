/*
 * Builds single Dream2D elements from a two-part atlas guide on a staged scene, then checks the
 * meshes, transforms, renderers and events they produce. Each element is created with
 * CreateInstance from a screen rectangle and then changed through its properties or through Engine
 * mouse, touch and step calls. Game.MeshOf reads back the mesh an element has built.
 */
using System.Collections.Generic;
using Talvolor;
using UnityEngine;
using Xunit;

namespace InsideDebris.Tests
{
    public class UITests
    {
        /// <summary>
        /// Part a sits at (0, 0) and is 50 × 25; part b sits at (50, 0) and is 50 × 100. The UVs
        /// checked below place both parts in a 100 × 100 atlas.
        /// </summary>
        const string Guide = " --a-- x-0-x y-0-y w-50-w h-25-h r-0-r \n --b-- x-50-x y-0-y w-50-w h-100-h r-0-r ";

        static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.001f, expected + 0.001f); }

        [Fact]
        public void ATextureShowsItsAtlasPartAsAQuadAtItsPlace()
        {
            Game.Stage();
            Dream2DTexture texture = Game.Element<Dream2DTexture>(Guide, "a");
            texture.CreateInstance(new Rectangle(10, 20, 50, 25));
            Mesh mesh = Game.MeshOf(texture);
            // Vertices grow right and downward from the top-left corner. The UVs cover the left
            // half and top quarter of the atlas, with v running from 1 down to 0.75.
            Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(50, 0, 0), new Vector3(0, -25, 0), new Vector3(50, -25, 0) }, mesh.vertices);
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(0.5f, 1), new Vector2(0, 0.75f), new Vector2(0.5f, 0.75f) }, mesh.uv);
            // -979 / 2 is integer division, so x is -489 + 10 = -479, and y is 640 - 20 + 0.5 =
            // 620.5.
            Assert.Equal(new Vector3(-979 / 2 + 10, 640 - 20 + 0.5f, 0), texture.transform.position);

            // Setting atlasPart, position or material takes effect at once. Part b's last UV is
            // (1, 0), its far corner at atlas point (100, 100).
            texture.atlasPart = "b";
            Assert.Equal(new Vector2(1, 0), Game.MeshOf(texture).uv[3]);
            texture.position = new Point(100, 200);
            Assert.Equal(new Vector3(-979 / 2 + 100, 640 - 200 + 0.5f, 0), texture.transform.position);
            texture.material = new Material(Dream2DUI.uiShader) { mainTexture = new Texture2D(200, 100) };
            Assert.Same(texture.material, texture.transform.GetComponent<Renderer>().sharedMaterial);
        }

        [Fact]
        public void ARootElementLandsOnTheNearestPixel()
        {
            Game.Stage();
            Dream2DTexture texture = Game.Element<Dream2DTexture>(Guide, "a");
            texture.CreateInstance(new Rectangle(250, 40, 50, 25));
            // -979 / 2 is the integer -489, so the expected x is the whole number -239, not
            // -239.5.
            Assert.Equal(-979 / 2 + 250, texture.transform.position.x);
        }

        [Fact]
        public void AButtonAnswersTheMouseAndTouches()
        {
            Game.Stage();
            Dream2DButton button = Game.Element<Dream2DButton>(Guide, "a");
            button.CreateInstance(new Rectangle(100, 1080, 200, 100));
            button.id = 7;
            List<string> events = new List<string>();
            button.SetEventMapping(id => events.Add("normal" + id), id => events.Add("hover" + id), id => events.Add("left" + id), id => events.Add("right" + id), id => events.Add("drag" + id));

            // (150, 150) and (250, 190) lie on the button and (500, 500) off it. A press alone
            // gives only hover, and left fires on release.
            Engine.Mouse(new Vector2(150, 150));
            Engine.Step();
            Engine.MouseButton(0, true);
            Engine.Step();
            Assert.Equal(new[] { "hover7" }, events);
            Engine.MouseButton(0, false);
            Engine.Step();
            Assert.Equal(new[] { "hover7", "left7" }, events);

            Engine.MouseButton(1, true);
            Engine.Step();
            Engine.MouseButton(1, false);
            Engine.Step();
            Engine.MouseButton(0, true);
            Engine.Run(0.3f);
            // A right click adds right, and holding the left button for 0.3 s adds drag.
            Assert.Equal(new[] { "hover7", "left7", "right7", "drag7" }, events.GetRange(0, 4));

            Engine.Mouse(new Vector2(500, 500));
            Engine.MouseButton(0, false);
            Engine.Step();
            Assert.Equal("normal7", events[events.Count - 1]);

            events.Clear();
            Engine.Touch(new Vector2(250, 190), TouchPhase.Began);
            Engine.Step();
            Engine.Touch(new Vector2(250, 190), TouchPhase.Ended);
            Engine.Step();
            Assert.Equal(new[] { "hover7", "left7" }, events);

            events.Clear();
            // Once hidden, the button reports nothing for the same touch.
            button.SetHide(true);
            Engine.Touch(new Vector2(250, 190), TouchPhase.Began);
            Engine.Step();
            Engine.Touch(new Vector2(250, 190), TouchPhase.Ended);
            Engine.Step();
            Assert.Empty(events);
        }

        [Fact]
        public void AGroupClipsItsChildrenWhichFollowItHideWithItAndTakeItsDepth()
        {
            Game.Stage();
            Dream2DGroup group = new Dream2DGroup();
            group.CreateInstance(new Rectangle(100, 100, 200, 200));
            Dream2DTexture texture = Game.Element<Dream2DTexture>(Guide, "b");
            texture.CreateInstance(new Rectangle(0, 0, 50, 100), true);
            Assert.Equal(0, group.AddElement(texture));

            // At x 175, inside a group 200 wide, only 25 of the texture's 50 units show. Its right
            // edge moves to 25, and its UV ends at 0.75, halfway across part b's span from 0.5 to
            // 1.
            texture.position = new Point(175, 0);
            Mesh mesh = Game.MeshOf(texture);
            Near(25, mesh.vertices[1].x);
            Near(0.75f, mesh.uv[1].x);
            Near(0.5f, mesh.uv[0].x);
            Assert.True(texture.transform.GetComponent<Renderer>().enabled);
            // At x 250 the texture lies wholly outside the group, so its renderer is turned off.
            texture.position = new Point(250, 0);
            Assert.False(texture.transform.GetComponent<Renderer>().enabled);

            texture.position = new Point(0, 0);
            float x = texture.transform.position.x;
            group.position = new Point(150, 100);
            Near(x + 50, texture.transform.position.x);
            // A hidden child stays off even when moved back into view. Showing it again restores
            // the full width of 50.
            texture.SetHide(true);
            texture.position = new Point(10, 0);
            Assert.False(texture.transform.GetComponent<Renderer>().enabled);
            texture.SetHide(false);
            Near(50, Game.MeshOf(texture).vertices[1].x);

            // The group's depth passes to the child and becomes its z.
            group.depth = 5;
            Assert.Equal(5, texture.depth);
            Near(5, texture.transform.position.z);

            group.SetHide(true, true);
            Assert.True(texture.hidden);
            group.SetHide(false, true);
            Assert.False(texture.hidden);

            group.DestroyInstance();
            // The step lets destruction finish before the child is checked as unavailable and the
            // list as empty.
            Engine.Step();
            Assert.False(texture.available);
            Assert.Empty(group.elements);
        }

        [Fact]
        public void AWindowHoldsElementsButNoWindow()
        {
            Game.Stage();
            Dream2DWindow window = Game.Element<Dream2DWindow>(Guide, "b");
            window.CreateInstance(new Rectangle(100, 100, 200, 200));
            Dream2DWindow inner = Game.Element<Dream2DWindow>(Guide, "a");
            inner.CreateInstance(new Rectangle(0, 0, 10, 10));
            Dream2DTexture texture = Game.Element<Dream2DTexture>(Guide, "a");
            texture.CreateInstance(new Rectangle(0, 0, 10, 10));

            // A window refuses another window and returns -1. AddElements skips it as well, so of
            // texture and inner only the texture is added, giving start 0 and range 1.
            Assert.Equal(-1, window.AddElement(inner));
            int start, range;
            window.AddElements(out start, out range, texture, inner);
            Assert.Equal(0, start);
            Assert.Equal(1, range);
            Assert.Same(window, texture.parent);
            window.RemoveElement(0);
            Assert.Empty(window.elements);
        }

        [Fact]
        public void ATextIsLaidOutFromItsFont()
        {
            Game.Stage();
            string[] glyphs = { " --a-- x-0-x y-0-y w-10-w h-20-h r-0-r xx-1-xx yy-2-yy aa-12-aa ", " --space-- x-10-x y-0-y w-4-w h-20-h r-0-r xx-0-xx yy-0-yy aa-6-aa " };
            Dream2DFont font = Dream2DFont.CreateFont(glyphs, glyphs.Length, new Texture2D(64, 64), new GlyphDecoderTypeA());
            Dream2DText text = new Dream2DText();
            text.font = font;
            Scene.Set(text, "m_material", new Material(Dream2DUI.uiShader) { mainTexture = font.map });
            text.xSpacing = 2;
            text.spaceCharWidth = 3;
            text.text = "a a";
            text.CreateInstance(new Rectangle(100, 100, 300, 40));

            // The width is 31: 12 + 2 for each a with its x spacing, plus spaceCharWidth 3 for the
            // space instead of its glyph advance of 6, with no spacing after it.
            Assert.Equal(12 + 2 + 3 + 12 + 2, text.fullWidth);
            Mesh mesh = Game.MeshOf(text);
            // Only the two a glyphs get quads, 8 vertices in all. The first starts at its x offset
            // 1 and y -2, and the second at 1 + 12 + 2 + 3 = 18.
            Assert.Equal(8, mesh.vertexCount);
            Near(1, mesh.vertices[0].x);
            Near(1 + 12 + 2 + 3, mesh.vertices[4].x);
            Near(-2, mesh.vertices[0].y);

            text.centered = true;
            text.xSpacing = 0;
            Near(1 - text.fullWidth / 2, Game.MeshOf(text).vertices[0].x);
            // The string holds backslash pairs. The expected width 12 + 50 + 12 = 74 counts 50 for
            // the tab and leaves out the line after the newline, and centring shifts the text by
            // 74 / 2 = 37.
            text.text = "a\\ta\\naa";
            Assert.Equal(12 + 50 + 12, text.fullWidth);
            Near(1 - 37, Game.MeshOf(text).vertices[0].x);

            text.DestroyInstance();
            Engine.Step();
            text.CreateInstance(new Rectangle(100, 100, 300, 40));
            // After a destroy, a step and a new CreateInstance, the same width comes back.
            Assert.Equal(12 + 50 + 12, text.fullWidth);
        }

        [Fact]
        public void SizesScaleFromTheOriginResolution()
        {
            Game.Stage(1958, 2560);
            // At 1958 × 2560, sizes given against the default origin double: 50 × 25 becomes 100 ×
            // 50, and part a's far corner becomes (100, -50). Passing the current size as the
            // origin changes nothing.
            Assert.Equal(new Vector2(100, 50), Dream2DUI.OriginSizeToCurrent(new Vector2(50, 25)));
            Assert.Equal(new Vector2(50, 25), Dream2DUI.OriginSizeToCurrent(new Vector2(1958, 2560), new Vector2(50, 25)));
            Assert.Equal(new Vector2(10, 40), Dream2DUI.OriginPositionToCurrent(new Vector2(979, 2560), new Vector2(10, 20)));
            Assert.Equal(new Point(-979 + 10, 1280 - 20), Dream2DUI.ScreenToWorldPoint(new Point(10, 20)));
            Dream2DTexture texture = Game.Element<Dream2DTexture>(Guide, "a");
            texture.CreateInstance(new Rectangle(10, 20, 50, 25));
            Assert.Equal(new Vector3(100, -50, 0), Game.MeshOf(texture).vertices[3]);
            // Unity's orthographic size is half the view height, so 1280 spans all 2560 pixel rows
            // at one world unit each.
            Assert.Equal(1280f, Dream2DUI.uiCamera.orthographicSize);
        }
    }
}
