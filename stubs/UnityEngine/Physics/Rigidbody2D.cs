// Stand-in for the Unity engine: Rigidbody2D, written from the game's calls. It keeps its state;
// the physics step (Physics2D.Step) is where bodies will be moved.
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public class Rigidbody2D : Component
    {
        [SerializeField]
        RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;

        public Vector2 velocity;
        public float gravityScale = 1f;

        /// <summary>Whether the body takes part in the step; the simulation clears it when a body comes to rest, WakeUp sets it.</summary>
        internal bool awake = true;

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static)
                    velocity = Vector2.zero;
                awake = value != RigidbodyType2D.Static;
            }
        }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public void WakeUp()
        {
            if (m_BodyType != RigidbodyType2D.Static)
                awake = true;
        }
    }
}
