// Stand-in for the HSBColor community script (Unify wiki HSB<->RGB helper), written from the game's callers.
using System;
using UnityEngine;

[Serializable]
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public HSBColor(Color col)
	{
		HSBColor temp = FromColor(col);
		h = temp.h;
		s = temp.s;
		b = temp.b;
		a = temp.a;
	}

	// Hue 0..1 around the colour wheel, saturation 0..1, brightness = the largest channel.
	public static HSBColor FromColor(Color color)
	{
		float max = Math.Max(color.r, Math.Max(color.g, color.b));
		float min = Math.Min(color.r, Math.Min(color.g, color.b));
		float hue = 0f;
		if (max > min)
		{
			float d = max - min;
			if (max == color.r)
			{
				hue = (color.g - color.b) / d + (color.g < color.b ? 6f : 0f);
			}
			else if (max == color.g)
			{
				hue = (color.b - color.r) / d + 2f;
			}
			else
			{
				hue = (color.r - color.g) / d + 4f;
			}
			hue /= 6f;
		}
		float sat = max > 0f ? (max - min) / max : 0f;
		return new HSBColor(hue, sat, max, color.a);
	}

	public Color ToColor()
	{
		float bri = b;
		float r = bri;
		float g = bri;
		float bl = bri;
		if (s > 0f)
		{
			float sector = (h - (float)Math.Floor(h)) * 6f;
			int i = (int)Math.Floor(sector);
			float f = sector - i;
			float p = bri * (1f - s);
			float q = bri * (1f - s * f);
			float t = bri * (1f - s * (1f - f));
			switch (i)
			{
			case 0: r = bri; g = t; bl = p; break;
			case 1: r = q; g = bri; bl = p; break;
			case 2: r = p; g = bri; bl = t; break;
			case 3: r = p; g = q; bl = bri; break;
			case 4: r = t; g = p; bl = bri; break;
			default: r = bri; g = p; bl = q; break;
			}
		}
		return new Color(Clamp01(r), Clamp01(g), Clamp01(bl), a);
	}

	static float Clamp01(float v)
	{
		return v < 0f ? 0f : (v > 1f ? 1f : v);
	}
}
