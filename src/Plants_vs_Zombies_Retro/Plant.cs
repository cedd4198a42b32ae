/*
 * Base for placeable plants. It adds a sun cost that Game1.AddPlant checks and deducts, and draws
 * the sprite at its grid cell while alive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Plants_vs_Zombies_Retro
{
    public class Plant : BaseEntity
    {
        public int cost;

        public override void DrawEntity(SpriteBatch spriteBatch)
        {
            if (bAlive)
            {
                spriteBatch.Draw(TexSprite, GetLocationFromSlot(), null, Color.White, 0f, new Vector2(0f,0f), 1f, SpriteEffects.None, 0.9f);
            }
        }
    }
}
