/*
 * Plays whole rounds through the Game helper: it places brains and powers at screen points, runs
 * scripted touch, move, release, key, click and wait commands, and then checks points, the round
 * clock, the time scale, pausing and which objects are destroyed. ChainAcross sets up the shared
 * case of a two-brain drag that passes a power. Each test makes its own Game, though several also
 * read static state such as Time.timeScale, UILayerManager's audio sources and Engine.liveObjects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace InsideDebris.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Destroyed UnityEngine objects compare equal to null, so this also reports objects the
        /// game has destroyed.
        /// </summary>
        static bool Gone(GameObject go) { return go == null; }

        /// <summary>
        /// A round with a chain of two brains whose lightning crosses the power placed between them.
        /// </summary>
        static GameObject ChainAcross(Game game, int power, float powerY)
        {
            game.StartRound();
            game.Place(game.Spawner.brainerObjects[0], 200, 600);
            // The power sits at x 350, midway between the brains at 200 and 500. Callers pass a y
            // of 590, 600 or 610, so the drag along y 600 passes within ten units of it.
            GameObject placed = game.Place(game.Spawner.powerObjects[power], 350, powerY);
            game.Place(game.Spawner.brainerObjects[0], 500, 600);
            game.Play("touch 200 600; move 500 600; release");
            return placed;
        }

        [Fact]
        public void AChainOfTheChosenLengthScoresAndRemovesItsBrains()
        {
            Game game = new Game();
            game.StartRound(linkClicks: 1);
            Assert.Equal(3, game.Round.Links);
            GameObject[] brains = { game.Place(game.Spawner.brainerObjects[0], 200, 600), game.Place(game.Spawner.brainerObjects[1], 500, 600), game.Place(game.Spawner.brainerObjects[0], 800, 600) };

            // The extra moves at 350 and 650 drag through the gaps. Reaching the middle brain
            // lights its lightning, but nothing scores while the chain is still one brain short of
            // the 3 links.
            game.Play("touch 200 600; move 350 600; move 500 600; move 650 600");
            Assert.True(brains[1].GetComponent<Brain>().lightning1.enabled);
            Assert.Equal(0, game.Round.points);
            // Reaching the third brain completes the chosen length, and 50 points with their text
            // appear within 0.1 seconds, before the finger is lifted.
            game.Play("move 800 600; wait 0.1");
            Assert.Equal(50, game.Round.points);
            Assert.Equal("Points: 50", game.Round.texts[0].text);
            // All three brains, including the middle one of the other kind, are destroyed within
            // 1.2 seconds of release.
            game.Play("release; wait 1.2");
            Assert.True(brains.All(Gone));
        }

        [Fact]
        public void LiftingTheFingerEarlyCancelsTheChain()
        {
            Game game = new Game();
            game.StartRound(linkClicks: 1);
            GameObject[] brains = { game.Place(game.Spawner.brainerObjects[0], 200, 600), game.Place(game.Spawner.brainerObjects[0], 500, 600), game.Place(game.Spawner.brainerObjects[0], 800, 600) };
            // The finger is released after two of the three required brains. Those two are
            // removed, the unlinked third stays and no points are given.
            game.Play("touch 200 600; move 500 600; release; wait 0.1");
            Assert.True(Gone(brains[0]) && Gone(brains[1]));
            Assert.False(Gone(brains[2]));
            Assert.Equal(0, game.Round.points);
        }

        [Fact]
        public void ABrainLeftAloneGoesAfterItsTime()
        {
            Game game = new Game();
            game.StartRound();
            GameObject brain = game.Place(game.Spawner.brainerObjects[0], 200, 600);
            // The brain still exists after 3.5 seconds and is gone by 4.5, so its lifetime lies
            // between the two.
            game.Play("wait 3.5");
            Assert.False(Gone(brain));
            game.Play("wait 1");
            Assert.True(Gone(brain));
        }

        [Fact]
        public void LightningAcrossAClockAddsPointsAndSlowsTimeForAWhile()
        {
            Game game = new Game();
            // Crossing power 0 scores 40, turns slow time on at a scale of 0.2, swaps the power's
            // model to the disabled part and plays the fourth audio source.
            GameObject clock = ChainAcross(game, 0, 610);
            Assert.Equal(40, game.Round.points);
            Assert.True(game.Round.slowTimeActive);
            Assert.Equal(0.2f, Time.timeScale);
            Assert.Equal("clock_disabled", clock.GetComponent<Power>().model.GetComponent<SpriteSingle>().partName);
            Assert.True(UILayerManager.AudioSources[3].isPlaying);
            float left = game.Round.secondsLeft;
            // The round clock loses 0.8 to 1 second over this wait. The range brackets 4.5 × 0.2 =
            // 0.9, so the clock runs at the slowed scale.
            game.Play("wait 4.5");
            Assert.InRange(game.Round.secondsLeft, left - 1, left - 0.8f);
            // By 5.1 seconds in total, slow time has ended: the scale is back to 1 and the power
            // is destroyed.
            game.Play("wait 0.6");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(game.Round.slowTimeActive);
            Assert.True(Gone(clock));
        }

        [Fact]
        public void LightningAcrossADynamiteDefusesItForPoints()
        {
            Game game = new Game();
            GameObject dynamite = ChainAcross(game, 1, 590);
            Assert.Equal(70, game.Round.points);
            // The crossed dynamite scores 70 and is gone after 6 seconds without pausing the
            // round. An untriggered dynamite, as in the loss test below, pauses the game by 5.2
            // seconds.
            game.Play("wait 6");
            Assert.True(Gone(dynamite));
            Assert.True(game.Round.Active);
            Assert.False(GameplayUILayer.IsPaused());
        }

        [Fact]
        public void AfterAGeneratorTheNextTapOnAPowerTriggersIt()
        {
            Game game = new Game();
            ChainAcross(game, 2, 600);
            Assert.Equal(20, game.Round.points);
            GameObject dynamite = game.Place(game.Spawner.powerObjects[1], 800, 300);
            // A tap straight after the generator does nothing: no points, and generatorActive is
            // still false. The generator only arms within the next 1.1 seconds.
            game.Play("touch 800 300; release");
            Assert.Equal(20, game.Round.points);
            Assert.False(game.Round.generatorActive);
            game.Play("wait 1.1");
            Assert.True(game.Round.generatorActive);

            // The armed tap triggers the dynamite and raises points from 20 to 70. It also clears
            // generatorActive, so the generator works once, and the dynamite is gone within 1.2
            // seconds.
            game.Play("touch 800 300; release");
            Assert.Equal(70, game.Round.points);
            Assert.False(game.Round.generatorActive);
            game.Play("wait 1.2");
            Assert.True(Gone(dynamite));
        }

        [Fact]
        public void ADynamiteNobodyTriggersLosesTheRoundWithNothingRecorded()
        {
            Game game = new Game();
            game.StartRound();
            game.Place(game.Spawner.brainerObjects[0], 200, 600);
            game.Place(game.Spawner.brainerObjects[0], 500, 600);
            game.Play("touch 200 600; move 500 600; release");
            game.Place(game.Spawner.powerObjects[1], 800, 300);
            // Left alone, the dynamite pauses the game within 5.2 seconds, and the second audio
            // source is given the fourth clip.
            game.Play("wait 5.2");
            Assert.True(GameplayUILayer.IsPaused());
            Assert.Equal(UILayerManager.AudioClips[3], UILayerManager.AudioSources[1].clip);
            // About 1.2 seconds later, mode selection shows again with the highest still 0, so
            // this loss stores no score.
            game.Play("wait 1.2");
            Assert.True(game.Layer<ModeSelectionUILayer>().Active);
            Assert.Equal("Highest: 0", game.Layer<ModeSelectionUILayer>().texts[0].text);
        }

        [Fact]
        public void TheClockEndsTheRoundAndABetterScoreWithItsBonusIsKept()
        {
            Game game = new Game();
            game.StartRound(timerClicks: 1);
            game.Place(game.Spawner.brainerObjects[1], 200, 600);
            game.Place(game.Spawner.brainerObjects[1], 500, 600);
            // Escape pauses the game right after the chain. Five paused seconds leave 59 to 60
            // seconds on the one-click timer, so the clock stops while the game is paused.
            game.Play("touch 200 600; move 500 600; release; key escape; wait 5");
            Assert.True(GameplayUILayer.IsPaused());
            Assert.InRange(game.Round.secondsLeft, 59, 60);
            // Escape resumes play. 58 more seconds keep the round going, and 3.5 beyond that end
            // it on the timer.
            game.Play("key escape; wait 58");
            Assert.True(game.Round.Active);
            game.Play("wait 3.5");
            ModeSelectionUILayer modeSelection = game.Layer<ModeSelectionUILayer>();
            Assert.True(modeSelection.Active);
            Assert.Equal("Highest: 63", modeSelection.texts[0].text);

            // A second round with default settings and nothing placed runs for 32 seconds, and the
            // highest shown is still 63.
            game.StartRound();
            game.Play("wait 32");
            Assert.Equal("Highest: 63", modeSelection.texts[0].text);
        }

        [Fact]
        public void TheSpawnerFillsTheTableWithoutOverlapKeepingPowersOffTheEdges()
        {
            Game game = new Game(3);
            // The click at 490 740 opens mode selection, the click at 680 830 moves the mode
            // choice once, and the button at 840 100 is pressed. Twelve seconds then let the
            // spawner fill the table.
            game.Play("click 490 740; wait 0.3; click 680 830; wait 0.3; click 840 100; wait 12");
            Vector3[] brains = Engine.liveObjects.Where(g => g.GetComponent<Brain>() != null).Select(g => g.transform.position).ToArray();
            Vector3[] powers = Engine.liveObjects.Where(g => g.GetComponent<Power>() != null).Select(g => g.transform.position).ToArray();
            Vector3[] all = brains.Concat(powers).ToArray();
            Assert.True(brains.Length > 3);
            for (int i = 0; i < all.Length; i++)
            {
                // Because j starts at i + 1, each pair of spawned objects is checked once for a
                // gap of more than 100 units.
                for (int j = i + 1; j < all.Length; j++) { Assert.True(Vector3.Distance(all[i], all[j]) > 100); }
            }
            // The table is 90% of the width split into 5 columns and 80% of the height into 6
            // rows, centred on 0. Powers must stay a full cell inside it, so x is limited to
            // ±(0.45 − 0.18) = ±0.27 of the width and y to about ±(0.4 − 0.133) = ±0.267 of the
            // height.
            float cellWidth = Screen.width * 0.9f / 5, cellHeight = Screen.height * 0.8f / 6;
            foreach (Vector3 p in powers)
            {
                Assert.InRange(p.x, -Screen.width * 0.45f + cellWidth, Screen.width * 0.45f - cellWidth);
                Assert.InRange(p.y, -Screen.height * 0.4f + cellHeight, Screen.height * 0.4f - cellHeight);
            }
        }
    }
}
