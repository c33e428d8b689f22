/*
 * Counts a gem label up or down toward the current gem total one step at a time instead of
 * jumping, and plays buy or spend sounds at most once per soundFXDelay seconds. Update drains
 * delayTimer at updateSpeed per second and moves the display one step each time the timer empties.
 * The displayed value and the last update time are static, so every instance continues from the
 * same number, and a counter shown again later resumes where the last one stopped.
 */
using UnityEngine;

public class GemCountAnimated : MonoBehaviour {
	void Start () {
        if (gemCounterLabel == null) {
            gemCounterLabel = GetComponent<UILabel>();
        }
        if (gemCounterLabel == null) {
            Debug.Log("Not attached to a UILabel!");
            enabled = false;
            return;
        }

        lastValueDisplayed = CBDManager.GetGemCount();
        gemCounterLabel.text = lastValueDisplayed.ToString("N0");

        delayTimer = 1;
        if (updateSpeed == 0) {
            updateSpeed = 1;
        }
        if (soundFXDelay == 0) {
            soundFXDelay = 1;
        }
        dingTimer = 0;
        lastTime = Time.realtimeSinceStartup;
        if (lastUpdateTime == 0) {
            lastUpdateTime = Time.realtimeSinceStartup;
        }
    }

    void Update() {
        float dt = Time.deltaTime;
        if (dt == 0) {
            // When the frame delta is zero, for example while timeScale is 0, real elapsed time
            // keeps the counter moving.
            dt = Time.realtimeSinceStartup - lastTime;
        }
        // If no counter has updated for more than two seconds, this frame's step plays no sound.
        bool skipDingThrottle = (Time.realtimeSinceStartup - lastUpdateTime > 2);

        delayTimer -= updateSpeed * dt;
        lastTime = Time.realtimeSinceStartup;

        dingTimer -= dt;
        if (delayTimer <= 0) {
            delayTimer = 1;
            int gemDelta = CBDManager.GetGemCount() - lastValueDisplayed;
            if (gemDelta == 0) {
                gemCounterLabel.text = lastValueDisplayed.ToString("N0");
                return;
            }
            else {
                if (gemDelta > 0) {
                    // Gains move by 10 only when accelerate is set and more than 10 remain, while
                    // losses of more than 10 always move by 10. For example, a gain of 25 with
                    // accelerate shows +10, +10, then single steps.
                    if (accelerate && gemDelta > 10) {
                        lastValueDisplayed += 10;
                    } else {
                        lastValueDisplayed++;
                    }
                } else if (gemDelta < 0) {
                    if (gemDelta < -10) {
                        lastValueDisplayed -= 10;
                    } else {
                        lastValueDisplayed--;
                    }
                }
            }
            gemCounterLabel.text = lastValueDisplayed.ToString("N0");
            if (dingTimer < 0 && !skipDingThrottle) {
                if (!NoGemSound) {
                    if (gemDelta > 0) {
                        AudioManager.PlaySFX(SFX.BUYGEMS, 1f, 0, 1);
                    }
                    else if (gemDelta < 0) {
                        AudioManager.PlaySFX(SFX.SPENDGEMS, 1f, 0, 1);
                    }
                }
                NoGemSound = false;
                dingTimer = soundFXDelay;
            }
        }
        lastUpdateTime = Time.realtimeSinceStartup;
    }

    private UILabel gemCounterLabel;
    private static int lastValueDisplayed;

    public float updateSpeed;
    public bool accelerate;
    public float soundFXDelay;

    private float delayTimer;
    private float lastTime;
    private float dingTimer;
    private static float lastUpdateTime;

    public static bool NoGemSound;
}
