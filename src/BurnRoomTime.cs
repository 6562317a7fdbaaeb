using UnityEngine;

public class BurnRoomTime : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // FireBallAttract reads this total to resume the force field animation.
        Progress.BRtimePassed += Time.deltaTime;
    }
}
