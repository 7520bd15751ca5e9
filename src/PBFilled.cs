/*
 * Each frame, plays the animator state named animText while the watched progress bar is at or
 * above transitionAfter percent.
 */
using UnityEngine;

public class PBFilled : MonoBehaviour {

    public ProgressBar proggresBar;

    [Header("SETTINGS")]
    public Animator barAnimatior;
    public string animText;
    [Range(0, 100)]
    public int transitionAfter = 50;

	private void Update() {
		if (proggresBar.currentPercent >= transitionAfter) {
			barAnimatior.Play(animText);
        }
	}

}
