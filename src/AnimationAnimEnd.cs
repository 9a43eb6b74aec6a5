/*
 * Destroys its game object 1.05 seconds after EndAnim is called, so a death animation can finish
 * first.
 */
using System.Collections;
using UnityEngine;

public class AnimationAnimEnd : MonoBehaviour
{
    public Animator Anim;

    string name;


    public void EndAnim()
    {
        StartCoroutine(Off());
    }

    IEnumerator Off()
    {
        yield return new WaitForSeconds(1.05f);
        Destroy(gameObject);
    }
}
