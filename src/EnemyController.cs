/*
 * Drives an enemy that closes in from the left until x = -5. From there it shoots every 0.35
 * seconds at the hero or, while the hero is healing, at the car's wheels and then at its engine or
 * fuel tank. It keeps a GameController.HpBar over itself and removes it when destroyed. At zero HP
 * it runs a one-time death sequence and drifts left until AnimationAnimEnd destroys it.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public float speed = 1;
    public float HP = 105;
    private Transform trans;
    const int constPosition = -5;
    private float maxHP;
    private float cachePositionY;
    private float damage;

    public Transform[] Wheels;

    GameController.HpBar Hp;
    private float damageTimer;
    private float damageCd = .35f;

    void Start()
    {
        // Damage scales with the cooldown so the rate stays 5 per second: 5 * 0.35 = 1.75 per
        // shot.
        damage = 5 * damageCd;
        trans = GetComponent<Transform>();
        // Random.Range with ints excludes the upper bound, so body sprite 0, 1 or 2 is picked.
        transform.Find("EnemyBody").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("jeep_body_"+Random.Range(0,3));

        Hp = new GameController.HpBar();
        Hp.canvas.GetComponent<RectTransform>().WorldToCanvas(new Vector3(trans.position.x, trans.position.y), Hp.rect);
        maxHP = HP;
    }
    /// <summary>
    /// Adds dmg straight to HP and shows a number popup at the enemy's position.
    /// </summary>
    public void AddHp(float dmg)
    {
        HP += dmg;
        Mathf.Clamp(HP + dmg, 0, maxHP);
        GameController.GC.SpawnUI(trans.position, dmg);
    }
    void OnDestroy()
    {
        if(Hp != null)
        Destroy(Hp.canvas.gameObject);
    }
    bool wasbang;
    private void Update()
    {
        if(HP <= 0)
        {
            // wasbang latches so the death sequence runs once; after that the wreck keeps sliding
            // left every frame.
            if (!wasbang)
            {
                GetComponent<Animator>().Play("EnemyDestroed");
                GetComponent<AnimationAnimEnd>().EndAnim();
                GetComponent<ImitationOfMooving>().enabled = false;
                wasbang = !wasbang;
                GameController.GC.GiveLoot(transform.position);
                GameController.GC.PlaySound("bang");
                Hp.canvas.gameObject.SetActive(false);
            }
            // Drift speed is car speed / 250 * 3, so 6 units per second at a car speed of 500.
            trans.Translate(Vector3.right * GameObject.Find("Car").GetComponent<CarController>().GetCarSpeed()/250 *Time.deltaTime*-3);
            
        }
        Hp.HPImg.fillAmount = HP / maxHP;
        cachePositionY = trans.position.y;
        // Holding H, K, U or J moves the enemy left, right, up or down at speed.
        if (Input.GetKey(KeyCode.H))
        {
            trans.Translate(Vector3.left * Time.deltaTime * speed);
        }
        if (Input.GetKey(KeyCode.K))
        {
            trans.Translate(Vector3.right * Time.deltaTime * speed);
        }
        if (Input.GetKey(KeyCode.U))
        {
            trans.Translate(Vector3.up * Time.deltaTime * speed);
        }
        if (Input.GetKey(KeyCode.J))
        {
            trans.Translate(Vector3.down * Time.deltaTime * speed);
        }
        for (int i = 0;i< Wheels.Length; i++)
        {
            // Wheels spin at car speed plus 50 while alive and stop once HP is zero.
            Wheels[i].Rotate(Vector3.back * Time.deltaTime * (GameObject.Find("Car").GetComponent<CarController>().GetCarSpeed() + 50f)* ((HP <= 0)?0:1));
        }
        // Approach speed is speed + 5 - car speed / 100, which is 1 at a car speed of 500 and 6
        // when the car is stopped, so enemies catch a slowed car faster.
        if (trans.position.x < constPosition)
        {
            if(HP > 0)
            trans.Translate(Vector3.right * Time.deltaTime * (speed + (-constPosition - GameObject.Find("Car").GetComponent<CarController>().GetCarSpeed() / 100)));
        }
        else if (HP > 0)
        {
            damageTimer += Time.deltaTime;
            if (damageCd <= damageTimer)
            {
                damageTimer = 0;
                if (!GameObject.Find("Hero").GetComponent<HeroController>().isHealing)
                {
                    GameObject.Find("Hero").GetComponent<HeroController>().AddHp(-damage);
                    trans.Find("Gun").transform.Find("Fire").GetComponent<Animator>().Play("JeepFire");
                    GameController.GC.PlaySound("enemy2");
                }
                else
                {
                    CarController car = GameObject.Find("Car").GetComponent<CarController>();
                    // The count of broken wheels serves as the next wheel index, so wheels are
                    // worn down from index 0 upward.
                    if (car.GetDamagedWheels() < 3)
                    {
                        if (car.GetWheelHp(car.GetDamagedWheels()) > 0)
                        {
                            car.AddHp(-damage, car.GetDamagedWheels());
                            trans.Find("Gun").transform.Find("Fire").GetComponent<Animator>().Play("JeepFire");
                            GameController.GC.PlaySound("enemy2");
                        }
                    }
                    else if (Random.Range(0, 2) == 0)
                    {
                        if (car.GetPartHp("engine") > 0)
                        {
                            car.AddHp("engine", -damage);
                            trans.Find("Gun").transform.Find("Fire").GetComponent<Animator>().Play("JeepFire");
                            GameController.GC.PlaySound("enemy2");
                        }
                    }
                    else
                    {
                        if (car.GetPartHp("fuil") > 0)
                        {
                            car.AddHp("fuil", -damage);
                            trans.Find("Gun").transform.Find("Fire").GetComponent<Animator>().Play("JeepFire");
                            GameController.GC.PlaySound("enemy2");
                        }
                    }
                }
            }
        }
        // Moves the HP bar over the enemy's position after this frame's movement.
        Hp.canvas.GetComponent<RectTransform>().WorldToCanvas(new Vector3(trans.position.x, trans.position.y), Hp.rect);
    }

    public void SetDepth()
    {
        foreach (Transform item in transform)
        {
            // Lower enemies draw in front: each sortingOrder gains 300 plus 100 per unit below y =
            // 0, so y = -1.2 adds 120.
            if(item.GetComponent<SpriteRenderer>() != null)
            item.GetComponent<SpriteRenderer>().sortingOrder = 300 +(int)(item.GetComponent<SpriteRenderer>().sortingOrder + transform.localPosition.y * -1 * 100);

        }
        // Fire sits under Gun, so the loop over direct children does not reach it and it is
        // adjusted separately.
        transform.Find("Gun").transform.Find("Fire").GetComponent<SpriteRenderer>().sortingOrder = 300 + (int)(transform.Find("Gun").transform.Find("Fire").GetComponent<SpriteRenderer>().sortingOrder + transform.localPosition.y * -1 * 100);

    }
}
