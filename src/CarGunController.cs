/*
 * Every 0.2 seconds, fires the car's gun for one damage at the tagged enemy furthest to the right.
 */
using UnityEngine;

public class CarGunController : MonoBehaviour
{
    float gunDmg =1;
    float gunCd = 0.2f;
    float gunTimer;
    bool attack;
    private void Start()
    {
    }
    void Update()
    {
        gunTimer += Time.deltaTime;
        // The timer resets on each shot, so at most one shot fires per 0.2 seconds.
        if (gunCd <= gunTimer)
        {
            gunTimer = 0;
            attack = true;
        }
        GameObject target = null;
        // Only enemies right of -50 are considered, and the chosen one is hit only if it has
        // passed x = -10.
        float x = -50;
        if (attack)
        {
            attack = false;
            print("ATACK!");
            foreach (var item in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                if (item.transform.position.x > x)
                {
                    x = item.transform.position.x;
                    target = item;
                }
            }
            if (target != null && x > -10 )
            {
                GetComponent<Animator>().Play("CarGun");
                // A target without EnemyController is treated as an EnemyControllerMoto.
                if (target.GetComponent<EnemyController>() == null)
                    target.GetComponent<EnemyControllerMoto>().AddHp(-gunDmg);
                else
                    target.GetComponent<EnemyController>().AddHp(-gunDmg);
                GameController.GC.PlaySound("enemy2");
            }
        }
    }
}
