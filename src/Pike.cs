/*
 * When a pike hits a body, it sprays pieces in the victim's pike colour, records the killer if the
 * victim is the player, and destroys the victim. It then rewards the pike's owner with a kill, 100
 * points, a longer pike and a brief slow.
 */
using UnityEngine;

public class Pike : MonoBehaviour
{
    public PikeControl pikeControl;

    public void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag.Equals("body"))
        {
            var entities = coll.gameObject.GetComponent<PlayerEntities>();
            var bonus = entities.GetPikeLenghtBonus();
            // Each 0.1 of the victim's length bonus adds one piece to the base of four; the cast
            // truncates, so a leftover fraction adds nothing.
            var numberOfPiece = 4 + (int)(bonus / 0.1f);
            Spawner.SpawnPieceAtPosition(coll.contacts[0].point, transform.up.normalized, numberOfPiece, entities.pikeRenderer.color);

            var victim = coll.gameObject.GetComponent<PlayerControl>();
            if (victim)
            {
                // The killer is stored here so the victim's OnDestroy, which runs once the Destroy
                // below takes effect, can pass it to the game-over screen.
                victim.SetKiller(pikeControl.entities.name, GetComponent<SpriteRenderer>().color);
            }

            if (gameObject.tag.Equals("player's pike"))
            {
                FollowPlayer.instance.ShakeIt(0.04f, 0.3f);
            }
            Destroy(coll.gameObject);

            pikeControl.entities.kills++;
            pikeControl.entities.score += 100;
            pikeControl.AddLenghtPike(0.1f);
            pikeControl.entities.DoSlowEffect();
        }
    }
}
