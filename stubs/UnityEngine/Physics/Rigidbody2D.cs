// Stand-in for the Unity engine: Rigidbody2D, written from the game's calls. It keeps its state;
// the physics step (Physics2D.Step) moves the bodies.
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

        /// <summary>False while the body rests on a support; the step still checks the support each time and sets it again when the body moves.</summary>
        internal bool awake = true;

        public Rigidbody2D()
        {
            Physics2D.Register(this);
        }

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
