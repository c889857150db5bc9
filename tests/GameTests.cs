using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static Transform Parts => CreateFlower.Instance.transform;

    // The scene with flowers that use no light or water, for the jobs that do not rest on keeping them in range.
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
        var parts = Enumerable.Range(0, maker.transform.childCount).Select(maker.transform.GetChild).ToArray();
        Assert.Equal([stem1, stem2, stem1, bloom, stem2], parts.Select(p => p.GetComponent<SpriteRenderer>().sprite));
        Assert.Equal([0f, 30, 10, 10, 10], parts.Select(p => p.localEulerAngles.z));
        Assert.Equal($"{new Vector3(1, 2, 0)}", $"{parts[0].position}");
        for (int i = 1; i < 4; i++) Assert.Equal($"{parts[i - 1].position + parts[i - 1].up * .25f}", $"{parts[i].position}");
        Assert.Equal($"{parts[2].position}", $"{parts[4].position}");
        maker.DestroyFlower();
        Assert.Equal(0, maker.transform.childCount);
    }
}
