/*
 * Drives a motorcycle enemy that closes in from the left at twice the approach speed used in
 * EnemyController, then fires every 0.15 seconds. Each shot may hit the engine, then hits the fuel
 * tank while the tank has health. Once the tank is gone it hits the hero, or the next wheel while
 * the hero is healing. The HP bar, the death sequence and the depth sorting work as in
 * EnemyController.
 */
using UnityEngine;

public class EnemyControllerMoto : MonoBehaviour
{
    public float speed = 1;
    public float HP = 80;
    private Transform trans;
    const int constPosition = -5;
    private float maxHP;
    private float cachePositionY;
    private float damage;

    public Transform[] Wheels;

    GameController.HpBar Hp;
    private float damageTimer;
    private float damageCd = .15f;

    void Start()
    {
        // 5 * 0.15 = 0.75 per shot, keeping 5 damage per second on each target hit.
        damage = 5 *damageCd;
        trans = GetComponent<Transform>();
        // Random.Range(1, 5) picks body and rider sprites 1 to 4 independently.
        trans.Find("Body").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Moto/moto_body_0" + Random.Range(1,5));
        trans.Find("EnemyMob").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Moto/rider_0" + Random.Range(1, 5));
        Hp = new GameController.HpBar();
        Hp.canvas.GetComponent<RectTransform>().WorldToCanvas(new Vector3(trans.position.x, trans.position.y), Hp.rect);
        maxHP = HP;
    }
    public void AddHp(float dmg)
    {
        HP += dmg;
        Mathf.Clamp(HP + dmg, 0, maxHP);
        GameController.GC.SpawnUI(trans.position, dmg);
    }
    void OnDestroy()
    {
        if (Hp != null)
            Destroy(Hp.canvas.gameObject);
    }
    bool wasbang;
    private void Update()
    {
        if(HP <= 0)
        {
            // Runs the death sequence once: animation, delayed self-destruction through
            // AnimationAnimEnd, sound, hidden HP bar and loot.
            if (!wasbang)
            {
                GetComponent<Animator>().Play("EnemyDestroedMoto");
                GetComponent<AnimationAnimEnd>().EndAnim();
                GetComponent<ImitationOfMooving>().enabled = false;
                GameController.GC.PlaySound("bang");
                wasbang = !wasbang;
                Hp.canvas.gameObject.SetActive(false);
                GameController.GC.GiveLoot(transform.position);
            }
            // The wreck drifts left at car speed / 250 * 3, which is 6 units per second at a speed
            // of 500.
            trans.Translate(Vector3.right * GameObject.Find("Car").GetComponent<CarController>().GetCarSpeed() / 250 * Time.deltaTime * -3);
        }
        
        Hp.HPImg.fillAmount = HP / maxHP;
        cachePositionY = trans.position.y;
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
        // Wheels stop spinning once HP is zero.
        for (int i = 0;i< Wheels.Length; i++)
        {
            Wheels[i].Rotate(Vector3.back * Time.deltaTime * (GameObject.Find("Car").GetComponent<CarController>().GetCarSpeed() + 50f)* ((HP <= 0)?0:1));
        }
        // The approach is doubled to 2 * (speed + 5 - car speed / 100), which is 2 at a car speed
        // of 500 and 12 when stopped.
        if (trans.position.x < constPosition)
        {
            if(HP > 0)
            trans.Translate(Vector3.right * Time.deltaTime *2* (speed + (-constPosition - GameObject.Find("Car").GetComponent<CarController>().GetCarSpeed() / 100)));
        }
        else if (HP > 0)
        {
            damageTimer += Time.deltaTime;
            if (damageCd <= damageTimer)
            {
                damageTimer = 0;

                CarController car = GameObject.Find("Car").GetComponent<CarController>();
                // Even chance to also hit the engine; this does not skip the fuel check below, so
                // one tick can damage both.
                if (Random.Range(0, 2) == 0)
                {
                    if (car.GetPartHp("engine") > 0)
                    {
                        car.AddHp("engine", -damage);
                        trans.Find("Fire").GetComponent<Animator>().Play("MotoFire");
                        GameController.GC.PlaySound("enemy1");
                    }
                }

                // The hero and the wheels are targeted only after the fuel tank's health is gone.
                if (car.GetPartHp("fuil")>0)
                {
                    car.AddHp("fuil", -damage);
                    trans.Find("Fire").GetComponent<Animator>().Play("MotoFire");
                    GameController.GC.PlaySound("enemy1");
                }
                else if (!GameObject.Find("Hero").GetComponent<HeroController>().isHealing)
                {
                    GameObject.Find("Hero").GetComponent<HeroController>().AddHp(-damage);
                    trans.Find("Fire").GetComponent<Animator>().Play("MotoFire");
                    GameController.GC.PlaySound("enemy1");
                }
                else
                {
                    // The broken wheel count doubles as the next wheel index, so wheels break in
                    // order from index 0.
                    if (car.GetDamagedWheels() < 3)
                    {
                        if (car.GetWheelHp(car.GetDamagedWheels()) > 0)
                        {
                            car.AddHp(-damage, car.GetDamagedWheels());
                            trans.Find("Fire").GetComponent<Animator>().Play("MotoFire");
                            GameController.GC.PlaySound("enemy1");
                        }
                    }
                    
                }
            }
        }
        // Keeps the HP bar over the motorcycle after this frame's movement.
        Hp.canvas.GetComponent<RectTransform>().WorldToCanvas(new Vector3(trans.position.x, trans.position.y), Hp.rect);
    }

    public void SetDepth()
    {
        // Raises each direct child's sortingOrder by 300 plus 100 per unit below y = 0, so lower
        // bikes draw in front.
        foreach (Transform item in transform)
        {
            if (item.GetComponent<SpriteRenderer>() != null)
                item.GetComponent<SpriteRenderer>().sortingOrder = 300 + (int)(item.GetComponent<SpriteRenderer>().sortingOrder + transform.localPosition.y * -1 * 100);

        }
    }
}
