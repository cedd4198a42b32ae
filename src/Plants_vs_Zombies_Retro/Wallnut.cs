/*
 * Plant with no behaviour of its own; it only sets its sprite, 200 health and cost 50.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plants_vs_Zombies_Retro
{
    class Wallnut : Plant
    {
        public Wallnut()
        {
            szSprite = "Sprites\\Plants\\Wallnut";
            iHealth = 200;
            cost = 50;
        }
    }
}
