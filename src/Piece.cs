/*
 * Moves a spawned piece forward along its local up axis, slowing it by 30 units per second and
 * keeping it on the map, then leaves it at rest with a solid collider.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
    private CircleCollider2D circleCollider2D;
    public float flySpeed = 5;

    public void Awake()
    {
        circleCollider2D = GetComponent<CircleCollider2D>();
        // Random.Range with int arguments returns -2 to 7, so the default speed of 5 becomes 3 to
        // 12.
        flySpeed += Random.Range(-2, 8);
    }

    void Update()
    {
        transform.Translate(Vector2.up * flySpeed * Time.deltaTime);
        if (flySpeed > 0)
        {
            flySpeed -= 30 * Time.deltaTime;
            circleCollider2D.isTrigger = true;
            transform.position = MapSetting.ClampPosition(transform.position);
        }
        else
        {
            flySpeed = 0;
            circleCollider2D.isTrigger = false;
            // Destroys only this component, so the piece object stays in the scene with its
            // collider solid.
            Destroy(this);
        }
    }
}
