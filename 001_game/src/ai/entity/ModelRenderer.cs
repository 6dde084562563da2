/*
 * Contracts for rendering a model: a main renderer with child lookup, child renderers ticked with
 * a frame context and linked to bones, a factory building renderers from GameObjects, per-entity
 * draw modifiers, and bone lookup and sync. Also declares the orientation enum, the shared visible
 * and color interface, and Lua-bound callback delegates.
 */
using System.Collections.Generic;
using System.ComponentModel;
using pure.lua;
using pure.refactor;
using pure.scene.asset;
using pure.stateMachine;
using pure.utils;
using pure.utils.color;
using UnityEngine;
using UnityEngine.Rendering;
using XLua;

namespace game.ai.entity
{
	public interface IModelRenderer : IRenderable,IAuxiliary
	{
		GameObject model { get; }
		
		bool       rendering { get; }

		T GetComponentInChildren<T>();

		IList<T> GetComponentsInChildren<T>();

		IChildRenderer GetChildByName(string name);
	}
	public interface IChildRenderer: IRenderable
	{
		string name { get; }
		int namehash { get; }
		int index { get; set; }

		bool isPhysic { get; set; }
		bool onRoot { get; }
		ChildRendererSetting setting { get; }
		GameObject model { get; }
		GameObject prefab { get; }
		bool isOff { get; }
		bool updateLocked { get; set; }
		bool stopSupport { get; }

		void GetMaterials(List<Material> to);

		void Enter(ComplexRenderer parent);

		/// <summary>
		/// Takes the context by ref, so the struct is passed without being copied.
		/// </summary>
		void Tick(ref ChildContext ctx);

		void LinkBone();

		bool SupportBone(string bone);

		FbxBone_Dll FindBone(string bone);

		Vector3 GetPosition();

		void SetPosition(Vector3 val);

		bool IsRendering();

		void Exit();
	}

	public interface IRendererFactory
	{
		IModelRenderer Create(GameObject go, bool clearObjectAsDisposed);
	}

	public interface IRendererModifier
	{
		void SetEntity(IModelEntity entity);

		void Draw(RendererCore render, bool focus, bool selected);
	}

	public interface IBoneCollection
	{
		/// <summary>
		/// Try-pattern lookup keyed by an int bone id; returns whether the slot exists.
		/// </summary>
		bool TryGet(int bone, out BoneSlot s);
	}

	public interface IBoneLinker
	{
		void Sync(IBoneCollection bc);
	}

	public struct ChildContext
	{
		public int frame;
	}

	[LuaNameSpace]
	public enum OrientMode
	{
		[Description("不旋转")]
		None,
		[Description("Y 轴旋转")]
		Orient2D,
		[Description("3D旋转")]
		Orient3D
	}

	public interface IRenderable
	{
		bool visible { get; set; }
		ColorMatrix colorTransform { get; set; }
	}

	/// <summary>
	/// Each delegate returns bool and is marked CSharpCallLua so XLua can bind Lua functions to it;
	/// variants add the model GameObject or Transform and the current time.
	/// </summary>
	[XLua.CSharpCallLua]
	public delegate bool OnInternalAction(IAuxiliary self);
	[XLua.CSharpCallLua]
	public delegate bool OnInternalModelAction(IAuxiliary self, GameObject m);
	[XLua.CSharpCallLua]
	public delegate bool OnInternalUpdate(IAuxiliary self, double now);
	[XLua.CSharpCallLua]
	public delegate bool OnInternalModelUpdate(IAuxiliary self, Transform m,double now);
}
