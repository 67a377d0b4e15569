/*
 * Pushes one colour onto every non-null UI2DSprite in a serialized list, in edit mode as well; a
 * null list does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class NGUIChildColor : MonoBehaviour {
	[SerializeField]
	private List<UI2DSprite> childs;

	public void SetColor(float r, float g, float b, float a) {
		SetColor(new Color(r, g, b, a));
	}

	public void SetColor(Color color) {
		if (childs == null)
			return;

		for (int i = 0; i < childs.Count; i++) {
			if (childs[i] != null) {
				childs[i].color = color;
			}
		}
	}
}
