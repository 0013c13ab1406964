/*
 * Walks the menu, info and mode selection layers by clicking fixed screen points. The tests then
 * check which layer is active, which textures and buttons are hidden, which tutorial page is shown
 * and how far the credits have scrolled. Shown reads a block of textures that form one choice, of
 * which exactly one should be visible.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace InsideDebris.Tests
{
    public class LayerTests
    {
        static int Shown(Dream2DTexture[] textures, int from, int count)
        {
            // Returns the offset of the one visible texture among count textures starting at from,
            // or -1 if all are hidden, and a second visible one fails the test. For example, with
            // from 3 and only texture 4 visible, it returns 1.
            int shown = -1;
            for (int i = from; i < from + count; i++)
            {
                if (!textures[i].hidden) { Assert.Equal(-1, shown); shown = i - from; }
            }
            return shown;
        }

        [Fact]
        public void MenuLeadsToModeSelectionAndInfo()
        {
            Game game = new Game();
            Assert.True(game.Layer<MenuUILayer>().Active);
            // Play returns its log. The unsupported key space is reported there instead of
            // stopping the script, so the later click at 490 540 still opens the info layer.
            Assert.Contains("unknown command: key space", game.Play("key space; click 490 540; wait 0.3"));
            Assert.True(game.Layer<InfoUILayer>().Active);
            game.Play("key escape; wait 0.3; click 490 740; wait 0.3");
            ModeSelectionUILayer modeSelection = game.Layer<ModeSelectionUILayer>();
            Assert.True(modeSelection.Active);
            Assert.False(game.Layer<MenuUILayer>().Active);
            Assert.Equal("Highest: 0", modeSelection.texts[0].text);
            Assert.True(UILayerManager.AudioSources[0].isPlaying);
        }

        [Fact]
        public void ModeChoicesWrapBothWaysAndShowTheChosenTexture()
        {
            Game game = new Game();
            game.Play("click 490 740; wait 0.3");
            ModeSelectionUILayer modeSelection = game.Layer<ModeSelectionUILayer>();
            // Textures 3 to 7 hold the five mode choices and textures 8 to 10 the three link
            // choices. Both blocks start on their first entry.
            Assert.Equal(0, Shown(modeSelection.textures, 3, 5));
            Assert.Equal(0, Shown(modeSelection.textures, 8, 3));

            // The click at 300 830 wraps from the first mode to offset 4. Two clicks at 680 830
            // then go 4 → 0 → 1.
            game.Play("click 300 830; wait 0.3");
            Assert.Equal(4, Shown(modeSelection.textures, 3, 5));
            game.Play("click 680 830; wait 0.3; click 680 830; wait 0.3");
            Assert.Equal(1, Shown(modeSelection.textures, 3, 5));

            // Link choices in the row at y 570 go 0 → 1 → 2, and SelectedLinks is 2 plus the
            // offset. Offset 2 gives 4, the wrap to offset 0 gives 2, and the click at 300 570
            // wraps back to offset 2 and 4.
            game.Play("click 680 570; wait 0.3; click 680 570; wait 0.3");
            Assert.Equal(2, Shown(modeSelection.textures, 8, 3));
            Assert.Equal(4, modeSelection.SelectedLinks);
            game.Play("click 680 570; wait 0.3");
            Assert.Equal(2, modeSelection.SelectedLinks);
            game.Play("click 300 570; wait 0.3");
            Assert.Equal(4, modeSelection.SelectedLinks);
            Assert.Equal(2, Shown(modeSelection.textures, 8, 3));
        }

        [Fact]
        public void BackButtonAndEscapeReturnToTheMenu()
        {
            Game game = new Game();
            // The back button shows its active part at once on the click, before the 0.3-second
            // wait lets the layer change.
            game.Play("click 490 740; wait 0.3; click 140 100");
            Assert.Equal("button-back-active", game.Layer<ModeSelectionUILayer>().buttons[0].atlasPart);
            game.Play("wait 0.3");
            Assert.True(game.Layer<MenuUILayer>().Active);
            game.Play("click 490 740; wait 0.3; key escape; wait 0.1");
            Assert.True(game.Layer<MenuUILayer>().Active);
            game.Play("click 490 540; wait 0.3; click 140 100; wait 0.3");
            Assert.True(game.Layer<MenuUILayer>().Active);
            Assert.Contains("button button-play-normal at 490,740 shown", game.Play("dump"));
        }

        [Fact]
        public void TutorialPagesMoveWithNextAndPrevious()
        {
            Game game = new Game();
            game.Play("click 490 540; wait 0.3");
            InfoUILayer info = game.Layer<InfoUILayer>();
            Dream2DButton previous = info.buttons[(int)ButtonsIDs.PREVIOUS], next = info.buttons[(int)ButtonsIDs.NEXT];
            Assert.True(previous.hidden);
            Assert.Equal("tutorial-1", info.tutorialMaterial.mainTexture.name);

            // The click at 840 100 is next and the one at 620 100 is previous. Previous is hidden
            // on page 1 and next on page 3, and the extra click on the hidden next leaves page 3
            // in place.
            game.Play("click 840 100; wait 0.3");
            Assert.Equal("tutorial-2", info.tutorialMaterial.mainTexture.name);
            Assert.False(previous.hidden);
            game.Play("click 840 100; wait 0.3");
            Assert.Equal("tutorial-3", info.tutorialMaterial.mainTexture.name);
            Assert.True(next.hidden);
            game.Play("click 840 100; wait 0.3");
            Assert.Equal("tutorial-3", info.tutorialMaterial.mainTexture.name);

            game.Play("click 620 100; wait 0.3; click 620 100; wait 0.3");
            Assert.Equal("tutorial-1", info.tutorialMaterial.mainTexture.name);
            Assert.True(previous.hidden);
            Assert.False(next.hidden);
        }

        [Fact]
        public void CreditsScrollUpInsideTheirGroupAndStartOver()
        {
            Game game = new Game();
            game.Play("click 490 540; wait 0.3");
            Dream2DTexture credits = game.Layer<InfoUILayer>().textures[(int)TextureIDs.CREDITS];
            Assert.True(credits.hasParent);
            int start = credits.position.y;
            // The credits move about 100 units per second toward smaller y: 200 after 2 s and 930
            // after 9.3 s. A second later they are back near y 200 to 300, starting the scroll
            // over.
            game.Play("wait 2");
            Assert.InRange(credits.position.y, start - 205, start - 195);
            game.Play("wait 7.3");
            Assert.InRange(credits.position.y, start - 935, start - 925);
            game.Play("wait 1");
            Assert.InRange(credits.position.y, 200, 300);
        }
    }
}
