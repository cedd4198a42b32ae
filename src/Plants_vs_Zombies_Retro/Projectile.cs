/*
 * A pea fired by a Peashooter. Each update moves it right by velocity pixels and kills it once its
 * position leaves the viewport. On touching a zombie in the owner's row it deals 10 damage and
 * dies, so one pea hits at most one zombie.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plants_vs_Zombies_Retro
{
    class Projectile : BaseEntity
    {
        public BaseEntity owner;
        public float velocity;

        public Projectile(BaseEntity whoFired, string sprProjectile)
        {
            this.szSprite = "Sprites\\Pea";
            this.owner = whoFired;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Moving after base.Update means the bounding box lags one frame behind pos.
            pos.X += velocity;
            Point p = new Point((int)pos.X, (int)pos.Y);

            if (!Game1.viewportRect.Contains(p))
                this.bAlive = false;

            foreach (Zombie z in Game1.zombieList)
            {
                if (z != null)
                {
                    if (this.boundingBox.Intersects(z.boundingBox))
                    {
                        if (owner.row == z.row)
                        {
                            z.TakeDamage(10);
                            bAlive = false;
                            break;
                        }
                    }
                }
            }
        }
    }
}
