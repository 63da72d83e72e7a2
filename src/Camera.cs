using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public sealed class Camera {
    float vpWidth;
    float vpHeight;
    float vpHalfHeight;
    float vpHalfWidth;
    Vector2 position = Vector2.Zero;

    float CameraSpeed = 3.5f;
    public bool TopLeftOrigin = false;

    public Camera(GraphicsDevice graphicsDevice, Vector2 initPos, float cameraSpeed) {
        vpWidth = graphicsDevice.Viewport.Width;
        vpHeight = graphicsDevice.Viewport.Height;
        // Integer division happens before the float store. Example: width 321 gives 160.
        vpHalfWidth = graphicsDevice.Viewport.Width / 2;
        vpHalfHeight = graphicsDevice.Viewport.Height / 2;
        position = initPos;
        CameraSpeed = cameraSpeed;
    }

    public void Update(GameTime gameTime, Vector2 newPos) {
        FollowTarget(gameTime, newPos, CameraSpeed);
    }



    public void FollowTarget(GameTime gameTime, Vector2 newPos, float speed) {

        float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

        if (TopLeftOrigin == false) {
            //makes the camera rely on the center of the screen
            newPos.X = newPos.X - vpHalfWidth;
            newPos.Y = newPos.Y - vpHalfHeight;
        }

        // Moves a fraction speed × elapsed of the remaining distance. Example: 3.5 at 60 fps is
        // about 0.058. A factor above 1 passes the target.
        position = Vector2.Lerp(position, newPos, speed * elapsed);
    }

    public void SnapTo(Vector2 newPos) {
        if (TopLeftOrigin == false) {
            //makes the camera rely on the center of the screen
            newPos.X = newPos.X - vpWidth / 2;
            newPos.Y = newPos.Y - vpHeight / 2;
        }
        position = newPos;
    }

    public void Move(Vector2 offset) {
        this.position += offset;
    }

    public Vector2 ToScreen(Vector2 worldPos) {

        // Pure translation, with no zoom or rotation.
        return new Vector2(worldPos.X - position.X, worldPos.Y - this.position.Y);
    }

    /// <summary>
    /// Takes a top-left screen position. Touching an edge counts as visible.
    /// </summary>
    public bool IsVisible(Vector2 screenPos, Texture2D tex) {

        if (screenPos.X > vpWidth || screenPos.X + tex.Width < 0) //check to see if we are outside the left and the width
        {
            return false;
        }

        if (screenPos.Y > vpHeight || screenPos.Y + tex.Height < 0) //check to see if we are above and below
        {
            return false;
        }

        return true;
    }

    public Vector2 GetPosition() {
        return position;
    }
}
