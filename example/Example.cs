// Does the engine's part: builds the scene each script expects, with the fields set as the
// Inspector would, runs frames on the stand-in's loop and prints what the scripts did.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The Player's receiver of ApplyDamage: counts and prints each hit.
public class PlayerHealth : MonoBehaviour {
    public int hits;

    void ApplyDamage(object[] hit)
    {
        hits++;
        Console.WriteLine($"  {Time.time:0.###}s: player takes {hit[0]} damage from {hit[1]}");
    }
}

public static class Example {
    // 1/8 s adds up without rounding, so timings print exact.
    public const float Frame = 0.125f;

    // Runs frames for the given time, printing what watch returns whenever it changes.
    public static void Run(float seconds, Func<object> watch = null)
    {
        string last = null;
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
            string now = watch?.Invoke()?.ToString();
            if (now != last)
            {
                Console.WriteLine($"  {Time.time:0.###}s: {now}");
            }
            last = now;
        }
    }

    public static GameObject Object(string name, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        return go;
    }

    public static PlayerHealth Player()
    {
        var go = new GameObject("Player");
        go.tag = "Player";
        go.AddComponent<Collider>();
        return go.AddComponent<PlayerHealth>();
    }

    static AudioClip[] Clip(string name, float length) => new[] { new AudioClip { name = name, length = length } };

    public static AmbientManager Ambient()
    {
        var ambient = new GameObject("Ambient").AddComponent<AmbientManager>();
        ambient.source = ambient.gameObject.AddComponent<AudioSource>();
        ambient.normal = Clip("normal", 60);
        ambient.darkUnderground = Clip("darkUnderground", 60);
        ambient.startBlowout = Clip("startBlowout", 2);
        ambient.blowout = Clip("blowout", 60);
        ambient.fight = Clip("fight", 60);
        return ambient;
    }

    static Animation Animation(GameObject go, params string[] clips)
    {
        var anim = go.AddComponent<Animation>();
        foreach (var clip in clips)
        {
            anim.AddClip(new AnimationClip { length = 1 }, clip);
        }
        return anim;
    }

    static GameObject Enemy(string name, Vector3 position)
    {
        var go = Object(name, position);
        go.AddComponent<CharacterController>();
        return go;
    }

    public static MeeleAttackBehaviour Melee(Vector3 position)
    {
        var go = Enemy("Melee", position);
        var melee = go.AddComponent<MeeleAttackBehaviour>();
        melee.anim = Animation(go, "idle", "walk", "attack");
        melee.idle = "idle";
        melee.walk = "walk";
        melee.attack = "attack";
        return melee;
    }

    public static RangeAttackBehaviour Ranged(Vector3 position)
    {
        var go = Enemy("Ranged", position);
        go.AddComponent<Animator>();
        var ranged = go.AddComponent<RangeAttackBehaviour>();
        ranged.weapon = go.AddComponent<EnemyWeapon>();
        return ranged;
    }

    public static PatrolBehaviour Patrol(float lookAroundTime, params Vector3[] points)
    {
        var go = Enemy("Patrol", points[0]);
        var patrol = go.AddComponent<PatrolBehaviour>();
        patrol.anim = Animation(go, "idle", "walk");
        patrol.idle = "idle";
        patrol.walk = "walk";
        patrol.lookAroundTime = lookAroundTime;
        patrol.patrolPoints = points.Select((p, i) => Object("P" + i, p).transform).ToArray();
        return patrol;
    }

    public static IKControl Hands()
    {
        var go = new GameObject("Hands");
        go.AddComponent<Animator>();
        var ik = go.AddComponent<IKControl>();
        ik.rightHandObj = Object("RightTarget", new Vector3(0.5f, 1, 0.3f)).transform;
        ik.leftHandObj = Object("LeftTarget", new Vector3(-0.5f, 1, 0.3f)).transform;
        ik.rightHandObj.rotation = Quaternion.LookRotation(new Vector3(1, 0, 1));
        return ik;
    }

    public static Flashlight Flashlight()
    {
        new GameObject("InputManager").AddComponent<InputManager>();
        var flashlight = new GameObject("Player").AddComponent<Flashlight>();
        flashlight.flashlight = new GameObject("Light");
        flashlight.flashlight.SetActive(false);
        return flashlight;
    }

    public static DropLoot Loot(Vector3 position)
    {
        var loot = Object("Loot", position).AddComponent<DropLoot>();
        loot.obj = new[] { new GameObject("Medkit"), new GameObject("Ammo") };
        return loot;
    }

    public static DiedScreen DiedScreen(Transform parent)
    {
        var screen = Object("DiedScreen", new Vector3(0, 2, 0)).AddComponent<DiedScreen>();
        screen.transform.parent = parent;
        return screen;
    }

    public static GameObject Kept()
    {
        var go = new GameObject("GameManager");
        go.AddComponent<DontDestroyOnLoad>();
        return go;
    }

    static void Section(string title)
    {
        Console.WriteLine(title);
        Engine.Reset();
    }

    public static void Main()
    {
        Console.WriteLine("AmbientManager with MeeleAttackBehaviour: music as an enemy comes into range and leaves");
        var player = Player();
        var ambient = Ambient();
        var melee = Melee(new Vector3(10, 0, 0));
        var far = Melee(new Vector3(150, 0, 0));
        Func<object> music = () => $"music {ambient.source.clip?.name}, loop {ambient.source.loop}";
        Run(6, music);
        Console.WriteLine($"  enemy at {melee.transform.position}; the one 150 units away removed: {!far}");
        player.transform.position = new Vector3(0, 0, 60);
        Run(1, music);
        ambient.SetState(AmbientState.blowout);
        Run(3, music);

        Section("DamageArea: the Player inside for 1.5 s, then 1 s outside");
        player = Player();
        var zone = new GameObject("Zone");
        zone.AddComponent<DamageArea>();
        zone.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Run(1.5f);
        zone.SendMessage("OnTriggerExit", player.GetComponent<Collider>());
        Run(1);
        Console.WriteLine($"  hits in all: {player.hits}");

        Section("RangeAttackBehaviour with EnemyWeapon and Locomotion");
        player = Player();
        Ambient();
        var ranged = Ranged(new Vector3(20, 0, 0));
        var animator = ranged.GetComponent<Animator>();
        Run(9, () => $"Speed {animator.GetFloat("Speed")}, Shoot {animator.GetBool("Shoot")}, Reload {animator.GetBool("Reload")}");
        Console.WriteLine($"  enemy at {ranged.transform.position}, facing {ranged.transform.rotation * new Vector3(0, 0, 1)}");

        Section("PatrolBehaviour: the point it heads for, after reaching the one before");
        var patrol = Patrol(0.5f, new Vector3(0, 0, 0), new Vector3(6, 0, 0), new Vector3(6, 0, 6));
        Run(12, () => $"heading for {patrol.target.gameObject.name}");

        Section("IKControl");
        var ik = Hands();
        var hands = ik.GetComponent<Animator>();
        ik.ikActive = true;
        Run(Frame);
        Console.WriteLine($"  active: hands at {hands.GetIKPosition(AvatarIKGoal.RightHand)} and {hands.GetIKPosition(AvatarIKGoal.LeftHand)}");
        ik.ikActive = false;
        Run(Frame);
        Console.WriteLine($"  inactive: weights {hands.GetIKPositionWeight(AvatarIKGoal.RightHand)} and {hands.GetIKPositionWeight(AvatarIKGoal.LeftHand)}");

        Section("Flashlight with InputManager: F pressed, then again 0.5 s later");
        var flashlight = Flashlight();
        Func<object> light = () => $"light on: {flashlight.flashlight.activeSelf}";
        Engine.Press(KeyCode.F);
        Run(0.5f, light);
        Engine.Press(KeyCode.F);
        Run(0.5f, light);

        Section("DropLoot");
        Loot(new Vector3(5, 0, 5));
        Run(Frame);
        foreach (var item in Engine.objects.Where(o => o.name.EndsWith("(Clone)")))
        {
            Console.WriteLine($"  {item.name} at {item.transform.position}");
        }

        Section("DiedScreen with FadeInOut, and DontDestroyOnLoad: Menu, then Exit");
        player = Player();
        Kept();
        var screen = DiedScreen(player.transform);
        Run(Frame);
        Console.WriteLine($"  screen detached: {screen.transform.parent == null}, at {screen.transform.position}");
        screen.Menu();
        Run(1.5f, () => $"fade alpha {GUI.color.a:F1}, scene {SceneManager.GetActiveScene().buildIndex}");
        Console.WriteLine($"  left in the scene: {string.Join(", ", Engine.objects.Select(o => o.name))}");
        DiedScreen(null).Exit();
        float exitAt = Time.time;
        while (Engine.running)
        {
            Engine.Step(Frame);
        }
        Console.WriteLine($"  quit {Time.time - exitAt:0.###}s after Exit");
    }
}
