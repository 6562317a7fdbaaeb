// The start: plays one run through the scenes as a player would, doing the host's part (the hand's moves,
// the contacts that Unity's physics would report, the buttons' messages) and printing the scripts' logs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.Load("Opening");
        Host.Run(0.5f);
        Debug.Log("(host) The right trigger is pressed");
        Scenes.Trigger.Press(SteamVR_Input_Sources.RightHand);
        Host.Run(0.5f);

        // The burn room: six throws at the bears, one landing on the ground between.
        var left = GameObject.Find("FireSourceLeft").GetComponent<SpawnFire>();
        var right = GameObject.Find("FireSourceRight").GetComponent<SpawnFire>();
        for (int i = 0; i < 6; i++)
        {
            var source = i % 2 == 0 ? left : right;
            var hand = GameObject.Find(i % 2 == 0 ? "LeftHand" : "RightHand");
            if (i == 3) Throw(hand, source, new Vector3(0f, 0f, 1.5f));
            Throw(hand, source, GameObject.Find("Bear" + i).transform.position + new Vector3(0f, 0.3f, 0f));
        }
        Host.Run(8f);
        Debug.Log("(host) BRBreak: " + Progress.BRBreak + ", lights: " + GameObject.Find("Lights").GetComponent<Animator>().state
            + ", final music playing: " + GameObject.Find("FinalMusic").GetComponent<AudioSource>().isPlaying);
        Debug.Log("(host) The exit is pressed");
        GameObject.Find("Exit").SendMessage("trigger");
        Host.Frame();

        // The zoetrope room: the lever up to the top until the zoetrope breaks.
        Host.Run(0.5f);
        Debug.Log("(host) The hand turns the lever to the top");
        GameObject.Find("Lever").GetComponent<CircularDrive>().Turn(75f);
        for (int i = 0; i < 3000 && !Progress.ZTbreak; i++) Host.Frame();
        Host.Run(1f);
        GameObject.Find("Zoetrope").SendMessage("saveAngle");
        Debug.Log("(host) The exit is pressed");
        GameObject.Find("Exit").SendMessage("trigger");
        Host.Frame();

        // The hub shows the damage; R restarts.
        Host.Frame();
        foreach (var name in new[] { "RoomOK", "WindDamage", "FireDamage", "RoomDestroyed" })
            if (GameObject.Find(name) != null) Debug.Log("(host) The hub shows " + name);
        Debug.Log("(host) R is pressed");
        Host.Press(KeyCode.R);
        Host.Frame();
        Host.Run(1.2f);
        Debug.Log("(host) Progress cleared: " + (!Progress.BRBreak && !Progress.ZTbreak && Progress.BearCount == 0)
            + ", ResetGame removed: " + (GameObject.Find("ResetGame") == null));
    }

    // The hand takes a fireball from the source, waits until it can break off, and swings it at the target.
    static void Throw(GameObject hand, SpawnFire source, Vector3 target)
    {
        Debug.Log("(host) A hand takes fire from " + source.name + " and throws at " + target);
        hand.transform.position = source.transform.position;
        source.SendMessage("OnTriggerEnter", hand.GetComponent<Collider>());
        var ball = source.myFB;
        Host.Run(1.2f);
        var swing = (target - hand.transform.position).normalized * 10f;
        while (!ball.GetComponent<FireBall>().isBroken)
        {
            hand.transform.position += swing * 0.02f;
            Host.Frame();
        }
        var touched = new HashSet<GameObject>();
        for (int i = 0; i < 500 && !(source.readyForPickup || Progress.BRBreak && !ball); i++)
        {
            Host.Frame();
            if (!ball) continue;
            // The contacts that the physics would report, once each.
            foreach (var other in GameObject.FindGameObjectsWithTag("Bear").Concat(GameObject.FindGameObjectsWithTag("Ground")))
            {
                var collider = other.GetComponent<Collider>();
                bool touching = other.tag == "Ground" ? ball.transform.position.y <= 0f
                    : collider.enabled && Vector3.Distance(ball.transform.position, other.transform.position) < 0.6f;
                if (touching && touched.Add(other)) ball.SendMessage("OnTriggerEnter", collider);
            }
        }
        Debug.Log("(host) Bears dead: " + Progress.BearCount);
    }
}
