// The host's part of the scene: builds in code the objects and prefabs that the scripts look up or are
// handed, with blank placeholder art, as the engine would load them from the scene and Resources.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Replaces any scene built before with a new one and runs its first frame, so that every
    /// script has started and the game waits behind the new-game panel.
    /// </summary>
    public static void Build()
    {
        // Clears the objects of any earlier build first, so that the name and tag lookups used by
        // the scripts and by Program meet only the objects made below.
        PlayerLoop.Reset();
        var camera = Make("Main Camera", null, 1, 1.5f, typeof(Camera));
        // Camera.main returns only an enabled camera with this tag, and Program reads Camera.main
        // for the zoom and the click pixels, so without the tag those reads would get null.
        camera.tag = "MainCamera";
        // Make always sets z to 0, so the camera is moved back here; screen rays start at the
        // camera's position and run along +z towards the boxes at z 0.
        camera.transform.localPosition = new Vector3(1, 1.5f, -10);
        // The view is 2 × 4 = 8 units high, so a point 1 unit above the camera's y of 1.5 lands at
        // viewport y 0.5 + 1/8 = 0.625.
        camera.GetComponent<Camera>().orthographicSize = 4;
        Make("Directional Light", null, 0, 0, typeof(AudioSource)).GetComponent<AudioSource>().enabled = false;

        var back = Make("Back", null, 0, 0, typeof(BackController)).GetComponent<BackController>();
        // Each layer gets two tiles: Back at y -1 scaled 3 high, Back1 at 1.5 and 4 high, Back2 at
        // 3.5 and 5 high.
        back.Back = Layer(back.transform, "Back", -1, 3);
        back.Back1 = Layer(back.transform, "Back1", 1.5f, 4);
        back.Back2 = Layer(back.transform, "Back2", 3.5f, 5);

        var car = Make("Car", null, 3, 1, typeof(CarController)).GetComponent<CarController>();
        var body = SpriteObject("CarSpr", car.transform, 0, 0, "Car/truck_body_dam3");
        var engine = SpriteObject("EngineSpr", car.transform, 2.4f, 0, "Car/engine");
        var engineOut = SpriteObject("EngineSprAnim", car.transform, 2.4f, 0, "Car/engine_out");
        // Program reports the engine as out only while this renderer is enabled, so it starts
        // disabled.
        engineOut.enabled = false;
        engineOut.gameObject.AddComponent<Animator>();
        var tank = SpriteObject("FuilSpr", car.transform, 1.2f, -0.4f, "Car/fuel_tank");
        // Program reports smoke and a leak for as long as these two objects are found by name.
        SpriteObject("Engine_smoke", car.transform, 2.4f, 0.6f, "Car/smoke");
        SpriteObject("fuel_drops_vfx", car.transform, 1.2f, -0.7f, "Car/fuel_drops");
        // Three wheels under the truck at x -2, 0.2 and 2.2, named Wheel0 to Wheel2 by their
        // index.
        car.Wheels = new[] { -2f, 0.2f, 2.2f }.Select((x, i) => SpriteObject("Wheel" + i, car.transform, x, -0.8f, "Car/wheel").transform).ToArray();
        car.WheelsSpr = new[] { Art("Car/wheel"), Art("Car/wheel_dead") };
        car.FuilSpr = new[] { Art("Car/fuel_tank"), Art("Car/fuel_tank_leak") };
        // The bobbing script sits on the body yet moves a list that includes the body itself, both
        // engine sprites and the tank.
        body.gameObject.AddComponent<ImitationOfMooving>().Objects = new[] { body.transform, engine.transform, engineOut.transform, tank.transform };
        // Program prints "car gun on" while this object is found.
        SpriteObject("CarGun", car.transform, -2.5f, 0.9f, "Car/gun").gameObject.AddComponent<CarGunController>().gameObject.AddComponent<Animator>();

        var hero = Make("Hero", null, 3, 2, typeof(HeroController), typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody)).GetComponent<HeroController>();
        // Program prints the hero's position; with gravity on, the stub's Rigidbody step would add
        // 9.81 units/s of fall speed every second.
        hero.GetComponent<Rigidbody>().useGravity = false;
        hero.HandRender = SpriteObject("Hand", hero.transform, 0, 0.2f, "hand_0");
        // Hand, weapon and fire are nested, so each offset is local to its parent and the fire
        // follows the weapon wherever the hand moves.
        hero.Weapon = SpriteObject("Weapon", hero.HandRender.transform, -0.29f, 0.09f, "weapon_0").transform;
        hero.WeaponFire = SpriteObject("Fire", hero.Weapon, -0.216f, 0.024f, "weapon_fire").gameObject;
        hero.WeaponFire.AddComponent<Animator>();
        hero.HandsSpr = new[] { Art("hand_0"), Art("hand_1") };
        // Three weapon sprites match the three names Program prints for GetHeroGun's index:
        // pistol, ak and gun.
        hero.WeaponsSpr = new[] { Art("weapon_0"), Art("weapon_1"), Art("weapon_2") };

        // Before the HUD, so that the HUD shows what the game did in the same frame.
        var game = Make("GameController", null, 0, 0, typeof(GameController), typeof(AudioSource)).GetComponent<GameController>();
        var hud = CanvasObject("HUD", typeof(UIController)).GetComponent<UIController>();
        // Program reads this object's z rotation as the needle.
        hud.Arrow = Make("Arrow", hud.transform, 0, 0, typeof(RectTransform));
        hud.HP = Label("HP", hud.transform);
        hud.Fuil = Label("Fuil", hud.transform);
        hud.Damaged = Label("Damaged", hud.transform);
        hud.Ammo1 = Label("Ammo1", hud.transform);
        hud.Ammo2 = Label("Ammo2", hud.transform);
        hud.Ammo3 = Label("Ammo3", hud.transform);
        // Not handed to the HUD; Program finds it by name and prints its text as the time.
        Label("DistanceInfo", hud.transform);
        Make("UpgradeBack", hud.transform, 0, 0, typeof(RectTransform));
        // These two panels are empty markers: Program accepts upgrade and start only while each is
        // found.
        Make("NewGameLayer", hud.transform, 0, 0, typeof(RectTransform));
        var end = Make("EndOfGame", hud.transform, 0, 0, typeof(RectTransform));
        Label("Info", end.transform);
        // Starts inactive, so Find misses it and restart is refused until it is shown; Screen then
        // adds its Info text.
        end.SetActive(false);

        // Clips are loaded by name, and their order here fixes the index each sound has in Sounds.
        game.Sounds = new[] { "ak", "gun", "bang", "cicle", "pist", "wheel", "enemy1", "enemy2", "car" }.Select(Resources.Load<AudioClip>).ToArray();
        game.EndOfGame = end;
        game.PrefabUI = Popup();
        // Built as a live object but also registered with Resources, so scripts can load the hit
        // prefab by the name PrefabHit.
        game.PrefabHit = SpriteObject("Hit", null, 0, 0, "hit").gameObject;
        game.PrefabHit.tag = "Respawn";
        Resources.Register("PrefabHit", game.PrefabHit);
        Jeep();
        Moto();
        var hpCanvas = CanvasObject("HpCanvas");
        // The HpBar holds an Image child, and the whole canvas is registered as HpCanvas.
        Make("Image", Make("HpBar", hpCanvas.transform, 0, 0, typeof(RectTransform)).transform, 0, 0, typeof(RectTransform), typeof(Image));
        Resources.Register("HpCanvas", hpCanvas);

        PlayerLoop.Frame();
    }

    static void Jeep()
    {
        // The jeep's box is 3 wide and 1.5 high; the stub's Physics.Raycast tests rays against
        // this box.
        var jeep = Enemy("Enemy", typeof(EnemyController), 3, 1.5f);
        var body = SpriteObject("EnemyBody", jeep.transform, 0, 0.2f, "jeep_body_0");
        var gun = SpriteObject("Gun", jeep.transform, 0.6f, 0.7f, "jeep_gun");
        SpriteObject("Fire", gun.transform, 0.5f, 0, "jeep_fire").gameObject.AddComponent<Animator>();
        var controller = jeep.GetComponent<EnemyController>();
        // Two wheels at x -1.1 and 1.1.
        controller.Wheels = Wheels(jeep, 1.1f);
        jeep.GetComponent<ImitationOfMooving>().Objects = new[] { body.transform, gun.transform };
    }

    static void Moto()
    {
        // The moto's box is 2 wide and 1.2 high, with wheels at x -0.8 and 0.8.
        var moto = Enemy("EnemyMoto", typeof(EnemyControllerMoto), 2, 1.2f);
        var body = SpriteObject("Body", moto.transform, 0, 0, "Moto/moto_body_01");
        var rider = SpriteObject("EnemyMob", moto.transform, 0, 0.5f, "Moto/rider_01");
        SpriteObject("Fire", moto.transform, 0.7f, 0.6f, "moto_fire").gameObject.AddComponent<Animator>();
        moto.GetComponent<EnemyControllerMoto>().Wheels = Wheels(moto, 0.8f);
        moto.GetComponent<ImitationOfMooving>().Objects = new[] { body.transform, rider.transform };
    }

    /// <summary>A registered enemy prefab: tag, box, controller, animator and bobbing at x = -14.</summary>
    static GameObject Enemy(string name, Type controller, float width, float height)
    {
        // Each enemy prefab starts at x -14, y 0.8 with the same components; only the controller
        // type differs.
        var enemy = Make(name, null, -14, 0.8f, typeof(BoxCollider), controller, typeof(Animator), typeof(AnimationAnimEnd), typeof(ImitationOfMooving));
        enemy.tag = "Enemy";
        // Depth 1 makes the box span z -0.5 to 0.5, so a ray along +z can enter it.
        enemy.GetComponent<BoxCollider>().size = new Vector3(width, height, 1);
        // AnimationAnimEnd is wired to the Animator on the same object.
        enemy.GetComponent<AnimationAnimEnd>().Anim = enemy.GetComponent<Animator>();
        // Registered under its object name, Enemy or EnemyMoto, which is also the name given by
        // Jeep and Moto.
        Resources.Register(name, enemy);
        return enemy;
    }

    static Transform[] Wheels(GameObject enemy, float x)
    {
        // Two wheels mirrored about the centre at -x and x, y -0.5, named Wheel0 and Wheel1.
        return new[] { -x, x }.Select((wheelX, i) => SpriteObject("Wheel" + i, enemy.transform, wheelX, -0.5f, "enemy_wheel").transform).ToArray();
    }

    static GameObject Popup()
    {
        var popup = CanvasObject("PrefabUI", typeof(SpawnedUIElement));
        var frame = Make("Frame", popup.transform, 0, 0, typeof(RectTransform));
        Label("Text", frame.transform);
        // The icon starts disabled; Program lists an icon only while this Image is enabled.
        Make("Image", frame.transform, 0, 0, typeof(RectTransform), typeof(Image)).GetComponent<Image>().enabled = false;
        Resources.Register("PrefabUI", popup);
        return popup;
    }

    static GameObject CanvasObject(string name, params Type[] components)
    {
        // RectTransform is always in the list, so the object is made with a RectTransform as its
        // transform, which the cast on the next line relies on; its size is then set to the
        // screen's.
        var canvas = Make(name, null, 0, 0, new[] { typeof(RectTransform), typeof(Canvas) }.Concat(components).ToArray());
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    /// <summary>One of the two tiles of a background layer, each scaled to a width of 20.</summary>
    static GameObject[] Layer(Transform parent, string name, float y, float height)
    {
        // Both tiles start at x 0 and the layer's y, named with _0 and _1, and share the sprite
        // named after the layer.
        return Enumerable.Range(0, 2).Select(i =>
        {
            var tile = SpriteObject(name + "_" + i, parent, 0, y, name);
            tile.transform.localScale = new Vector3(20, height, 1);
            return tile.gameObject;
        }).ToArray();
    }

    static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
    {
        var go = new GameObject(name, components);
        // SetParent with false keeps local values, and the position set next is local, so x and y
        // are offsets from the parent while z is always 0.
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static SpriteRenderer SpriteObject(string name, Transform parent, float x, float y, string art)
    {
        var renderer = Make(name, parent, x, y, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        renderer.sprite = Art(art);
        return renderer;
    }

    static Text Label(string name, Transform parent)
    {
        return Make(name, parent, 0, 0, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
    }

    /// <summary>Missing art: a blank placeholder named after its path.</summary>
    static Sprite Art(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
