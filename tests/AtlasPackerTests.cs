/*
 * Checks that the atlas packer places a fixed set of six textures inside a square sheet, with no
 * overlap and with the requested spacing, for each numbered method and for the automatic choice.
 * Methods feeds the numbers into the theories. Elements builds new textures on every call, so each
 * test starts from its own unplaced set. AssertPacked checks each placed element's size, bounds
 * and gaps, and the reported used area. The failure test points Console.Out at a StringWriter to
 * catch the packer's message, then restores it before asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace InsideDebris.Tests
{
    // Atlas.PackTextures with the shelf (1), skyline (2) and MaxRects (3..7) packers behind it.
    public class AtlasPackerTests
    {
        public static IEnumerable<object[]> Methods()
        {
            // Yields 1 through 7 inclusive, one theory case per method number.
            for (int method = 1; method <= 7; method++) { yield return new object[] { method }; }
        }

        private static List<AtlasElement> Elements()
        {
            // Width and height pairs with a total area of 7052 pixels, which fits a 256 sheet even
            // after the 2-pixel gaps.
            int[,] sizes = { { 40, 30 }, { 16, 64 }, { 50, 50 }, { 8, 8 }, { 70, 20 }, { 24, 36 } };
            List<AtlasElement> list = new List<AtlasElement>();
            for (int i = 0; i < sizes.GetLength(0); i++)
            {
                list.Add(new AtlasElement(new Texture2D(sizes[i, 0], sizes[i, 1]), "e" + i, new Rect()));
            }
            return list;
        }

        // Every element inside the sheet, as big as its (possibly turned) texture, `spacing` apart from the others.
        private static void AssertPacked(List<AtlasElement> list, int size, int spacing, Point atlasSize)
        {
            int usedX = 0, usedY = 0;
            for (int i = 0; i < list.Count; i++)
            {
                Rect a = list[i].position;
                // The placed size must equal the texture's current size, so a turned element
                // passes only if its texture was turned with it.
                Assert.Equal(list[i].texture.width, (int)a.width);
                Assert.Equal(list[i].texture.height, (int)a.height);
                Assert.True(a.x >= 0 && a.y >= 0 && a.xMax <= size && a.yMax <= size, list[i].name + " is outside the sheet");
                for (int j = 0; j < i; j++)
                {
                    Rect b = list[j].position;
                    // Two rects are apart when one starts at least `spacing` past the other's end
                    // on either axis. For example, a.xMax 40 with spacing 2 accepts b.x 42 but not
                    // 41; comparing only j < i checks each pair once.
                    bool apart = a.xMax + spacing <= b.x || b.xMax + spacing <= a.x || a.yMax + spacing <= b.y || b.yMax + spacing <= a.y;
                    Assert.True(apart, list[i].name + " overlaps or is too close to " + list[j].name);
                }
                usedX = Mathf.Max(usedX, (int)a.xMax);
                usedY = Mathf.Max(usedY, (int)a.yMax);
            }
            // atlasSize must be the bounding box measured from the origin, that is, the largest
            // xMax and yMax over all elements.
            Assert.True(atlasSize == new Point(usedX, usedY), "atlasSize is not the used part of the sheet");
        }

        [Fact]
        public void AutomaticPackPicksAMethodAndPowerOfTwoSizeThatHoldAll()
        {
            List<AtlasElement> list = Elements();
            int method, size;
            Point atlasSize;
            Atlas.PackTextures(ref list, out method, out size, 2, out atlasSize);

            Assert.InRange(method, 1, 7);
            Assert.InRange(size, 32, 4096);
            // size & (size - 1) is zero only for powers of two: 64 & 63 gives 0, while 96 & 95
            // gives 64.
            Assert.Equal(0, size & (size - 1));
            Assert.True(atlasSize.x <= size && atlasSize.y <= size);
            AssertPacked(list, size, 2, atlasSize);
        }

        [Theory]
        [MemberData(nameof(Methods))]
        public void EachMethodPacksWithSpacingAndSkipsTexturelessElements(int method)
        {
            List<AtlasElement> list = Elements();
            // A textureless element is put among the others with a nonzero rect, so the test can
            // see whether the packer left it alone.
            AtlasElement empty = new AtlasElement(null, "empty", new Rect(1, 2, 3, 4));
            list.Insert(2, empty);
            Point atlasSize;
            Atlas.PackTextures(ref list, method, 256, 2, out atlasSize);

            Assert.True(empty.position == new Rect(1, 2, 3, 4));
            // Taken out before AssertPacked, because it has no texture to measure.
            list.Remove(empty);
            AssertPacked(list, 256, 2, atlasSize);
        }

        // Method 0: the automatic pack, given a texture wider than its largest sheet.
        [Theory]
        [MemberData(nameof(Methods))]
        [InlineData(0)]
        public void ASetThatDoesNotFitLeavesPositionsAndTurnsAlone(int method)
        {
            List<AtlasElement> list = Elements();
            // Method 0 gets a 5000-pixel-wide texture, wider than the 4096 upper bound asserted
            // for automatic sizes; the fixed methods get a 100x100 texture that cannot fit a 64
            // sheet.
            list.Add(new AtlasElement(method == 0 ? new Texture2D(5000, 2) : new Texture2D(100, 100), "big", new Rect()));
            // Each element gets a distinct marker rect, so any move shows up in the asserts below.
            for (int i = 0; i < list.Count; i++) { list[i].position = new Rect(i, 2 * i, 3, 4); }
            Point atlasSize;
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            int usedMethod, usedSize;
            if (method == 0) { Atlas.PackTextures(ref list, out usedMethod, out usedSize, 0, out atlasSize); }
            else { Atlas.PackTextures(ref list, method, 64, 0, out atlasSize); }
            Console.SetOut(console);

            Assert.Contains("textures don't fit", log.ToString());
            // A failed pack reports a zero atlas size.
            Assert.True(atlasSize == Point.zero);
            for (int i = 0; i < list.Count; i++)
            {
                Assert.True(list[i].position == new Rect(i, 2 * i, 3, 4), list[i].name + " was moved");
                Assert.False(list[i].isRotated, list[i].name + " was turned");
            }
        }
    }
}
