/// <summary>
/// Names four colours; enemy creation takes one of them as a parameter.
/// </summary>
[System.Serializable]
public enum EColor
{
	Red,
	Blue,
	Green,
	Yellow
}
