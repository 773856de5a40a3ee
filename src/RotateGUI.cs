/// <summary>
/// A component with a single public Show flag and no behaviour.
/// </summary>
[System.Serializable]
public class RotateGUI : UnityEngine.MonoBehaviour
{
	public bool Show;
}
