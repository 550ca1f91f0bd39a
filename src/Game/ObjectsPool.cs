/*
 * Keeps a list of clones of one prefab under a newly created parent object, so callers can reuse
 * inactive instances instead of instantiating them each time. The constructor creates initCount
 * inactive clones through Add. GetObject hands out the first inactive clone and, when the pool is
 * expandable, clones a new one if all are in use. An object goes back to the pool simply by being
 * deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenriLia.Game {

    public class ObjectsPool : IEnumerable {

        public int Count { get; private set; }

        private readonly GameObject prefabObject;
        public readonly Transform parentObject;
        private readonly List<GameObject> pool;

        public bool Expandable { get; private set; }

        /// <summary>
        /// Used to give each pool's parent a distinct name; for example, the third pool built for a
        /// prefab named Paw gets a parent named Pool_2_Paw.
        /// </summary>
        public static int poolsCount { get; private set; } = 0;

        public ObjectsPool( GameObject prefab, int initCount, bool expandable = false, Transform parentTransform = null, string objectName = "" ) {
            pool = new List<GameObject>();

            parentObject = new GameObject("Pool_" + poolsCount + "_" + prefab.name).transform;
            if( parentTransform != null ) {
                parentObject.SetParent(parentTransform);
            }
            prefabObject = prefab;

            this.Expandable = expandable;

            for( int i = 0; i < initCount; i++ ) {
                Add(prefabObject, objectName);
            }
            poolsCount++;
        }

        public IEnumerator GetEnumerator() {
            if( pool.Count == 0 ) yield break;

            for( int i = 0; i < pool.Count; i++ ) {
                yield return pool[i];
            }
        }

        /// <summary>
        /// The setter replaces the list entry without changing Count or reparenting the new object.
        /// </summary>
        public GameObject this[int index] {
            get {
                return this.pool[index];
            }
            set {
                this.pool[index] = value;
            }
        }

        public GameObject Add( GameObject prefab, string objectName = "" ) {
            var obj = Object.Instantiate(prefab, parentObject);

            // With a name prefix, each clone is numbered by its list position; for example, the
            // prefix Effect_ on a pool that already holds 3 gives Effect_3.
            if( objectName != string.Empty )
                obj.name = objectName + pool.Count;

            obj.SetActive(false);
            pool.Add(obj);
            Count++;

            return obj;
        }

        /// <summary>
        /// Выдаёт первый найденный неактивный объект из пула.
        /// </summary>
        public GameObject GetObject( bool autoActivate = true ) {
            if( pool.Count > 0 ) {
                for( int i = 0; i < pool.Count; i++ ) {
                    GameObject obj = pool[i];

                    // activeInHierarchy is checked, so an object whose parent is inactive also
                    // counts as free.
                    if( obj.activeInHierarchy == false ) {
                        if( autoActivate )
                            obj.SetActive(true);
                        return obj;
                    }
                }
            }

            if( Expandable == true ) {
                // Clones added on growth get no name prefix, because objectName is not kept after
                // construction.
                GameObject obj = Add(prefabObject);
                if( autoActivate )
                    obj.SetActive(true);
                return obj;
            }
            // A full pool that cannot expand returns null, so callers must check the result.
            return null;

        }
    }
}
