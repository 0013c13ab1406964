/*
 * Exercises glyph decoding into fonts, single-part sprites, the sprite animator's timing, cutting
 * an atlas by its guide, and saving a score. The sprite tests call Game.Stage to reset the engine
 * and add a UI camera, build a game object with Sprite, set private fields through Scene.Set, and
 * advance frames with Engine.Step and Engine.Run before reading the mesh's vertices and UVs. Sheet
 * is the guide shared by those tests: three 10x20 parts side by side on a 40x40 texture, with only
 * f2 having r-1-r.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Talvolor;
using UnityEngine;
using Xunit;

namespace InsideDebris.Tests
{
    /// <summary>
    /// Fonts, sprites, atlases and saved data.
    /// </summary>
    public class ContentTests
    {
        const string Sheet = " --f0-- x-0-x y-0-y w-10-w h-20-h r-0-r \n --f1-- x-10-x y-0-y w-10-w h-20-h r-0-r \n --f2-- x-20-x y-0-y w-10-w h-20-h r-1-r ";

        [Theory]
        [InlineData(" --A-- x-1-x y-2-y w-3-w h-4-h r-1-r xx-5-xx yy-6-yy aa-7-aa ", " --space-- x-9-x y-2-y w-3-w h-4-h r-0-r xx-0-xx yy-0-yy aa-8-aa ", typeof(GlyphDecoderTypeA))]
        [InlineData("char x=1 y=2 width=3 height=4 xoffset=5 yoffset=6 xadvance=7 letter=\"A\"", "char x=9 y=2 width=3 height=4 xoffset=0 yoffset=0 xadvance=8 letter=\"space\"", typeof(GlyphDecoderTypeFNT))]
        public void AFontIsMadeFromGlyphLines(string letterLine, string spaceLine, Type decoder)
        {
            Dream2DFont font = Dream2DFont.CreateFont(new[] { letterLine, spaceLine }, 2, new Texture2D(100, 50), (IDream2DGlyphDecoder)Activator.CreateInstance(decoder));
            Dream2DGlyph a = font.GetGlyph("A");
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, new[] { a.x, a.y, a.width, a.height, a.xOffset, a.yOffset, a.xAdvance });
            // Only the type A line carries an r field, so only that decoder can report a turned
            // glyph.
            Assert.Equal(decoder == typeof(GlyphDecoderTypeA), a.rotated);
            Assert.Equal(new Rect(1, 2, 3, 4), a.uvRaw);
            // On the 100x50 texture: x 1/100 = 0.01, width 3/100 = 0.03, height 4/50 = 0.08, and y
            // flipped from the top as 1 - 0.08 - 2/50 = 0.88.
            Assert.Equal(new Rect(0.01f, 1 - 0.08f - 0.04f, 0.03f, 0.08f), a.uvNormalized);
            // The space glyph is found by " ", even though its line names it "space".
            Assert.Equal(8, font.GetGlyph(" ").xAdvance);
            Assert.Null(font.GetGlyph("B"));
        }

        static GameObject Sprite(Texture2D sheet)
        {
            GameObject go = new GameObject("sprite");
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Dream2DUI.uiShader) { mainTexture = sheet };
            return go;
        }

        [Fact]
        public void ASpriteShowsItsPartAndRecutsWhenThePartChanges()
        {
            Game.Stage();
            GameObject go = Sprite(new Texture2D(40, 40));
            SpriteSingle sprite = go.AddComponent<SpriteSingle>();
            // Scene.Set writes the private serialized fields that the editor would fill.
            Scene.Set(sprite, "m_animationSheetGuide", new TextAsset(Sheet));
            Scene.Set(sprite, "m_partName", "f1");
            Scene.Set(sprite, "m_positioning", Positioning.MiddleCenter);
            Engine.Step();
            Mesh mesh = go.GetComponent<MeshFilter>().mesh;
            // f1 is 10 wide and 20 high, and MiddleCenter centres it, so vertex 0 is (-10/2,
            // 20/2). Its UV is (10/40, 1 - 0/40) = (0.25, 1), and uv[3] is (20/40, 1 - 20/40).
            Assert.Equal(new Vector3(-5, 10, 0), mesh.vertices[0]);
            Assert.Equal(new Vector2(0.25f, 1), mesh.uv[0]);
            Assert.Equal(new Vector2(0.5f, 0.5f), mesh.uv[3]);
            // Setting partName rebuilds the mesh at once; no frame step is needed to see f0's UV.
            sprite.partName = "f0";
            Assert.Equal(new Vector2(0, 1), go.GetComponent<MeshFilter>().mesh.uv[0]);
        }

        [Fact]
        public void AnAnimatorPlaysLoopsInvertsStopsAndCopiesItsAnimations()
        {
            Game.Stage();
            GameObject go = Sprite(new Texture2D(40, 40));
            SpriteAnimator animator = go.AddComponent<SpriteAnimator>();
            animator.filter = go.GetComponent<MeshFilter>();
            animator.autoAnimate = true;
            SpriteAnimation walk = new SpriteAnimation("walk") { sheetWidth = 40, sheetHeight = 40 };
            walk.AssignData("walk", Positioning.LeftUp, 10, 3, "f0", false, false, new TextAsset(Sheet));
            SpriteAnimation back = walk.CopyTo("back");
            back.inverted = true;
            back.loop = true;
            back.RecalculateCoords();
            Scene.Set(animator, "m_animations", new List<SpriteAnimation> { walk, back });
            List<string> ended = new List<string>();

            // With autoAnimate set, the first step starts the first listed animation, walk, on f0.
            Engine.Step();
            Assert.True(animator.isPlaying);
            Assert.Equal(0f, animator.filter.mesh.uv[0].x);
            Engine.Run(0.1f);
            // With these timings each frame lasts 0.1 s, so after 0.1 s walk shows f1 at u 0.25.
            Assert.Equal(0.25f, animator.filter.mesh.uv[0].x);
            // Playing the running animation again without the restart flag keeps it going and
            // never calls this callback.
            animator.PlayAnimation("walk", (name, canceled) => ended.Add("restarted"));
            Engine.Run(0.3f);
            Assert.False(animator.isPlaying);
            Assert.Empty(ended);
            // Walk stopped on f2; because f2 is turned, its uv[0] corner is (0.75, 0.5) rather
            // than (0.5, 1).
            Assert.Equal(new Vector2(0.75f, 0.5f), animator.filter.mesh.uv[0]);
            // With restart set, playback returns to f0 on the next step and reports a normal end
            // (canceled false) when it finishes.
            animator.PlayAnimation("walk", true, (name, canceled) => ended.Add(name + canceled));
            Engine.Step();
            Assert.Equal(0f, animator.filter.mesh.uv[0].x);
            Engine.Run(0.3f);
            Assert.Equal(new[] { "walkFalse" }, ended);

            animator.PlayAnimation("back", (name, canceled) => ended.Add(name + canceled));
            // The mesh keeps walk's last frame until the next step; one step later the inverted
            // copy shows f1's corner.
            Assert.Equal(new Vector2(0.75f, 0.5f), animator.filter.mesh.uv[0]);
            Engine.Step();
            Assert.Equal(new Vector2(0.25f, 1), animator.filter.mesh.uv[0]);
            Engine.Run(1);
            // Back loops, so it is still playing after a full second.
            Assert.True(animator.isPlaying);
            animator.StopAnimation();
            Engine.Step();
            // StopAnimation reports the stopped animation as canceled once a step has run.
            Assert.Equal("backTrue", ended[1]);
            animator.PlayAnimation("walk");
            Engine.Run(0.1f);
            animator.PlayAnimation("walk", true, (name, canceled) => ended.Add("again" + canceled));
            // The restart came 0.1 s into walk, so at 0.35 s from the first play it is still
            // running. It ends within the next 0.1 s and reports "againFalse".
            Engine.Run(0.25f);
            Assert.True(animator.isPlaying);
            Engine.Run(0.1f);
            Assert.Equal(new[] { "walkFalse", "backTrue", "againFalse" }, ended);

            // Changed before copying, so the copy's centred first frame proves that the copy takes
            // the current settings.
            walk.positioning = Positioning.MiddleCenter;
            SpriteAnimator copy = animator.CopyTo(Sprite(new Texture2D(40, 40)));
            Assert.Equal(new[] { "walk", "back" }, copy.animations.ConvertAll(a => a.name));
            Assert.NotSame(walk, copy.animations[0]);
            Engine.Step();
            Assert.Equal(new Vector3(-5, 10, 0), copy.filter.mesh.vertices[0]);
            Engine.Run(0.25f);
            // At 0.25 s the copy shows the turned f2, whose quad is 20 wide and 10 high: from
            // (-10, 5) to (10, -5).
            Assert.Equal(new Vector3(-10, 5, 0), copy.filter.mesh.vertices[0]);
            Assert.Equal(new Vector3(10, -5, 0), copy.filter.mesh.vertices[3]);

            // Destroying the animator, as deactivating its game object, calls OnDisable and then ends its coroutines.
            animator.PlayAnimation("walk");
            Engine.Run(0.15f);
            UnityEngine.Object.Destroy(animator);
            Engine.Run(0.05f);
            animator.PlayAnimation("walk");
            // Even after being destroyed, the animator shows f0 at once when told to play.
            Assert.Equal(0f, animator.filter.mesh.uv[0].x);
        }

        [Fact]
        public void AnAtlasIsCutIntoElementsByItsGuide()
        {
            Texture2D atlas = new Texture2D(4, 4);
            for (int y = 0; y < 4; y++)
            {
                // Each pixel's red and green hold its own x and y, so a colour read back tells
                // which source pixel landed there.
                for (int x = 0; x < 4; x++) { atlas.SetPixel(x, y, new Color(x, y, 0)); }
            }
            AtlasElement[] elements = AtlasBase.GetElements(atlas, new TextAsset(" --a-- x-0-x y-0-y w-2-w h-1-h r-0-r \n --b-- x-1-x y-1-y w-3-w h-2-h r-1-r "));
            Assert.Equal("a", elements[0].name);
            // Guide y counts from the top: part a at y 0 with height 1 covers texture row 4 - 0 -
            // 1 = 3, so its pixel (1, 0) is source (1, 3).
            Assert.Equal(new Color(1, 3, 0), elements[0].texture.GetPixel(1, 0));
            Assert.True(elements[1].isRotated);
            // Part b is 3x2 and marked with r-1-r, so its cut texture is turned to 2 wide; source
            // pixel (3, 2) lands at (1, 2).
            Assert.Equal(2, elements[1].texture.width);
            Assert.Equal(new Color(3, 2, 0), elements[1].texture.GetPixel(1, 2));
            // Encoding and decoding a line keeps the rect, the name and the turn flag.
            AtlasElement decoded = AtlasBase.DecodeLine(AtlasBase.EncodeLine(elements[1]));
            Assert.Equal(new Rect(1, 1, 3, 2), decoded.position);
            Assert.Equal("b", AtlasBase.GetTextureName(AtlasBase.EncodeLine(decoded)));
            Assert.True(AtlasBase.GetIsRotated(AtlasBase.EncodeLine(decoded)));

            elements[1].SetDefault();
            Assert.False(elements[1].isRotated);
            Assert.Equal(3, elements[1].texture.width);
            // After SetDefault, the texture is back to 3 wide and the position reads 2x3. Source
            // pixel (3, 2) is now at (2, 1).
            Assert.Equal(new Rect(1, 1, 2, 3), elements[1].position);
            Assert.Equal(new Color(3, 2, 0), elements[1].texture.GetPixel(2, 1));
        }

        [Fact]
        public void TheHighScoreIsSavedAndLoadedAgain()
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "dbr.gof");
            // A fresh temporary folder holds no save yet, so loading gives null.
            Assert.Null(SaveSystem.Load<ScoreSaveData>(path));
            SaveSystem.Save(path, new ScoreSaveData(42));
            Assert.Equal(42, SaveSystem.Load<ScoreSaveData>(path).score);
        }
    }
}
