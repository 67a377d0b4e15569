/*
 * Wraps one character display slot, keyed by a point tag, with a main image and a separate face
 * image; callers toggle each image's visibility, swap sprites and gray out the main image.
 */
using UnityEngine;

namespace UI.TextWindowExtention.Chara
{
	[System.Serializable]
	public class CharaSprite
	{
		[SerializeField]
		string point;

		[SerializeField]
		UI2DSprite img;

		[SerializeField]
		UI2DSprite face; //三枚絵じゃないとき用

		private UIAnchor anchor;

		public bool IsImgActive
		{
			get
			{
				return img.cachedGameObject.activeSelf;
			}
			set
			{
				img.SetActive(value);
			}
		}
		
		public bool IsFaceActive
		{
			get
			{
				return face.cachedGameObject.activeSelf;
			}
			set
			{
				face.SetActive(value);
			}
		}

		public string GetPointTag
		{
			get { return point; }
		}
		
		public Sprite SetImgSprite
		{
			set
			{
				img.sprite2D = value;
				img.UpdateAnchors();
				img.MakePixelPerfect();
			}
		}
		
		public void GrayScale(bool isgray)
		{
			// White restores the untinted color; a missing img is skipped.
			if (img != null) img.SetColor(isgray ? Color.gray : Color.white);
		}
		
		public Sprite SetFaceSprite
		{
			set
			{
				face.sprite2D = value;
			}
		}
	}
}
