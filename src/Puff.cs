/*
 * Draws a three-frame pouch sprite beside the avatar for 10 seconds of game time after Start. It
 * steps the animation on each Draw call and flickers during the last two seconds. Elapsed time,
 * avatar velocity and draw position are all read from GameplayScreen.Instance.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public sealed class Puff
{
    public bool IsRunning;
    public float StartTime;
    public int Frame;
    /// <summary>
    /// Either 0 or 1; it decides which end frame follows the middle frame.
    /// </summary>
    int toggle;
    public Vector2 Position;
    Rectangle[] frameRects;
    Texture2D texture;
    ContentManager content;


    // 新建道具包。
    public Puff(ContentManager contentManager)
    {

        content = contentManager;
        LoadTexture(contentManager);

        frameRects = new Rectangle[3];
        // Splits the strip into three equal frames by integer division. A width of 100 gives
        // frames 33 wide, and the last pixel column goes unused.
        int w = texture.Width / frameRects.Length;
        for (int i = 0; i < frameRects.Length; i++)
        {
            frameRects[i] = new Rectangle(i * w, 0, w, texture.Height);
        }

    } // Puff(ContentManager contentManager) //新建道具包。


    // 开始收集道具！
    public void Start()
    {

        IsRunning = true;

        StartTime = GameplayScreen.Instance.elapsedTime;

    } // void Start() //开始收集道具！


    // 禁用当前主角收集道具！
    public void Stop()
    {

        IsRunning = false;

    } // void Stop() //禁用当前主角收集道具！


    // 把主角的道具包的贴图写入动态内存
    public void LoadTexture(ContentManager contentManager)
    {

        texture = Bootstrap.LoadContent<Texture2D>(contentManager, GameplayScreen.ResolveAssetPath("Pouch.png"));

    } // void LoadTexture(ContentManager contentManager) //把主角的道具包的贴图写入动态内存


    // 绘制道具包。
    public void Draw(SpriteBatch spriteBatch)
    {
        if (IsRunning == false)
        {
            return;
        }

        float elapsed = GameplayScreen.Instance.elapsedTime - StartTime;
        // Past 10 seconds the pouch stops, but this call still draws it.
        if (elapsed > 10)
        {
            Stop();
        }

        // Starting from Frame 0, the sequence runs 1, 2, 1, 0, 1, 2…, so the middle frame
        // alternates with the two end frames.
        if (Frame != 1)
        {
            Frame = 1;
            toggle = toggle ^ 1;
        }
        else if (Frame == 1)
        {
            Frame = toggle * 2;
        }

        // Flickers at the end: with under one second left about 70% of calls skip drawing, and
        // between one and two seconds left about 40% do.
        if (10 - elapsed < 1.0)
        {
            if (GameplayScreen.Rng.NextDouble() > 0.3)
            {
                return;
            }
        }
        else if (10 - elapsed < 2.0 && GameplayScreen.Rng.NextDouble() > 0.6)
        {
            return;
        }

        // The sprite sits 3 units ahead of the avatar on the side it is moving toward and 6 below,
        // rotated about the centre of the first frame.
        if (GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X > 0f)
        {
            Position = GameplayScreen.Instance.Avatar.DrawPosition + new Vector2(3f, 6f);
            spriteBatch.Draw(texture, Position, frameRects[Frame], Color.White, 0f, new Vector2(frameRects[0].Center.X, frameRects[0].Center.Y), 1f, SpriteEffects.None, 0f);
        }
        else
        {
            Position = GameplayScreen.Instance.Avatar.DrawPosition + new Vector2(-3f, 6f);
            spriteBatch.Draw(texture, Position, frameRects[Frame], Color.White, 0f, new Vector2(frameRects[0].Center.X, frameRects[0].Center.Y), 1f, SpriteEffects.None, 0f);
        }

    } // void Draw(SpriteBatch spriteBatch) //绘制道具包。

}
