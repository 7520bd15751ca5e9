/*
 * Advances currentPercent by speed per second while isOn is set and the value is under 100, and
 * mirrors it into the bar fill and a whole-number text label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ProgressBar : MonoBehaviour {

    [Header("OBJECTS")]
    public Transform loadingBar;
    public Transform textPercent;

    [Header("VARIABLES (IN-GAME)")]
    public bool isOn;

    [Range(0,100)]
    public float currentPercent;
    [Range(0, 100)]
    public int speed;

    private void Update() {
		
		// Progress bar logic
			if (currentPercent < 100&&isOn) {
			// One step can pass 100: for example, 99.5 plus 1 gives 100.5, and the int cast still
			// shows 100%.
			currentPercent += speed * Time.deltaTime;
			}
			loadingBar.GetComponent<Image>().fillAmount = currentPercent / 100;
			textPercent.GetComponent<Text>().text = ((int)currentPercent).ToString("F0") +"%";
		

    }
	
}
