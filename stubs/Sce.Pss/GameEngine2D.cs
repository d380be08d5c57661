// Stand-in for the SDK's 2D engine (Sce.Pss.HighLevel.GameEngine2D and .Base): a director with
// one scene of nodes whose sprites and camera keep their state and draw nothing.
using System;
using System.Collections.Generic;
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.HighLevel.GameEngine2D.Base;

namespace Sce.Pss.HighLevel.GameEngine2D.Base
{
	/// <summary>
	/// Nodes, sprites, camera and director in this stub only hold the values set on them. Director
	/// keeps the scene from RunWithScene, and its Update and Render do nothing, whereas the SDK's
	/// engine updates and draws the scene.
	/// </summary>
	public static class Math
	{
		public static float Deg2Rad(float degrees) { return degrees * (float)System.Math.PI / 180.0f; }
		public static float Rad2Deg(float radians) { return radians * 180.0f / (float)System.Math.PI; }
	}

	public class TextureInfo : IDisposable
	{
		public Texture2D Texture { get; private set; }
		public Vector2 TextureSizef { get { return Texture == null ? Vector2.Zero : new Vector2(Texture.Width, Texture.Height); } }
		public TextureInfo() { }
		public TextureInfo(Texture2D texture) { Texture = texture; }
		public void Dispose() { }
	}

	public class TRS
	{
		public Vector2 S;
	}
}

namespace Sce.Pss.HighLevel.GameEngine2D
{
	public class Node
	{
		public List<Node> Children = new List<Node>();
		public Vector2 Position;
		public Vector2 Scale = new Vector2(1, 1);
		public Vector2 Pivot;
		public float Angle;
		public void AddChild(Node child) { Children.Add(child); }
	}

	public class SpriteUV : Node
	{
		public TextureInfo TextureInfo;
		public TRS Quad = new TRS();
		public SpriteUV() { }
		public SpriteUV(TextureInfo textureInfo) { TextureInfo = textureInfo; }
		public void CenterSprite() { }
		public void Cleanup() { }
	}

	public class Camera
	{
		/// <summary>World units per screen pixel.</summary>
		public float GetPixelSize() { return 1.0f; }
	}

	public class Camera2D : Camera
	{
		public void SetViewFromHeightAndCenter(float height, Vector2 center) { }
	}

	public class Scene : Node
	{
		public Camera Camera = new Camera2D();
	}

	public class DrawHelpers { public GraphicsContext Context; }

	public class Director
	{
		public static Director Instance { get; private set; }
		public DrawHelpers GL = new DrawHelpers();
		public Scene CurrentScene { get; private set; }

		public static void Initialize(uint spritesCapacity, uint drawHelpersCapacity, GraphicsContext context)
		{
			Instance = new Director();
			Instance.GL.Context = context;
		}
		public void RunWithScene(Scene scene, bool manualLoop) { CurrentScene = scene; }
		public void Update() { }
		public void Render() { }
		public void PostSwap() { }
	}
}
