using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetStage : MonoBehaviour
{
    /// <summary>
    /// Seconds R must be held without release; releasing resets the count.
    /// </summary>
    public float resetHoldTime = 5f;

    private float currentHoldTime;

    void Update()
    {
        if (Input.GetKey(KeyCode.R))
        {
            // If the "R" key is held
            currentHoldTime += Time.deltaTime;

            // Check if the hold time has reached or exceeded the reset hold time
            if (currentHoldTime >= resetHoldTime)
            {
                // Fires every frame while still held past the limit, until the reload takes
                // effect.
                ResetStageAction();
            }
        }
        else
        {
            currentHoldTime = 0f;
        }
    }

    private void ResetStageAction()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex); // Reload the current scene
    }
}
