// Stand-in for the Unity engine (written from what src/ calls, not Unity's code): the engine's components,
// holding state that can be read back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        Transform myParent;
        internal readonly List<Transform> children = new List<Transform>();

        // Setting the parent keeps the world placement.
        public Transform parent
        {
            get => myParent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                myParent?.children.Remove(this);
                myParent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Parent scale is not applied in this stub, unlike Unity, where a child's world
            // position also includes its parents' scale.
            get => myParent == null ? localPosition : myParent.position + myParent.rotation * localPosition;
            set => localPosition = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * (value - myParent.position);
        }
        public Quaternion rotation
        {
            get => myParent == null ? localRotation : myParent.rotation * localRotation;
            set => localRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value;
        }
        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f, pitch = 1f;
        public bool isPlaying;
        public int timesPlayed;
        /// <summary>
        /// In this stub, Play leaves the source marked playing until Stop, unlike Unity, where
        /// isPlaying turns false when the clip ends and a source with no clip does not play.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            timesPlayed++;
        }
        public void Stop() => isPlaying = false;
    }

    // Holds the state last played and its bools; the host puts StateMachineBehaviours on a state, which are
    // told when that state is played and when another one is.
    public class Animator : Behaviour
    {
        public string state;
        public float stateTime;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();

        public void AddBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            if (!behaviours.ContainsKey(stateName)) behaviours[stateName] = new List<StateMachineBehaviour>();
            behaviours[stateName].Add(behaviour);
        }
        /// <summary>
        /// In this stub the state and its StateMachineBehaviour callbacks change at once, unlike
        /// Unity, where Play takes effect at the animator's next update.
        /// </summary>
        public void Play(string stateName, int layer = -1) => PlayInFixedTime(stateName, layer, 0f);
        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            if (state != null && behaviours.TryGetValue(state, out var leaving))
                foreach (var b in leaving) b.OnStateExit(this, new AnimatorStateInfo(), 0);
            state = stateName;
            stateTime = fixedTime;
            if (behaviours.TryGetValue(stateName, out var entering))
                foreach (var b in entering) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;

        internal override Component Copy()
        {
            var c = (Animator)base.Copy();
            c.bools = new Dictionary<string, bool>(bools);
            c.behaviours = behaviours.ToDictionary(e => e.Key, e => e.Value.ToList());
            return c;
        }
    }

    // The legacy Animation component.
    public class Animation : Behaviour
    {
        public string state;
        /// <summary>
        /// This stub always reports success, unlike Unity, which returns false when the named clip
        /// cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            state = animation;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        bool emissionEnabled = true;
        float rateOverTime = 10f, startLifetime = 5f;

        public void Play() => isPlaying = true;
        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        // The modules write through to their particle system, as in Unity.
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) => this.ps = ps;
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public float rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) => this.ps = ps;
            public float startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
        }
    }

    public enum ForceMode { Force, Impulse }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    // Forces change the velocity by the mass; each physics step moves a free body by its velocity.
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// In this stub the velocity changes at once, unlike Unity, which applies an added force
        /// during the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
        Vector3 Change(Vector3 f, ForceMode mode) => f / mass * (mode == ForceMode.Impulse ? 1f : Time.fixedDeltaTime);

        internal override void FixedStep()
        {
            if (constraints == RigidbodyConstraints.FreezeAll)
            {
                velocity = angularVelocity = Vector3.zero;
                return;
            }
            if (useGravity) velocity += Physics.gravity * Time.fixedDeltaTime;
            transform.position += velocity * Time.fixedDeltaTime;
            transform.rotation = Quaternion.Euler(angularVelocity * (Time.fixedDeltaTime * 57.29578f)) * transform.rotation;
        }
    }

    public class Collider : Behaviour { }
    public class SphereCollider : Collider { }
    public class MeshCollider : Collider { }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform;
        public float weight;
    }

    public abstract class Constraint : Behaviour
    {
        public bool constraintActive;
        internal List<ConstraintSource> sources = new List<ConstraintSource>();
        public virtual int AddSource(ConstraintSource source)
        {
            sources.Add(source);
            return sources.Count - 1;
        }
        internal override Component Copy()
        {
            var c = (Constraint)base.Copy();
            c.sources = sources.ToList();
            return c;
        }
    }

    // While active, moves its object to its sources' weighted position after Update.
    public class PositionConstraint : Constraint
    {
        internal override void LateStep()
        {
            if (!constraintActive) return;
            var live = sources.Where(s => s.sourceTransform).ToList();
            float weights = live.Sum(s => s.weight);
            if (weights <= 0f) return;
            transform.position = live.Aggregate(Vector3.zero, (p, s) => p + s.sourceTransform.position * s.weight) / weights;
        }
    }

    // While active, keeps its object at its offset from its first source; the offset is taken when the source is
    // added, as the editor's Activate does.
    public class ParentConstraint : Constraint
    {
        Vector3 offset;
        Quaternion turn;
        /// <summary>
        /// Taking the offset in AddSource is this stub's own behaviour. Unity's AddSource leaves
        /// the source's offsets at zero, so there the object would move onto the source.
        /// </summary>
        public override int AddSource(ConstraintSource source)
        {
            var from = source.sourceTransform;
            offset = Quaternion.Inverse(from.rotation) * (transform.position - from.position);
            turn = Quaternion.Inverse(from.rotation) * transform.rotation;
            return base.AddSource(source);
        }
        internal override void LateStep()
        {
            if (!constraintActive || sources.Count == 0 || !sources[0].sourceTransform) return;
            var from = sources[0].sourceTransform;
            transform.position = from.position + from.rotation * offset;
            transform.rotation = from.rotation * turn;
        }
    }
}
