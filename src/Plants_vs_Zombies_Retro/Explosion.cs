/*
 * A sprite-only effect that Mine shows after it detonates. It is drawn at double scale, shifted 32
 * pixels left and 64 up from its position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plants_vs_Zombies_Retro
{
    public class Explosion : BaseEntity
    {
        public Explosion()
        {
            szSprite = "Sprites\\explosion";
            bAlive = false;
        }

        public override void DrawEntity(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(TexSprite, new Vector2(pos.X - 32, pos.Y - 64), null, Color.White, 0f, new Vector2(0f, 0f), 2f, SpriteEffects.None, 0.04f);
        }
    }
}
