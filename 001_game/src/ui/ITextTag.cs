/*
 * A rich-text tag. Parse reads the tag from str starting at pos, which it may move through the ref
 * argument, and appends to full. The tag then fills mesh vertices, graphics and movies, and
 * hit-tests positions.
 */
using pure.lua;
using System.Collections;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
	public interface ITextTag
	{
        string data { get; }

        bool isAssetReady { get; }
		void SetHost(PRichText_Dll field);
		void Exit();
		bool Parse( string str , ref int pos , StringBuilder full );
		void FillTextMesh(VertexHelper toFill);
		void FillGraphic();
		void FillMovie(RectTransform container);
		bool HitTest(Vector2 position);
		IEnumerator LoadAsset();
	}
}
