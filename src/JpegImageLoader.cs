/*
 * Turns image bytes stored in a text asset into the sprite of this object's Image at startup.
 */
using UnityEngine;
using UnityEngine.UI;

public class JpegImageLoader : MonoBehaviour {

	public TextAsset imageAsset;
	public int Height;
	public int Width;

	public void Start() {
		var texture = new Texture2D(Width,Height, TextureFormat.RGB24,false);
		texture.LoadImage(imageAsset.bytes);
		this.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, Width, Height), new Vector2(0.5f, 0.5f));
		imageAsset = null;
	}
}
