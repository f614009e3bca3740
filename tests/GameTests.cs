/*
 * Builds one Level per test, since xUnit makes a new GameTests instance for each, then steps
 * frames, moves the player and presses keys to check the guard's patrol, chase, attack and
 * ragdoll, the traps, the cage and the music through their components. Time runs only when a test
 * calls Engine.Step, Wait or Press, so the frame counts and waits below set how far the scene has
 * played.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class GameTests
{
    readonly Level _level = new Level();
    Transform Guard => _level.Guard.transform;
    float AgentSpeed => _level.Guard.GetComponent<NavMeshAgent>().speed;
    Rigidbody Spine => _level.Spine.GetComponent<Rigidbody>();

    /// <summary>
    /// 1.8 ahead on z sits inside the guard's vision trigger, whose overlap with the player's box
    /// lasts while the centres are under 2 apart.
    /// </summary>
    void PlayerBesideGuard() => _level.MovePlayer(Guard.position.x, Guard.position.z + 1.8f);

    [Fact]
    public void GuardWalksItsPathInOrderAndBackToTheFirst()
    {
        _level.MovePlayer(30, 30);
        var path = _level.Guard.GetComponent<GuardController>().pathPoints;
        var reached = new List<int> { 0 };
        // 850 frames at 0.02 s, 17 seconds.
        for (var frame = 0; frame < 17 * 50; frame++)
        {
            Engine.Step();
            var at = Array.FindIndex(path, p => (p - Guard.position).magnitude < 0.5f);
            // Notes each change of the corner it is near, so lingering at one corner counts once.
            if (at >= 0 && reached[^1] != at)
            {
                reached.Add(at);
            }
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 0 }, reached);
        Assert.Equal(1, _level.Guard.GetComponent<Animator>().GetFloat("speed"), 3);
    }

    [Fact]
    public void GuardChasesThePlayerItSees()
    {
        _level.Wait(1);
        PlayerBesideGuard();
        _level.Wait(0.2f);
        Assert.Equal(3, AgentSpeed);
        Assert.True(Guard.position.z > 0.3f);
    }

    [Fact]
    public void GuardPatrolsAgainOnlyAfterThePlayerIsOutOfSightForTimeToForget()
    {
        PlayerBesideGuard();
        _level.Wait(0.1f);
        _level.MovePlayer(30, 30);
        _level.Wait(3);
        PlayerBesideGuard();
        _level.Wait(0.1f);
        _level.MovePlayer(30, 30);
        _level.Wait(3);
        Assert.Equal(3, AgentSpeed);
        _level.Wait(2.5f);
        Assert.Equal(1, AgentSpeed);
    }

    [Fact]
    public void GuardThatReachesThePlayerStandsStillAndChasesWhenItMovesAway()
    {
        PlayerBesideGuard();
        _level.Wait(2);
        var standing = Guard.position;
        // The player stands at z 1.8 and the guard stops 0.3 to 0.5 short of it, inside the 0.5 at
        // which Attacking turns back to a chase.
        Assert.InRange(1.8f - standing.z, 0.3f, 0.5f);
        _level.MovePlayer(0, 4);
        _level.Wait(0.2f);
        Assert.True(Guard.position.z > standing.z + 0.3f);
    }

    [Fact]
    public void RagdollFlagSwitchesTheGuardBetweenAnimationAndPhysics()
    {
        var ragdoll = _level.Guard.GetComponent<GuardRagdollController>();
        var parts = new Behaviour[] { _level.Guard.GetComponent<Animator>(), _level.Guard.GetComponent<NavMeshAgent>(), _level.Guard.GetComponent<GuardController>() };
        var bodies = Guard.GetComponentsInChildren<Rigidbody>();
        // Enabled flags of the three parts and isKinematic of every body under the guard: all
        // false in ragdoll, all true out of it.
        bool[] Switches() => parts.Select(part => part.enabled).Concat(bodies.Select(body => body.isKinematic)).ToArray();
        var stderr = Console.Error;
        var errors = new StringWriter();
        // Catches Debug.LogError output, such as the agent's SetDestination on a disabled agent,
        // which must stay empty.
        Console.SetError(errors);
        PlayerBesideGuard();
        _level.Wait(0.1f);
        _level.MovePlayer(30, 30);
        ragdoll.isRagdoll = true;
        _level.Wait(6);
        Console.SetError(stderr);
        Assert.All(Switches(), Assert.False);
        Assert.Empty(errors.ToString());
        ragdoll.isRagdoll = false;
        _level.Wait(0.02f);
        Assert.All(Switches(), Assert.True);
    }

    [Fact]
    public void KeyOnePlacesOneSlideTrapUnderTheMouseWhileTheCountLasts()
    {
        _level.Press(KeyCode.Alpha1, 2, -3);
        // The first trap used up the count, so this press places nothing.
        _level.Press(KeyCode.Alpha1, -2, -3);
        var trap = Assert.Single(_level.Placed);
        // Y 0 is the floor's top, where the ray from the camera lands.
        Assert.Equal(("SlideTrap(Clone)", new Vector3(2, 0, -3)), (trap.name, trap.transform.position));
        Assert.Equal(0, _level.Traps.GetComponent<TrapSpawner>().slideTrapCount);
    }

    [Fact]
    public void GuardThatStepsOnASlideTrapIsThrownAlongItsWayAndTheTrapIsGone()
    {
        // On the first patrol leg, from (0, 0, 0) to (4, 0, 0).
        _level.Press(KeyCode.Alpha1, 2, 0);
        _level.Wait(2);
        Assert.False(Spine.isKinematic);
        Assert.Equal(500, Spine.velocity.x, 1);
        Assert.Empty(_level.Placed);
    }

    [Fact]
    public void KeyTwoMakesTheCageAMagnetThatPullsTheGuardBehindIt()
    {
        _level.Press(KeyCode.Alpha2, 4, 2);
        // Up to 400 frames, stopping once the spine turns physical.
        for (var frame = 0; frame < 400 && Spine.isKinematic; frame++)
        {
            Engine.Step();
        }
        _level.Wait(0.06f);
        Assert.Equal(Color.red, _level.Cage.GetComponent<Renderer>().material.color);
        Assert.True(Spine.velocity.z < 0);
    }

    [Fact]
    public void GuardWalksThroughACageThatIsNotMagnetic()
    {
        _level.Wait(7.5f);
        Assert.True(Spine.isKinematic);
        Assert.True(Guard.position.z > 3);
    }

    [Fact]
    public void KeyThreeDropsACartonTwoUnitsAboveTheFloorPoint()
    {
        _level.Press(KeyCode.Alpha3, -2, -3);
        var carton = Assert.Single(_level.Placed);
        // Two above the floor hit point at y 0.
        Assert.Equal(("CartonTrap(Clone)", new Vector3(-2, 2, -3)), (carton.name, carton.transform.position));
        Assert.Equal(1, _level.Traps.GetComponent<TrapSpawner>().slideTrapCount);
    }

    [Fact]
    public void KeysOneAndThreeOverSomethingButTheFloorPlaceNothing()
    {
        // (4, 2) is over the cage, whose trigger box the ray meets before the floor.
        _level.Press(KeyCode.Alpha1, 4, 2);
        _level.Press(KeyCode.Alpha3, 4, 2);
        Assert.Empty(_level.Placed);
    }

    [Fact]
    public void BackgroundMusicPlaysFromTheStart()
    {
        // One frame, in which Start runs.
        _level.Wait(0.02f);
        var source = _level.Music.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Same(_level.Music.GetComponent<audiomanager>().backgroundMusic, source.clip);
    }
}
