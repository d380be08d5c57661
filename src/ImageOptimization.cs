/*
 * Builds a turned page sprite from encoded image bytes. The constructor loads the bytes into a
 * Texture2D, sizes a SpriteUV to the texture, centres it and turns it 90 degrees. BytesToStream
 * wraps a byte array in a MemoryStream.
 */
using System;
using System.IO;
using Sce.Pss.Core.Graphics;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.HighLevel.UI;
namespace ComicGo
{
    public class ImageOptimization 
    {

        GraphicsContext graphics;
        Sce.Pss.HighLevel.GameEngine2D.Scene scene;
        Texture2D texture;
        SpriteUV pageSprite;
        byte[] imageByte;
        public ImageOptimization (byte[] _imageByte)
        {
            imageByte = _imageByte;
            graphics = UISystem.GraphicsContext;
            scene = Director.Instance.CurrentScene;
            pageSprite = new SpriteUV ();
            texture = new Texture2D (imageByte, false);
            pageSprite.TextureInfo = new TextureInfo (texture);
            pageSprite.Quad.S = pageSprite.TextureInfo.TextureSizef;
            pageSprite.CenterSprite ();
            pageSprite.Quad.S = pageSprite.TextureInfo.TextureSizef;
            // Deg2Rad(90) gives about 1.5708 radians, a quarter turn.
            float angle = Sce.Pss.HighLevel.GameEngine2D.Base.Math.Deg2Rad (90f);
            pageSprite.Angle = angle;
        }
        public Stream BytesToStream(byte[] bytes)
        {
            return new MemoryStream(bytes);
        }
    }
}
