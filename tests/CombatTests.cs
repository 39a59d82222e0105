// The PVE fight, the PVP fight over the room link, the robot's tree; then the rules they rest on:
// setup, frames, the robot's edges and runes.
using System;
using behaviac;
using Lockstep;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using usercmd;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each fact and disposes it afterwards, so World.reset runs both
/// before and after every test and no test sees another's world state.
/// </summary>
public class CombatTests : IDisposable
{
    public CombatTests()
    {
        World.reset();
    }

    public void Dispose()
    {
        World.reset();
    }

    /// <summary>
    /// The hall offline, then its PVE button, until the roles are built and, if asked, it is ready.
    /// </summary>
    private static LockstepMgr pve(bool ready = true)
    {
        // The PVE button is clicked only once the hall is up, and the wait below fails the test
        // through Assert.True when World.run gives false.
        World.toHall(true);
        Program.click(World.ui("UI_Hall(Clone)/PVEBtn"));
        // With ready false the helper returns as soon as both roles exist, before the countdown
        // ends, so callers can check the spawn and countdown state themselves.
        Assert.True(World.run(() => CombatMgr.instance && LockstepMgr.instance.roles.Count == 2 && (!ready || CombatMgr.instance.isReady)));
        return LockstepMgr.instance;
    }

    private static RoleData enemy(LockstepMgr mgr)
    {
        // List.Find gives the first role whose camp differs from the local one; with the two roles
        // of these fights that is the opponent, and null if every role shares the local camp.
        return mgr.roles.Find((RoleData r) => r.camp != mgr.localRole.camp);
    }

    /// <summary>
    /// A person's tap on the role through the combat screen's touch area.
    /// </summary>
    private static void tap(RoleData role)
    {
        GameObject area = CombatUI.instance.transform.Find("TouchArea").gameObject;
        // The role's world position goes through the main camera to screen pixels; Unity's
        // implicit Vector3 to Vector2 conversion drops the depth.
        Vector2 point = Camera.main.WorldToScreenPoint(role.pos.ToVector3());
        // A press followed by a release at the same point makes one tap, so no drag is seen.
        Program.press(area, point, true);
        Program.press(area, point, false);
    }

    private static RoleData role(ulong charid, uint camp, uint heroId)
    {
        // Marking the role as a robot keeps the built role off any human input; the id, camp and
        // hero are the only other fields set.
        return new RoleData(new PlayerGameInfo { charid = charid, camp = camp, heroId = heroId, isRobot = true });
    }

    private static RobotBehavior brain(RoleData robot, RoleData target)
    {
        RobotBehavior behavior = new RobotBehavior();
        // The robot's controller pairs it with its target, which the behaviour reads for its
        // decisions.
        behavior.init(new RobotCtrl(robot, target));
        return behavior;
    }

    /// <summary>
    /// One decision of the robot: whether it asked for its rune.
    /// </summary>
    private static bool runes(RobotBehavior behavior, RoleData robot)
    {
        // Clearing under the same lock other users of the list take, and before the single
        // onUpdate, means the logged check sees only lines from this one decision.
        lock (World.logs)
            World.logs.Clear();
        behavior.onUpdate();
        return World.logged("Robot " + robot.charid + ": rune");
    }

    [Fact]
    public void APveFightCountsDownRunsToItsEndAndGoesBackToTheHall()
    {
        // Not waiting for ready lets the test watch the countdown from its first value.
        pve(false);
        GameObject hall = (GameObject)World.lua("StateMainMenu.ui");
        CombatMgr combat = CombatMgr.instance;
        CombatUI ui = CombatUI.instance;
        Assert.True(World.run(() => ui.readyText.gameObject.activeSelf));
        Assert.Equal("3", ui.readyText.text);
        Assert.True(ui.joystick.gameObject.activeSelf);
        float shown = Time.time;
        Assert.True(World.run(() => combat.isReady));
        // The countdown must last about three seconds: between 2.99 and 3.1 seconds pass from
        // showing "3" to isReady.
        Assert.InRange(Time.time - shown, 2.99f, 3.1f);
        Assert.False(ui.readyText.gameObject.activeSelf);

        LockstepMgr mgr = LockstepMgr.instance;
        RoleData self = mgr.localRole;
        RoleData foe = enemy(mgr);
        GameObject stick = ui.joystick.gameObject;
        // Pressing at (200, 200) and dragging to (200, 250) pushes the stick 50 pixels up, which
        // must raise the local role's y above its spawn point.
        Program.press(stick, new Vector2(200, 200), true);
        ExecuteEvents.Execute(stick, new PointerEventData { position = new Vector2(200, 250) }, ExecuteEvents.dragHandler);
        Assert.True(World.run(() => self.pos.y > RoleData.spawnPos[0].y));
        Program.press(stick, new Vector2(200, 250), false);

        // Taps whenever the player can act, before the robot's hits on a player standing still win.
        Assert.True(World.run(() =>
        {
            if (self.canAction())
                tap(foe);
            // The loop ends on the first hit, when the enemy's hp falls below its configured
            // maximum.
            return foe.hp < foe.cfgData.hp;
        }));
        // The enemy's bar shows the hp fraction, e.g. 80 of 100 hp gives a fill of 0.8.
        Assert.Equal((float)foe.hp / foe.cfgData.hp, ui.enemyHp.fillAmount);
        Assert.True(World.run(() =>
        {
            // Tapping only every 20th frame, and not after the combat is over, keeps attacking
            // until one side dies and the Hall scene loads.
            if (Time.frameCount % 20 == 0 && !combat.CombatOver)
                tap(foe);
            return World.inScene("Hall");
        }, 60));
        Assert.True(combat.CombatOver);
        Assert.True(self.isDead || foe.isDead);
        Assert.True(World.logged("combat over at frame"));
        Assert.Null(CombatUI.instance);
        // Unity's overloaded bool gives false for a destroyed object, so this checks the combat
        // screen itself was destroyed, not only the static reference cleared.
        Assert.False(ui);
        // StateMgr.toHall built the Lua hall again.
        Assert.True(World.run(() => hall != (GameObject)World.lua("StateMainMenu.ui") && ((GameObject)World.lua("StateMainMenu.ui")).activeSelf));
    }

    [Fact]
    public void APvpFightRunsOnTheRoomsFramesAndEndsOnceOnItsResult()
    {
        int hallLoads = 0;
        // The handler counts loads of the Hall scene only; it is added just before the kill and
        // removed in finally so it does not outlive the test.
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> count = (Scene scene, LoadSceneMode mode) => hallLoads += scene.name == "Hall" ? 1 : 0;
        World.toHall();
        Program.click(World.ui("UI_Hall(Clone)/RoomBtn"));
        Assert.True(World.run(() => CombatMgr.instance && CombatMgr.instance.isReady, 20));
        CombatMgr combat = CombatMgr.instance;
        LockstepMgr mgr = LockstepMgr.instance;
        int received = mgr.serverFrameCount;
        // Waiting for more than ten further server frames shows the room keeps sending frames
        // after the fight is ready.
        Assert.True(World.run(() => mgr.serverFrameCount > received + 10));
        // The simulation may trail the received frames by at most one.
        Assert.InRange(mgr.serverFrameCount - mgr.frameCount, 0, 1);
        Assert.Equal(1u, mgr.localRole.camp);

        RoleData foe = enemy(mgr);
        // One attack kills.
        foe.hp = mgr.localRole.cfgData.attackDamage;
        SceneManager.sceneLoaded += count;
        try
        {
            tap(foe);
            Assert.True(World.run(() => foe.isDead));
            Assert.True(World.run(() => combat.CombatOver));
            // The server must have received a result naming this player as the winner.
            Assert.True(World.serverLogged("ReqPlayResult WinId=" + Globals.charId));
            // Calling onRetResult by hand, on top of whatever the fight does itself, and then
            // running 180 more frames checks that a second result does not load the hall again.
            combat.onRetResult();
            Assert.True(World.run(() => World.inScene("Hall")));
            World.frames(180);
        }
        finally
        {
            SceneManager.sceneLoaded -= count;
        }
        // The Hall must have loaded exactly once across the kill, the result and the extra frames.
        Assert.Equal(1, hallLoads);
    }

    [Fact]
    public void TheHeroPickedInTheHallReachesTheRoomAndComesBackForThatPlayerOnly()
    {
        World.toHall();
        // The toggle is clicked before the room button so the pick is in place when the game
        // begins.
        Program.click(World.ui("UI_Hall(Clone)/HeroToggle"));
        Program.click(World.ui("UI_Hall(Clone)/RoomBtn"));
        Assert.True(World.run(() => CombatMgr.instance && CombatMgr.instance.isReady, 20));
        // The server log shows the hero id 2 went out with BeginGame.
        Assert.True(World.serverLogged("<- 70 BeginGame Players=[] Hero=2"));
        LockstepMgr mgr = LockstepMgr.instance;
        Assert.Equal(2u, mgr.localRole.heroId);
        // The room's opponent keeps its own hero.
        Assert.Equal(3u, enemy(mgr).heroId);
    }

    [Fact]
    public void ADroppedRoomLinkInAFightWarnsAndGoesBackToTheHall()
    {
        World.toHall();
        Program.click(World.ui("UI_Hall(Clone)/RoomBtn"));
        Assert.True(World.run(() => CombatMgr.instance && CombatMgr.instance.isReady, 20));
        // The server drops its links while the fight runs.
        World.server.DropLinks();
        Assert.True(World.run(() => null != World.ui("UI_WarningBox(Clone)") && World.ui("UI_WarningBox(Clone)").activeSelf));
        Program.click(World.ui("UI_WarningBox(Clone)/Btn_OK"));
        Assert.True(World.run(() => World.inScene("Hall")));
        // After going back, the Lua menu state still reports the player as in a room.
        Assert.Equal(true, World.lua("StateMainMenu.inRoom"));
    }

    [Fact]
    public void TheRobotsTreeDrivesItsRoleThroughTheFrames()
    {
        LockstepMgr mgr = pve();
        RoleData robot = enemy(mgr);
        string says = "Robot " + robot.charid + ": ";
        // The player outlasts the robot's hits.
        mgr.localRole.hp = 100000;
        // Attacked, the robot dodges off its spawn point.
        Assert.True(World.run(() =>
        {
            // Tapping the robot every 40th frame keeps attacking it so its tree has something to
            // dodge.
            if (Time.frameCount % 40 == 0)
                tap(robot);
            // The wait ends once a projectile owned by the robot exists and the robot has left its
            // spawn point.
            return mgr.projectiles.Exists((ProjectileCtrl p) => p.data.owner == robot) && robot.pos != RoleData.spawnPos[1];
        }, 30));
        Assert.True(World.logged(says + "attack at") || World.logged(says + "skill at"));
        Assert.True(World.logged(says + "dodge") || World.logged(says + "move"));
    }

    [Fact]
    public void RolesSpawnByCampAndAPlayerOutsideCampOneTurnsTheCameraOnce()
    {
        LockstepMgr mgr = pve(false);
        CombatMgr combat = CombatMgr.instance;
        // Camp 1's local role starts on spawn root 0 and the enemy on root 1, with the camera not
        // turned.
        Assert.Equal(new Vector2d(combat.roleSpawnRoots[0].position), mgr.localRole.pos);
        Assert.Equal(new Vector2d(combat.roleSpawnRoots[1].position), enemy(mgr).pos);
        Assert.False(combat.isBackView);

        foreach (PlayerGameInfo info in combat.msgHelper.getPlayersInfo())
            info.camp = 3 - info.camp;
        combat.init();
        // init runs twice so the assertions below check that a repeated init still leaves a single
        // turn, with the camera facing -z.
        combat.init();
        Assert.True(combat.isBackView);
        Assert.Equal(-1f, combat.cameraRootTrans.forward.z, 3);
        Assert.Equal(new Vector2d(combat.roleSpawnRoots[1].position), mgr.localRole.pos);
    }

    [Fact]
    public void TheCountdownStartsEvenWhenTwoFramesArriveInOneUpdate()
    {
        LockstepMgr mgr = pve(false);
        Assert.True(World.run(() => mgr.serverFrameCount > 0));
        // Exactly one frame has arrived when the wait ends, so the two below arrive together
        // before the next Update.
        Assert.Equal(1, mgr.serverFrameCount);
        mgr.addFrame(new BroadFrame());
        mgr.addFrame(new BroadFrame());
        Assert.True(World.run(() => CombatMgr.instance.isReady));
    }

    [Fact]
    public void CatchUpSimulatesAtMostSixtyFramesMoreAnUpdate()
    {
        LockstepMgr mgr = pve();
        int simulated = mgr.frameCount;
        for (int i = 0; i < 100; i++)
            mgr.addFrame(new BroadFrame());
        World.frames(1);
        // The Update's own frame, then 60 of the backlog.
        Assert.Equal(simulated + 61, mgr.frameCount);
        World.frames(1);
        // The remaining backlog of roughly 40 frames is under the cap of sixty, so one more Update
        // brings the simulation within one frame of the server.
        Assert.InRange(mgr.serverFrameCount - mgr.frameCount, 0, 1);
    }

    [Fact]
    public void TheRobotKeepsAUnitOffTheEdgesAndAimsInsideThem()
    {
        pve(false);
        RoleData robot = role(77, 2, 1);
        RoleData target = role(78, 1, 1);
        RobotBehavior behavior = brain(robot, target);
        // 0.9 from the left and bottom edges (-9, -7.5), then from the right and top ones.
        robot.pos = new Vector2d(-8.1f, -6.6f);
        // From (-8.1, -6.6) a step left or down would come closer than a unit to the edges, so
        // move fails.
        Assert.Equal(EBTStatus.BT_FAILURE, behavior.move(-1, 0));
        Assert.Equal(EBTStatus.BT_FAILURE, behavior.move(0, -1));
        robot.pos = new Vector2d(8.1f, 6.6f);
        Assert.Equal(EBTStatus.BT_FAILURE, behavior.move(1, 0));
        Assert.Equal(EBTStatus.BT_FAILURE, behavior.move(0, 1));
        robot.pos = new Vector2d(8f, 0f);
        // At x = 8 the robot is exactly one unit from the right edge at 9 and may still move
        // right.
        Assert.Equal(EBTStatus.BT_SUCCESS, behavior.move(1, 0));
        Assert.True(World.logged("Robot 77: move (1, 0)"));
        // 2 units under the top edge, the way up turns down on even frames only.
        robot.pos = new Vector2d(0f, 5.5f);
        Assert.Equal(EBTStatus.BT_SUCCESS, behavior.move(0, 1));
        // The logged direction depends on the frame's parity, so the expected text is built from
        // Time.frameCount.
        Assert.True(World.logged("Robot 77: move (0, " + (Time.frameCount % 2 == 0 ? "-1)" : "1)")));

        target.pos = new Vector2d(9f, 7.5f);
        target.moveDir = new Vector2d(0.6f, 0.8f);
        target.curMoveSpeed = target.maxMoveSpeed;
        // The target sits in the top-right corner moving outward at full speed; the aim is clamped
        // one unit inside each edge: 9 - 1 = 8 and 7.5 - 1 = 6.5.
        behavior.attackMoveTarget();
        Assert.True(World.logged("Robot 77: attack at (8, 6.5)"));
        target.pos = new Vector2d(-9f, -7.5f);
        target.moveDir = -target.moveDir;
        behavior.attackMoveTarget();
        // The mirrored case at the bottom-left corner clamps to (-9 + 1, -7.5 + 1) = (-8, -6.5).
        Assert.True(World.logged("Robot 77: attack at (-8, -6.5)"));
    }

    [Fact]
    public void TheRobotAimsAtATargetThatStandsStill()
    {
        pve(false);
        RoleData robot = role(82, 2, 1);
        RoleData target = role(83, 1, 1);
        target.pos = new Vector2d(-3f, 2f);
        RobotBehavior behavior = brain(robot, target);
        // With its skill cooling down, the robot attacks.
        robot.skillCast.cast(robot.pos);
        behavior.onUpdate();
        // The aim is the target's own point, (-3, 2), as it has not moved.
        Assert.True(World.logged("Robot 82: attack at (-3, 2)"));
    }

    [Fact]
    public void TheRobotUsesItsRuneOnlyWhenItsRuneAllows()
    {
        pve();
        RoleData target = role(90, 1, 1);
        // Hero 2's rune 4 cleans: only with a debuff.
        RoleData cleaner = role(91, 2, 2);
        RobotBehavior behavior = brain(cleaner, target);
        // Without a debuff the cleaner does not ask for its rune; buff 2 gives it one.
        Assert.False(runes(behavior, cleaner));
        cleaner.addBuff(BuffConfigData.get(2));
        Assert.True(runes(behavior, cleaner));

        // Rune 1 with a cloaking skill: only while cloaked; with another skill, whenever ready.
        RoleData cloaker = role(92, 2, 1);
        // Skill 2 is the cloaking skill; buff 1 is the cloak that makes the rune allowed.
        cloaker.skillCast.cfgData = SkillConfigData.get(2);
        behavior = brain(cloaker, target);
        Assert.False(runes(behavior, cloaker));
        cloaker.addBuff(BuffConfigData.get(1));
        Assert.True(runes(behavior, cloaker));
        RoleData plain = role(93, 2, 1);
        // A hero 1 robot with its default skill asks for the rune at once.
        Assert.True(runes(brain(plain, target), plain));

        // Hero 3's rune 2: only with its projectile on the other side of x = 0 (it stands at x 6).
        RoleData thrower = role(94, 2, 3);
        behavior = brain(thrower, target);
        Assert.False(runes(behavior, thrower));
        // A projectile thrown at the target does not yet allow the rune; only moving it to x = -1,
        // across x = 0, does.
        new ProjectileCtrl(thrower, target.pos, 0, null);
        Assert.False(runes(behavior, thrower));
        thrower.curProj.data.pos = new Vector2d(-1f, 0f);
        Assert.True(runes(behavior, thrower));

        // Another rune: whenever it can act, once each 0.5 s.
        RoleData other = role(95, 2, 1);
        other.runeCast.cfgData = RuneConfigData.get(3);
        behavior = brain(other, target);
        other.curChangeActionState = ActionType.ATTACK;
        // While the robot is in its attack action it cannot act, so no rune is asked for.
        Assert.False(runes(behavior, other));
        other.curChangeActionState = 0;
        Assert.True(runes(behavior, other));
        // Right after one use the rune waits; after 31 more frames the wait has passed and it is
        // asked for again.
        Assert.False(runes(behavior, other));
        World.frames(31);
        Assert.True(runes(behavior, other));
    }

    [Fact]
    public void TheRobotDodgesAColumnStrikeSideways()
    {
        pve(false);
        RoleData robot = role(80, 2, 1);
        // Hero 3's skill strikes the column of its point, here the robot's.
        RoleData target = role(81, 1, 3);
        RobotBehavior behavior = brain(robot, target);
        target.curChangeActionState = ActionType.SKILL;
        // The target is casting its hero 3 skill at the robot's own point, which puts the robot in
        // the struck column.
        target.skillCast.targetPos = robot.pos;
        behavior.onUpdate();
        // A sideways dodge along x leaves the column either way, so both directions pass.
        Assert.True(World.logged("Robot 80: dodge (1, 0)") || World.logged("Robot 80: dodge (-1, 0)"));
    }
}
