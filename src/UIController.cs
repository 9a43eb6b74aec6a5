/*
 * Each frame, finds the objects named "Hero" and "Car" and copies their health, fuel, a derived
 * damage score and three ammo counts into UI texts, then turns a speedometer needle by the car's
 * speed fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public GameObject Arrow;
    private const float maxangle = 210;
    public Text HP;
    public Text Fuil;
    public Text Damaged;
    public Text Ammo1;
    public Text Ammo2;
    public Text Ammo3;

    void Start()
    {

    }

    /// <summary>
    /// Starts at 100 and subtracts 20 per damaged wheel plus up to 20 each for the lost share of
    /// engine and fuel HP; e.g. one wheel down and the engine at half gives 100-20-10-0=70, and the
    /// result is not clamped.
    /// </summary>
    private float DamagedCar()
    {
        return 100 - 20 * GameObject.Find("Car").GetComponent<CarController>().GetDamagedWheels()
            - (1 - GameObject.Find("Car").GetComponent<CarController>().GetEngineHp() /
            GameObject.Find("Car").GetComponent<CarController>().GetMaxEngineHp()) * 20 -
            (1 - GameObject.Find("Car").GetComponent<CarController>().GetFuilHp() /
            GameObject.Find("Car").GetComponent<CarController>().GetMaxFuilHp()) * 20;
    }

    // Update is called once per frame
    void Update()
    {
        HP.text = System.Math.Round(GameObject.Find("Hero").GetComponent<HeroController>().MainHp).ToString();
        Fuil.text = System.Math.Round(GameObject.Find("Car").GetComponent<CarController>().GetFuiLCount(), 1).ToString() + " Л";
        Damaged.text = System.Math.Round(DamagedCar()).ToString();
        // The hero's ammo array needs at least three entries.
        Ammo1.text = GameObject.Find("Hero").GetComponent<HeroController>().ammo[0].ToString();
        Ammo2.text = GameObject.Find("Hero").GetComponent<HeroController>().ammo[1].ToString();
        Ammo3.text = GameObject.Find("Hero").GetComponent<HeroController>().ammo[2].ToString();
        float x = GameObject.Find("Car").GetComponent<CarController>().GetCarSpeed() /
            GameObject.Find("Car").GetComponent<CarController>().GetCarMaxSpeed();

        // Maps the speed fraction onto a 210-degree arc: 0 gives 105, 0.5 gives 0, and 1 gives
        // -105, so the needle sweeps clockwise as speed rises.
        float angle = -maxangle * x + maxangle / 2;
        Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
    }
}
