// The Physics scene's tips as box A moves through box B; then the shapes' rules through
// CollisionPair, and the nodes testPhysics leaves out.
using System;
using System.Collections.Generic;
using Lockstep;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// xUnit makes a new instance per test and disposes it after, so World.reset runs before and after
/// each test.
/// </summary>
public class PhysicsTests : IDisposable
{
    public PhysicsTests()
    {
        World.reset();
    }

    public void Dispose()
    {
        World.reset();
    }

    private class Body : ColliderRoot
    {
        public override uint getIdentity()
        {
            return 0;
        }

        public override bool isActive()
        {
            return true;
        }
    }

    private static Body body(float x, float y, float moveX, float moveY, float degrees = 0)
    {
        // The turn is the unit vector (cos, sin): 45° gives about (0.707, 0.707).
        float rad = degrees * Mathf.Deg2Rad;
        return new Body { pos = new Vector2d(x, y), _curVelocity = new Vector2d(moveX, moveY), _rotation = new Vector2d(Mathf.Cos(rad), Mathf.Sin(rad)) };
    }

    private static ColliderNode box(float x, float y, float halfX, float halfY, float degrees = 0, float moveX = 0, float moveY = 0)
    {
        // box(0, 0, 1, 0.1f) is a 2 x 0.2 bar centred on its root's position.
        return new ColliderNode(body(x, y, moveX, moveY, degrees), Vector2d.zero, new Vector2d(halfX, halfY));
    }

    private static ColliderNode circle(float x, float y, float radius, float moveX = 0)
    {
        return new ColliderNode(body(x, y, moveX, 0), Vector2d.zero, FixedMath.Create(radius));
    }

    private static bool touch(ColliderNode lhs, ColliderNode rhs)
    {
        CollisionPair pair = new CollisionPair();
        pair.init(lhs, rhs);
        return pair.checkCollision();
    }

    [Fact]
    public void EnterContactAndExitShowInTheTipsAsAMovesThroughB()
    {
        SceneManager.LoadScene("Physics");
        World.frames(1);
        Transform a = testPhysics.instance.colliders[0].transform;
        // A steps 0.2 from x = -6 to 6, 61 positions of one frame each, crossing B and leaving it.
        for (int i = 0; i <= 60; i++)
        {
            a.position = new Vector3(-6 + i * 0.2f, 0, 0);
            World.frames(1);
        }
        // Each handler logs the text it shows: once an event, on A, the pair's first node.
        List<string> shown = World.logs.FindAll((string line) => line.Contains("Contact"));
        Assert.Equal(new[] { "Log: ContactEnter: A B", "Log: Contact: A B", "Log: ContactExit: A B" }, shown);
        // The tips keep the last event's text.
        Assert.Equal("ContactExit: A B", testPhysics.s_tips.text);
    }

    [Fact]
    public void TheTipsShowAContactOnTheFrameItHappens()
    {
        SceneManager.LoadScene("Physics");
        World.frames(1);
        // A jumps straight onto B; one frame later the tips hold the contact text.
        testPhysics.instance.colliders[0].transform.position = Vector3.zero;
        World.frames(1);
        Assert.Equal("Contact: A B", testPhysics.s_tips.text);
    }

    [Fact]
    public void InactiveObjectsAndTheCollidersOfOneObjectDoNotTouch()
    {
        SceneManager.LoadScene("Physics");
        testPhysics phys = UnityEngine.Object.FindObjectOfType<testPhysics>();
        GameObject a = phys.colliders[0];
        // C gets a box inside its sphere: two nodes of one root.
        phys.colliders[2].AddComponent<BoxCollider>().size = Vector3.one;
        World.frames(1);
        // Inactive, A sits on B for three frames without any contact.
        a.SetActive(false);
        a.transform.position = Vector3.zero;
        World.frames(3);
        Assert.False(World.logged("Contact"));
        a.SetActive(true);
        World.frames(3);
        Assert.True(World.logged("ContactEnter: A B"));
        // No log pairs C with itself: its sphere and new box never meet.
        Assert.False(World.logged(" C C"));
    }

    [Fact]
    public void BoxesTouchByTheirTurnedShapes()
    {
        // A 2 x 0.2 bar turned 45° reaches (0.6, 0.6) and no longer (0.9, 0); unturned, the reverse.
        Assert.True(touch(box(0, 0, 1, 0.1f, 45), box(0.6f, 0.6f, 0.1f, 0.1f)));
        Assert.False(touch(box(0, 0, 1, 0.1f, 45), box(0.9f, 0, 0.1f, 0.1f)));
        Assert.False(touch(box(0, 0, 1, 0.1f), box(0.6f, 0.6f, 0.1f, 0.1f)));
        // Reversed and unturned: the bar reaches x = 1 and the small box spans 0.8 to 1.0.
        Assert.True(touch(box(0.9f, 0, 0.1f, 0.1f), box(0, 0, 1, 0.1f)));
    }

    [Fact]
    public void ABoxAndACircleTouchAtTheBoxsSidesAndRoundItsCorners()
    {
        // A 2 x 1 box; a circle of radius 0.5, whose corner distance at (1.4, 0.9) is 0.57.
        Assert.True(touch(box(0, 0, 1, 0.5f), circle(1.4f, 0, 0.5f)));
        Assert.False(touch(box(0, 0, 1, 0.5f), circle(1.6f, 0, 0.5f)));
        // Corner (1, 0.5) to (1.3, 0.8) is about 0.42, within the radius.
        Assert.True(touch(circle(1.3f, 0.8f, 0.5f), box(0, 0, 1, 0.5f)));
        Assert.False(touch(circle(1.4f, 0.9f, 0.5f), box(0, 0, 1, 0.5f)));
        // Turned 90°, the box's top is at y = 1; the circle at 1.4 reaches down to 0.9.
        Assert.True(touch(box(0, 0, 1, 0.5f, 90), circle(0, 1.4f, 0.5f)));
    }

    [Fact]
    public void AFastNodesSweepHitsWhatItsEndsMiss()
    {
        // Moving 10, the circle sweeps from x = -5 to 5 through the box though neither end touches
        // it; at rest it misses.
        Assert.True(touch(circle(-5, 0, 0.1f, 10), box(0, 0, 0.5f, 0.5f)));
        Assert.False(touch(circle(-5, 0, 0.1f), box(0, 0, 0.5f, 0.5f)));
        // The sweep passes 0.15 from the other centre, under the summed radii 0.2.
        Assert.True(touch(circle(0, 0.15f, 0.1f), circle(-5, 0, 0.1f, 10)));
        Assert.True(touch(box(-5, 0, 0.1f, 0.1f, 0, 10), box(0, 0.15f, 0.1f, 0.1f)));
        // The moving node may come second.
        Assert.True(touch(box(0, 0, 0.5f, 0.5f), box(5, 0, 0.1f, 0.1f, 0, -10)));
        // Swept from (-2, -2) to (2, 2), it passes beside (1, -1) though both axes overlap.
        Assert.False(touch(box(-2, -2, 0.1f, 0.1f, 0, 4, 4), box(1, -1, 0.1f, 0.1f)));
        // The sweep runs along y = 1, the box's lower side at 0.9, above the circle's top at 0.5.
        Assert.False(touch(box(-5, 1, 0.1f, 0.1f, 0, 10), circle(0, 0, 0.5f)));
    }
}
