/*
 * On each OnGUI call, draws two flat-colored triangles into a 128 by 128 render texture with
 * immediate-mode GL and shows that texture on screen at x 200. Every enable makes a new texture,
 * and OnDestroy destroys the material.
 */
using UnityEngine;

namespace mono.ui.elements
{
public class TestGL : MonoBehaviour
{
	public Shader shader;

	private Material _material;
	private RenderTexture _textrue;

	protected void OnEnable()
	{
		if(!_material)
		{
			_material = new Material(shader);
		}
		_textrue = new RenderTexture(128,128,0);
	}

	private void Blit()
	{
		if(!_material)
		{
			Debug.LogError("Please Assign a material on the inspector");
			return;
		}

		RenderTexture.active = _textrue;

		GL.PushMatrix();
		_material.SetPass(0);
		// LoadOrtho maps 0..1 onto the texture, so the red triangle fills half of the lower-left
		// quarter.
		GL.LoadOrtho();

		GL.Color(Color.red);
		GL.Begin(GL.TRIANGLES);
			GL.Vertex3(0.5f,0.5f,0);
			GL.Vertex3(0.5f,0.0f,0);
			GL.Vertex3(0.0f,0.0f,0);
		GL.End();

		GL.Color(Color.yellow);
		GL.Begin(GL.TRIANGLES);
			GL.Vertex3(0.5f,0.25f,-1);
			GL.Vertex3(0.5f,0.1351f,-1);
			GL.Vertex3(0.1f,0.25f,-1);
		GL.End();
		GL.PopMatrix();

		// Clearing the active target sends later drawing back to the screen.
		RenderTexture.active = null;
	}

	protected void OnGUI()
	{
		if(_textrue)
		{
			Blit();
			GUI.DrawTexture(new Rect(200,0,128,128),_textrue);
		}
	}

	protected void OnDestroy()
	{
		if(_material)
		{
			Object.Destroy(_material);
		}
	}
}
}
