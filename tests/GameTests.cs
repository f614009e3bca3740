using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameTests
{
    readonly Level _level = new Level();
    Transform Guard => _level.Guard.transform;

    [Fact]
    public void GuardWalksItsPathInOrderAndBackToTheFirst()
    {
        _level.MovePlayer(30, 30);
        var path = _level.Guard.GetComponent<GuardController>().pathPoints;
        var reached = new List<int> { 0 };
        for (var frame = 0; frame < 17 * 50; frame++)
        {
            Engine.Step();
            var at = Array.FindIndex(path, p => (p - Guard.position).magnitude < 0.5f);
            if (at >= 0 && reached[^1] != at)
            {
                reached.Add(at);
            }
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 0 }, reached);
        Assert.Equal(1, _level.Guard.GetComponent<Animator>().GetFloat("speed"), 3);
    }
}
