/*
 * Start returns every Progress static to its initial value. Flags become false, and counters,
 * lever position and timers become zero. Each existing bearIsDead entry is set to false and the
 * list keeps its length. The checks before each assignment do not change the outcome: every field
 * ends at its initial value either way.
 */
using UnityEngine;

public class ProgressReset : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (Progress.ZTbreak)
        {
            Progress.ZTbreak = false;
        }

        if (Progress.ZTspeed > 0)
        {
            Progress.ZTspeed = 0;
        }

        if (Progress.ZTleverPos > 0)
        {
            Progress.ZTleverPos = 0f;
        }

        if (Progress.ZTscrLeftDown)
        {
            Progress.ZTscrLeftDown = false;
        }

        if (Progress.ZTscrRightDown)
        {
            Progress.ZTscrRightDown = false;
        }

        if (Progress.ZTtimePassed > 0)
        {
            Progress.ZTtimePassed = 0f;
        }

        if (Progress.BRBreak)
        {
            Progress.BRBreak = false;
        }

        if (Progress.BearCount > 0)
        {
            Progress.BearCount = 0;
        }

        // The list is cleared in place, with no entries removed.
        if (Progress.bearIsDead != null)
        {
            for (int i = 0; i < Progress.bearIsDead.Count; i++)
            {
                Progress.bearIsDead[i] = false;
            }
        }

        if (Progress.BRtimePassed > 0)
        {
            Progress.BRtimePassed = 0f;
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
