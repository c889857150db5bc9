/*
 * xUnit checks that drive the scene from Game, mostly through Do's commands and the scripts'
 * static fields. Each test starts from Game.Load or Engine.EnterPlayMode, which restores the
 * scripts' statics, clears the scene and resets time, so no test sees another's objects. Parallel
 * runs are turned off for the assembly because the engine, Time, PlayerPrefs and those statics are
 * shared by the whole process.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static Transform Parts => CreateFlower.Instance.transform;
    /// <summary>
    /// The current light, flower water and pot water levels, read from the controller's static
    /// fields.
    /// </summary>
    static (float light, float water, float pot) Levels => (GameController.flowerLightLevel, GameController.flowerWaterLevel, GameController.potWaterLevel);

    // Flowers that use no light or water, for the jobs that do not rest on keeping them in range.
    static Game Calm()
    {
        var game = Game.Load();
        foreach (var flower in game.controller.flowers) flower.waterUsageRate = flower.lightUsageRate = 0;
        return game;
    }

    [Fact]
    public void MakeItDrawsTheExpandedSentence()
    {
        Engine.EnterPlayMode();
        var maker = new GameObject().AddComponent<CreateFlower>();
        maker.transform.position = new Vector3(1, 2, 0);
        var (stem1, stem2, bloom) = (new Sprite(), new Sprite(), new Sprite());
        maker.MakeIt(new Flower { startData = "x", rules = "{'x': 'a', 'a': 'a+bs-al-b'}", rotateRight = 30, rotateLeft = 20, startIterations = 1, stem1 = stem1, stem2 = stem2, flower = bloom }, 1);
        var parts = Game.Children(maker.transform).ToArray();
        Assert.Equal([stem1, stem2, stem1, bloom, stem2], parts.Select(p => p.GetComponent<SpriteRenderer>().sprite));
        Assert.Equal([0f, 30, 10, 10, 10], parts.Select(p => p.localEulerAngles.z));
        var ends = parts.Select(p => $"{p.position + p.up * .25f}").ToArray();
        // Positions are compared as two-decimal strings. The first part starts at the maker's (1,
        // 2), the next three at the ends of the parts before them, and the fifth back at the
        // second part's end; an end is a quarter unit along the part's up.
        Assert.Equal([$"{new Vector3(1, 2, 0)}", ends[0], ends[1], ends[2], ends[1]], parts.Select(p => $"{p.position}"));
        maker.DestroyFlower();
        Assert.Equal(0, maker.transform.childCount);
    }

    [Fact]
    public void KeptInRangeTheFlowerGrowsAndItsLevelsStartAgain()
    {
        var game = Game.Load();
        // Tap on, three seconds of filling, the light toggled, the pot dragged onto the flower pot
        // at (0, -3), a second of pouring, then the pot back on the floor.
        foreach (var command in new[] { "tap", "wait 3", "light", "drag 0 -3", "wait 1", "drag 4 -4" }) game.Do(command);
        for (int i = 0; i < 300 && game.controller.flowerIteration == 0; i++) Engine.Frame();
        Assert.Equal((1, .5f, .5f), (game.controller.flowerIteration, Levels.light, Levels.water));
        Assert.True(Parts.childCount > 4);
        // Do's last report cleared the sound list, so only the frames of the wait loop count here.
        Assert.Equal([game.controller.sfxGrow], Engine.soundsStarted);
        Assert.Equal(50, ParticleSystemController.Instance.particleSystem.particleCount);
    }

    [Fact]
    public void TheSwitchTurnsTheLightOffAndOn()
    {
        var game = Game.Load();
        Assert.Contains("sounds: switching", game.Do("light"));
        Assert.True(game.lightSwitch.overlay.activeSelf);
        var light = Levels.light;
        game.Do("wait 1");
        Assert.True(Levels.light < light);
        game.Do("light");
        Assert.False(game.lightSwitch.overlay.activeSelf);
        game.Do("wait 2");
        Assert.True(Levels.light > light);
    }

    [Fact]
    public void TheRunningTapFillsThePotOnTheFloor()
    {
        var game = Calm();
        Assert.Contains("sounds: running water", game.Do("tap"));
        Assert.Equal("On", WaterPipe.Instance.animator.triggers.Last());
        game.Do("wait 2");
        // Two seconds of running tap bring the pot to 0.5, within 0.02, and the level mark's
        // height equals that level.
        Assert.Equal(.5f, Levels.pot, .02f);
        Assert.Equal(Levels.pot, game.pot.potWaterLevelIndicator.localScale.y);
        game.Do("tap");
        game.Do("wait 1");
        Assert.Equal(.5f, Levels.pot, .02f);
    }

    [Fact]
    public void ThePotPoursIntoTheFlowerAndGoesBackToTheFloor()
    {
        var game = Calm();
        game.Do("tap");
        game.Do("wait 2");
        Assert.Contains("sounds: pouring", game.Do("drag 0 -3"));
        Assert.Equal(50, game.pot.transform.eulerAngles.z);
        Assert.True(Levels.water > .5f && Levels.pot < .5f);
        game.Do("wait 1");
        Assert.Equal(0, Levels.pot);
        // A second of pouring empties the pot, and the flower's water rises from 0.5 by a third of
        // the 0.5 poured, to about 0.667.
        Assert.Equal(.5f + .5f / 3, Levels.water, .01f);
        Assert.False(game.pot.audioSource.isPlaying);
        game.Do("drag 3.5 -3.8");
        // Released near the floor at (3.5, -3.8), the pot ends exactly at its floor position.
        Assert.Equal(game.pot.floorPosition.position, game.pot.transform.position);
        Assert.True(WaterPot.onFloor);
    }

    [Fact]
    public void AfterTheLastGrowthComesTheNextFlowerAndAfterTheLastFlowerTheWin()
    {
        var game = Calm();
        // With calm flowers the levels change by time alone: 16.2 s, then another 8.1 s, bring the
        // next-level sound.
        game.Do("wait 16.2");
        Assert.Contains("sounds: next level", game.Do("wait 8.1"));
        Assert.True(game.controller.nextLevelOverLay.activeSelf);
        game.Do("wait 1.5");
        // 1.5 s into the overlay, level 0 still holds at iteration 2; by 2 s, level 1 has begun at
        // iteration 0 and the overlay is gone.
        Assert.Equal((0, 2), (game.controller.level, game.controller.flowerIteration));
        game.Do("wait 0.5");
        Assert.Equal((1, 0, false), (game.controller.level, game.controller.flowerIteration, game.controller.nextLevelOverLay.activeSelf));
        game.Do("wait 8.1");
        // The second flower's last growth sounds "next level" and "you won" together, in that
        // order.
        Assert.Contains("sounds: next level, you won", game.Do("wait 8.1"));
        Assert.True(game.controller.wonOverlay.activeSelf);
        game.Do("wait 4");
        Assert.Equal((0, 0, false), (game.controller.level, game.controller.flowerIteration, game.controller.wonOverlay.activeSelf));
    }

    [Fact]
    public void OutOfRangeThePlantDiesUntilTheStartButton()
    {
        var game = Game.Load();
        // Left alone with its usage rates, the plant is dead within six seconds.
        Assert.Contains("sounds: game over", game.Do("wait 6"));
        GameObject[] shown = [game.controller.deadPlant, game.controller.gameoverLogo, game.controller.startButton];
        Assert.All(shown, g => Assert.True(g.activeSelf));
        Assert.Equal(0, Parts.childCount);
        var levels = Levels;
        game.Do("wait 1");
        Assert.Equal(levels, Levels);
        game.Do("start");
        Assert.All(shown, g => Assert.False(g.activeSelf));
        // Restart sets the water back to 0.5 and draws a fresh flower of four parts.
        Assert.Equal((.5f, 4), (Levels.water, Parts.childCount));
    }

    [Fact]
    public void IndicatorsShowTheRangeAndAClampedValue()
    {
        var water = Game.Load().controller.waterIndicator;
        // Expected local heights and scales of the water indicator's danger and ok bands, compared
        // within 0.001.
        Assert.Equal([.9f, .4f, 1.0125f, .3f], [water.danger.localPosition.y, water.danger.localScale.y, water.ok.localPosition.y, water.ok.localScale.y], (a, b) => MathF.Abs(a - b) < .001f);
        water.SetValue(2);
        // A value of 2 is clamped, so the bar stops at 191 / 64 = 2.984375; -1 clamps to 0.
        Assert.Equal(191 / 64f, water.indicator.localPosition.y);
        water.SetValue(-1);
        Assert.Equal(0, water.indicator.localPosition.y);
    }

    [Fact]
    public void SoundEffectsTakeTheSourcesInTurnAndKeepTheVolume()
    {
        // A fresh temporary file, so the saved volume neither reads nor leaves values from other
        // runs.
        PlayerPrefs.path = Path.GetTempFileName();
        Game.Load();
        var clip = new AudioClip();
        // Nine plays with eight sources: indexes 1 to 7, then wrapping to 0 and 1.
        Assert.Equal([1, 2, 3, 4, 5, 6, 7, 0, 1], Enumerable.Range(0, 9).Select(_ => SfxController.Play(clip)));
        var sources = Game.Children(SfxController.Instance.transform).Select(c => c.GetComponent<AudioSource>()).ToArray();
        SfxController.Stop(1);
        // All eight sources have been played, so stopping source 1 leaves seven playing.
        Assert.Equal(7, sources.Count(s => s.isPlaying));
        SfxController.StopAll();
        Assert.DoesNotContain(sources, s => s.isPlaying);
        SfxController.SetVolumen(.3f);
        // The second Load reloads PlayerPrefs from the file, so 0.3 comes back only if SetVolumen
        // saved it.
        Game.Load();
        Assert.Equal(.3f, SfxController.GetVolumen());
    }

    [Fact]
    public void BitmapTextShowsUpperCaseTextCutAndPaddedToItsCapacity()
    {
        var start = Game.Load().labels.Find(label => label.defaultText == "START");
        Assert.Equal("START", Game.Text(start));
        // The first of the five letters sits at -5/2 × 0.125 × 0.75 = -0.234375.
        Assert.Equal(-5 / 2f * .125f * .75f, start.charContainer.GetChild(0).position.x, .0001f);
        start.UpdateText("g\to");
        // Lower case comes out upper, the tab as a space, and the two missing letters as spaces up
        // to the five of START.
        Assert.Equal("G O  ", Game.Text(start));
        start.UpdateText("abcdefg");
        Assert.Equal("ABCDE", Game.Text(start));
    }

    [Fact]
    public void TitleGameOverAndButtonAreAnimated()
    {
        var game = Game.Load();
        var title = game.title.transform.position;
        game.Do("wait 6");
        Assert.NotEqual(title, game.title.transform.position);
        var logo = game.controller.gameoverLogo.transform;
        var heights = Game.Children(logo).Select(c => c.localScale.y).ToArray();
        game.Do("wait 0.3");
        Assert.NotEqual(heights, Game.Children(logo).Select(c => c.localScale.y));
        var button = game.controller.startButton.GetComponent<PixelButton>();
        // The border and the box collider end with the same size as the fill.
        Assert.Equal((button.fillRendere.size, button.fillRendere.size), (button.borderRendere.size, button.boxCollider.size));
    }
}
