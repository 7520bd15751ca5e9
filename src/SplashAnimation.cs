/*
 * Plays a splash in three stages: it zooms from half size up to full size, holds for delayTime
 * seconds, then fades out and destroys itself.
 */
using UnityEngine;

public class SplashAnimation : MonoBehaviour
{
    public Color color;
    public Sprite[] sprite;
    public SpriteRenderer sp;

    public float zoomTime = 10.0f;
    public float delayTime = 0.5f;
    public float fadeTime = 10f;

    private float scale = 0.5f;
    private float alpha = 1f;

    public void Awake()
    {
        sp = GetComponent<SpriteRenderer>();
        sp.sprite = sprite[Random.Range(0, sprite.Length)];
        // The sprite list is released once one sprite has been chosen.
        sprite = null; 
    }

    public void Update()
    {
        if (scale < 1f)
        {
            // The lerp only gets closer to 1 and never reaches it, so scale snaps to 1 once it is
            // within 0.01; otherwise the zoom stage would never end.
            scale = (1f - scale) <= 0.01f ? 1f : scale;
            scale = Mathf.Lerp(scale, 1f, zoomTime * Time.deltaTime);
            transform.localScale = Vector3.one * scale;
        }
        else if (delayTime > 0f)
        {
            delayTime -= Time.deltaTime;
        }
        else if (alpha > 0f)
        {
            // For the same reason, alpha snaps to 0 below 0.01, so the object can reach the
            // Destroy branch.
            alpha = alpha <= 0.01f ? 0f : alpha;
            alpha = Mathf.Lerp(alpha, 0f, fadeTime * Time.deltaTime);
            sp.color = new Color(color.r, color.g, color.b, alpha);
        } else
        {
            Destroy(gameObject);
        }
    }
}
