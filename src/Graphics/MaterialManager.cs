/*
 * Supplies materials that clip rendering through a "_Rect" shader vector: nine per-row materials
 * for marks, two horizontal clip materials and one full material. Awake copies the serialized
 * fields into statics so the static methods can use them. CalculateMaterialHeights must run after
 * that and after DataManager has its row size and spawn height. It also sets halfRowSize, which
 * GetHorizontalMaterial reads. GetMaterialFromHeight maps a world y to one of the nine row
 * materials.
 */
using System.Collections.Generic;
using RenriLia.Data;
using UnityEngine;
using UnityEngine.Profiling;

namespace RenriLia.Graphics
{
    public class MaterialManager : MonoBehaviour
    {
        [SerializeField] private Material FullMaterial;
        [SerializeField] private List<Material> MaterialsForMarks = new List<Material>();
        [SerializeField] private float VerticalOffset;
        [SerializeField] private List<Material> HorizontalMaterials = new List<Material>();

        /// <summary>
        /// Static and shared, so the last MaterialManager to run Awake supplies these values.
        /// </summary>
        private static List<Material> materialsForMarks = new List<Material>();
        private static List<Material> horizontalMaterials = new List<Material>();
        private static Material fullMaterial;
        private static float verticalOffset;
        private static float rowSize;
        private static float halfRowSize;
        private static float rowSizeViewport;
        private static readonly int rectPropertyID = Shader.PropertyToID("_Rect");
        private static Camera mainCamera;

        void Awake()
        {
            verticalOffset = VerticalOffset;
            materialsForMarks = MaterialsForMarks;
            horizontalMaterials = HorizontalMaterials;
            fullMaterial = FullMaterial;
            mainCamera = Camera.main;
        }

        public static void CalculateMaterialHeights()
        {
            rowSize = DataManager.instance.rowSize;
            halfRowSize = rowSize * 0.5f;
            var yViewport = mainCamera.WorldToViewportPoint(new Vector3(0, DataManager.instance.SpawnPositionY - halfRowSize, 0)).y;
            // The row height in viewport units is taken as a tenth of rowSize rather than
            // converted through the camera.
            rowSizeViewport = rowSize * 0.1f;

            for (int i = 0; i < 9; i++)
            {
                // Row 8 gets verticalOffset + yViewport, and each lower index subtracts one more
                // row; index 0 sits 8 rows below.
                var yRow = verticalOffset + yViewport - (8 - i) * rowSizeViewport;
                materialsForMarks[i].SetVector(rectPropertyID, new Vector4(0, 0, 1, yRow));
            }
        }

        public static Material GetMaterialFromHeight(float yPos)
        {
            var yBottom = DataManager.instance.SpawnPositionY;
            var rowSize = DataManager.instance.rowSize;

            for (int i = 0; i < 9; i++)
            {
                // Matches when yPos is within 0.1 of SpawnPositionY - i * rowSize, so rows run
                // downward from the spawn height. For example, spawn 4, rowSize 1 and yPos 2 give
                // i = 2 and return materialsForMarks[6].
                var delta = Mathf.Abs(yPos - yBottom - rowSize * -i);

                if (delta < 0.1f)
                {
                    return materialsForMarks[8 - i];
                }
            }

            // Any height not within 0.1 of a row falls back to the top row's material.
            return materialsForMarks[8];
        }

        public static Material GetHorizontalMaterial(float xPos, bool hideFromRight)
        {
            // The clip edge is half a row to the right or left of xPos, expressed in viewport x.
            var xViewport = mainCamera.WorldToViewportPoint(new Vector3(xPos + halfRowSize * (hideFromRight ? 1 : -1), 0, 0)).x;

            if (hideFromRight)
            {
                // Each call creates a new Material instance from template 0 (right) or template 1
                // (left), and the caller receives that new instance.
                Material matRight = new Material(horizontalMaterials[0]);
                matRight.SetVector(rectPropertyID, new Vector4(xViewport, 0, 1, 1));
                return matRight;
            }
            else
            {
                Material matLeft = new Material(horizontalMaterials[1]);
                matLeft.SetVector(rectPropertyID, new Vector4(xViewport, 0, 1, 1));
                return matLeft;
            }
        }

        public static Material GetFullMaterial()
        {
            return fullMaterial;
        }
    }
}
