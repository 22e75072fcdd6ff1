using UnityEngine;

/// <summary>
/// Resizes a texture's pixels in place.
/// </summary>
public static class TextureScale {

	/// <summary>
	/// Each new pixel is the bilinear blend of the four source pixels around its position.
	/// </summary>
	public static void Bilinear(Texture2D tex, int new_width, int new_height){
		Color[] src = tex.GetPixels ();
		int w = tex.width;
		int h = tex.height;
		Color[] dst = new Color[new_width * new_height];

		float ratio_x = new_width > 1 ? (w - 1f) / (new_width - 1f) : 0f;
		float ratio_y = new_height > 1 ? (h - 1f) / (new_height - 1f) : 0f;

		for (int y = 0; y < new_height; y++) {
			float fy = y * ratio_y;
			int y0 = (int)fy;
			int y1 = Mathf.Min (y0 + 1, h - 1);
			for (int x = 0; x < new_width; x++) {
				float fx = x * ratio_x;
				int x0 = (int)fx;
				int x1 = Mathf.Min (x0 + 1, w - 1);
				Color top = Color.Lerp (src[y0 * w + x0], src[y0 * w + x1], fx - x0);
				Color bottom = Color.Lerp (src[y1 * w + x0], src[y1 * w + x1], fx - x0);
				dst[y * new_width + x] = Color.Lerp (top, bottom, fy - y0);
			}
		}

		tex.Resize (new_width, new_height);
		tex.SetPixels (dst);
	}
}
