/*
 * Scrolls three layers of sprites left at speeds set by the car's speed each frame, and keeps each
 * layer covering the view by moving the next sprite in the array to follow one that has scrolled
 * far left.
 */
using UnityEngine;

public class BackController : MonoBehaviour
{

    public GameObject[] Back;
    public GameObject[] Back1;
    public GameObject[] Back2;
    public float speed = 1f;

    void Start()
    {
        // Lays each layer's sprites end to end. Back1 and Back2 are indexed over Back's range, so
        // they need at least as many elements.
        for (int j = 0; j < Back.Length - 1; j++)
        {
            SetBackPosition(Back[j].transform, Back[j + 1].transform);
            SetBackPosition(Back1[j].transform, Back1[j + 1].transform);
            SetBackPosition(Back2[j].transform, Back2[j + 1].transform);

        }
    }

    void SetBackPosition(Transform target, Transform cell)
    {
        cell.position = new Vector3(target.position.x + target.GetComponent<SpriteRenderer>().bounds.size.x, target.position.y, target.position.z);
    }

    /// <summary>
    /// Wraps one past Back's last index to 0. With three sprites, IdChecker(3) returns 0, so
    /// Back[0] is placed after Back[2].
    /// </summary>
    private int IdChecker(int id)
    {
        if (id <= Back.Length - 1)
        {
            return id;
        }
        return 0;
    }

    // Update is called once per frame
    void Update()
    {
        // A car speed of 100 gives 2 units per second here, 0.6 for Back1 and 0.2 for Back2.
        speed = GameObject.Find("Car").GetComponent<CarController>().GetCarSpeed() / 50f;
        for (int j = 0; j < Back.Length; j++)
        {

            Back[j].transform.Translate(Vector3.left * Time.deltaTime * speed);
            Back1[j].transform.Translate(Vector3.left * Time.deltaTime * speed * 0.3f);
            Back2[j].transform.Translate(Vector3.left * Time.deltaTime * speed * 0.1f);

            // Fires when a sprite's x falls to its own width or less.
            if (Back[j].transform.position.x <= Back[j].GetComponent<SpriteRenderer>().bounds.size.x)
            {
                SetBackPosition(Back[IdChecker(j)].transform, Back[IdChecker(j + 1)].transform);
            }
            if (Back1[j].transform.position.x <= Back1[j].GetComponent<SpriteRenderer>().bounds.size.x)
            {
                SetBackPosition(Back1[IdChecker(j)].transform, Back1[IdChecker(j + 1)].transform);
            }
            if (Back2[j].transform.position.x <= Back2[j].GetComponent<SpriteRenderer>().bounds.size.x)
            {
                SetBackPosition(Back2[IdChecker(j)].transform, Back2[IdChecker(j + 1)].transform);
            }
        }

    }
}
