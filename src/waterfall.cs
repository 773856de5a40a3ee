/*
 * Scrolls the main texture vertically every physics step, subtracting 1 from the offset once it
 * exceeds 1.
 */
using UnityEngine;

[System.Serializable]
public class waterfall : MonoBehaviour
{
public float scrollSpeed = 1;
private float offset;


void FixedUpdate(){

offset += 0.033f * scrollSpeed;
if (offset > 1)
	offset -= 1;

renderer.material.mainTextureOffset = new Vector2(0,offset);

}
}
