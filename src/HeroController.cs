/*
 * Controls the hero on the car: keyboard movement, weapon switching, ammo counts, health and a
 * healing mode entered at one spot on the car. GameController reads MainHp and ammo and calls
 * SetHands, CanShoot, Fire and GetDmg each frame, while this script calls back through
 * GameController.GC for sounds and floating numbers. WeaponState's order (pistol, AK, gun) is also
 * the index into ammo and WeaponsSpr, so the three must stay aligned. Walking past x = 0 or x = 6
 * turns gravity on and stops the car's bobbing, which leads to the fall that GameController treats
 * as game over.
 */
using UnityEngine;

public class HeroController : MonoBehaviour
{
    public float speed = 5f;
    /// <summary>
    /// One counter per WeaponState value, indexed by the enum's int value.
    /// </summary>
    public int[] ammo = new int[3];
    private Transform trans;
    public Sprite[] HandsSpr;
    public SpriteRenderer HandRender;
    public Transform Weapon;
    public GameObject WeaponFire;

    public Vector3 startPosition;
    public Quaternion startRotation;

    public Sprite[] WeaponsSpr;
    private float cacheScale;

    private enum WeaponState
    {
        Pistol,
        Ak,
        Gun
    }

    private WeaponState Wpstate;

    public float MainHp = 100f;
    /// <summary>
    /// Captured from MainHp's starting value in Start and used as the healing ceiling.
    /// </summary>
    private float MaxHp;
    private float timerHealing = 0f;
    private float healingCd = 0.1f;

    public bool isHealing = false;

    private GameObject Upgrade;
    private GameObject CarGun;

    public void SetGun()
    {
        Upgrade.SetActive(false);
        CarGun.SetActive(true);
    }

    private void Start()
    {
        // GameObject.Find does not return inactive objects, so both are looked up before being
        // hidden.
        Upgrade = GameObject.Find("UpgradeBack");
        CarGun = GameObject.Find("CarGun");
        Upgrade.SetActive(false);
        CarGun.SetActive(false);
        startPosition = transform.position;
        startRotation = transform.rotation;
        MaxHp = MainHp;
        trans = GetComponent<Transform>();
        cacheScale = trans.localScale.x;
        // The array starts at zero and SetAmmo adds, which gives 300, 20 and 20.
        SetAmmo(0, 300);
        SetAmmo(1, 20);
        SetAmmo(2, 20);
        Weapon.GetComponent<SpriteRenderer>().sprite = WeaponsSpr[0];
        Wpstate = WeaponState.Pistol;
    }

    public void AddHp(float dmg)
    {
        // Positive values heal and negative ones damage; the floating number shows the same signed
        // amount.
        MainHp += dmg;
        Mathf.Clamp(MainHp + dmg, 0, MaxHp);
        GameController.GC.SpawnUI(trans.position, dmg);
    }

    /// <summary>
    /// Type indexes HandsSpr: 0 keeps the weapon level, 1 lowers it and tilts it by 35 degrees.
    /// </summary>
    public void SetHands(int type)
    {
        HandRender.sprite = HandsSpr[type];
        Weapon.localPosition = type == 0 ? new Vector3(-0.29f, +0.09f, 0) : new Vector3(-0.307f, -0.127f, 0);
        Weapon.localRotation = type == 0 ? Quaternion.Euler(0, 0, 0) : Quaternion.Euler(0, 0, 35);
    }

    public void Fire()
    {
        if (Wpstate == WeaponState.Pistol)
        {
            // The pistol has its own muzzle animation and offset; the other two weapons share one.
            WeaponFire.GetComponent<Animator>().Play("PistolFire");
            WeaponFire.transform.localPosition = new Vector3(-0.216f, 0.024f, 0);
        }
        else
        {
            WeaponFire.GetComponent<Animator>().Play("GunFire");
            WeaponFire.transform.localPosition = new Vector3(-0.571f, 0.062f, 0);
        }

        // GameController calls CanShoot first, so through that path the counter does not go below
        // zero.
        ammo[(int) Wpstate]--;
        if (Wpstate == WeaponState.Pistol)
        {
            GameController.GC.PlaySound("pist");
        }

        if (Wpstate == WeaponState.Ak)
        {
            GameController.GC.PlaySound("ak");
        }

        if (Wpstate == WeaponState.Gun)
        {
            GameController.GC.PlaySound("gun");
        }
    }

    private bool idle = true;

    // Update is called once per frame
    void Update()
    {
        
        // Leaving the range 0 to 6 on x counts as stepping off the car.
        if (transform.position.x <= 0 || transform.position.x >= 6)
        {
            GameObject.Find("CarSpr").GetComponent<ImitationOfMooving>().enabled = false;
            GetComponent<Rigidbody>().useGravity = true;
        }

        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))
        {
            // The idle flag makes each animation start only when walking begins or ends, not every
            // frame.
            if (idle)
            {
                idle = !idle;
                GetComponent<Animator>().Play("HeroWalk");
            }
        }
        else
        {
            if (!idle)
            {
                idle = !idle;
                GetComponent<Animator>().Play("HeroIdle");
            }
        }

        if (Input.GetKey(KeyCode.A))
        {
            if(!isHealing)
            {
                // Half of speed; A keeps the original x scale and D mirrors it, which sets the
                // facing.
                trans.Translate(Vector3.left * Time.deltaTime * speed / 2);
                trans.localScale = new Vector2(cacheScale, trans.localScale.y);
            }
            Upgrade.SetActive(false);
        }

        if (Input.GetKey(KeyCode.D))
        {
            if (!isHealing)
            {
                trans.Translate(Vector3.right * Time.deltaTime * speed / 2);
                trans.localScale = new Vector2(-cacheScale, trans.localScale.y);
            }
            Upgrade.SetActive(false);
        }

        if (Input.GetKey(KeyCode.W))
        {
            // Pressing W within 3.8 to 4.3 on x enters healing once and adds 10 pistol ammo; the
            // isHealing check stops this from repeating every frame the key is held.
            if (trans.position.x > 3.8f && trans.position.x < 4.3f && !isHealing)
            {
                isHealing = !isHealing;
                ammo[0] += 10;
            }

            // The upgrade prompt appears near the car's left end only until SetGun has shown the
            // car gun.
            if (!CarGun.activeSelf && trans.position.x > 0f && trans.position.x < 1f)
            {
                Upgrade.SetActive(true);
            }

        }

        if (Input.GetKey(KeyCode.S))
        {
            if (isHealing)
            {
                isHealing = !isHealing;
            }
            Upgrade.SetActive(false);
        }

        if (Input.GetKey(KeyCode.Alpha1))
        {
            Weapon.GetComponent<SpriteRenderer>().sprite = WeaponsSpr[0];
            Wpstate = WeaponState.Pistol;
        }

        if (Input.GetKey(KeyCode.Alpha2))
        {
            Weapon.GetComponent<SpriteRenderer>().sprite = WeaponsSpr[1];
            Wpstate = WeaponState.Ak;
        }

        if (Input.GetKey(KeyCode.Alpha3))
        {
            Weapon.GetComponent<SpriteRenderer>().sprite = WeaponsSpr[2];
            Wpstate = WeaponState.Gun;
        }

        if (isHealing)
        {
            // Healing ends when this total is exactly 0: 100, minus 20 per damaged wheel, minus 20
            // times each of the missing engine and fuel fractions. Example: 3 damaged wheels give
            // 40, a half-damaged engine takes 10 and an empty tank takes 20, which leaves 10.
            if ((100 - 20 * GameObject.Find("Car").GetComponent<CarController>().GetDamagedWheels() -
                 (1 - GameObject.Find("Car").GetComponent<CarController>().GetEngineHp() /
                     GameObject.Find("Car").GetComponent<CarController>().GetMaxEngineHp()) * 20 -
                 (1 - GameObject.Find("Car").GetComponent<CarController>().GetFuilHp() /
                     GameObject.Find("Car").GetComponent<CarController>().GetMaxFuilHp())*20) == 0)
            {
                isHealing = !isHealing;
                GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                trans.Find("Hand").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                trans.Find("Hand").transform.Find("Weapon").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            }


            if (MainHp < MaxHp)
            {
                // Heals 1 HP every 0.1 s, about 10 HP per second; any excess is cut back to MaxHp.
                timerHealing += Time.deltaTime;
                if (timerHealing >= healingCd)
                {
                    timerHealing = 0f;
                    AddHp(1);
                }
                if (MainHp > MaxHp)
                {
                    MainHp = MaxHp;
                }

                }

            // The hero, hand and weapon are drawn at 20% opacity while healing.
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.2f);
            trans.Find("Hand").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.2f);
            trans.Find("Hand").transform.Find("Weapon").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.2f);
        }
        else
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            trans.Find("Hand").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            trans.Find("Hand").transform.Find("Weapon").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }
    }

    public int GetHeroGun()
    {
        return (int)Wpstate;
    }

    /// <summary>
    /// Values are negative so callers can pass them straight to an AddHp that subtracts.
    /// </summary>
    public float GetDmg()
    {
        switch (Wpstate)
        {
            case WeaponState.Pistol:
                return -5f;
            case WeaponState.Ak:
                return -10f;
            case WeaponState.Gun:
                return -6f;
            default:
                return -5f;
        }
    }

    public bool CanShoot()
    {
        return ammo[(int) Wpstate] > 0;
    }

    /// <summary>
    /// Adds to the current count rather than replacing it.
    /// </summary>
    public void SetAmmo(int id, int count)
    {
        ammo[id] += count;
    }
}
