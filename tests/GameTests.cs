/*
 * Plays the game through the text commands of Program.Run, one fact per job of the game, and
 * checks the scene's objects, scripts and labels after each step. Play seeds the random generator
 * and builds a fresh scene, then feeds commands. Each command advances the stub engine's frames,
 * so every time, HP and ammo figure below counts 60 frames per second at timeScale 1. Because all
 * the state is static, the tests run one at a time, and every test starts with Play.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One short test a job of the game, played through the example's scene and commands.</summary>
public class GameTests
{
    // Random seeds whose first three spawns are all jeeps, or all motorbikes.
    const int Jeeps = 3, Motos = 6;

    static HeroController Hero { get { return Script<HeroController>("Hero"); } }
    static CarController Car { get { return Script<CarController>("Car"); } }
    static GameObject[] Enemies { get { return GameObject.FindGameObjectsWithTag("Enemy"); } }

    /// <summary>
    /// The seed is set before the scene is built, so the same seed gives the same spawn order every
    /// time.
    /// </summary>
    static void Play(int seed, params string[] commands)
    {
        UnityEngine.Random.InitState(seed);
        GameScene.Build();
        Run(commands);
    }

    static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Assert.DoesNotContain("commands:", Program.Run(command));
    }

    static T Script<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static string Label(string name)
    {
        return Script<Text>(name).text;
    }

    static float EnemyHp(GameObject enemy)
    {
        // Jeeps carry EnemyController and motorbikes EnemyControllerMoto. The ?. falls through to
        // the moto script only when GetComponent gives a real null.
        return enemy.GetComponent<EnemyController>()?.HP ?? enemy.GetComponent<EnemyControllerMoto>().HP;
    }

    static GameObject Rightmost()
    {
        // Picks the enemy with the largest world x. With no enemies, Last throws and the test
        // fails.
        return Enemies.OrderBy(enemy => enemy.transform.position.x).Last();
    }

    /// <summary>Clicks the pixel that the screen prints for the enemy.</summary>
    static void Click(GameObject enemy, float seconds = 0)
    {
        Vector3 pixel = Camera.main.WorldToScreenPoint(enemy.transform.position);
        // The invariant culture keeps a decimal point in the numbers, whatever the machine's
        // locale, so the command parser sees "960.5" and not "960,5".
        Run(FormattableString.Invariant($"click {pixel.x} {pixel.y} {seconds}"));
    }

    /// <summary>Frame by frame, at most the seconds given, until the condition holds.</summary>
    static void Until(Func<bool> condition, float seconds)
    {
        // The condition is checked before each frame, so if it already holds no frame runs. A
        // limit of 10 s allows at most 600 single frames of "wait 0".
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < seconds * 60, "not within " + seconds + " s");
            Run("wait 0");
        }
    }

    static SpawnedUIElement[] Popups(string text)
    {
        // Popups are matched by the text of their Frame/Text child, so several on screen with the
        // same amount are all returned.
        return UnityEngine.Object.FindObjectsOfType<SpawnedUIElement>().Where(p => p.transform.Find("Frame/Text").GetComponent<Text>().text == text).ToArray();
    }

    [Fact]
    public void NewGameWaitsPausedUntilStart()
    {
        // Before "start" three seconds pass with no spawn, the distance stays "0" and the light's
        // AudioSource is off. All of these change once the start button is gone.
        Play(Jeeps, "wait 3");
        Assert.Empty(Enemies);
        Assert.Equal("0", Label("DistanceInfo"));
        Assert.False(Script<AudioSource>("Directional Light").enabled);
        Run("start");
        Assert.Null(GameObject.Find("NewGameLayer"));
        Assert.True(Script<AudioSource>("Directional Light").enabled);
        Run("wait 2");
        Assert.Equal("2", Label("DistanceInfo"));
        Assert.Single(Enemies);
        // The start button is removed on use, so a second "start" is refused with this reply.
        Assert.StartsWith("no start button", Program.Run("start"));
    }

    [Fact]
    public void EnemiesComeOneSecondAfterStartThenEveryFour()
    {
        // At 0.95 s after start there is no enemy yet, and the first one appears at exactly 1 s.
        // The next is due 4 s later, so at 4.9 s there is still one and at 5.0 s there are two.
        Play(Jeeps, "start", "wait 0.95");
        Assert.Empty(Enemies);
        Run("wait 0.05");
        var jeep = Assert.Single(Enemies);
        Assert.Equal("Enemy(Clone)", jeep.name);
        float y = jeep.transform.position.y;
        Assert.InRange(y, 0.8f - 2, 0.8f + 2 / 2.3f);
        // The sorting order grows as the jeep sits lower. For example, y = -0.5 gives 300 + 50 =
        // 350, so lower enemies draw in front of higher ones.
        Assert.Equal(300 + (int)(y * -1 * 100), jeep.transform.Find("EnemyBody").GetComponent<SpriteRenderer>().sortingOrder);
        Run("wait 3.9");
        Assert.Single(Enemies);
        Run("wait 0.1");
        Assert.Equal(2, Enemies.Length);
        // A second game with the other seed, to show that its first spawn is a motorbike.
        Play(Motos, "start", "wait 1");
        Assert.Equal("EnemyMoto(Clone)", Assert.Single(Enemies).name);
    }

    [Fact]
    public void JeepShootsTheHeroAtMinusFiveThenTheWheelsInOrderWhileHeHides()
    {
        Play(Jeeps, "start", "wait 2");
        var jeep = Assert.Single(Enemies);
        var bar = (RectTransform)GameObject.Find("HpCanvas(Clone)").transform.Find("HpBar");
        Vector3 pixel = Camera.main.WorldToScreenPoint(jeep.transform.position);
        // The HP bar sits at the jeep's screen pixel measured from the screen centre: 960 and 540
        // are half of the stub's 1920 by 1080.
        Assert.Equal(pixel.x - 960, bar.anchoredPosition.x, 0.01);
        Assert.Equal(pixel.y - 540, bar.anchoredPosition.y, 0.01);
        Until(() => Hero.MainHp < 100, 10);
        // The jeep fires its first shot when it reaches x = -5, and each hit costs the hero 1.75.
        Assert.Equal(-5, jeep.transform.position.x, 0.05);
        Assert.Equal(100 - 1.75f, Hero.MainHp);
        Run("wait 3.5");
        // After 3.5 s more, eleven hits have landed: the first plus ten more, 100 - 19.25 = 80.75.
        Assert.Equal(100 - 11 * 1.75f, Hero.MainHp, 0.001);
        // Walking right for 0.4 s and pressing W hides the hero in the cab. The jeep then empties
        // wheel 0 before it touches wheel 1, and wheel 1 before wheel 2. Meanwhile the cab heals
        // the hero back to 100.
        Run("key D 0.4", "key W 0.1");
        Until(() => Car.GetWheelHp(0) == 0, 10);
        Assert.Equal(30, Car.GetWheelHp(1));
        Run("wait 1");
        Assert.True(Car.GetWheelHp(1) < 30);
        Assert.Equal(30, Car.GetWheelHp(2));
        Assert.Equal(100, Hero.MainHp);
    }

    [Fact]
    public void MotoComesTwiceAsFastAndShootsTheTankThenTheHeroThenTheWheels()
    {
        Play(Motos, "start");
        // A motorbike's first hit lands on the fuel tank within 6 s, for 0.75. Only once the tank
        // is at 0 does the engine lose HP, and the hero is still untouched.
        Until(() => Car.GetFuilHp() < 30, 6);
        Assert.Equal(30 - 0.75f, Car.GetFuilHp());
        Until(() => Car.GetFuilHp() == 0, 10);
        Assert.True(Car.GetEngineHp() < 50);
        Assert.Equal(100, Hero.MainHp);
        Run("wait 1");
        Assert.True(Hero.MainHp < 100);
        // Every hit on the hero is also 0.75, so the HP lost must be a whole multiple of it.
        Assert.Equal(0, (100 - Hero.MainHp) % 0.75f, 0.001);
        Run("key D 0.4", "key W 0.1", "wait 1");
        Assert.True(Car.GetWheelHp(0) < 30);

        // Destroyed at x = -5 beside a stopped truck: the wreck shoots no more and its HP bar goes.
        Play(Motos, "start");
        Car.SetFuil(-50);
        Until(() => Car.GetFuilHp() < 30, 3);
        var moto = Assert.Single(Enemies);
        var bar = GameObject.Find("HpCanvas(Clone)");
        // Weapon 2 is selected, and each click in the loop is one shot until the moto's HP reaches
        // 0.
        Run("key Alpha2 0.1");
        while (EnemyHp(moto) > 0)
            Click(moto);
        float tank = Car.GetFuilHp();
        Run("wait 1");
        // With the moto destroyed, the tank keeps its HP for a full second, so the wreck fires no
        // more.
        Assert.Equal(tank, Car.GetFuilHp());
        Assert.False(bar.activeSelf);
        Run("wait 0.1");
        // The HP bar is hidden at once and destroyed within 0.1 s. A destroyed object converts to
        // false.
        Assert.False(bar);
    }

    [Fact]
    public void ClickOnAnEnemySpendsARoundAndHurtsByTheWeapon()
    {
        Play(Jeeps, "start", "wait 8");
        var jeep = Rightmost();
        Click(jeep);
        // Weapon 0 spends one of its 300 rounds and takes 5 from a jeep that had 105.
        Assert.Equal(299, Hero.ammo[0]);
        Assert.Equal(100, EnemyHp(jeep));
        Run("key Alpha2 0.1");
        Click(jeep);
        // Weapon 1 spends one of 20 rounds and takes 10, leaving 90.
        Assert.Equal(19, Hero.ammo[1]);
        Assert.Equal(90, EnemyHp(jeep));
        Run("key Alpha3 0.1");
        // Weapon 3 held for 0.5 s fires repeatedly at 6 per shot. For example, 7 shots leave 90 -
        // 42 = 48.
        Click(jeep, 0.5f);
        int shots = 20 - Hero.ammo[2];
        Assert.True(shots > 5);
        Assert.Equal(90 - 6 * shots, EnemyHp(jeep));
        Run("key Alpha1 0.1");
        Assert.Equal(0, Hero.GetHeroGun());
    }

    [Fact]
    public void NoShotWhilePausedOutOfAmmoFacingRightOrHidingAndAMissSpendsTheRound()
    {
        // A click before "start" spends no round.
        Play(Jeeps, "click 960 540");
        Assert.Equal(300, Hero.ammo[0]);
        // The click near the top right corner hits no enemy, yet it still spends a round while the
        // jeep keeps its 105.
        Run("start", "wait 8", "click 1900 1000");
        var jeep = Rightmost();
        Assert.Equal(299, Hero.ammo[0]);
        Assert.Equal(105, EnemyHp(jeep));
        Assert.Single(GameObject.FindGameObjectsWithTag("Respawn"));
        // With the magazine at 0, a click fires nothing and the count stays at 0.
        Hero.ammo[0] = 0;
        Click(jeep);
        Assert.Equal(0, Hero.ammo[0]);
        Hero.ammo[0] = 5;
        // Facing right after walking right, the hero fires no shot.
        Run("key D 0.1");
        Click(jeep);
        Assert.Equal(5, Hero.ammo[0]);
        // Hiding in the cab blocks shooting and adds 10 rounds, so 5 becomes 15.
        Run("key D 0.3", "key W 0.1");
        Click(jeep);
        Assert.Equal(15, Hero.ammo[0]);
        Assert.Equal(105, EnemyHp(jeep));
        // A later click on a collider that is no enemy makes that held shot a miss.
        var crate = new GameObject("Crate", typeof(BoxCollider));
        crate.transform.position = new Vector3(0, 4, 0);
        Click(crate);
        // Leaving the cab with S and turning left with A lets the held shot go. It spends one
        // round, 15 to 14, and the jeep is still at 105.
        Run("key S 0.1", "key A 0.1");
        Assert.Equal(14, Hero.ammo[0]);
        Assert.Equal(105, EnemyHp(jeep));
    }

    [Fact]
    public void WalkingTurnsTheHeroAndOffTheBedHeFallsAndTheGameEnds()
    {
        // The hero starts at x = 3. Walking left 0.4 s brings him to 2 and walking right 0.8 s
        // brings him to 4, the same 2.5 units per second both ways. localScale.x is 1 when facing
        // left and -1 when facing right.
        Play(Jeeps, "start", "key A 0.4");
        Assert.Equal(2, Hero.transform.position.x, 0.01);
        Assert.Equal(1, Hero.transform.localScale.x);
        Run("key D 0.8");
        Assert.Equal(4, Hero.transform.position.x, 0.01);
        Assert.Equal(-1, Hero.transform.localScale.x);
        // One more second to the right takes him past the bed's edge: gravity turns on and the
        // truck's moving imitation stops. A second later he has fallen to y ≤ 0, time is frozen
        // and the end screen is shown.
        Run("key D 1");
        Assert.True(Hero.GetComponent<Rigidbody>().useGravity);
        Assert.False(Script<ImitationOfMooving>("CarSpr").enabled);
        Run("wait 1");
        Assert.True(Hero.transform.position.y <= 0);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("EndOfGame"));
    }

    [Fact]
    public void HidingInTheCabGivesRoundsAndHealsToAHundred()
    {
        Play(Jeeps, "start");
        // The test waits until the hero is below 85, so the heal can be measured before the 100
        // cap.
        Until(() => Hero.MainHp < 85, 15);
        Run("key D 0.4", "key W 0.5");
        Assert.True(Hero.isHealing);
        Assert.Equal(310, Hero.ammo[0]);
        Assert.Equal(0.2f, Hero.GetComponent<SpriteRenderer>().color.a);
        float hp = Hero.MainHp;
        Run("wait 0.5");
        // In the cab the hero heals 5 in 0.5 s, that is 10 per second. Three more seconds reach
        // the 100 cap and stay there.
        Assert.Equal(hp + 5, Hero.MainHp);
        Run("wait 3");
        Assert.Equal(100, Hero.MainHp);
        Run("key S 0.1");
        Assert.False(Hero.isHealing);
        Assert.Equal(1, Hero.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void UpgradeAtTheBackStartsTheTruckGunOnTheRightmostEnemyPastMinusTen()
    {
        // Walking left 1 s and pressing W reaches the back of the truck, where the upgrade button
        // appears. Using it removes the button and adds the truck gun.
        Play(Jeeps, "start", "key A 1", "key W 0.1");
        Assert.NotNull(GameObject.Find("UpgradeBack"));
        Run("upgrade");
        Assert.Null(GameObject.Find("UpgradeBack"));
        Assert.NotNull(GameObject.Find("CarGun"));
        var jeep = Rightmost();
        Until(() => jeep.transform.position.x > -10, 5);
        Assert.Equal(105, EnemyHp(jeep));
        Run("wait 2");
        // Once the rightmost jeep is past x = -10, the truck gun takes 10 from it within 2 s and
        // leaves the other enemies at 105.
        Assert.Equal(105 - 10, EnemyHp(jeep));
        Assert.All(Enemies.Where(enemy => enemy != jeep), enemy => Assert.Equal(105, EnemyHp(enemy)));
        Run("key W 0.1");
        // After the upgrade, the back of the truck no longer offers the button.
        Assert.Null(GameObject.Find("UpgradeBack"));
        Assert.StartsWith("no upgrade button", Program.Run("upgrade"));
    }

    [Fact]
    public void TruckSpeedFuelAndSpritesFollowTheDamage()
    {
        Play(Jeeps, "start", "wait 3");
        Assert.InRange(Car.GetCarSpeed(), 490, 500);
        // A sound truck runs at 490 to 500 and burns 0.1 fuel per second: 50 - 0.3 = 49.7 after 3
        // s.
        Assert.Equal(50 - 0.1 * 3, Car.GetFuiLCount(), 0.02);
        Car.AddHp(-30, 0);
        Run("wait 3");
        // With wheel 0 at 0 the speed drops to between 333.3 and 340. The lower bound equals 500 ×
        // 2/3.
        Assert.InRange(Car.GetCarSpeed(), 333.3, 340);
        Assert.Equal("Car/wheel_dead", Car.Wheels[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Car/truck_body_dam2", Script<SpriteRenderer>("CarSpr").sprite.name);
        Assert.Null(GameObject.Find("fuel_drops_vfx"));
        Car.AddHp("fuil", -30);
        Car.AddHp("engine", -50);
        float fuel = Car.GetFuiLCount();
        Run("wait 1");
        // A damaged tank and engine raise the burn to 1.1 per second. The leak and smoke effects
        // appear, and the body sprite changes to its next damage stage.
        Assert.Equal(fuel - 1.1, Car.GetFuiLCount(), 0.02);
        Assert.NotNull(GameObject.Find("fuel_drops_vfx"));
        Assert.NotNull(GameObject.Find("Engine_smoke"));
        Assert.Equal("EngineOut", Script<Animator>("EngineSprAnim").state);
        Assert.Equal("Car/truck_body_dam0", Script<SpriteRenderer>("CarSpr").sprite.name);
        Car.SetFuil(-50);
        Run("wait 5");
        // With the fuel set 50 lower, the truck slows to a stop within 5 s.
        Assert.InRange(Car.GetCarSpeed(), 0, 0.1);
    }

    [Fact]
    public void DestroyedEnemyExplodesDropsLootDriftsBackAndIsGoneAfterItsAnimation()
    {
        Play(Jeeps, "start");
        Car.AddHp("fuil", -30);
        Run("wait 8", "key Alpha2 0.1");
        var jeep = Rightmost();
        var bar = GameObject.Find("HpCanvas(Clone)");
        float fuel = 0;
        while (EnemyHp(jeep) > 0)
        {
            fuel = Car.GetFuiLCount();
            Click(jeep);
        }
        Assert.Equal("EnemyDestroed", jeep.GetComponent<Animator>().state);
        // The last click spends one frame of the 1.1 per second leak and adds the 7 of fuel loot.
        Assert.Equal(fuel - 1.1 / 60 + 7, Car.GetFuiLCount(), 0.01);
        var loot = Assert.Single(Popups("+7"));
        Assert.Equal("drop_fuel", loot.transform.Find("Frame/Image").GetComponent<Image>().sprite.name);
        Assert.False(bar.activeSelf);
        float x = jeep.transform.position.x;
        Run("wait 1");
        Assert.True(jeep);
        // The wreck drifts 5.5 to 6.1 units back in its first second and is gone 0.05 s later,
        // together with its HP bar.
        Assert.InRange(x - jeep.transform.position.x, 5.5, 6.1);
        Run("wait 0.05");
        Assert.False(jeep);
        Assert.False(bar);
    }

    [Fact]
    public void EveryHitAndHealShowsItsAmountInItsColourForAMoment()
    {
        Play(Jeeps, "start", "wait 8");
        Click(Rightmost());
        var hit = Assert.Single(Popups("-5"));
        // The "-5" hit popup is red and disappears within a second. The cab's heal popup "1" is
        // green.
        Assert.Equal(new Color(0.87f, 0, 0), hit.transform.Find("Frame/Text").GetComponent<Text>().color);
        Run("wait 1");
        Assert.False(hit);
        Until(() => Hero.MainHp < 100, 3);
        Run("key D 0.4", "key W 0.1", "wait 0.2");
        var heal = Popups("1").First();
        Assert.Equal(new Color(0.2144882f, 0.6603774f, 0.1401745f), heal.transform.Find("Frame/Text").GetComponent<Text>().color);
    }

    [Fact]
    public void HudShowsHpFuelConditionAmmoSpeedAndSeconds()
    {
        Play(Jeeps, "start", "wait 2", "click 1900 1000");
        Assert.Equal("2", Label("DistanceInfo"));
        Assert.Equal("100", Label("HP"));
        // The fuel label is rounded to one decimal and followed by a fixed suffix.
        Assert.Equal(Math.Round(Car.GetFuiLCount(), 1) + " Л", Label("Fuil"));
        Assert.Equal("299", Label("Ammo1"));
        Assert.Equal("20", Label("Ammo3"));
        // The needle's angle falls as the speed rises. For example, speed 495 gives 360 - 207.9 +
        // 105 = 257.1 degrees.
        Assert.Equal(360 - 210 * Car.GetCarSpeed() / 500 + 105, Script<UIController>("HUD").Arrow.transform.localRotation.eulerAngles.z, 0.1);
        Car.AddHp(-30, 1);
        Run("wait 0");
        // After AddHp(-30, 1) and one frame, the "Damaged" label reads "80".
        Assert.Equal("80", Label("Damaged"));
    }

    [Fact]
    public void GameOverShowsTheSecondsAndRestartResetsAndPlaysOn()
    {
        // Standing outside the cab for 40 s lets the enemies bring the hero to 0. Time then
        // freezes, and the info label repeats the seconds held out.
        Play(Jeeps, "start", "click 1900 1000", "key A 0.4", "wait 40");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("0", Label("HP"));
        Assert.Equal("Вы продержались секунд: " + Label("DistanceInfo"), Label("Info"));
        // The restart clears the enemies, the Respawn-tagged objects and the end screen. It also
        // restores the hero's HP, ammo and place, and the truck's wheels and tank, and play
        // continues.
        Run("restart");
        Assert.Empty(Enemies);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Respawn"));
        Assert.Null(GameObject.Find("EndOfGame"));
        Assert.Equal(100, Hero.MainHp);
        Assert.Equal(new[] { 300, 20, 20 }, Hero.ammo);
        Assert.Equal(3, Hero.transform.position.x);
        Assert.Equal(2, Hero.transform.position.y);
        Assert.Equal(30, Car.GetWheelHp(0));
        Assert.Equal(30, Car.GetFuilHp());
        Run("wait 4");
        Assert.Equal("4", Label("DistanceInfo"));
        Assert.NotEmpty(Enemies);
    }

    [Fact]
    public void BackgroundLayersScrollAtTruckSpeedAndWrapWhileTheTruckBobs()
    {
        Play(Jeeps, "start", "wait 3");
        string[] layers = { "Back", "Back1", "Back2" };
        // The nearest layer moves speed / 50 units per frame and the farther ones 0.3 and 0.1 of
        // that. For example, speed 495 gives 0.165, 0.0495 and 0.0165 per frame.
        float step = Car.GetCarSpeed() / 50 * Time.deltaTime;
        float[] before = layers.Select(layer => GameObject.Find(layer + "_0").transform.position.x).ToArray();
        Run("wait 0");
        float[] factors = { 1, 0.3f, 0.1f };
        for (int i = 0; i < 3; i++)
            Assert.Equal(step * factors[i], before[i] - GameObject.Find(layers[i] + "_0").transform.position.x, 0.0001);
        Run("wait 10");
        foreach (var layer in layers)
        {
            float[] tiles = { GameObject.Find(layer + "_0").transform.position.x, GameObject.Find(layer + "_1").transform.position.x };
            // After 10 s each layer's two tiles are still 20 apart and within -20 to 41, so they
            // wrap around rather than run off.
            Assert.Equal(20, Math.Abs(tiles[0] - tiles[1]), 0.1);
            Assert.All(tiles, x => Assert.InRange(x, -20, 41));
        }
        float y = Script<SpriteRenderer>("CarSpr").transform.localPosition.y;
        Run("wait 0.1");
        Assert.NotEqual(y, Script<SpriteRenderer>("CarSpr").transform.localPosition.y);
        // The truck sprite bobs: its local y changes within 0.1 s and stays within ±0.021.
        Assert.InRange(Script<SpriteRenderer>("CarSpr").transform.localPosition.y, -0.021, 0.021);
    }

    [Fact]
    public void KeypadZoomStaysWithinFourAndTheMaximumAndANearEnemyZoomsOut()
    {
        Play(Jeeps, "key KeypadMinus 1");
        // Zoom changes 0.6 per second: minus for 1 s gives 4.6 and plus for 1 s gives 4 again.
        // Further plus stays at 4, and 3.5 s of minus stops near 5.84, not 6.1.
        Assert.Equal(4.6, Camera.main.orthographicSize, 0.001);
        Run("key KeypadPlus 1");
        Assert.Equal(4, Camera.main.orthographicSize, 0.001);
        Run("key KeypadPlus 1");
        Assert.InRange(Camera.main.orthographicSize, 3.99, 4.001);
        Run("key KeypadMinus 3.5");
        Assert.InRange(Camera.main.orthographicSize, 5.84, 5.85);
        Play(Jeeps, "start", "wait 7");
        // Seven seconds into a game a jeep is near, and the camera's size lies between 4.5 and the
        // maximum.
        Assert.InRange(Camera.main.orthographicSize, 4.5, 5.84);
    }

    [Fact]
    public void HandPoseFollowsThePointer()
    {
        Play(Jeeps, "mouse 100 100");
        // A pointer low on the screen gives pose hand_1 and a 35° weapon. A pointer high gives
        // hand_0 and 0°.
        Assert.Equal("hand_1", Hero.HandRender.sprite.name);
        Assert.Equal(35, Hero.Weapon.localRotation.eulerAngles.z, 0.01);
        Run("mouse 100 900");
        Assert.Equal("hand_0", Hero.HandRender.sprite.name);
        Assert.Equal(0, Hero.Weapon.localRotation.eulerAngles.z, 0.01);
    }

    [Fact]
    public void DebugKeysMoveEveryEnemy()
    {
        Play(Jeeps, "start", "wait 5.1");
        var jeep = Rightmost();
        Vector3 start = jeep.transform.position;
        Run("key H 1");
        // Holding H for 1 s leaves the jeep's x where it was.
        Assert.Equal(start.x, jeep.transform.position.x, 0.01);
        float[] heights = Enemies.Select(enemy => enemy.transform.position.y).ToArray();
        Run("key U 1");
        // U raises every enemy by 1 in one second, J lowers the jeep back to its start height, and
        // K moves it 2 to the right.
        Assert.Equal(heights.Select(y => y + 1), Enemies.Select(enemy => enemy.transform.position.y), (a, b) => Math.Abs(a - b) < 0.01);
        Run("key J 1");
        Assert.Equal(start.y, jeep.transform.position.y, 0.01);
        float x = jeep.transform.position.x;
        Run("key K 1");
        Assert.Equal(x + 2, jeep.transform.position.x, 0.02);
    }
}
