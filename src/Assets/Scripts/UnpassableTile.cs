/*
 * Builds an impassable tile from four cloud triangles, each picked at random from two prefabs. The
 * triangles are rotated 45°, 135°, 225° and 315° around the tile centre and parented to the tile.
 * The prefabs are loaded once into a static list that all tiles share.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnpassableTile : MonoBehaviour {
	private float scale;

    private static List<Object> triangleObjects = new List<Object>();
    private static bool triangleObjectsLoaded = false;
    /// <summary>
    /// Loads only on first use. Later calls reuse the same list.
    /// </summary>
    private static void loadTriangleObjects() {
        if (!triangleObjectsLoaded) {
            triangleObjects.Add(Resources.Load("UnpassableTriangles/unpassableCloud1"));
            triangleObjects.Add(Resources.Load("UnpassableTriangles/unpassableCloud2"));
            triangleObjectsLoaded = true;
        }
    }

    public void Initiate(float tileSize) {
        loadTriangleObjects();
		// For example, tileSize 1 gives 1 / 0.5 × √0.5 ≈ 1.414.
		scale = tileSize / 0.5f * Mathf.Sqrt(0.5f);
		addTriangle(getRandomTriangleObject(), 45);
		addTriangle(getRandomTriangleObject(), 135);
		addTriangle(getRandomTriangleObject(), 225);
		addTriangle(getRandomTriangleObject(), 315);
	}

	private Object getRandomTriangleObject() {
        return triangleObjects [Random.Range(0, triangleObjects.Count)];
	}

	private void addTriangle(Object triangleObject, float rotationZ) {
		var triangle = Instantiate (triangleObject, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
		// Parenting first and then zeroing localPosition puts each triangle at the tile's centre.
		triangle.transform.parent = transform;
		triangle.transform.localPosition = new Vector3 (0, 0, 0);
        triangle.transform.localScale = new Vector3 (scale, scale, 10.0f);
		triangle.transform.Rotate(new Vector3(0, 0, rotationZ));
	}
}
