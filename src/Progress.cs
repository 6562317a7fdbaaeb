/*
 * Keeps progress for the zoetrope and burn rooms in static fields, which survive scene loads.
 * Other scripts read and write these fields, and OpeningScene and ProgressReset clear them. Start
 * applies the stored state to this scene: each broken room's pole is swapped for its broken
 * version, and the room's damage variant is chosen from which rooms are broken.
 */
using System.Collections.Generic;
using UnityEngine;

public class Progress : MonoBehaviour
{
    [Header("Zoetrope Room")]
    public static bool ZTbreak = false;
    public static float ZTspeed = 0f;
    public static float ZTleverPos = 0f;
    public static bool ZTscrLeftDown = false;
    public static bool ZTscrRightDown = false;
    public static float ZTtimePassed = 0f;

    [Header("Burn Room")]
    public static bool BRBreak = false;
    public static int BearCount = 0;
    public static List<bool> bearIsDead = new List<bool>();
    public static float BRtimePassed = 0f;

    [Header("Testing")]
    public bool allDone;
    public GameObject RoomOK;
    public GameObject RoomDestroyed;
    public GameObject ZTpole;
    public GameObject ZTpoleBroken;
    public GameObject WindDamage;
    public GameObject BRpole;
    public GameObject BRpoleBroken;
    public GameObject FireDamage;

    // Start is called before the first frame update
    void Start()
    {
        // allDone is a testing switch that marks both rooms as broken.
        if (allDone)
        {
            ZTbreak = true;
            BRBreak = true;
        }

        if (ZTbreak)
        {
            Destroy(ZTpole);
            ZTpoleBroken.SetActive(true);
        }

        if (BRBreak)
        {
            Destroy(BRpole);
            BRpoleBroken.SetActive(true);
        } else
        {
            // When the burn room is not broken, six false entries are appended to bearIsDead.
            for (int i = 0; i < 6;i++)
            {
                bearIsDead.Add(false);
            }
        }

        // At most one of these three branches runs, and none does when neither room is broken.
        if (ZTbreak && !BRBreak)
        {
            Destroy(RoomOK);
            WindDamage.SetActive(true);
        }

        if (!ZTbreak && BRBreak)
        {
            Destroy(RoomOK);
            FireDamage.SetActive(true);
        }

        if (ZTbreak && BRBreak)
        {
            Destroy(RoomOK);
            RoomDestroyed.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
