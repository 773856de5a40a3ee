/*
 * Scrolls the main and _Detail textures vertically at separate speeds, advancing both offsets
 * every physics step.
 */
using UnityEngine;

[System.Serializable]
public class DualLayerWaterScroll : MonoBehaviour
{
public float scrollSpeed1 = 1;
public float scrollSpeed2 = 1;
private float offset1;
private float offset2;


void FixedUpdate(){
offset1 += 0.033f * scrollSpeed1;
offset2 += 0.033f * scrollSpeed2;
if (offset1 > 1)
	offset1 -= 1;
if (offset2 > 1)
	offset2 -= 1;
renderer.material.mainTextureOffset = new Vector2(0,offset1);
renderer.material.SetTextureOffset ("_Detail", new Vector2(0, offset2));

}
}
