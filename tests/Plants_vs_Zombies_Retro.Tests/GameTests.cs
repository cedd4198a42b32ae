/*
 * Drives a real Game1 one frame at a time under xUnit and checks menus, planting, sun, zombies,
 * combat, pausing and game over. Keys reach the game through MonoGame's non-public
 * Keyboard.SetKeys, called by reflection, and private state such as currentState and the
 * platform's exit flag is read the same way. Each test builds a fresh game with cleared static
 * plant and zombie arrays and runs one frame so content loads. It then either presses keys with
 * Press, which holds them for one frame and releases them the next, or updates chosen entities
 * with Run in 16 ms steps. The asserted state numbers are 1 main menu, 2 playing, 3 game over and
 * 4 paused.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Plants_vs_Zombies_Retro.Tests
{
    // One class, so that xunit runs the tests one after another: Game1 and its lists are static.
    public class GameTests : IDisposable
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Every frame reports 16 ms elapsed, which Zombie reads as ElapsedGameTime.Milliseconds.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
        readonly Game1 game;

        public GameTests()
        {
            // The arrays are static and outlive a game, so entities from an earlier test would
            // otherwise still be updated and collided with.
            Array.Clear(Game1.plantList);
            Array.Clear(Game1.zombieList);
            game = new Game1();
            // The first frame loads content and opens the main menu, which
            // Start_LoadsContentAndOpensAtMainMenuWithMusic relies on.
            game.RunOneFrame();
        }

        public void Dispose()
        {
            game.Dispose();
        }

        int State { get { return (int)typeof(Game1).GetField("currentState", Hidden).GetValue(game); } }

        // Hands MonoGame's keyboard the keys for one frame, then releases them for the next.
        void Press(params Keys[] keys)
        {
            MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
            setKeys.Invoke(null, new object[] { new List<Keys>(keys) });
            game.RunOneFrame();
            // The empty second frame leaves every key up before the next call, so pressing the
            // same key twice gives two separate presses.
            setKeys.Invoke(null, new object[] { new List<Keys>() });
            game.RunOneFrame();
        }

        void StartGame()
        {
            // Space on the menu's initial selection, which starts the game.
            Press(Keys.Space);
        }

        Zombie AddZombieAt(int row, int column)
        {
            // The free index is read before AddZombie so the test knows which array entry it
            // fills; argument 36 gives a plain Zombie with 75 health.
            int i = game.FindEmptyZombieSlot();
            game.AddZombie(36);
            Zombie z = Game1.zombieList[i];
            z.row = row;
            z.column = column;
            // Load recomputes pos and the bounding box from the row and column just set.
            z.Load();
            return z;
        }

        // Updates the entities, in the game's order, for ms of game time in 16 ms frames.
        static void Run(int ms, params BaseEntity[] entities)
        {
            // t advances by 16, so ms rounds up to whole frames: Run(1990) is 125 updates (2000
            // ms) and Run(16) is one.
            for (int t = 0; t < ms; t += 16)
                foreach (BaseEntity e in entities)
                    e.Update(Frame);
        }

        [Fact]
        public void Start_LoadsContentAndOpensAtMainMenuWithMusic()
        {
            Assert.Equal(1, State);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal(25, Game1.sun_amount);
        }

        [Fact]
        public void MainMenu_SpaceOnStartBeginsTheGame()
        {
            Press(Keys.Up);
            Press(Keys.Space);
            Assert.Equal(2, State);
        }

        [Fact]
        public void MainMenu_EnterOnQuitEndsTheGame()
        {
            Press(Keys.Down);
            Press(Keys.Down);
            Press(Keys.Enter);
            object platform = typeof(Game).GetField("Platform", Hidden).GetValue(game);
            // Exit is seen through the platform's private _isExiting counter rather than by the
            // game loop stopping.
            Assert.Equal(1, platform.GetType().GetField("_isExiting", Hidden).GetValue(platform));
        }

        [Fact]
        public void PlantingSquare_ArrowKeysMoveItWithinTheLawn()
        {
            StartGame();
            // Left and Up at the first square clamp at column 1, row 1, and nine Right+Down
            // presses clamp at column 9, row 6.
            Press(Keys.Left, Keys.Up);
            Assert.Equal((1, 1), (game.slot.column, game.slot.row));
            for (int i = 0; i < 9; i++)
                Press(Keys.Right, Keys.Down);
            Assert.Equal((9, 6), (game.slot.column, game.slot.row));
            // The planting square uses column * 64 and row * 64 + 32, unlike the zombie's (column
            // - 1) * 64.
            Assert.Equal(new Vector2(9 * 64, 6 * 64 + 32), game.slot.pos);
        }

        [Fact]
        public void ChoosingAPlant_QAndEChangeWhatSpacePlants()
        {
            StartGame();
            Game1.sun_amount = 1000;
            foreach (var (name, cost) in new[] { ("Sunflower", 50), ("Peashooter", 100), ("Wallnut", 50), ("Mine", 25), ("Sunflower", 50) })
            {
                int sun = Game1.sun_amount;
                Press(Keys.Space);
                Plant p = game.GetPlantFromSlot(game.slot.row, game.slot.column);
                Assert.Equal((name, cost, sun - cost), (p.GetType().Name, p.cost, Game1.sun_amount));
                // E steps forward through Sunflower, Peashooter, Wallnut, Mine and wraps to
                // Sunflower, and Right moves to a fresh square each time. After the loop the
                // choice is Peashooter, and two Q presses wrap backward to Mine.
                Press(Keys.Right, Keys.E);
            }
            Press(Keys.Q);
            Press(Keys.Q);
            Press(Keys.Space);
            Assert.Equal("Mine", game.GetPlantFromSlot(game.slot.row, game.slot.column).GetType().Name);
        }

        [Fact]
        public void Planting_NeedsEnoughSunAndAnEmptySquare()
        {
            StartGame();
            // With the starting 25 sun the Peashooter (100) is refused, while two more E presses
            // select the Mine (25), which leaves 0 sun.
            Press(Keys.E);
            Press(Keys.Space);
            Assert.Null(game.GetPlantFromSlot(1, 1));
            Assert.Equal(25, Game1.sun_amount);

            Press(Keys.E);
            Press(Keys.E);
            Press(Keys.Space);
            Plant mine = game.GetPlantFromSlot(1, 1);
            Assert.Equal((25, 0), (mine.cost, Game1.sun_amount));

            Game1.sun_amount = 50;
            // Q selects the Wallnut, which is refused even with 50 sun because the square is
            // taken.
            Press(Keys.Q);
            Press(Keys.Space);
            Assert.Same(mine, game.GetPlantFromSlot(1, 1));
            Assert.Equal(50, Game1.sun_amount);

            // A plant that died leaves its square free again.
            mine.iHealth = 0;
            game.RunOneFrame();
            Press(Keys.Space);
            Assert.Equal("Wallnut", game.GetPlantFromSlot(1, 1).GetType().Name);
        }

        [Fact]
        public void Sun_ComesEveryTenSecondsAndFromEachSunflowerEveryTwenty()
        {
            StartGame();
            game.newSunTime = 10000;
            game.RunOneFrame();
            Assert.Equal(50, Game1.sun_amount);
            Assert.True(game.newSunTime < 10000);

            game.AddPlant(game.SelectPlant(0), 1, 1);
            Plant sunflower = game.GetPlantFromSlot(1, 1);
            // 1250 updates reach exactly 20000 ms without paying out after planting took the sun
            // to 0; the 25 sun arrives on the next update.
            Run(20000, sunflower);
            Assert.Equal(0, Game1.sun_amount);
            Run(16, sunflower);
            Assert.Equal(25, Game1.sun_amount);
        }

        [Fact]
        public void Zombies_ComeEvery45SecondsByTypeFromTheRightAndWalkLeft()
        {
            StartGame();
            game.newZombieTime = 45000;
            game.RunOneFrame();
            Zombie z = Game1.zombieList[0];
            Assert.True(z.bAlive && z.pos.X > 600 && z.row >= 1 && z.row <= 4);
            Assert.True(game.newZombieTime < 45000);
            float x = z.pos.X;
            z.Update(Frame);
            Assert.Equal(x - Zombie.walkspeed, z.pos.X);

            // The argument picks the type: 15 gives a BucketZombie, 35 a TrafficConeZombie and 36
            // a plain Zombie.
            game.AddZombie(15);
            game.AddZombie(35);
            game.AddZombie(36);
            Assert.Equal(("BucketZombie", 200), (Game1.zombieList[1].GetType().Name, Game1.zombieList[1].iHealth));
            Assert.Equal(("TrafficConeZombie", 150), (Game1.zombieList[2].GetType().Name, Game1.zombieList[2].iHealth));
            Assert.Equal(("Zombie", 75), (Game1.zombieList[3].GetType().Name, Game1.zombieList[3].iHealth));
        }

        [Fact]
        public void Eating_AZombieStopsAtAPlantInItsRowAndBitesUntilItDies()
        {
            StartGame();
            Game1.sun_amount = 100;
            game.AddPlant(game.SelectPlant(0), 2, 3);
            game.AddPlant(game.SelectPlant(2), 1, 3); // the row above, also inside the zombie's box
            game.RunOneFrame();
            Plant sunflower = game.GetPlantFromSlot(2, 3), wallnut = game.GetPlantFromSlot(1, 3);
            // The zombie starts at X 192 already touching the sunflower, so it never moves while
            // it eats.
            Zombie z = AddZombieAt(2, 4);

            Run(1990, sunflower, wallnut, z);
            Assert.Equal((75, 192f), (sunflower.iHealth, z.pos.X));
            Run(16, sunflower, wallnut, z);
            Assert.Equal(60, sunflower.iHealth);
            // 60 health takes four more bites of 15 at 2000 ms each, and afterwards the zombie
            // walks on past 192.
            Run(8100, sunflower, wallnut, z);
            Assert.False(sunflower.bAlive);
            Assert.Equal(200, wallnut.iHealth);
            Assert.True(z.pos.X < 192f);

            // A zombie loaded at a position reaches only as far as its 64x128 frame, not the wall-nut 92 px ahead.
            Zombie placed = new Zombie { row = 1, bAlive = true };
            placed.Load(new Vector2(100, 32));
            // One update copies the loaded position into the box (X 99), so the food check below
            // uses a 64-px box from there.
            placed.Update(Frame);
            Assert.False(placed.CheckForFood());
        }

        [Fact]
        public void Peashooter_PeasHurtAZombieInItsRowUntilItDiesAndComesBack()
        {
            StartGame();
            Game1.sun_amount = 100;
            game.AddPlant(game.SelectPlant(1), 2, 1);
            Plant shooter = game.GetPlantFromSlot(2, 1);
            Zombie z = AddZombieAt(2, 6), other = AddZombieAt(3, 5); // the pea passes through the row below's box too

            Run(3500, shooter, z, other);
            // One pea takes z from 75 to 65, and the zombie in row 3 is untouched because peas
            // only hurt their own row.
            Assert.Equal((65, 75), (z.iHealth, other.iHealth));

            z.iHealth = 10;
            Run(800, shooter, z, other);
            Assert.True(z.isDying);
            Assert.Equal(Zombie.anim_die, z.currentAnim);
            // The four die frames at 250 ms each end the animation, and the next update respawns
            // the zombie at X 768 with full health.
            Run(1500, shooter, z, other);
            Assert.False(z.isDying);
            Assert.True(z.iHealth == 75 && z.pos.X > 640);
        }

        [Fact]
        public void Mine_ArmsAfter15SecondsAndBlowsUpZombiesInItsBlast()
        {
            StartGame();
            game.AddPlant(game.SelectPlant(3), 2, 3);
            game.RunOneFrame();
            Plant mine = game.GetPlantFromSlot(2, 3);
            Zombie touching = AddZombieAt(2, 4), below = AddZombieAt(3, 4), far = AddZombieAt(2, 8);

            // The zombies are never updated here, so they stay in place while only the mine's
            // timer runs: 900 updates leave it unarmed.
            Run(14400, mine);
            Assert.Equal(75, touching.iHealth);
            Run(1000, mine);
            // The blast reaches the zombie in the row below as well, but not one four columns
            // away.
            Assert.Equal((0, 0, 75), (touching.iHealth, below.iHealth, far.iHealth));
            Assert.True(mine.bAlive);
            Run(1100, mine);
            Assert.False(mine.bAlive);
        }

        [Fact]
        public void Pause_EscapeFreezesTheLawnAndResumeGoesBack()
        {
            StartGame();
            Zombie z = AddZombieAt(2, 8);
            Press(Keys.Escape);
            Assert.Equal(4, State);
            float x = z.pos.X;
            int sun = Game1.sun_amount;
            game.newSunTime = 10000;
            // During the pause the sun timer and zombie movement are frozen even with the timer
            // due.
            game.RunOneFrame();
            Assert.Equal((x, sun), (z.pos.X, Game1.sun_amount));

            Press(Keys.Enter);
            Assert.Equal(2, State);
            Assert.True(z.pos.X < x);
        }

        [Fact]
        public void GameOver_AZombiePastTheLeftEdgeEndsTheGameAndStartPlaysAgain()
        {
            StartGame();
            game.AddPlant(game.SelectPlant(3), 1, 1);
            // Column 0 puts the zombie at X -64, past the left edge, so one frame ends the game,
            // removes the plants and resets sun to 25.
            AddZombieAt(2, 0);
            game.RunOneFrame();
            Assert.Equal(3, State);
            Assert.Null(game.GetPlantFromSlot(1, 1));
            Assert.Equal(25, Game1.sun_amount);

            Press(Keys.Space);
            Assert.Equal(2, State);

            // Two zombies reach the line in one frame: the one that the game over killed does not end the next game.
            Zombie behind = AddZombieAt(2, 1);
            behind.pos.X = -32.6f;
            // One update moves the zombie to X -32.9 and syncs its box before the second zombie
            // triggers the game over.
            behind.Update(Frame);
            AddZombieAt(3, 0);
            game.RunOneFrame();
            Assert.Equal(3, State);
            Press(Keys.Space);
            Assert.Equal(2, State);
        }
    }
}
