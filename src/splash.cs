/*
 * Keeps the screen awake, then loads scene index 1 once more than 150 frames have passed.
 */
using UnityEngine;

[System.Serializable]
public class splash : MonoBehaviour
{
private int splash_count;

void Awake(){
	Screen.sleepTimeout = SleepTimeout.NeverSleep;
}

void Update(){

if (splash_count > 150)
	Application.LoadLevel(1);
splash_count++;

}
}
