using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public sealed class Camera {
    float vpWidth;
    float vpHeight;
    float vpHe2;
    float vpWi2;
    Vector2 pos = Vector2.Zero;

    float CameraSpeed = 3.5f;
    public bool TopLeftOrigin = false;

    public Camera(GraphicsDevice gD, Vector2 initPos, float cameraSpeed) {
        vpWidth = gD.Viewport.Width;
        vpHeight = gD.Viewport.Height;
        vpWi2 = gD.Viewport.Width / 2;
        vpHe2 = gD.Viewport.Height / 2;
        pos = initPos;
        CameraSpeed = cameraSpeed;
    }

    public void Update(GameTime gt, Vector2 newPos) {
        FollowTarget(gt, newPos, CameraSpeed);
    }



    public void FollowTarget(GameTime gt, Vector2 newPos, float speed) {

        float elapsed = (float)gt.ElapsedGameTime.TotalSeconds;

        if (TopLeftOrigin == false) {
            //makes the camera rely on the center of the screen
            newPos.X = newPos.X - vpWi2;
            newPos.Y = newPos.Y - vpHe2;
        }

        pos = Vector2.Lerp(pos, newPos, speed * elapsed);
    }

    public void SnapTo(Vector2 newPos) {
        if (TopLeftOrigin == false) {
            //makes the camera rely on the center of the screen
            newPos.X = newPos.X - vpWidth / 2;
            newPos.Y = newPos.Y - vpHeight / 2;
        }
        pos = newPos;
    }

    public void Move(Vector2 pos) {
        this.pos += pos;
    }

    public Vector2 ToScreen(Vector2 p) {
        float rX = p.X;

        return new Vector2(rX - pos.X, p.Y - this.pos.Y);
    }

    public bool IsVisible(Vector2 p, Texture2D tex) {
        float rX = p.X;

        if (rX > vpWidth || p.X + tex.Width < 0) //check to see if we are outside the left and the width
        {
            return false;
        }

        if (p.Y > vpHeight || p.Y + tex.Height < 0) //check to see if we are above and below
        {
            return false;
        }

        return true;
    }

    public Vector2 GetPosition() {
        return pos;
    }
}
