/// <summary>
/// 筒のふた (閉じた絵と開いた絵を切り替える. 開け閉めは箱のふたと同じ).
/// </summary>
public class CylinderCover : BoxCover
{
}
