// Scenes are built by the example's own builders and run on the stand-in's frame loop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Example;

public class ScriptTests {
    public ScriptTests() => Engine.Reset();

    static List<(float time, string point)> Targets(PatrolBehaviour patrol, float seconds)
    {
        var targets = new List<(float time, string point)>();
        Run(seconds, () =>
        {
            targets.Add((Time.time, patrol.target.gameObject.name));
            return null;
        });
        return targets.Where((t, i) => i == 0 || t.point != targets[i - 1].point).ToList();
    }

    static AIPath Enemy(string kind) => kind == "melee" ? Melee(new Vector3(10, 0, 0)) : Ranged(new Vector3(10, 0, 0));

    [Fact]
    public void AmbientPlaysEachStateClipOnceAndLoopsBlowoutAfterItsIntro()
    {
        var ambient = Ambient();
        Run(1);
        Assert.Equal(("normal", 0.875f), (ambient.source.clip.name, ambient.source.time));
        ambient.SetState(AmbientState.blowout);
        Run(2);
        Assert.Equal(("startBlowout", false), (ambient.source.clip.name, ambient.source.loop));
        Run(Frame);
        Assert.Equal(("blowout", true), (ambient.source.clip.name, ambient.source.loop));
        ambient.SetState(AmbientState.none);
        Run(Frame);
        Assert.Equal((AmbientState.normal, "normal"), (ambient.state, ambient.source.clip.name));
    }

    [Fact]
    public void DamageAreaHitsEveryHalfSecondWhileThePlayerIsInside()
    {
        var player = Player();
        var zone = new GameObject("Zone");
        zone.AddComponent<DamageArea>();
        zone.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Run(1.375f);
        Assert.Equal(2, player.hits);
        zone.SendMessage("OnTriggerExit", player.GetComponent<Collider>());
        Run(1);
        Assert.Equal(2, player.hits);
    }

    [Fact]
    public void DiedScreenMenuFadesAndLoadsSceneOneAndExitQuits()
    {
        var screen = DiedScreen(Player().transform);
        Run(Frame);
        Assert.Null(screen.transform.parent);
        screen.Menu();
        Run(0.875f);
        Assert.Equal(Color.black, GUI.color);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run(Frame);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        DiedScreen(null).Exit();
        Run(0.875f);
        Assert.True(Engine.running);
        Run(Frame);
        Assert.False(Engine.running);
    }

    [Fact]
    public void RepeatedMenuLoadsOnceASecondAfterTheFirst()
    {
        var screen = DiedScreen(null);
        screen.gameObject.AddComponent<DontDestroyOnLoad>();
        screen.Menu();
        Run(0.5f);
        screen.Menu();
        Run(0.375f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run(Frame);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        var sceneOne = new GameObject("Scene one");
        Run(1);
        Assert.True(sceneOne);
    }

    [Fact]
    public void KeptObjectOutlivesASceneLoad()
    {
        var kept = Kept();
        DiedScreen(Player().transform).Menu();
        Run(1.125f);
        Assert.Equal(new[] { kept }, Engine.objects);
    }

    [Fact]
    public void LootDropsFourItemsAtItsPosition()
    {
        var loot = Loot(new Vector3(5, 0, 5));
        Run(Frame);
        var items = Engine.objects.Where(o => o.name.EndsWith("(Clone)")).ToList();
        Assert.Equal(4, items.Count);
        Assert.All(items, item => Assert.Equal(loot.transform.position, item.transform.position));
    }

    [Fact]
    public void FlashlightTogglesOncePerPress()
    {
        var light = Flashlight().flashlight;
        Engine.Press(KeyCode.F);
        Run(0.5f);
        Assert.True(light.activeSelf);
        Engine.Press(KeyCode.F);
        Run(Frame);
        Assert.False(light.activeSelf);
    }

    [Fact]
    public void HandsFollowTheirTargetsWhileIKIsActive()
    {
        var ik = Hands();
        var animator = ik.GetComponent<Animator>();
        ik.ikActive = true;
        Run(Frame);
        Assert.Equal(ik.rightHandObj.rotation, animator.GetIKRotation(AvatarIKGoal.RightHand));
        Assert.Equal(ik.leftHandObj.position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
    }

    [Fact]
    public void InactiveIKZeroesEveryWeightAndAHandWithoutTargetIsLeftAlone()
    {
        var ik = Hands();
        var animator = ik.GetComponent<Animator>();
        ik.ikActive = true;
        Run(Frame);
        ik.ikActive = false;
        animator.SetLookAtWeight(1);
        Run(Frame);
        Assert.All(new[] { AvatarIKGoal.RightHand, AvatarIKGoal.LeftHand }, goal =>
            Assert.Equal(0, animator.GetIKPositionWeight(goal) + animator.GetIKRotationWeight(goal)));
        Assert.Equal(0, animator.lookAtWeight);
        ik.leftHandObj = null;
        ik.ikActive = true;
        Run(Frame);
        Assert.Equal(1, animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Assert.Equal(0, animator.GetIKPositionWeight(AvatarIKGoal.LeftHand));
    }

    [Fact]
    public void MeleeEnemyClosesInAndHitsThePlayer()
    {
        var player = Player();
        var ambient = Ambient();
        var melee = Melee(new Vector3(10, 0, 0));
        Run(3);
        Assert.True(melee.transform.position.magnitude < 2);
        Assert.Equal(1, player.hits);
        Assert.Equal(AmbientState.fight, ambient.state);
    }

    [Fact]
    public void MeleeHitsNoFasterThanItsAttackClipPlusAFifthOfASecond()
    {
        var player = Player();
        Ambient();
        Melee(new Vector3(1, 0, 0));
        Run(1.125f);
        Assert.Equal(0, player.hits);
        Run(Frame);
        Assert.Equal(1, player.hits);
        Run(1.125f);
        Assert.Equal(1, player.hits);
    }

    [Theory, InlineData("melee"), InlineData("ranged")]
    public void EnemyStopsChasingBeyond30UnitsAndClearsFight(string kind)
    {
        var player = Player();
        var ambient = Ambient();
        var enemy = Enemy(kind);
        Run(1);
        Assert.Equal(AmbientState.fight, ambient.state);
        player.transform.position = new Vector3(-40, 0, 0);
        Run(Frame);
        var position = enemy.transform.position;
        Run(1);
        Assert.Equal(position, enemy.transform.position);
        Assert.Equal(AmbientState.normal, ambient.state);
    }

    [Fact]
    public void AFarRangedEnemyLeavesTheFightMusicOfANearOne()
    {
        Player();
        Ranged(new Vector3(50, 0, 0));
        var ambient = Ambient();
        Ranged(new Vector3(10, 0, 0));
        Run(1);
        Assert.Equal("fight", ambient.source.clip.name);
    }

    [Theory, InlineData("melee"), InlineData("ranged")]
    public void FightMusicNeverReplacesBlowout(string kind)
    {
        Player();
        var ambient = Ambient();
        ambient.SetState(AmbientState.blowout);
        Enemy(kind);
        Run(1);
        Assert.Equal(AmbientState.blowout, ambient.state);
    }

    [Theory, InlineData("melee"), InlineData("ranged")]
    public void EnemyBeyond100UnitsIsRemovedAndMusicGoesBackToNormal(string kind)
    {
        var player = Player();
        var ambient = Ambient();
        var enemy = Enemy(kind);
        Run(1);
        player.transform.position = new Vector3(-200, 0, 0);
        Run(Frame);
        Assert.False(enemy);
        Assert.Equal(AmbientState.normal, ambient.state);
    }

    [Fact]
    public void PatrolVisitsItsPointsInOrderFromTheSecond()
    {
        var patrol = Patrol(0, Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 0, 3));
        var points = Targets(patrol, 5).Select(t => t.point);
        Assert.Equal(new[] { "P1", "P2", "P0", "P1" }, points.Take(4));
    }

    [Fact]
    public void RandomPatrolNeverPicksTheSamePointTwiceRunning()
    {
        var patrol = Patrol(0, Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 0, 3), new Vector3(0, 0, 3));
        patrol.random = true;
        Assert.True(Targets(patrol, 60).Count > 40);
    }

    [Fact]
    public void PatrolWaitsLookAroundTimeAtAPoint()
    {
        var patrol = Patrol(1, Vector3.zero, new Vector3(3, 0, 0));
        var targets = Targets(patrol, 3);
        Assert.Equal((2.125f, "P0"), targets[1]);
    }

    [Fact]
    public void RangedEnemyTurnsClosesInAndShoots()
    {
        var player = Player();
        Ambient();
        var ranged = Ranged(new Vector3(20, 0, 0));
        var animator = ranged.GetComponent<Animator>();
        Run(1);
        Assert.Equal(-1, (ranged.transform.rotation * new Vector3(0, 0, 1)).x, 3);
        Assert.True(ranged.transform.position.x < 18);
        Assert.Equal(1, animator.GetFloat("Speed"));
        Assert.Equal(1, player.hits);
    }

    [Fact]
    public void EnemyWeaponReloadsAfterItsClipAndTheAnimatorFollows()
    {
        var player = Player();
        Ambient();
        var ranged = Ranged(new Vector3(5, 0, 0));
        var animator = ranged.GetComponent<Animator>();
        Run(6.375f);
        Assert.Equal(10, player.hits);
        Assert.True(animator.GetBool("Reload"));
        Assert.False(animator.GetBool("Shoot"));
        Run(2.125f);
        Assert.Equal(11, player.hits);
        Assert.False(animator.GetBool("Reload"));
    }
}
