/*
 * Bobs a set of objects up and down together: one shared offset moves between -dif and +dif at
 * TimeDif units per second, and each object's y is set to its starting y plus that offset. With
 * the defaults, one full sweep of 0.04 takes 0.4 s. Null entries are skipped, and other scripts
 * switch the effect on and off by enabling the component.
 */
using UnityEngine;

public class ImitationOfMooving : MonoBehaviour
{
    public Transform[] Objects;
    private Vector2[] BasePositions;
    private float value;
    public float dif = 0.02f;
    public float TimeDif = 0.1f;
    private float minvalue, maxvalue;
    private bool turn = true;

    void Start()
    {
        minvalue = -dif;
        maxvalue = dif;

        BasePositions = new Vector2[Objects.Length];
        for (int i = 0; i < Objects.Length; i++)
        {
            BasePositions[i].y = Objects[i].localPosition.y;
            BasePositions[i].x = Objects[i].localPosition.x;
        }
    }

    void Update()
    {
        if (turn)
        {
            // The direction flips only after the limit has been passed, so the offset can
            // overshoot by one frame's step.
            if (value < maxvalue)
                value += Time.deltaTime * TimeDif;
            else
                turn = !turn;
        }
        else
        {
            if (value > minvalue)
                value -= Time.deltaTime * TimeDif;
            else
                turn = !turn;
        }

        for (int i = 0; i < Objects.Length; i++)
        {
            if (Objects[i])
            {
                Objects[i].localPosition = new Vector3(Objects[i].localPosition.x,BasePositions[i].y + value, Objects[i].localPosition.z);
            }
        }
    }
}
