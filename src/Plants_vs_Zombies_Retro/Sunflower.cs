/*
 * Plant that, while alive, adds 25 to the shared Game1.sun_amount about every 20 seconds of game
 * time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plants_vs_Zombies_Retro
{
    class Sunflower : Plant
    {
        int newSunTime = 0;

        public Sunflower()
        {
            szSprite = "Sprites\\Plants\\Sunflower";
            iHealth = 75;
            cost = 50;
        }

        public override void Update(GameTime gameTime)
        {

            if(bAlive)
            {
                // Checked before elapsed time is added, so the sun is paid one frame after the
                // total reaches 20000 ms.
                if (newSunTime >= 20000)
                {
                    Game1.sun_amount += 25;
                    newSunTime = 0;
                }

                newSunTime += gameTime.ElapsedGameTime.Milliseconds;
            }

            base.Update(gameTime);
        }
    }
}
