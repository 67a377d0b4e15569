// Stand-in for NGUI (UIWidget, UIBasicSprite, UI2DSprite, UILabel, UIAnchor, UIGrid, NGUITools, UICamera, TweenPosition): no drawing, values kept.
using UnityEngine;

/// <summary> 描画される部品の基底. 色と大きさを保持する. </summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int height = 100;

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	/// <summary> アンカーは持たないので位置はそのまま. </summary>
	public void UpdateAnchors()
	{
	}

	/// <summary> 位置を整数に丸める. </summary>
	public virtual void MakePixelPerfect()
	{
		var p = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UIBasicSprite : UIWidget
{
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int spacingX;
	public int spacingY;
	public float floatSpacingX;
	public float floatSpacingY;
}

public class UIAnchor : MonoBehaviour
{
}

/// <summary> 子を順に格子状に並べる. maxPerLine が 0 なら横一列. </summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	public void AddChild(Transform trans)
	{
		if (trans.parent != transform)
		{
			trans.parent = transform;
		}
		Reposition();
	}

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			var child = transform.GetChild(i);
			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
		}
	}
}

public static class NGUITools
{
	/// <summary> prefab を複製して parent の子にする. </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		// NGUITools.AddChild also resets the child's localScale to one; this stub leaves the
		// prefab's scale as it was.
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.layer = parent.layer;
		return go;
	}
}

public class UICamera : MonoBehaviour
{
	public Camera cachedCamera
	{
		get { return GetComponent<Camera>(); }
	}

	/// <summary> 最初に見つかった UICamera のカメラ. </summary>
	public static Camera mainCamera
	{
		get
		{
			var uicamera = Object.FindObjectOfType<UICamera>();
			return uicamera != null ? uicamera.cachedCamera : null;
		}
	}
}

/// <summary> from から to へ duration 秒で動かす. enabled の間 Update で進む. </summary>
public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;

	private float factor;
	private bool forward = true;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = forward ? 0f : 1f;
		Sample();
	}

	private void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		factor = Mathf.Clamp01(factor + (forward ? step : -step));
		Sample();
		if (factor == (forward ? 1f : 0f))
		{
			enabled = false;
		}
	}

	private void Sample()
	{
		cachedTransform.localPosition = Vector3.Lerp(from, to, factor);
	}
}
