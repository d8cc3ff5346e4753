/*
 * Drives the game's scenes through Game.Start and text commands passed to Game.Command, then
 * checks the objects found in each scene and the lines the engine writes out. Each test starts a
 * scene by index (0 the title, 1 the instructions and 2 the game, as the tests use them) and moves
 * it on with commands such as wait, press, click, mouse, axis, hold and release. xUnit builds a
 * new instance for each test, so the constructor gives every test its own log and its own
 * PlayerPrefs file. Engine.Output and GameManager.GM are static, which is why the assembly turns
 * off parallel tests: runs would otherwise mix logs and scenes. Small helpers place, load and fire
 * balls so tests reach states that would otherwise need aiming by hand.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the scenes as the example builds them, fed input frame by frame.</summary>
public class JobTests
{
    // The ball tag for each of EneMove's colour numbers.
    static readonly string[] BallTags = { "black", "white", "red", "blue", "yellow" };
    /// <summary>
    /// Played counts lines containing "sound " plus the clip name, so a clip whose name starts
    /// another's would count both.
    /// </summary>
    readonly List<string> log = new List<string>();

    public JobTests()
    {
        // Engine.Output is static, so only one test at a time may own it.
        Engine.Output = log.Add;
        // A random name under the temp folder gives each test a fresh PlayerPrefs file, so what
        // one test saves does not carry into the next.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }

    /// <summary>
    /// Runs the commands one after another; a wait advances game time by its seconds, and that is
    /// how every test lets frames pass.
    /// </summary>
    static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Game.Command(command);
    }

    /// <summary>
    /// Single throws unless exactly one object of the type exists, so a bare call such as
    /// One&lt;GameManager&gt;() works as an assertion that the scene holds it.
    /// </summary>
    static T One<T>() where T : Object => Object.FindObjectsOfType<T>().Single();
    static EneMove[] Creatures() => Object.FindObjectsOfType<EneMove>();
    int Played(string clip) => log.Count(line => line.Contains("sound " + clip));

    static GameObject Ball(Vector3 at, int prefab = 0)
    {
        var ball = Object.Instantiate(GameManager.GM.ballPrefabs[prefab], at, Quaternion.identity);
        // Kinematic, so Physics.Simulate zeroes its velocity and leaves it where it was placed
        // instead of letting it fall.
        ball.GetComponent<Rigidbody>().isKinematic = true;
        return ball;
    }

    // A ball as the drum holds it once drawn in.
    static GameObject Load(int prefab = 0)
    {
        var gun = One<Guncontrol>();
        var ball = Ball(gun.tipOfGun.transform.position, prefab);
        // Adding it straight to bullets skips the draw-in that the gun test drives with the right
        // mouse button.
        gun.bullets.Add(ball);
        return ball;
    }

    // Reads the creature's colour and fires the ball that matches it, or one that does not, with the
    // creature just before the gun, so no other stands between; at y -4.5 a slam does not move it.
    static void Pelt(EneMove target, bool matching)
    {
        GameObject[] prefabs = GameManager.GM.ballPrefabs;
        // Takes the first prefab index whose name equals the creature's tag, or for a mismatch the
        // first whose name differs; with myColorNumber 2 the tag is red, so matching=false takes
        // index 0 unless prefab 0 is the red one.
        Load(Enumerable.Range(0, prefabs.Length).First(i => (prefabs[i].name == BallTags[target.myColorNumber]) == matching));
        Vector3 ahead = One<Guncontrol>().tipOfGun.transform.position + Vector3.forward * 0.6f;
        target.transform.position = new Vector3(ahead.x, -4.5f, ahead.z);
        // 0.3 s of game time lets the shot land before the caller reads health.
        Do("click 0", "wait 0.3");
    }

    [Fact]
    public void TitleGoesToTheInstructionsTheFirstTimeThenToTheGame()
    {
        Game.Start(0);
        Do("press Space");
        One<InstructScript>();
        Game.Start(0);
        Do("press Space");
        One<GameManager>();
        Game.Start(0);
        Do("press I");
        One<InstructScript>();
    }

    [Fact]
    public void InstructionsGoToTheGameOnSpace()
    {
        Game.Start(1);
        // Waiting 0.1 s first shows that the instructions do not move on by themselves.
        Do("wait 0.1");
        Assert.Empty(Object.FindObjectsOfType<GameManager>());
        Do("press Space");
        One<GameManager>();
    }

    [Fact]
    public void TheOpeningRevealPullsTheNearPlaneFrom100To03()
    {
        Game.Start(2);
        Camera view = Camera.main;
        // The plane falls about 50 a second from 100: at 0.02 s that gives 100 - 1 = 99, at 1.02 s
        // 100 - 51 = 49, and by 2.02 s it would pass below 0.3, where it stops exactly.
        Do("wait 0.02");
        Assert.Equal(99, view.nearClipPlane, 0.01);
        Do("wait 1");
        Assert.Equal(49, view.nearClipPlane, 0.01);
        Do("wait 1");
        Assert.Equal(0.3f, view.nearClipPlane);
    }

    [Fact]
    public void AnEmptyFieldStartsABreakWhoseEndStartsTheNextWave()
    {
        Game.Start(2);
        GameManager manager = GameManager.GM;
        var spawner = One<SpawnManager>();
        Do("wait 0.02");
        Assert.True(manager.midWave);
        Do("wait 5");
        Assert.False(manager.midWave);
        Assert.Equal(1, manager.currentWave);
        Assert.Equal(3, spawner.EnetoSpawn);
        Assert.Equal(manager.spawnRate, spawner.timerOG);
        // One ticket lines up with the spawn point on x, and no tune has played yet.
        Assert.Single(GameObject.FindGameObjectsWithTag("Ticket"), t => t.transform.position.x == manager.spawnPoint.transform.position.x);
        Assert.Equal(0, Played("tune"));

        // Zeroing EnetoSpawn and destroying the creatures empties the field; within 3 s midWave is
        // true again and the tune plays once.
        spawner.EnetoSpawn = 0;
        foreach (var creature in Creatures())
            Object.Destroy(creature.gameObject);
        Do("wait 3");
        Assert.True(manager.midWave);
        Assert.Equal(1, Played("tune"));

        // rates[wave - 2] is the spawnRate NextWave sets for each wave; for example wave 4 reads
        // rates[2] = 2.5 and expects EnetoSpawn 12, three per wave number.
        float[] rates = { 3, 2.5f, 2.5f, 2, 2, 1.5f, 1.5f, 1.5f, 1 };
        for (int wave = 2; wave <= 10; wave++)
        {
            manager.NextWave();
            Assert.Equal(rates[wave - 2], manager.spawnRate);
            Assert.Equal(3 * wave, spawner.EnetoSpawn);
            Assert.Equal(manager.spawnRate, spawner.timerOG);
        }
    }

    [Fact]
    public void TheLastTwoSecondsOfABreakSpoutOneBallAFrameOfTheScarcestColour()
    {
        Game.Start(2);
        Transform fountain = GameObject.Find("BallRefillFountain").transform;
        // No fountain ball exists at 2.9 s; by 3.1 s there are five or six, and the first five
        // found cover each colour once.
        Do("wait 2.9");
        Assert.Empty(Object.FindObjectsOfType<pickMeUp>());
        Do("wait 0.2");
        pickMeUp[] balls = Object.FindObjectsOfType<pickMeUp>();
        Assert.Equal(new[] { "blue", "yellow", "white", "black", "red" }, balls.Take(5).Select(b => b.tag));
        Assert.InRange(balls.Length, 5, 6);
        Vector3 launch = balls.Last().GetComponent<Rigidbody>().velocity;
        // The newest ball's velocity equals forward * 300 * 0.02, a speed of 6 along the
        // fountain's facing, to three decimals.
        Assert.Equal(0, Vector3.Distance(fountain.forward * 300 * 0.02f, launch), 3);
        Assert.NotEqual(balls[0].GetComponent<Rigidbody>().velocity.x, launch.x, 2);
    }

    [Fact]
    public void SpawnManagerReleasesACreatureAtASpawnPointEveryTimerOGSecondsUntilItsCountRunsOut()
    {
        Game.Start(2);
        var spawner = One<SpawnManager>();
        Do("wait 1.02");
        EneMove first = Assert.Single(Creatures());
        Assert.Contains(GameObject.FindGameObjectsWithTag("Spawns"), s => Vector3.Distance(s.transform.position, first.transform.position) < 0.2f);
        Assert.Equal(1, Played("cry"));
        Assert.Equal(9, spawner.EnetoSpawn);

        // With one left, the second release lands between 3.92 s and 4.12 s, about 3 s after the
        // first, and none follows by 4.82 s once the count is spent.
        spawner.EnetoSpawn = 1;
        Do("wait 2.9");
        Assert.Single(Creatures());
        Do("wait 0.2");
        Assert.Equal(2, Creatures().Length);
        Assert.Equal(2, Played("cry"));
        Do("wait 0.7");
        Assert.Equal(2, Creatures().Length);
    }

    [Fact]
    public void ACreatureTakesItsColourAndAgeWalksAtThePlayerAndTurnsToStoneOnReachingIt()
    {
        Game.Start(2);
        var effect = One<VignetteAndChromaticAberration>();
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        Do("wait 1.04");
        One<SpawnManager>().enabled = false;
        EneMove creature = One<EneMove>();
        // Same order as BallTags, so myColorNumber picks both the mesh colour and the ball tag
        // that hurts the creature.
        Color[] colours = { Color.black, Color.white, Color.red, Color.blue, Color.yellow };
        Assert.All(creature.colorTheseMeshes, m => Assert.Equal(colours[creature.myColorNumber], m.material.GetColor("_Color")));
        // Old, Mid and any other tag map to speeds 2, 3 and 4, health 0.9, 0.6 and 0.3, and a
        // scream of their own.
        var (speed, health, scream) = creature.tag == "Old" ? (2f, 0.9f, "scream-old") : creature.tag == "Mid" ? (3f, 0.6f, "scream-mid") : (4f, 0.3f, "scream-young");
        Assert.Equal(speed, creature.enemySpeed);
        Assert.Equal(health, creature.health);
        Assert.Equal(1, Played(scream));

        float distance = Vector3.Distance(creature.transform.position, player.position);
        Do("wait 0.5");
        // A Mid creature at speed 3 must be 1.5 closer after 0.5 s, give or take 0.1.
        Assert.Equal(distance - speed * 0.5f, Vector3.Distance(creature.transform.position, player.position), 0.1);
        // A dot product above 0.9 means it faces within about 26 degrees of the player.
        Assert.True(Vector3.Dot(creature.transform.forward, (player.position - creature.transform.position).normalized) > 0.9f);
        // Seven more seconds let it reach the player: one statue sound, one hurt, intensity at
        // 0.2, and the creature sunk to y -4.5 or lower.
        Do("wait 7");
        Assert.Equal(1, Played("statue"));
        Assert.Equal(1, Played("hurt"));
        Assert.Equal(0.2f, effect.intensity);
        Assert.False(creature.turnToStone);
        Assert.True(creature.transform.position.y <= -4.5f);
        Vector3 statue = creature.transform.position;
        // A second later it has not moved and intensity is still 0.2, so a statue hurts only once.
        Do("wait 1");
        Assert.Equal(statue, creature.transform.position);
        Assert.Equal(0.2f, effect.intensity);
    }

    [Fact]
    public void OnlyAFiredBallOfTheCreaturesColourHurtsItAndTheWaveEndsOnceAllAreGone()
    {
        Game.Start(2);
        Do("wait 5.1");
        // With the spawner off, only the kills themselves keep the wave list current.
        One<SpawnManager>().enabled = false;
        Assert.False(GameManager.GM.midWave);
        EneMove creature = Creatures()[0];
        float health = creature.health;

        // A shot of the wrong colour leaves health unchanged.
        Pelt(creature, false);
        Assert.False(creature == null);
        Assert.Equal(health, creature.health);
        GameObject[] prefabs = GameManager.GM.ballPrefabs;
        // A ball of the right colour placed on the creature without being fired does no harm
        // either.
        Object.Instantiate(prefabs.First(p => p.name == BallTags[creature.myColorNumber]), creature.transform.position, Quaternion.identity);
        Do("wait 0.1");
        Assert.False(creature == null);
        Assert.Equal(health, creature.health);

        // A right shot takes off 0.3: Old goes from 0.9 to 0.6 with scale 0.6 and speed 3, Mid
        // goes from 0.6 to 0.3 with speed 4, and Young at 0.3 is destroyed.
        Pelt(creature, true);
        if (health > 0.5f)
        {
            Assert.Equal(health - 0.3f, creature.health, 0.001);
            Assert.Equal(creature.health, creature.transform.localScale.x);
            Assert.Equal(health > 0.8f ? 3 : 4, creature.enemySpeed);
        }
        else
            Assert.True(creature == null);

        // The 20-shot cap ends the loop if some creature never dies; 0.04 s after the last one is
        // gone, midWave turns true.
        for (int shots = 0; Creatures().Length > 0 && shots < 20; shots++)
            Pelt(Creatures()[0], true);
        Assert.Empty(Creatures());
        Do("wait 0.04");
        Assert.True(GameManager.GM.midWave);
    }

    [Fact]
    public void TheGunDrawsBallsIntoItsDrumSpinsItAndFiresTheHighest()
    {
        Game.Start(2);
        One<SpawnManager>().enabled = false;
        var gun = One<Guncontrol>();
        var laser = gun.laserPointer.GetComponent<MeshRenderer>();
        Do("wait 0.1");
        // The laser shows only while the right button is held.
        Assert.False(laser.enabled);
        GameObject first = Ball(new Vector3(0, -4.1f, 3));
        Do("mouse 1 down", "wait 0.02");
        Assert.True(laser.enabled);
        Assert.Same(first, gun.objToSuck);
        Do("wait 1");
        Assert.Equal(new[] { first }, gun.bullets);
        Assert.Equal(0.375f, first.transform.localScale.x);
        Assert.True(first.GetComponent<Rigidbody>().isKinematic);

        // A ball already shrunk to shrinkAmount is destroyed instead of joining bullets.
        GameObject tiny = Ball(new Vector3(0, -4.1f, 3));
        tiny.transform.localScale = gun.shrinkAmount;
        Do("wait 1");
        Assert.True(tiny == null);
        Assert.Single(gun.bullets);

        // Three loads make four, so the fifth ball stays on the floor at y -4.1: the drum holds
        // four.
        Load();
        Load();
        Load();
        GameObject fifth = Ball(new Vector3(0, -4.1f, 3));
        Do("wait 1");
        Assert.Equal(4, gun.bullets.Count);
        Assert.Equal(-4.1f, fifth.transform.position.y);
        Do("mouse 1 up", "wait 0.02");
        Assert.False(laser.enabled);
        Assert.Equal(1, Played("gun-release"));

        Vector3 slot = gun.bulletSlots[0].transform.localPosition;
        // One frame of scroll input raises rotationSpeed to rotationSpeedOG + 100 and moves slot
        // 0.
        Do("axis Mouse ScrollWheel 1", "wait 0.02", "axis Mouse ScrollWheel 0");
        Assert.Equal(gun.rotationSpeedOG + 100, gun.rotationSpeed);
        Assert.NotEqual(slot, gun.bulletSlots[0].transform.localPosition);

        GameObject[] held = gun.bullets.ToArray();
        // Exactly one ball leaves bullets, none left is higher than it, and it turns non-kinematic
        // and is marked beingShot, moving along the gun's forward.
        Do("click 0");
        GameObject fired = Assert.Single(held.Except(gun.bullets));
        Assert.All(gun.bullets, b => Assert.True(b.transform.position.y <= fired.transform.position.y));
        Assert.True(fired.GetComponent<pickMeUp>().beingShot);
        Assert.False(fired.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(1, Vector3.Dot(fired.GetComponent<Rigidbody>().velocity.normalized, gun.transform.forward), 3);
    }

    [Fact]
    public void AHitRampsTheAberrationAndPast08ThePlayerDiesThenReturnsToTheTitle()
    {
        Game.Start(2);
        var player = One<PlayerScript>();
        var effect = One<VignetteAndChromaticAberration>();
        // One hit adds 0.2 (the statue test goes from 0 to 0.2), taking 0.8 to 1; frames run 0.02
        // s each, capped at 500, which is 10 s.
        effect.intensity = 0.8f;
        var aberration = new List<float>();
        var intensity = new List<float>();
        for (int frame = 0; frame < 500 && !player.isDead; frame++)
        {
            Do("wait 0.02");
            aberration.Add(effect.chromaticAberration);
            intensity.Add(effect.intensity);
        }
        Assert.True(player.isDead);
        // Some frame shows aberration strictly between 0.2 and 1 and the peak is 1, so it climbs
        // over several frames instead of jumping.
        Assert.Contains(aberration, a => a > 0.2f && a < 1);
        Assert.Equal(1, aberration.Max());
        Assert.Contains(1f, intensity);
        Assert.False(player.GetComponent<RigidbodyFirstPersonController>().enabled);
        // up.x near 1 means the player lies on its side, rolled so that its up points along world
        // x.
        Assert.Equal(1, player.transform.up.x, 3);

        // After 19 s it is still the game scene; 4 s more and the title is back.
        Do("wait 19");
        One<PlayerScript>();
        Do("wait 4");
        One<TitleScript>();
    }

    [Fact]
    public void ATicketComesOnceABreakLastsItsTimerAndHealsOnTouch()
    {
        Game.Start(2);
        var effect = One<VignetteAndChromaticAberration>();
        One<SpawnManager>().enabled = false;
        Do("wait 0.1");
        Assert.Single(GameObject.FindGameObjectsWithTag("Ticket"));
        Do("wait 1");
        Assert.True(GameManager.GM.midWave);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Ticket"));

        // The break ends; the field is still empty, so the next one begins with a new ticket.
        effect.intensity = 0.2f;
        // Walking right for 0.9 s carries the player into the new ticket, which takes intensity
        // from 0.2 to 0 and plays powerup once.
        Do("wait 4", "axis Horizontal 1", "wait 0.9");
        Assert.Equal(0, effect.intensity);
        Assert.Equal(1, Played("powerup"));
    }

    [Fact]
    public void TheWaveScreenSlidesAndFadesInDuringABreakThenFadesSlidesBackAndTurnsOff()
    {
        Game.Start(2);
        var canvas = One<Canvas>();
        var wave = GameObject.Find("WaveText");
        // At 1 s the canvas sits at plane distance 600 with the wave text transparent; at 3 s it
        // shows WAVE 1 and the story line at alpha 0.5 to 1; at 8 s the canvas is off and back at
        // 1000.
        Do("wait 1");
        Assert.Equal(600, canvas.planeDistance, 0.1);
        Assert.Equal(0, wave.GetComponent<CanvasRenderer>().GetAlpha());
        Do("wait 2");
        Assert.Equal("WAVE 1", wave.GetComponent<Text>().text);
        Assert.Equal("Every day they waved goodbye...", GameObject.Find("StoryText").GetComponent<Text>().text);
        Assert.InRange(wave.GetComponent<CanvasRenderer>().GetAlpha(), 0.5f, 1);
        Do("wait 5");
        Assert.False(canvas.enabled);
        Assert.Equal(1000, canvas.planeDistance);
    }

    [Fact]
    public void ThePlayerBreathesWhileRunningAndJumpsOnlyFromTheGround()
    {
        Game.Start(2);
        // Shift alone plays no breathing; shift with forward input plays it once.
        Do("hold LeftShift", "wait 0.1");
        Assert.Equal(0, Played("breathing"));
        Do("axis Vertical 1", "wait 0.1");
        Assert.Equal(1, Played("breathing"));
        Do("release LeftShift", "axis Vertical 0", "press Space");
        Assert.Equal(1, Played("jump"));
        // Raised 3 units, the player is off the ground, so the second Space plays no jump.
        GameObject.FindGameObjectWithTag("Player").transform.position += new Vector3(0, 3, 0);
        Do("press Space");
        Assert.Equal(1, Played("jump"));
    }

    [Fact]
    public void AFiredBallThatHitsTheGroundNoLongerHurts()
    {
        Game.Start(2);
        Do("wait 0.1");
        var gun = One<Guncontrol>();
        var ball = Load().GetComponent<pickMeUp>();
        // Pointing the gun slightly down sends the shot into the ground within 0.5 s, after which
        // beingShot is false.
        gun.transform.rotation = Quaternion.LookRotation(new Vector3(0, -0.1f, 1));
        Do("click 0");
        Assert.True(ball.beingShot);
        Do("wait 0.5");
        Assert.False(ball.beingShot);
    }
}
