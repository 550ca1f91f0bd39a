/*
 * Plays board visual effects from one scene-wide instance: a text banner, a flying RenriLia, a
 * fridge, highlight frames over board cells, and pooled paw and mark effects. Awake keeps the
 * first instance in the static field and destroys any later one. Start builds the paw pool and one
 * pool for each enabled mark-effect setting, so the pooled calls work only after Start. The timed
 * effects show an object, wait on a shared wait instruction and hide it again. Frames are placed
 * by finding the cell collider under a mark, and removed by finding the mark collider under a
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenriLia.Game;
using UnityEngine.UI;
using RenriLia.Game.Marks;
using RenriLia.Game.LevelGeneration;
using RenriLia.Data;

namespace RenriLia.Graphics {

    public class EffectManager : MonoBehaviour {

        public GameObject pawEffectPrefab;
        [SerializeField]
        private GameObject fridge;
        [SerializeField]
        private GameObject cellFrameObject;
        [SerializeField]
        private GameObject[] colouredCellFrameObjects;
        [SerializeField]
        private GameObject flyingRenriLia;
        [SerializeField]
        private Image effectTextAnimator;
        [SerializeField]
        MarkEffectsSettings markEffectSettings;

        ObjectsPool pawEffectPool;

        public static EffectManager instance;
        // Use this for initialization
        void Awake() {
            if( instance == null )
                instance = this;
            else
                DestroyImmediate(gameObject);
        }

        void Start() {
            // Creates ten inactive paw effects named PawEffect_0 to PawEffect_9 under the level's
            // pool catalog. The pool cannot expand, so an eleventh effect at the same time gets
            // nothing.
            pawEffectPool = new ObjectsPool(pawEffectPrefab, 10, parentTransform: LevelGenerator.PoolsCatalog, objectName: "PawEffect_");
            InitializeMarkEffectPools();
        }

        private bool isTextEffectPlaying;
        public void PlayTextEffect( TextEffectType textEffectType ) {
            // A request that arrives while a banner is showing is dropped rather than queued, and
            // its sprite is not applied.
            if( isTextEffectPlaying )
                return;
            effectTextAnimator.sprite = SpritesManager.TextEffectSpriteeFromType(textEffectType);
            StartCoroutine(TextEffectCoroutine());
        }
        IEnumerator TextEffectCoroutine() {
            // The flag stays set for the whole shared wait, so the next banner can start only
            // after this one has been hidden.
            isTextEffectPlaying = true;
            effectTextAnimator.gameObject.SetActive(true);
            yield return WaitInstructions.WaitTextEffect;
            effectTextAnimator.gameObject.SetActive(false);
            isTextEffectPlaying = false;
        }

        private bool isFlyRenriLiaActive;
        public void PlayFlyRenriLiaEffect() {
            // Works the same way as the text effect: calls made during the flight are ignored.
            if( isFlyRenriLiaActive )
                return;
            StartCoroutine(FlyRenriLiaEffectCoroutine());
        }
        IEnumerator FlyRenriLiaEffectCoroutine() {
            isFlyRenriLiaActive = true;
            flyingRenriLia.SetActive(true);
            yield return WaitInstructions.WaitFlyRenriLiaAnimation;
            flyingRenriLia.SetActive(false);
            isFlyRenriLiaActive = false;
        }

        public void PlayFridgeEffect() {
            // There is no busy flag here, so a second call starts another coroutine, and the first
            // one to finish hides the fridge.
            StartCoroutine(FridgeEffectCoroutine());
        }
        IEnumerator FridgeEffectCoroutine() {
            fridge.SetActive(true);
            yield return WaitInstructions.WaitFridgeEffectToHideFridge;
            fridge.SetActive(false);
        }

        public bool ShowCellFrameAtMarkPlace( SimpleMark mark ) {
            return MoveCellFrameAtMarkPlace(cellFrameObject, mark);
        }

        bool MoveCellFrameAtMarkPlace( GameObject cellFrame, SimpleMark mark ) {
            // Looks for the cell collider at the mark's position on the cell layer, and the frame
            // snaps to that cell's position. If no cell is found, it returns false and leaves the
            // frame unchanged.
            Collider2D col = Physics2D.OverlapPoint(mark.thisTransform.position, LayerMasks.cellLayer);
            if( col != null ) {
                cellFrame.transform.position = col.transform.position;
                cellFrame.SetActive(true);
                return true;
            }
            return false;
        }

        public void HideCellFrame() {
            // Only the single plain frame is hidden; the coloured frames are left as they are.
            cellFrameObject.SetActive(false);
        }

        public bool ShowColouredCellFrameAtMarkPlace( SimpleMark mark ) {

            // Takes the first inactive frame in array order.
            GameObject frame = GetFirstDisabledColouredCellFrame();

            return MoveCellFrameAtMarkPlace(frame, mark);
        }

        public bool ShowColouredCellFramesAtMarkPlaces(List<SimpleMark> marks) {

            GameObject frame;

            foreach( var mark in marks ) {
                frame = GetFirstDisabledColouredCellFrame();

                MoveCellFrameAtMarkPlace(frame, mark);
            }
            // Returns true whatever each placement finds. A mark with no cell under it leaves its
            // frame inactive, so the next mark reuses that frame.
            return true;
        }

        GameObject GetFirstDisabledColouredCellFrame() {

            for( int i = 0; i < colouredCellFrameObjects.Length; i++ ) {
                if( colouredCellFrameObjects[i].activeInHierarchy == false ) {
                    return colouredCellFrameObjects[i];
                }
            }
            return null;
        }

        public void HideColouredCellFrames( List<SimpleMark> marks ) {
            for( int i = 0; i < marks.Count; i++ ) {
                var mark = marks[i];

                for( int j = 0; j < colouredCellFrameObjects.Length; j++ ) {
                    if( colouredCellFrameObjects[j].activeInHierarchy == true ) {
                        // A frame matches a mark only when that mark's collider is the mark-layer
                        // collider at the frame's position.
                        Collider2D col = Physics2D.OverlapPoint(colouredCellFrameObjects[j].transform.position, LayerMasks.markLayer);

                        if( col != null && col.gameObject == mark.gameObject ) {
                            colouredCellFrameObjects[j].SetActive(false);
                            // Stops at the first matching frame, so at most one frame is hidden
                            // for each mark.
                            break;
                        }
                    }
                }
            }
            
        }

        public void HideColouredCellFrame( SimpleMark mark ) {
            // Works the same as the list version, for a single mark.
            for( int i = 0; i < colouredCellFrameObjects.Length; i++ ) {
                if( colouredCellFrameObjects[i].activeInHierarchy == true ) {
                    Collider2D col = Physics2D.OverlapPoint(colouredCellFrameObjects[i].transform.position, LayerMasks.markLayer);

                    if( col != null && col.gameObject == mark.gameObject ) {
                        colouredCellFrameObjects[i].SetActive(false);
                        break;
                    }
                }
            }
        }

        public void HideAllColouredCellFrames( ) {
            for( int i = 0; i < colouredCellFrameObjects.Length; i++ ) {
                // Hides every coloured frame whatever it is showing, and makes all of them free
                // again.
                colouredCellFrameObjects[i].SetActive(false);
            }
        }

        public void CreatePawEffect( Vector2 position, int lengthInCells, float customAngle = 0 ) {
            // Returns null when all ten are in use, and the effect is then skipped.
            GameObject pawEfect = pawEffectPool.GetObject();

            if( pawEfect != null ) {
                
                var effect = pawEfect.GetComponent<PawEffect>();
                pawEfect.transform.position = position;
                // The object is placed before the effect plays; lengthInCells and customAngle are
                // passed straight to the PawEffect.
                effect.PlayEffect(lengthInCells, customAngle);
            }
        }

        public void CreateBombPawEffect( Vector2 position ) {
            // Eight paw effects, each two cells long, one every 45 degrees around the position.
            CreatePawEffect(position, 2);
            CreatePawEffect(position, 2, 45);
            CreatePawEffect(position, 2, 90);
            CreatePawEffect(position, 2, 135);
            CreatePawEffect(position, 2, 180);
            CreatePawEffect(position, 2, 225);
            CreatePawEffect(position, 2, 270);
            CreatePawEffect(position, 2, 315);
        }

        /// <summary>
        /// Keyed by effect type and filled in Start; there is one pool for each enabled setting.
        /// </summary>
        Dictionary<MarkEffectType, ObjectsPool> markEffectsPools;

        public void ShowMarkEffect( Vector2 position, MarkEffectType type, uint rotation = 0 ) {
            // A type whose setting is disabled or absent has no pool and shows nothing, since only
            // enabled settings get a pool.
            ObjectsPool pool;
            GameObject effect = markEffectsPools.TryGetValue(type, out pool) ? pool.GetObject() : null;

            if( effect == null ) {
                return;
            }

            effect.transform.position = position;
            // The rotation is in degrees about the z axis. GetObject has already activated the
            // effect before it is moved here.
            effect.transform.rotation = Quaternion.Euler(0, 0, rotation);
            
        }

        private void InitializeMarkEffectPools() {
            markEffectsPools = new Dictionary<MarkEffectType, ObjectsPool>();

            // Disabled settings get no pool, and a type that appears twice makes Dictionary.Add
            // throw.
            for( int i = 0; i < markEffectSettings.settings.Length; i++) {
                var setting = markEffectSettings.settings[i];

                if( setting.enabled == false )
                    continue;

                var pool = new ObjectsPool(
                    prefab: setting.prefab,
                    initCount: setting.startPoolCount,
                    expandable: markEffectSettings.expandableEffectPools,
                    parentTransform: LevelGenerator.PoolsCatalog,
                    objectName: $"Effect_{setting.name}");

                markEffectsPools.Add(setting.type, pool);
            }
        }
    }
}
