namespace EscapeSystem
{
	/// <summary> 背景を写すカメラ. </summary>
	public class BgCamera : GameExtention.BaseCamera
	{
	}
}
