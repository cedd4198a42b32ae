/*
 * A plant that arms itself 15 seconds after planting, then blinks between two frames and detonates
 * when an alive, not isDying zombie in its row overlaps it. Detonation shows an Explosion the mine
 * owns and sets to 0 the health of every zombie within 32 pixels of its box. One second later the
 * explosion and the mine are both marked dead, which frees its plant slot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plants_vs_Zombies_Retro
{
    class Mine : Plant
    {
        public const int numOfFrames = 3;
        public const int numOfAnims = 1;

        private bool isArmed;
        private float becomeArmedTime;
        private Explosion explosion = new Explosion();

        public float animTime;
        public int currentFrame;
        public int currentAnim;

        private float explosionTime;

        public Mine()
        {
            // Frame 2 is the unarmed look; arming switches to frame 0.
            currentFrame = 2;
            currentAnim = 0;
            szSprite = "Sprites\\Plants\\Mine";
            iHealth = 50;
            cost = 25;

            isArmed = false;
        }

        public override void DrawEntity(SpriteBatch spriteBatch)
        {
            if(bAlive && !explosion.bAlive)
                spriteBatch.Draw(TexSprite, GetLocationFromSlot(), GetCurrentFrame(currentAnim, currentFrame), Color.White, 0f, new Vector2(0f,0f), 1f, SpriteEffects.None, 0.9f);
            if(explosion.bAlive)
                explosion.DrawEntity(spriteBatch);
        }

        public override void Load()
        {
            base.Load();
            // The box covers one of the three frames, not the whole strip.
            boundingBox = new Rectangle((int)pos.X, (int)pos.Y, TexSprite.Width / numOfFrames, TexSprite.Height);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (bAlive)
            {
                if (isArmed)
                {
                    // Armed blink: frame 0 holds for 1500 ms and frame 1 for 250 ms.
                    if(currentFrame == 0)
                    {
                        if (animTime >= 1500)
                        {
                            currentFrame = 1;
                            animTime = 0;
                        }
                    }
                    else if (currentFrame == 1)
                    {
                        if (animTime >= 250)
                        {
                            currentFrame = 0;
                            animTime = 0;
                        }
                    }

                    // The mine stays alive and armed during the explosion's second, so this check
                    // keeps running then too.
                    foreach (Zombie z in Game1.zombieList)
                    {
                        if (z != null)
                        {
                            if (!z.isDying)
                            {
                                if (z.bAlive)
                                {
                                    if (z.boundingBox.Intersects(this.boundingBox) && z.row == row)
                                    {
                                        this.Explode();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // becomeArmedTime counts elapsed milliseconds; the mine arms on the frame it
                    // reaches 15000.
                    if (becomeArmedTime >= 15000)
                    {
                        currentFrame = 0;
                        isArmed = true;
                    }
                    becomeArmedTime += gameTime.ElapsedGameTime.Milliseconds;
                }

                animTime += gameTime.ElapsedGameTime.Milliseconds;
            }

            // This block runs whatever bAlive is, so the explosion can finish. After 1000 ms both
            // flags are cleared.
            if (explosion.bAlive)
            {
                if (explosionTime >= 1000)
                {
                    explosion.bAlive = false;
                    this.bAlive = false;
                    explosionTime = 0f;
                }
                explosionTime += gameTime.ElapsedGameTime.Milliseconds;
            }
        }

        private void Explode()
        {
            explosion.Load();
            explosion.bAlive = true;
            explosion.pos = this.pos;

            // Inflate grows the box by 32 on each side; for example, a 32x32 box at (64,96)
            // becomes 96x96 at (32,64). Any zombie overlapping it, in any row, gets health 0.
            Rectangle tempRect = this.boundingBox;
            tempRect.Inflate(32, 32);

            foreach (Zombie z in Game1.zombieList)
            {
                if (z != null)
                {
                    if (z.boundingBox.Intersects(tempRect))
                    {
                        z.iHealth = 0;
                    }
                }
            }

        }

        /// <summary>
        /// Picks one cell from the sprite sheet, where columns are frames and rows are animations.
        /// For example, a 96-wide sheet gives 32-wide frames, and frame 2 starts at x 64.
        /// </summary>
        public Rectangle GetCurrentFrame(int anim, int frame)
        {
            int w = TexSprite.Width / numOfFrames;
            int h = TexSprite.Height / numOfAnims;
            return new Rectangle((frame * w), (anim * h), w, h);
        }
    }
}
