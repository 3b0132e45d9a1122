/*
 * Text subclass whose helper draws a shifted, recoloured copy of one vertex quad, one pass of a
 * shadow or outline.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutlienText : Text 
{

	public float outlineWidth;

    public GameObject obj;
	

	/// <summary>
	/// Shifts and tints the vertices, adds them as a quad, then shifts them back and restores the
	/// text colour so the same array serves the next pass.
	/// </summary>
	private void ApplyShadowZeroAlloc(ref UIVertex[] rVertex, Color rEffectColor, float rEffectDistanceX, float rEffectDistanceY, VertexHelper rHelper)
	{
		for (int i = 0; i < rVertex.Length; i++)
		{
			Vector3 v = rVertex[i].position;
			v.x += rEffectDistanceX;
			v.y += rEffectDistanceY;
			rVertex[i].position = v;
			rVertex[i].color = rEffectColor;
		}
		rHelper.AddUIVertexQuad(rVertex);

		for (int i = 0; i < rVertex.Length; i++)
		{
			Vector3 v = rVertex[i].position;
			v.x -= rEffectDistanceX;
			v.y -= rEffectDistanceY;
			rVertex[i].color = this.color;
			rVertex[i].position = v;
		}
		
	}
	
}
