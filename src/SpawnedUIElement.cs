using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup over the scene: the amount in its colour, with an optional icon, removed after a short
/// life.
/// </summary>
public class SpawnedUIElement : MonoBehaviour
{
    public float LifeTime = 1f;

    public void Recreate(string text, Color color, Sprite sprite)
    {
        Text info = transform.Find("Frame").transform.Find("Text").GetComponent<Text>();
        info.text = text;
        info.color = color;
        if (sprite != null)
        {
            transform.Find("Frame").transform.Find("Image").GetComponent<Image>().sprite = sprite;
        }
        StartCoroutine(Off());
    }

    IEnumerator Off()
    {
        yield return new WaitForSeconds(LifeTime);
        Destroy(gameObject);
    }
}
