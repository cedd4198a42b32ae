/*
 * A plant that, while alive, fires reusable peas along its row whenever any zombie shares that
 * row. Once a second has passed since the last shot and a pea is free, it switches to the firing
 * frame. 750 ms later it fires and resets both timers. The peas it owns are updated and drawn
 * here, even after the plant dies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plants_vs_Zombies_Retro
{
    class Peashooter : Plant
    {
        /// <summary>
        /// maxProjectiles caps how many peas can be in flight at once; all are created up front and
        /// reused.
        /// </summary>
        private const int numOfAnims = 1, maxProjectiles = 1;

        public int currentFrame;
        public int currentAnim;
        private int animTime;

        private Projectile[] peaArray;
        private float newPeaTime;
        private int numOfFrames = 2;

        public Peashooter()
        {
            this.currentAnim = 0;
            this.currentFrame = 0;

            this.cost = 100;

            this.peaArray = new Projectile[maxProjectiles];
            for (int i = 0; i < maxProjectiles; i++)
            {
                this.peaArray[i] = new Projectile(this, "Sprites\\Pea");
            }
            this.szSprite = "Sprites\\Plants\\Peashooter";
            this.iHealth = 100;
        }

        public override void Update(GameTime gameTime)
        {
            // Peas update before the alive check, so a shot already in flight continues after the
            // plant dies.
            foreach (Projectile p in this.peaArray)
            {
                if (p.bAlive)
                    p.Update(gameTime);
            }

            if (!this.bAlive)
                return;

            if (newPeaTime >= 1000f)
            {
                // Any non-null zombie in this row, at any column, triggers the wind-up.
                foreach(Zombie z in Game1.zombieList)
                {
                    if (z != null)
                    {
                        if (z.row == this.row)
                        {
                            if (this.CanFire())
                            {
                                if (currentFrame == 0)
                                {
                                    currentFrame = 1;
                                    animTime = 0;
                                }
                            }
                        }
                    }
                }
            }

            // Timing example: frame 1 starts with animTime at 0, so the pea leaves about 750 ms
            // later. newPeaTime restarts from there, giving at least 1750 ms between shots.
            if (currentFrame == 1 && animTime >= 750)
            {
                currentFrame = 0;
                this.Fire();
                newPeaTime = 0f;
                animTime = 0;
            }

            animTime += gameTime.ElapsedGameTime.Milliseconds;
            newPeaTime += gameTime.ElapsedGameTime.Milliseconds;

            base.Update(gameTime);
        }

        public Rectangle GetCurrentFrame(int anim, int frame)
        {
            int w = TexSprite.Width / numOfFrames;
            int h = TexSprite.Height / numOfAnims;
            return new Rectangle((frame * w), (anim * h), w, h);
        }

        public override void Load()
        {
            base.Load();
            // Load is only called on the plant, so the pea textures are loaded here too.
            boundingBox = new Rectangle((int)pos.X, (int)pos.Y, TexSprite.Width / numOfFrames, TexSprite.Height);
            foreach (Projectile p in this.peaArray)
            {
                p.TexSprite = instance.Content.Load<Texture2D>(p.szSprite);
            }
        }

        public override void DrawEntity(SpriteBatch spriteBatch)
        {
            foreach (Projectile p in peaArray)
            {
                if (p.bAlive)
                    spriteBatch.Draw(p.TexSprite, p.pos, null, Color.White, 0f, new Vector2(0f, 0f), 1.5f, SpriteEffects.None, 0.05f);
            }

            if(bAlive)
                spriteBatch.Draw(TexSprite, GetLocationFromSlot(), GetCurrentFrame(currentAnim, currentFrame), Color.White, 0f, new Vector2(0f,0f), 1f, SpriteEffects.None, 0.9f);
        }

        private bool CanFire()
        {
            for (int i = 0; i < maxProjectiles; i++)
            {
                if (!peaArray[i].bAlive)
                    return true;
            }
            return false;
        }

        public void Fire()
        {
            for (int i = 0; i < maxProjectiles; i++)
            {
                if (!peaArray[i].bAlive)
                {
                    peaArray[i].bAlive = true;
                    // The pea starts a third of the sheet width right of the plant's cell, which
                    // is two thirds across one frame of the two-frame sheet, and 3 pixels down. It
                    // then moves 3 pixels per update.
                    peaArray[i].pos.X = GetLocationFromSlot().X + TexSprite.Width / 3;
                    peaArray[i].pos.Y = GetLocationFromSlot().Y + 3;
                    peaArray[i].velocity = 3f;
                    break;
                }
            }
        }
    }
}
