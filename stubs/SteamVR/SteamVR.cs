// Stand-in for SteamVR (the headset's controllers and SteamVR's interaction scripts), written from what src/
// calls, not SteamVR's code. The host presses and releases an action for a hand, and turns a drive.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Valve.VR
{
    public enum SteamVR_Input_Sources { Any, LeftHand, RightHand }

    public class SteamVR_Action_Boolean
    {
        public delegate void StateHandler(SteamVR_Action_Boolean fromAction, SteamVR_Input_Sources fromSource);
        readonly List<(StateHandler handler, SteamVR_Input_Sources source)> downs = new List<(StateHandler, SteamVR_Input_Sources)>();
        readonly List<(StateHandler handler, SteamVR_Input_Sources source)> ups = new List<(StateHandler, SteamVR_Input_Sources)>();

        public void AddOnStateDownListener(StateHandler functionToCall, SteamVR_Input_Sources inputSource) => downs.Add((functionToCall, inputSource));
        public void RemoveOnStateDownListener(StateHandler functionToStopCalling, SteamVR_Input_Sources inputSource) => downs.Remove((functionToStopCalling, inputSource));
        public void AddOnStateUpListener(StateHandler functionToCall, SteamVR_Input_Sources inputSource) => ups.Add((functionToCall, inputSource));
        public void RemoveOnStateUpListener(StateHandler functionToStopCalling, SteamVR_Input_Sources inputSource) => ups.Remove((functionToStopCalling, inputSource));

        // The controller: calls the listeners of that hand, and of any hand.
        public void Press(SteamVR_Input_Sources hand) => Tell(downs, hand);
        public void Release(SteamVR_Input_Sources hand) => Tell(ups, hand);
        void Tell(List<(StateHandler handler, SteamVR_Input_Sources source)> listeners, SteamVR_Input_Sources hand)
        {
            foreach (var l in listeners.ToList())
                if (l.source == hand || l.source == SteamVR_Input_Sources.Any) l.handler(this, hand);
        }
    }

    public class SteamVR_LoadLevel : MonoBehaviour
    {
        public string levelName;
        public void Trigger() => SceneManager.LoadScene(levelName);
    }
}

namespace Valve.VR.InteractionSystem
{
    public class Interactable : MonoBehaviour { }
    public class HoverButton : MonoBehaviour { }

    public class LinearMapping : MonoBehaviour
    {
        public float value;
    }

    public class CircularDrive : MonoBehaviour
    {
        public float startAngle, outAngle, minAngle = -45f;
        public bool freezeOnMax;

        // The hand turns the drive about x; it cannot turn it below minAngle.
        public void Turn(float angle)
        {
            outAngle = Mathf.Max(angle, minAngle);
            transform.localEulerAngles = new Vector3(outAngle, 0f, 0f);
        }
    }
}
