/*
 * Adds length to a pike by growing its y scale, which is kept between 1 and 4.
 */
using UnityEngine;

public class PikeControl : MonoBehaviour
{
    public float lenghtBonus = 0;
    public PlayerEntities entities;
    public Transform pike;

    public void AddLenghtPike(float bonus)
    {
        // The bonus itself is not clamped, so it keeps rising after the visible scale stops at 4.
        lenghtBonus += bonus;
        pike.localScale += new Vector3(0, bonus, 0);
        pike.localScale = new Vector3(pike.localScale.x, Mathf.Clamp(pike.localScale.y, 1f, 4f), pike.localScale.z);
    }

    public Transform GetParent()
    {
        return transform.parent;
    }
}
