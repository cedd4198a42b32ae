/*
 * Base for every on-screen object. It holds the sprite path, health, alive flag, position and grid
 * cell, and loads its texture through the game's content manager. Each update it moves the
 * bounding box to follow pos. It draws only while alive. Subclasses set szSprite in their
 * constructor before Load runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Plants_vs_Zombies_Retro
{
    public class BaseEntity
    {
        public string szSprite;
        public int iHealth;
        public bool bAlive;
        public Vector2 pos;
        public Rectangle boundingBox;
        public Game instance = Game1.Instance;
        public int row, column;
        public Texture2D TexSprite;

        public BaseEntity()
        {
            szSprite = "Sprites\\Base";
            iHealth = 50;
            bAlive = false;
        }

        public virtual void Load()
        {
            TexSprite = instance.Content.Load<Texture2D>(szSprite);
            boundingBox = new Rectangle((int)pos.X, (int)pos.Y, TexSprite.Width, TexSprite.Height);
        }

        public virtual void Update(GameTime gameTime)
        {
            boundingBox.X = (int)pos.X;
            boundingBox.Y = (int)pos.Y;

            if (iHealth <= 0)
                bAlive = false;
        }

        public virtual void DrawEntity(SpriteBatch spriteBatch)
        {
            if(bAlive)
                spriteBatch.Draw(TexSprite, pos, Color.White);
        }

        public void TakeDamage(int dmgAmount)
        {
            this.iHealth -= dmgAmount;
        }

        /// <summary>
        /// Converts the grid cell to pixels using 64-pixel cells and a 32-pixel top offset, then
        /// stores the result in pos and returns it. For example, row 2, column 3 gives (192, 160).
        /// </summary>
        public virtual Vector2 GetLocationFromSlot()
        {
            Vector2 m = new Vector2();
            m.X = column*64;
            m.Y = row*64 + 32;
            pos = m;

            return m;
        }
    }
}
