/*
 * The grid cursor the player moves to choose where a plant goes. Game1 updates its row, column and
 * pos, and it is always drawn, regardless of bAlive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plants_vs_Zombies_Retro
{
    public class SlotSelect : BaseEntity
    {
        public SlotSelect()
        {
            szSprite = "Sprites\\slot_select";
            bAlive = false;
            pos = GetLocationFromSlot();
        }

        public override void DrawEntity(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(TexSprite, pos, null, Color.White, 0f, new Vector2(0f, 0f), 1f, SpriteEffects.None, 0.9f);
        }
    }
}
