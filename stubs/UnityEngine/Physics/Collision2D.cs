// Stand-in for the Unity engine: Collision2D, the argument of OnCollisionEnter2D, written from the game's calls.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
        }

        /// <summary>The collider that was hit (the other object's).</summary>
        public Collider2D collider { get; private set; }

        /// <summary>The receiving object's own collider.</summary>
        public Collider2D otherCollider { get; private set; }

        /// <summary>The object that was hit.</summary>
        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }
    }
}
