using UnityEngine;

/// <summary>
/// The truck's auto-gun: every 0.2 seconds it hits the enemy farthest to the right.
/// </summary>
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
        if (gunCd <= gunTimer)
        {
            gunTimer = 0;
            attack = true;
        }
        GameObject gameObject = null;
        // Enemies at or left of x = -50 are never picked.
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
                    gameObject = item;
                }
            }
            // Fires only when the chosen enemy has passed x = -10; otherwise this cooldown tick is
            // spent without a shot.
            if (gameObject != null && x > -10 )
            {
                GetComponent<Animator>().Play("CarGun");
                // An enemy without EnemyController must have EnemyControllerMoto, or the call
                // fails.
                if (gameObject.GetComponent<EnemyController>() == null)
                    gameObject.GetComponent<EnemyControllerMoto>().AddHp(-gunDmg);
                else
                    gameObject.GetComponent<EnemyController>().AddHp(-gunDmg);
                GameController.GC.PlaySound("enemy2");
            }
        }
    }
}
