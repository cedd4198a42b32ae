/*
 * Runs the game as a state machine over the main menu, play, pause and game-over screens, driven
 * by key presses found by comparing this frame's keys with the previous frame's. During play it
 * updates fixed arrays of plants and zombies held in static fields that the entity classes read
 * directly. It spawns a zombie every 45 seconds, adds 25 sun every 10 seconds, and moves a slot
 * cursor to place the chosen plant. A living zombie touching the fail strip left of the screen
 * switches to game over and marks everything dead. Slots of dead entities are reused for new ones.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Plants_vs_Zombies_Retro
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Set in the constructor so entities reach the content manager through Game1.Instance. It
        /// must exist before any entity is constructed, because BaseEntity copies it in a field
        /// initializer.
        /// </summary>
        private static Game instance;
        public static Game Instance { get { return instance; } }
        /// <summary>
        /// Seeded from the tick count and shared by the zombie type and row choices.
        /// </summary>
        public static Random random = new Random(Environment.TickCount);

        GraphicsDeviceManager graphics;
        Texture2D GameBackgroundTex, MenuBackgroundTex;
        Song backgroundSong;
        SpriteBatch spriteBatch;
        public static Rectangle viewportRect;
        /// <summary>
        /// Fixed-size pools: a null entry has never been used, and an entry with bAlive false is
        /// free to reuse.
        /// </summary>
        public static Zombie[] zombieList = new Zombie[Constants.maxZombies];
        public static Rectangle failTrigger;
        /// <summary>
        /// Holds 54 slots, the same plant cap that AddPlant and FindEmptyPlantSlot check.
        /// </summary>
        public static Plant[] plantList = new Plant[54];
        public static Plant[] plantArray;
        /// <summary>
        /// Sun currency, set to 25 in LoadContent and in GameReset.
        /// </summary>
        public static int sun_amount = 0;
        /// <summary>
        /// Millisecond timers. newSunTime starts at 6000, so the first 25 sun arrives after about 4
        /// seconds of play, while the first zombie waits the full 45 seconds.
        /// </summary>
        public float newZombieTime;
        public float newSunTime = 6000;
        public SlotSelect slot;
        /// <summary>
        /// Can go negative as Q and E step it. Readers use Math.Abs(selectedPlant) % num_of_plants,
        /// so for example -1 and 1 pick the same plant.
        /// </summary>
        private int selectedPlant = 0;

        int selectedMenuOption;

        Texture2D menuStart, menuQuit, menuSelect, menuResume, menuGameOver;
        SpriteFont menuFont;

        int currentState = Constants.state_mainmenu;

        /// <summary>
        /// Previous frame's keys. A key counts as pressed only on the frame it goes from up to
        /// down.
        /// </summary>
        KeyboardState prevKeyboardState = Keyboard.GetState();

        public Game1()
        {
            instance = this;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 640;
            graphics.PreferredBackBufferHeight = 480;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            backgroundSong = Content.Load<Song>("Music\\Background");
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(backgroundSong);

            menuStart = Content.Load<Texture2D>("Sprites\\Menu\\Start");
            menuQuit = Content.Load<Texture2D>("Sprites\\Menu\\Quit");
            menuSelect = Content.Load<Texture2D>("Sprites\\Menu\\Select");
            menuResume = Content.Load<Texture2D>("Sprites\\Menu\\Resume");
            menuGameOver = Content.Load<Texture2D>("Sprites\\Menu\\Gameover");

            MenuBackgroundTex = Content.Load<Texture2D>("Sprites\\Menu\\Background");
            menuFont = Content.Load<SpriteFont>("Fonts\\MenuFont");

            slot = new SlotSelect();
            slot.Load();
            // The cursor starts at row 1, column 1, the lowest values the clamps in IngameControls
            // allow.
            slot.row = 1; slot.column = 1;
            slot.bAlive = true;

            sun_amount = 25;

            // Shared statically; projectiles use it to tell when they have left the screen.
            viewportRect = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
            GameBackgroundTex = Content.Load<Texture2D>("Sprites\\Background");
            // A 32-wide strip from x -64 to -32 covering the full height, off the left edge. A
            // living zombie whose box reaches it ends the game.
            failTrigger = new Rectangle(0 - 64, 0, 32, viewportRect.Height);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            KeyboardState keyboardState = Keyboard.GetState();

            switch (currentState)
            {
                case Constants.state_mainmenu:
                case Constants.state_fail:
                    // Accepts Space or Enter, each edge-detected. && binds tighter than ||, so
                    // each key is paired with its own previous state.
                    if (keyboardState.IsKeyDown(Keys.Space) && prevKeyboardState.IsKeyUp(Keys.Space) || keyboardState.IsKeyDown(Keys.Enter) && prevKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        // The game-over screen shares this code, so choosing start there returns
                        // to play with the entities GameReset already marked dead.
                        switch (selectedMenuOption)
                        {
                            case Constants.menu_start:
                                currentState = Constants.state_game;
                                break;
                            case Constants.menu_exit:
                                this.Exit();
                                break;
                        }
                    }

                    if (keyboardState.IsKeyDown(Keys.Down) && prevKeyboardState.IsKeyUp(Keys.Down))
                    {
                        selectedMenuOption++;
                    }

                    if (keyboardState.IsKeyDown(Keys.Up) && prevKeyboardState.IsKeyUp(Keys.Up))
                    {
                        selectedMenuOption--;
                    }

                    // Keeps the choice within the menu options, so repeated Down presses stop at
                    // exit instead of running past it.
                    selectedMenuOption = MathHelper.Clamp(selectedMenuOption, Constants.menu_start, Constants.menu_exit);

                    break;
                case Constants.state_game:
                    foreach (Plant p in plantList)
                    {
                        if (p != null)
                            p.Update(gameTime);
                    }
                        

                    foreach (Zombie z in zombieList)
                    {
                        if (z != null)
                        {
                            // Only living zombies end the game. GameReset runs inside the loop,
                            // and the remaining zombies still update this frame.
                            if (z.bAlive && z.boundingBox.Intersects(failTrigger))
                            {
                                currentState = Constants.state_fail;
                                GameReset();
                            }
                            z.Update(gameTime);
                        }
                    }
                    // Spawns once 45000 ms have built up. random.Next(0, zombie_basic) never
                    // returns zombie_basic itself, so the type passed to AddZombie is always below
                    // it.
                    if (newZombieTime >= 45000)
                    {
                        AddZombie(random.Next(0, Constants.zombie_basic));
                        newZombieTime = 0f;
                    }
                    if (newSunTime >= 10000)
                    {
                        sun_amount += 25;
                        newSunTime = 0f;
                    }

                    IngameControls(keyboardState);

                    // ElapsedGameTime.Milliseconds is only the millisecond component of the frame
                    // time; it equals the full elapsed time for frames shorter than a second.
                    newZombieTime += gameTime.ElapsedGameTime.Milliseconds;
                    newSunTime += gameTime.ElapsedGameTime.Milliseconds;
                    break;
                // Pause menu with the same controls as the main menu. Start resumes play with
                // everything kept.
                case Constants.state_pause:
                    if (keyboardState.IsKeyDown(Keys.Space) && prevKeyboardState.IsKeyUp(Keys.Space) || keyboardState.IsKeyDown(Keys.Enter) && prevKeyboardState.IsKeyUp(Keys.Enter))
                    {
                        switch (selectedMenuOption)
                        {
                            case Constants.menu_start:
                                currentState = Constants.state_game;
                                break;
                            case Constants.menu_exit:
                                this.Exit();
                                break;
                        }
                    }

                    if (keyboardState.IsKeyDown(Keys.Down) && prevKeyboardState.IsKeyUp(Keys.Down))
                    {
                        selectedMenuOption++;
                    }

                    if (keyboardState.IsKeyDown(Keys.Up) && prevKeyboardState.IsKeyUp(Keys.Up))
                    {
                        selectedMenuOption--;
                    }

                    selectedMenuOption = MathHelper.Clamp(selectedMenuOption, Constants.menu_start, Constants.menu_exit);
                    break;
            }

            // Saved after every state has run, so next frame's edge checks compare against this
            // one.
            prevKeyboardState = keyboardState;

            base.Update(gameTime);
        }

        /// <summary>
        /// Marks every entity dead rather than clearing the arrays, so later spawns reuse their
        /// slots. Timers, cursor position and menu choice are left unchanged.
        /// </summary>
        private void GameReset()
        {
            foreach (Zombie z in zombieList)
            {
                if (z != null)
                    z.bAlive = false;
            }

            foreach (Plant p in plantList)
            {
                if (p != null)
                    p.bAlive = false;
            }

            sun_amount = 25;
            selectedPlant = 0;
        }

        public void IngameControls(KeyboardState keyboardState)
        {
            // Escape is read as held, not as an edge, so any frame it is down pauses the game.
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                currentState = Constants.state_pause;
            if (keyboardState.IsKeyDown(Keys.Right) && prevKeyboardState.IsKeyUp(Keys.Right))
                slot.column++;
            if (keyboardState.IsKeyDown(Keys.Left) && prevKeyboardState.IsKeyUp(Keys.Left))
                slot.column--;
            if (keyboardState.IsKeyDown(Keys.Up) && prevKeyboardState.IsKeyUp(Keys.Up))
                slot.row--;
            if (keyboardState.IsKeyDown(Keys.Down) && prevKeyboardState.IsKeyUp(Keys.Down))
                slot.row++;
            if (keyboardState.IsKeyDown(Keys.Space) && prevKeyboardState.IsKeyUp(Keys.Space))
            {
                // A cell counts as free when GetPlantFromSlot finds no living plant in it.
                if (GetPlantFromSlot(slot.row, slot.column) == null)
                {
                    // AddPlant can still refuse the plant for lack of sun or slots; in that case
                    // the new instance is simply dropped.
                    AddPlant(SelectPlant( Math.Abs(selectedPlant) % Constants.num_of_plants), slot.row, slot.column);
                }
            }
            if (keyboardState.IsKeyDown(Keys.Q) && prevKeyboardState.IsKeyUp(Keys.Q))
                selectedPlant--;
            if (keyboardState.IsKeyDown(Keys.E) && prevKeyboardState.IsKeyUp(Keys.E))
                selectedPlant++;

            // Clamping after the moves keeps the cursor on the grid; for example, Left at column 1
            // leaves it at 1. pos is then recomputed from the cell.
            slot.column = MathHelper.Clamp(slot.column, 1, Constants.maxColumns);
            slot.row = MathHelper.Clamp(slot.row, 1, Constants.maxRows);

            slot.pos = slot.GetLocationFromSlot();
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // BackToFront sorts by layer depth. The background at 1 sits behind plants and cursor
            // at 0.9, then peas at 0.05, the explosion at 0.04, and the sun counter at 0.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            switch (currentState)
            {
                case Constants.state_mainmenu:
                case Constants.state_fail:
                    DrawMenu();
                    break;
                case Constants.state_game:
                    spriteBatch.Draw(GameBackgroundTex, new Vector2(0f, 0f), null, Color.White, 0f, new Vector2(0f,0f), 1f, SpriteEffects.None, 1f);
                    foreach (Plant p in plantList)
                    {
                        if (p != null)
                            p.DrawEntity(spriteBatch);
                    }

                    foreach (Zombie z in zombieList)
                    {
                        if (z != null)
                            z.DrawEntity(spriteBatch);
                    }
                    slot.DrawEntity(spriteBatch);

                    // Shows the name and cost of the plant Q and E currently point at, using the
                    // same index formula as placement.
                    switch( Math.Abs(selectedPlant) % Constants.num_of_plants )
                    {
                        case Constants.plant_sunflower:
                            spriteBatch.DrawString(menuFont, "Sunflower\n50", new Vector2(viewportRect.Width / 2, viewportRect.Top), Color.White);
                            break;
                        case Constants.plant_peashooter:
                            spriteBatch.DrawString(menuFont, "Peashooter\n100", new Vector2(viewportRect.Width / 2, viewportRect.Top), Color.White);
                            break;
                        case Constants.plant_wallnut:
                            spriteBatch.DrawString(menuFont, "Wallnut\n50", new Vector2(viewportRect.Width / 2, viewportRect.Top), Color.White);
                            break;
                        case Constants.plant_mine:
                            spriteBatch.DrawString(menuFont, "Mine\n25", new Vector2(viewportRect.Width / 2, viewportRect.Top), Color.White);
                            break;

                    }

                    // Sun is padded to five digits; for example, 75 shows as 00075.
                    spriteBatch.DrawString(menuFont, "Sun: " + sun_amount.ToString("00000"), new Vector2(1, 1), Color.White, 0f, new Vector2(0f, 0f), 1f, SpriteEffects.None, 0f);
                    break;
                case Constants.state_pause:
                    DrawMenu();
                    break;
            }


            spriteBatch.End();
            base.Draw(gameTime);
        }

        public void DrawMenu()
        {
            // Menu items are centred horizontally and stacked up from the bottom by their own
            // heights: start sits three heights up and quit two.
            Vector2 startLoc = new Vector2((viewportRect.Width / 2) - (menuStart.Width / 2), viewportRect.Bottom - (menuStart.Height*3));
            Vector2 quitLoc = new Vector2((viewportRect.Width / 2) - (menuQuit.Width / 2), viewportRect.Bottom - (menuQuit.Height*2));
            Vector2 selectLoc;
            Vector2 gameOverLoc = new Vector2((viewportRect.Width / 2) - (menuGameOver.Width / 2), viewportRect.Center.Y + 128);

            // The selector is drawn over the chosen item. Any unexpected value falls back to the
            // start position.
            switch (selectedMenuOption)
            {
                case Constants.menu_start:
                    selectLoc = startLoc;
                    break;
                case Constants.menu_exit:
                    selectLoc = quitLoc;
                    break;
                default:
                    selectLoc = startLoc;
                    break;
            }
            spriteBatch.Draw(MenuBackgroundTex, new Vector2(0f, 0f), null, Color.White, 0f, new Vector2(0f, 0f), 1f, SpriteEffects.None, 1f);

            if (currentState == Constants.state_fail)
            {
                spriteBatch.Draw(menuGameOver, gameOverLoc, Color.White);
            }

            // The top item shows as resume in the pause state and start otherwise; both use the
            // same option value.
            if (currentState == Constants.state_pause)
            {
                spriteBatch.Draw(menuResume, startLoc, Color.White);
            }
            else
            {
                spriteBatch.Draw(menuStart, startLoc, Color.White);
            }

            spriteBatch.Draw(menuQuit, quitLoc, Color.White);

            spriteBatch.Draw(menuSelect, selectLoc, Color.White);
        }

        /// <summary>
        /// Returns the plant in the cell if it is alive, else null. The search stops at the first
        /// entry whose row and column match, even if that entry is dead.
        /// </summary>
        public Plant GetPlantFromSlot(int slotRow, int slotColumn)
        {
            foreach (Plant p in plantList)
            {
                if (p != null)
                {
                    if (p.row == slotRow && p.column == slotColumn)
                    {
                        if (p.bAlive)
                            return p;
                        else
                            return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Type is compared against thresholds: at or below zombie_bucket gives a bucket zombie,
        /// otherwise at or below zombie_cone gives a cone zombie, otherwise a basic one.
        /// </summary>
        public void AddZombie(int type)
        {
            Zombie nz;
            if (type <= Constants.zombie_bucket)
            {
                nz = new BucketZombie();
            }
            else if (type <= Constants.zombie_cone)
            {
                nz = new TrafficConeZombie();
            }
            else
            {
                nz = new Zombie();
            }

            nz.bAlive = true;
            // Next(1, 5) excludes 5, so the row is 1 to 4. The zombie starts at column 11.
            nz.row = random.Next(1, 5);
            nz.column = 11;
            nz.Load();

            // Takes the first null or dead entry of the pool.
            zombieList[FindEmptyZombieSlot()] = nz;
        }

        public void AddPlant(Plant newPlant, int row, int column)
        {
            // Living plants are non-null entries minus dead ones; for example, 10 entries with 3
            // dead gives 7.
            int total = GetNumInArray(plantList) - CountDead(plantList);

            // Sun is checked first, then capacity. Sun is deducted only after the plant is stored.
            if (sun_amount >= newPlant.cost)
            {
                if (total < 54)
                {
                    int i = FindEmptyPlantSlot();
                    if (i > -1)
                    {
                        // The plant is filled in and loaded before being stored, so the slot never
                        // holds an unloaded plant.
                        newPlant.bAlive = true;
                        newPlant.row = row;
                        newPlant.column = column;
                        newPlant.Load();
                        plantList[(i)] = newPlant;
                        sun_amount -= newPlant.cost;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the plant index to a new instance; unknown indices give a sunflower.
        /// </summary>
        public Plant SelectPlant(int num)
        {
            switch (num)
            {
                case Constants.plant_sunflower:
                    return new Sunflower();
                case Constants.plant_peashooter:
                    return new Peashooter();
                case Constants.plant_wallnut:
                    return new Wallnut();
                case Constants.plant_mine:
                    return new Mine();
            }
            return new Sunflower();
        }

        /// <summary>
        /// Returns the first null or dead slot, or -1 when all 54 slots hold living plants.
        /// </summary>
        public int FindEmptyPlantSlot()
        {
            for (int i = 0; i < 54; i++)
            {
                if (plantList[i] == null)
                    return i;
                if(!plantList[i].bAlive)
                    return i;
            }
            return -1;
        }

        public int FindEmptyZombieSlot()
        {
            for (int i = 0; i < Constants.maxZombies; i++)
            {
                if (zombieList[i] == null)
                    return i;
                if (!zombieList[i].bAlive)
                    return i;
            }
            return -1;
        }

        public int GetNumInArray(Array array)
        {
            int i = 0;
            foreach (Object o in array)
            {
                if (o != null)
                    i++;
            }
            return i;
        }

        /// <summary>
        /// Counts entries that exist but are dead. Together with GetNumInArray it gives the living
        /// total.
        /// </summary>
        public int CountDead(BaseEntity[] entArray)
        {
            int total = 0;
            for (int i = 0; i < entArray.Length; i++)
            {
                if (entArray[i] != null && !entArray[i].bAlive)
                    total++;
            }
            return total;
        }


    }
}
