/*
 * Runs one round of the game: it starts paused, unpauses on StartGame, spawns enemies every four
 * seconds and ends the round when the hero's health runs out or the hero falls below y = 0. Each
 * frame it turns mouse clicks into shots through the hero's HeroController and applies the
 * weapon's negative damage to whichever enemy controller the ray hit. It also drives camera zoom,
 * the survival timer and floating loot numbers. The static GC field, set in Start, is how other
 * scripts reach this instance for sounds and UI.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CanvasExtensions
{
    /// <summary>
    /// Places a UI rect over a world point: the main camera gives the screen position, and half the
    /// canvas size is subtracted so the result is measured from the canvas centre. Example: canvas
    /// 800x600 and screen point (500, 400) give anchoredPosition (100, 100).
    /// </summary>
    public static void WorldToCanvas(this RectTransform canvas, Vector3 world_position, RectTransform rect)
    {
        Vector2 screenp = RectTransformUtility.WorldToScreenPoint(Camera.main, world_position);
        rect.anchoredPosition = screenp - canvas.sizeDelta / 2;
    }

    public static void CanvasToCanvas(this RectTransform canvas, RectTransform rect)
    {
        canvas.position = rect.position;
    }
}


public class GameController : MonoBehaviour
{
    /// <summary>
    /// Health-bar handle: the constructor clones the "HpCanvas" resource and caches its canvas, the
    /// "HpBar" child's RectTransform and that child's "Image" for callers to drive.
    /// </summary>
    public class HpBar
    {
        public Image HPImg;
        public Canvas canvas;
        public RectTransform rect;
        public HpBar()
        {
            GameObject Go = GameObject.Instantiate(Resources.Load("HpCanvas") as GameObject);
            canvas = Go.GetComponent<Canvas>();
            rect = canvas.transform.Find("HpBar").GetComponent<RectTransform>();
            HPImg = canvas.transform.Find("HpBar").transform.Find("Image").GetComponent<Image>();
        }
    }

    /// <summary>
    /// Set in Start; HeroController uses it for sounds and floating numbers, so those calls need
    /// this Start to have run first.
    /// </summary>
    public static GameController GC;
    
    public GameObject PrefabUI;
    public GameObject PrefabHit;
    /// <summary>
    /// Shared between the click raycasts and the damage step later in the same Update, which reads
    /// hit.collider only when Target was set from a ray that hit an enemy.
    /// </summary>
    private RaycastHit hit;
    private bool Attack = false;
    /// <summary>
    /// Orthographic-size bounds for both the keypad zoom and the automatic zoom-out.
    /// </summary>
    private float minmap = 4f, maxmap = 5.84f;
    /// <summary>
    /// Seconds between automatic shots while the mouse is held with the third weapon; 0.05 allows
    /// up to 20 shots a second, and never more than one per frame.
    /// </summary>
    private float GunSpeed = 0.05f;
    private float GunTimer = 0f;
    private bool Target;
    
    
    public AudioClip[] Sounds;
    private AudioSource AudioSourceSounds;

    public GameObject EndOfGame;



    public void StartGame()
    {
        // Unpauses the time freeze set in Start, which also lets the delayed enemy spawning begin.
        Time.timeScale = 1;
        Destroy(GameObject.Find("NewGameLayer"));
        PlaySound("car");
        GameObject.Find("Directional Light").GetComponent<AudioSource>().enabled = true;
    }

    private void Start()
    {
        // The game waits paused until StartGame or RestartGame sets the time scale back to 1.
        Time.timeScale = 0;
        AudioSourceSounds = GetComponent<AudioSource>();
        GC = this;
        // Invoke timing follows scaled time, so no enemy appears until the game is unpaused; after
        // that one spawns every 4 seconds.
        InvokeRepeating("SpawnEnemies", 1f, 4f);
    }

    /// <summary>
    /// Takes three x values in one vector and three y values in the other, forms three
    /// cross-product style terms with the point, and returns true when all three share a sign, with
    /// zero counting as either sign.
    /// </summary>
    private bool isPointInCoords(Vector3 cordsx, Vector3 coordsy, Vector2 pos)
    {
        float d1 = (cordsx.x - pos.x) * (coordsy.y - coordsy.x) - (cordsx.y - cordsx.x) * (coordsy.x - pos.y);

        float d2 = (cordsx.y - pos.x) * (coordsy.z - coordsy.y) - (cordsx.z - cordsx.y) * (coordsy.y - pos.y);

        float d3 = (cordsx.z - pos.x) * (coordsy.x - coordsy.z) - (cordsx.x - cordsx.y) * (coordsy.z - pos.y);

        if ((d1 >= 0 && d2 >= 0 && d3 >= 0) || (d1 <= 0 && d2 <= 0 && d3 <= 0))
            return true;
        return false;
    }

    private void SpawnEnemies()
    {
        GameObject Go;
        // Random.Range(0, 2) on ints yields 0 or 1, so each prefab is chosen about half the time.
        Go = Instantiate((Resources.Load(Random.Range(0, 2) == 0 ? "Enemy" : "EnemyMoto") as GameObject));
        float dif = 2f;
        // Shifts the spawn vertically by a random amount between -2 and about 0.87 (2 / 2.3).
        Go.transform.Translate(Vector3.up * Random.Range(-dif, dif/2.3f));
        if (Go.GetComponent<EnemyControllerMoto>() != null)
        {
            Go.GetComponent<EnemyControllerMoto>().SetDepth();
        }
        else
        {
            Go.GetComponent<EnemyController>().SetDepth();
        }
    }


    /// <summary>
    /// Converts a viewport point to pixels; for example (0.5, 0.25) on a 1920x1080 screen gives
    /// (960, 270, 0).
    /// </summary>
    Vector3 CharacterPosition(Vector3 ViewportCords)
    {
        return new Vector3(ViewportCords.x * Screen.width, ViewportCords.y * Screen.height,0f);
    }

    /// <summary>
    /// Positive when the mouse is left of the character, negative when it is to the right.
    /// </summary>
    float CharacterMouseDifference(Vector3 character, Vector3 mouse)
    {
        return character.x - mouse.x;
    }

    public void PlaySound(string sound)
    {
        print("play");
        // Maps each name to a fixed slot in Sounds, so Sounds needs at least nine clips for "car";
        // a name not listed plays nothing.
        switch (sound)
        {
            case "ak":
                AudioSourceSounds.PlayOneShot(Sounds[0]);
                break;
            case "gun":
                AudioSourceSounds.PlayOneShot(Sounds[1]);
                break;
            case "bang":
                AudioSourceSounds.PlayOneShot(Sounds[2]);
                break;
            case "cicle":
                AudioSourceSounds.PlayOneShot(Sounds[3]);
                break;
            case "pist":
                AudioSourceSounds.PlayOneShot(Sounds[4]);
                break;
            case "wheel":
                AudioSourceSounds.PlayOneShot(Sounds[5]);
                break;
            case "enemy1":
                AudioSourceSounds.PlayOneShot(Sounds[6]);
                break;
            case "enemy2":
                AudioSourceSounds.PlayOneShot(Sounds[7]);
                break;
            case "car":
                AudioSourceSounds.PlayOneShot(Sounds[8]);
                break;
        }
    }

    public void RestartGame()
    {
        // Clears every enemy and every "Respawn"-tagged object before resetting the hero and the
        // car.
        var Tagged = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (var b in Tagged)
            Destroy(b);
        Tagged = GameObject.FindGameObjectsWithTag("Respawn");
        foreach (var b in Tagged)
            Destroy(b);
        GameObject.Find("Hero").GetComponent<HeroController>().MainHp = 100f;
        // Assigns ammo directly, to the same 300/20/20 that HeroController.Start adds to an empty
        // array.
        GameObject.Find("Hero").GetComponent<HeroController>().ammo[0] = 300;
        GameObject.Find("Hero").GetComponent<HeroController>().ammo[1] = 20;
        GameObject.Find("Hero").GetComponent<HeroController>().ammo[2] = 20;
        GameObject.Find("Car").GetComponent<CarController>().RestartGame();
        EndOfGame.SetActive(false);
        timer = 0f;
        PlaySound("car");
        Time.timeScale = 1;
        GameObject.Find("CarSpr").GetComponent<ImitationOfMooving>().enabled = true;
        // Gravity was switched on when the hero stepped off the car, so it is turned off again
        // before the hero is put back at the start pose.
        GameObject.Find("Hero").GetComponent<Rigidbody>().useGravity = false;
        GameObject.Find("Hero").transform.position = GameObject.Find("Hero").GetComponent<HeroController>().startPosition;
        GameObject.Find("Hero").transform.rotation = GameObject.Find("Hero").GetComponent<HeroController>().startRotation;

    }

    private float timer;

    void Update()
    {


        // Scaled deltaTime is zero while paused, so the timer counts only seconds of actual play.
        timer += Time.deltaTime;
        GameObject.Find("DistanceInfo").GetComponent<Text>().text = "" + Mathf.Round(timer);
        // The game ends when health is gone or when the hero has fallen to y = 0 or below; health
        // is forced to 0, which keeps this branch true on later frames while the end screen stays
        // shown.
        if (GameObject.Find("Hero").GetComponent<HeroController>().MainHp <= 0 || GameObject.Find("Hero").transform.position.y <= 0f)
        {
            GameObject.Find("Hero").GetComponent<HeroController>().MainHp = 0;
            Time.timeScale = 0;
            EndOfGame.SetActive(true);
            GameObject.Find("Info").GetComponent<Text>().text = "Вы продержались секунд: " + Mathf.Round(timer);
        }

        // Horizontal pixel offset from the hero to the mouse, used below to choose the hand pose
        // through SetHands.
        float result = CharacterMouseDifference(CharacterPosition(Camera.main.WorldToViewportPoint(GameObject.Find("Hero").transform.position)), Input.mousePosition);
        GameObject.Find("Hero").GetComponent<HeroController>().SetHands(isPointInCoords(new Vector3(-result, -result, (Screen.width - result)),
                                                                                        new Vector3(0, Screen.height, 0),
                                                                                        new Vector2(Input.mousePosition.x, Input.mousePosition.y)) ? 1 : 0);

        // A fresh click always requests one shot, whether or not anything was hit; Target records
        // only whether the ray hit an enemy.
        if (Input.GetMouseButtonDown(0) && Time.timeScale == 1)
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.gameObject.tag == "Enemy")
                {
                    Target = true;
                }
                else
                {
                    // A click that hits a non-enemy collider is a miss, as is one that hits nothing.
                    Target = false;
                }
            }
            else
            {
                Target = false;
            }
            Attack = true;
        }


        // Holding the button with weapon index 2 fires automatically once GunTimer reaches
        // GunSpeed, but only while the ray hits an enemy or hits nothing; over any other collider
        // no shot is queued.
        if (Input.GetMouseButton(0) && Time.timeScale == 1 && GameObject.Find("Hero").GetComponent<HeroController>().GetHeroGun() == 2)
        {
            GunTimer += Time.deltaTime;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.gameObject.tag == "Enemy" && GunTimer >= GunSpeed)
                {
                    GunTimer = 0f;
                    Target = true;
                    Attack = true;
                }
                else if (hit.collider.gameObject.tag != "Enemy")
                {
                    Target = false;
                }
            }
            else
            {
                if (GunTimer >= GunSpeed)
                {
                    GunTimer = 0f;
                    Attack = true;
                }
                Target = false;
            }
        }

        // Shots are dropped while healing or while the hero's x scale is exactly -1, and they are
        // only processed while the game runs.
        if (Attack && !GameObject.Find("Hero").GetComponent<HeroController>().isHealing
            && GameObject.Find("Hero").transform.localScale.x != -1 && Time.timeScale == 1)
        {
            if (GameObject.Find("Hero").GetComponent<HeroController>().CanShoot())
            {
                // The impact effect is spawned at the mouse on every shot, hit or miss.
                CreateHit();
                GameObject.Find("Hero").GetComponent<HeroController>().Fire();
                if (Target)
                {
                    // The hit object is expected to carry one of the two enemy controllers; the
                    // plain one is checked first and the motorcycle one is used otherwise.
                    if (hit.collider.gameObject.GetComponent<EnemyController>() == null)
                    {
                        // GetDmg is negative, so AddHp reduces the enemy's health.
                        hit.collider.gameObject.GetComponent<EnemyControllerMoto>()
                            .AddHp(GameObject.Find("Hero").GetComponent<HeroController>().GetDmg());
                    }
                    else
                    {
                        hit.collider.gameObject.GetComponent<EnemyController>()
                            .AddHp(GameObject.Find("Hero").GetComponent<HeroController>().GetDmg());
                    }
                }
            }
            // Both flags are cleared even when there was no ammo, so a failed shot is not kept for
            // a later frame.
            Attack = false;
            Target = false;
        }


        // Zoom changes by 0.01 per frame, so its speed depends on the frame rate; the checks keep
        // the size near the range set by minmap and maxmap.
        if(Input.GetKey(KeyCode.KeypadPlus) && Camera.main.orthographicSize > minmap)
        {
            Camera.main.orthographicSize -= 0.01f;
        }
        if (Input.GetKey(KeyCode.KeypadMinus) && Camera.main.orthographicSize < maxmap)
        {
            Camera.main.orthographicSize += 0.01f;
        }

        // Any enemy to the right of x = -10.5 counts as close; ClosestDistance ends up as the
        // largest enemy x, or -12 when there are no enemies.
        bool isEnemyClose = false;
        float ClosestDistance = -12;
        foreach (var b in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            if (ClosestDistance < b.transform.position.x)
            {
                ClosestDistance = b.transform.position.x;
            }
            if (b.transform.position.x > -10.5f)
            {
                isEnemyClose = true;
            }
        }
        SwitchMap(isEnemyClose, ClosestDistance);
    }

    private void SwitchMap(bool isEnemyClose, float close)
    {
        // Zooms out by 0.005 per frame while an enemy is close, up to about maxmap.
        if (isEnemyClose && Camera.main.orthographicSize < maxmap)
            Camera.main.orthographicSize += 0.005f;
    }

    void CreateHit()
    {
        Vector3 screenPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        RaycastHit hit;
        Vector3 worldPos;
        // Uses the surface point up to 1000 units away; with nothing hit, the effect goes to the
        // mouse position converted at depth zero from the camera.
        if(Physics.Raycast(Camera.main.ScreenPointToRay(screenPosition), out hit, 1000))
        {
            worldPos = hit.point;
        }
        else
        {
            worldPos = Camera.main.ScreenToWorldPoint(screenPosition);
        }
        Instantiate(PrefabHit, worldPos, Quaternion.identity);
    }



    /// <summary>
    /// Shows a floating number at a world point, green for zero or gains and red for losses.
    /// </summary>
    public void SpawnUI(Vector3 pos, float count)
    {
        GameObject TempGO = GameObject.Instantiate(PrefabUI);
        TempGO.GetComponent<Canvas>().GetComponent<RectTransform>().WorldToCanvas(pos, TempGO.transform.Find("Frame").transform.Find("Text").GetComponent<RectTransform>());
        TempGO.GetComponent<SpawnedUIElement>().Recreate("" + (count),  count >= 0 ?  new Color(0.2144882f, 0.6603774f, 0.1401745f) : new Color(0.87f, 0, 0), null);
    }

    public void GiveLoot(Vector3 pos)
    {
        // Picks 0, 1 or 2; only 0 and 1 have cases, so about one call in three gives no loot.
        int lootType = Random.Range(0, 3);
        switch (lootType)
        {
            case 0:
                // Adds 7 fuel and shows "+7" with the fuel icon one unit to the right of the drop
                // point.
                GameObject.Find("Car").GetComponent<CarController>().SetFuil(7f);
                var GoFuel = GameObject.Instantiate(PrefabUI);
                GoFuel.GetComponent<Canvas>().GetComponent<RectTransform>().WorldToCanvas(new Vector3(pos.x + 1, pos.y), GoFuel.transform.Find("Frame").transform.Find("Text").GetComponent<RectTransform>());
                GoFuel.GetComponent<Canvas>().GetComponent<RectTransform>().WorldToCanvas(new Vector3(pos.x + 1, pos.y), GoFuel.transform.Find("Frame").transform.Find("Image").GetComponent<RectTransform>());
                GoFuel.transform.Find("Frame").transform.Find("Image").GetComponent<Image>().enabled = true;
                GoFuel.GetComponent<SpawnedUIElement>().Recreate("" + ( "+" + 7), Color.yellow, Resources.Load<Sprite>("drop_fuel"));
                break;
            case 1:
                // The weapon index 0 to 2 picks both the ammo slot that gets 25 rounds and the
                // "weapon_" icon shown.
                int typeWeapon = Random.Range(0, 3);
                var GoWeapon = GameObject.Instantiate(PrefabUI);
                GoWeapon.GetComponent<Canvas>().GetComponent<RectTransform>().WorldToCanvas(new Vector3(pos.x + 1, pos.y), GoWeapon.transform.Find("Frame").transform.Find("Text").GetComponent<RectTransform>());
                GoWeapon.GetComponent<Canvas>().GetComponent<RectTransform>().WorldToCanvas(new Vector3(pos.x + 1, pos.y), GoWeapon.transform.Find("Frame").transform.Find("Image").GetComponent<RectTransform>());
                GoWeapon.transform.Find("Frame").transform.Find("Image").GetComponent<Image>().enabled = true;
                GoWeapon.GetComponent<SpawnedUIElement>().Recreate("" + ("+" + 25), Color.yellow, Resources.Load<Sprite>("weapon_" + (typeWeapon)));
                GameObject.Find("Hero").GetComponent<HeroController>().SetAmmo(typeWeapon, 25);
                break;
        }

    }

}
