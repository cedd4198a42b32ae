/*
 * Holds shared integer constants used by other classes as compile-time literals: game state codes,
 * grid size limits, menu item indexes, plant type ids, and a value for each zombie type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Plants_vs_Zombies_Retro
{
    static class Constants
    {
        public const int state_intro = 0;
        public const int state_mainmenu = 1;
        public const int state_game = 2;
        public const int state_fail = 3;
        public const int state_pause = 4;

        public const int maxColumns = 9;
        public const int maxRows = 6;
        public const int maxZombies = 128;

        public const int menu_start = 0;
        public const int menu_exit = 1;

        /// <summary>
        /// num_of_plants equals the count of plant ids 0 to 3 below, so adding a plant type means
        /// raising it too.
        /// </summary>
        public const int num_of_plants = 4;
        public const int plant_sunflower = 0;
        public const int plant_peashooter = 1;
        public const int plant_wallnut = 2;
        public const int plant_mine = 3;

        public const int zombie_basic = 100;
        public const int zombie_cone = 35;
        public const int zombie_bucket = 15;
    }
}
