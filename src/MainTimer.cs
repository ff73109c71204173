/*
 * Counts maxTimeInSeconds down once UIHandler.start is true and shows the rounded seconds in the
 * TMP_Text on the same object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainTimer : MonoBehaviour
{
    public float maxTimeInSeconds = 30;
    private TMP_Text timerText;
    private bool oneStep = true;
    private UIHandler uiHandler;

    private void Start()
    {
        timerText = GetComponent<TMP_Text>();
        uiHandler = GameObject.FindGameObjectWithTag("GameController").GetComponent<UIHandler>();
    }
    void Update()
    {
        if(uiHandler.start == true)
        {
            // At zero the value is clamped and End is called just once, guarded by oneStep.
            if (maxTimeInSeconds <= 0)
            {
                maxTimeInSeconds = 0;
                timerText.text = "0";
                if(oneStep == true)
                {
                    uiHandler.End();
                    oneStep = false;
                }
            }
            else
            {
                maxTimeInSeconds = maxTimeInSeconds - Time.deltaTime;
                // Mathf.Round shows 29.6 seconds as 30 and 0.4 as 0.
                timerText.text = Mathf.Round(maxTimeInSeconds).ToString();
            }
        }

    }
}
