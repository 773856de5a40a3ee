/// <summary>
/// This defines the type of easing for a tween.
/// </summary>
[System.Serializable]
public enum EaseType
{
    None = 0,
    In = 1,
    Out = 2,
    InOut = 3
}
