using UnityEngine;

/// <summary>
/// The level's progress. Progress(100) is one of totalTasks done; the fill's local X scale shows
/// the share done, and reaching 100 % completes the level once.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public int totalTasks = 1;
    public Transform fill;
    float done;
    bool completed;

    public void Progress(float value)
    {
        float full = 100f * totalTasks;
        done += value;
        if (done > full)
        {
            done = full;
        }
        fill.localScale = new Vector3(done / full, fill.localScale.y, fill.localScale.z);
        if (done >= full && !completed)
        {
            completed = true;
            FindObjectOfType<GameManager>().LevelComplete();
        }
    }

    /// <summary>
    /// End of the final animation: fills the bar and completes the level.
    /// </summary>
    public void HappyEnding()
    {
        Progress(100f * totalTasks);
    }
}
