/*
 * Simulates the player's truck, which has wheel, engine and fuel-tank health, fuel that drains
 * over time, and a speed set by how many wheels still work. Other components change it through
 * AddHp and SetFuil and read it through the getters. Start must run first, because it sizes the
 * wheel health array and computes the per-wheel speed share. Update then uses both each frame to
 * burn fuel, pick damage sprites and effects, ease the speed and spin the wheels.
 */
using System;
using UnityEngine;

public class CarController : MonoBehaviour
{
    public Transform[] Wheels;
    float[] WheelsHp;
    public Sprite[] WheelsSpr;
    public Sprite[] FuilSpr;
    const int maxHpWheel = 30;
    bool[] Wheelsdamaged = new bool[3];
    public float MaxSpeed = 500;
    float MaxFuilCount = 50;
    float MaxFuilHp = maxHpWheel;
    float MaxEngineHp = 50;
    public GameObject FuelEffect;
    GameObject Engine_smoke;
    public void RestartGame()
    {
        FuilCount = MaxFuilCount;
        EngineHp = MaxEngineHp;
        FuilHp = MaxFuilHp;
        for (int i = 0; i < Wheels.Length; i++)
        {
            WheelsHp[i] = maxHpWheel;
        }
    }

    void Start()
    {
        Engine_smoke = GameObject.Find("Engine_smoke");
        Engine_smoke.SetActive(false);
        FuelEffect = GameObject.Find("fuel_drops_vfx");
        FuelEffect.SetActive(false);
        FuilHp = MaxFuilHp;
        EngineHp = MaxEngineHp;
        FuilCount = MaxFuilCount;
        speed = 0;
        WheelsHp = new float[Wheels.Length];
        for (int i = 0; i < Wheels.Length; i++)
        {
            WheelsHp[i] = maxHpWheel;
        }
        // Each working wheel adds an equal share of MaxSpeed; with 500 and three wheels each share
        // is about 166.7.
        OneWheelSpeed = MaxSpeed / Wheels.Length;
    }
    public float GetWheelHp(int wheelIndex)
    {
        return WheelsHp[wheelIndex];
    }
    public float GetCarSpeed()
    {
        return speed;
    }
    public float GetCarMaxSpeed()
    {
        return MaxSpeed;
    }
    float speed;
    float OneWheelSpeed;
    public float GetPartHp(string name)
    {
        // Any name other than "engine" returns the fuel tank's health.
        if (name == "engine") { return EngineHp; }else return FuilHp;
    }

    float FuilHp;
    float EngineHp;
    float FuilCount;
    public float GetFuiLCount()
    {
        return FuilCount;
    }
    public int GetDamagedWheels()
    {
        int count = 0;
        for (int i = 0; i < WheelsHp.Length; i++)
        {
            if (GetWheelHp(i) <= 0) { count++; }
        }
        return count;
    }
    bool AnimEngDestroed;
    /// <summary>
    /// A positive dmg heals and a negative one damages; health is clamped to 0..30 and a number
    /// popup appears at the wheel.
    /// </summary>
    public void AddHp(float dmg, int wheelIndex)
    {
        WheelsHp[wheelIndex] = Mathf.Clamp(WheelsHp[wheelIndex]+dmg, 0, maxHpWheel);
        GameController.GC.SpawnUI(Wheels[wheelIndex].transform.position, dmg);
    }
    public void AddHp(string part, float dmg)
    {
        if (part == "engine") {  
            EngineHp = Mathf.Clamp(EngineHp + dmg, 0, MaxEngineHp);
            GameController.GC.SpawnUI(GameObject.Find("EngineSpr").transform.position, dmg);
        } else {
            FuilHp = Mathf.Clamp(FuilHp + dmg, 0, MaxFuilHp);
            GameController.GC.SpawnUI(GameObject.Find("FuilSpr").transform.position, dmg);
        }
    }
    void Update()
    {
        // Condition starts at 100, loses 20 per broken wheel and up to 20 each for lost engine and
        // tank health; one broken wheel, engine at 25 of 50 and a full tank give 100 - 20 - 10 =
        // 70.
        int condition = (int)(100 - 20 * GameObject.Find("Car").GetComponent<CarController>().GetDamagedWheels() - 
            (1 - GameObject.Find("Car").GetComponent<CarController>().GetEngineHp() / 
            GameObject.Find("Car").GetComponent<CarController>().GetMaxEngineHp()) * 20-
            (1 - GameObject.Find("Car").GetComponent<CarController>().GetFuilHp() /
            GameObject.Find("Car").GetComponent<CarController>().GetMaxFuilHp()) * 20);

        // Maps condition to a sprite index by quarters: 70 gives 70/25 - 1 = 1, 100 gives 3, and
        // anything below 50 ends at 0 after the clamp.
        int bodySprite = condition == 0 ? 0 : condition / 25 - 1;
        if (bodySprite < 0) { bodySprite = 0; }
        if (condition == 0) { bodySprite = 0; }
        GameObject.Find("CarSpr").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Car/truck_body_dam" + bodySprite);

        // Burn rate is 1.1 minus the tank health fraction, so 0.1 per second when intact and 1.1
        // at zero; a last burn may go slightly negative and is set to zero on the next frame.
        if (FuilCount > 0)
        {
            FuilCount -= Time.deltaTime * (1.1f - FuilHp / MaxFuilHp);
        }
        else FuilCount = 0;

        if (FuilHp <= 0)
        {
            GameObject.Find("FuilSpr").GetComponent<SpriteRenderer>().sprite = FuilSpr[1];
            FuelEffect.SetActive(true);
        }
        else 
        { 
            GameObject.Find("FuilSpr").GetComponent<SpriteRenderer>().sprite = FuilSpr[0];
            FuelEffect.SetActive(false);
        }

        if(EngineHp <= 0)
        {
            GameObject.Find("EngineSprAnim").GetComponent<SpriteRenderer>().enabled =true;
            // Latches so the EngineOut animation is started once, not every frame.
            if (!AnimEngDestroed)
            {
                AnimEngDestroed = !AnimEngDestroed;
                GameObject.Find("EngineSprAnim").GetComponent<Animator>().Play("EngineOut");
            }
            GameObject.Find("EngineSpr").GetComponent<SpriteRenderer>().enabled = false;
            Engine_smoke.SetActive(true);
        }
        else 
        {
            GameObject.Find("EngineSpr").GetComponent<SpriteRenderer>().enabled = true;
            Engine_smoke.SetActive(false);
        }

        // Out of fuel the target is zero; otherwise it is the working wheels' share, e.g. two of
        // three wheels give about 333.3.
        float targetSpeed = FuilCount <= 0 ? 0 : OneWheelSpeed * (Wheels.Length - GetDamagedWheels());
        // Lerp with 2 * deltaTime closes a fraction of the gap each frame, so speed eases toward
        // the target instead of jumping.
        if (targetSpeed !=speed) speed = Mathf.Lerp(speed, targetSpeed, 2 * Time.deltaTime);
        for (int i = 0;i< Wheels.Length; i++)
        {
            // Broken wheels spin at a tenth of the car speed, in degrees per second.
            Wheels[i].Rotate(Vector3.back * Time.deltaTime * (WheelsHp[i] <= 0 ? speed / 10 : speed));
            if (WheelsHp[i] <= 0)
            {
                Wheels[i].GetComponent<SpriteRenderer>().sprite = WheelsSpr[1];
                if (!Wheelsdamaged[i])
                {
                    Wheelsdamaged[i] = !Wheelsdamaged[i];
                    GameController.GC.PlaySound("wheel");
                }
            }
            else Wheels[i].GetComponent<SpriteRenderer>().sprite = WheelsSpr[0];
        }
    }

    public float GetEngineHp() { return EngineHp; }
    public float GetFuilHp() { return FuilHp; }
    public float GetMaxEngineHp() { return MaxEngineHp; }
    public float GetMaxFuilHp() { return MaxFuilHp; }

    public void SetFuil(float count)
    {
        // The car sound plays only when refuelling from exactly empty; the total is capped at
        // MaxFuilCount.
        if (FuilCount == 0) { GameController.GC.PlaySound("car"); }
        FuilCount = Mathf.Clamp(FuilCount + count, 0, MaxFuilCount);
    }
}
