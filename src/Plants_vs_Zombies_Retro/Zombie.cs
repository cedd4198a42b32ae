/*
 * A zombie walks left along its row, stops to bite a live plant in the same row whose box overlaps
 * its own, and plays a dying animation before it respawns at the right edge. Update works as a
 * small state machine: health and a scan of Game1.plantList pick an action, the action picks the
 * animation and its frame count, and a millisecond timer advances frames at framerate frames per
 * second. The sprite sheet holds one row per animation, cut into 64-px frames except one wide
 * dying frame, and GetCurrentFrame slices it. bAlive false marks a zombie as ready to respawn, and
 * the next Update puts it back in column 13 of a random row at full health. TrafficConeZombie and
 * BucketZombie start with more health and draw the basic zombie sheet once health falls to 75 or
 * below.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Plants_vs_Zombies_Retro
{
    public class Zombie : BaseEntity
    {
        /// <summary>
        /// At 4 frames per second each animation frame lasts 250 ms, the threshold tested against
        /// animTime in Update.
        /// </summary>
        public const float framerate = 4.0f;

        /// <summary>
        /// Animation ids double as the sprite sheet row, because GetCurrentFrame multiplies them by
        /// the frame height.
        /// </summary>
        public const int anim_walk = 0;
        public const int anim_attack = 1;
        public const int anim_die = 2;

        public const int act_walk = 0;
        public const int act_attack = 1;
        public const int act_die = 2;

        /// <summary>
        /// Frame count of the current animation; Update wraps currentFrame modulo this value.
        /// </summary>
        int numOfFrames = 4;
        /// <summary>
        /// Rows in the sprite sheet, so a frame is the texture height divided by this value.
        /// </summary>
        public int numOfAnims = 3;

        /// <summary>
        /// Pixels moved per Update call rather than per second, so the walking speed follows the
        /// update rate.
        /// </summary>
        public const float walkspeed = 0.3f;

        /// <summary>
        /// Restored into iHealth on every respawn; the subclass constructors raise it before they
        /// copy it into iHealth.
        /// </summary>
        public int maxHealth = 75;
        /// <summary>
        /// Milliseconds gathered since the last frame advance.
        /// </summary>
        public float animTime = 0.0f;
        public int currentFrame = 0;
        public int currentAnim = 0;
        public int action = 0;
        public bool isDying = false;

        //Eating logic
        float nextEatTime = 0.0f;
        /// <summary>
        /// The plant being bitten, set by CheckForFood and cleared whenever the zombie walks or
        /// dies; nextEatTime counts milliseconds toward the next bite.
        /// </summary>
        Plant food = null;

        Random random = Game1.random;

        /// <summary>
        /// Starts walking at full health; the position is set later by Load from row and column.
        /// </summary>
        public Zombie()
        {
            currentFrame = 0;
            action = Zombie.act_walk;
            szSprite = "Sprites\\Zombies\\Zombie";
            iHealth = maxHealth;
        }

        /// <summary>
        /// Frame 2 of the die animation is 128 px wide and every other frame is 64 px, while
        /// GetCurrentFrame still places frames at 64-px steps.
        /// </summary>
        public int GetFrameWidth(int animation, int frame)
        {
            if(animation == Zombie.anim_die && frame == 2)
            {
                return 128;
            }

            return 64;
        }

        public override void Load()
        {
            TexSprite = instance.Content.Load<Texture2D>(szSprite);

            // The box is always 64x128 and is anchored at the slot position, not at a position
            // passed to Load(Vector2).
            pos = GetLocationFromSlot();
            boundingBox = new Rectangle((int)pos.X, (int)pos.Y, 64, 128);
        }

        public void Load(Vector2 position)
        {
            Load();
            // Only pos is moved here, so the bounding box keeps the slot location until Update
            // copies pos into it.
            pos = position;
        }

        public override void DrawEntity(SpriteBatch spriteBatch)
        {
            if(!bAlive)
            {
                return;
            }

            // Layer depth is 1 - 0.1 * row, so row 1 draws at 0.9 and row 6 at 0.4.
            spriteBatch.Draw(TexSprite, pos, GetCurrentFrame(currentAnim, currentFrame), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 1 - 0.1f * (row));
        }

        public override void Update(GameTime gameTime)
        {
            // Respawn: column 13 gives X = 768, and Next(1, 7) picks a row from 1 to 6, which
            // GetLocationFromSlot turns into Y = (row - 1) * 64 + 32.
            if(!bAlive)
            {
                column = 13;
                row = random.Next(1, 7);
                pos = GetLocationFromSlot();
                iHealth = maxHealth;
                action = Zombie.act_walk;
                bAlive = true;
                isDying = false;
            }
            else
            {
                // Health is checked before food, so a zombie at 0 health dies even while it is
                // touching a plant.
                if(iHealth <= 0)
                {
                    isDying = true;
                    action = Zombie.act_die;
                    food = null;
                }
                else
                {
                    
                    // CheckForFood also stores the plant it found in food, which the attack case
                    // below relies on.
                    if(CheckForFood())
                    {
                        action = Zombie.act_attack;
                    }
                    else
                    {
                        action = Zombie.act_walk;
                    }


                   
                }

                switch (action)
                {
                    case Zombie.act_walk:
                        pos.X -= walkspeed;
                        currentAnim = Zombie.anim_walk;
                        numOfFrames = 4;
                        food = null;
                        break;

                    case Zombie.act_attack:

                        if(food == null)
                        {
                            action = Zombie.act_walk;
                        }

                        if(!food.bAlive)
                        {
                            action = Zombie.act_walk;
                        }
                        else
                        {
                            currentAnim = Zombie.anim_attack;
                            numOfFrames = 2;

                            // The timer is checked before this frame's time is added, so with 16
                            // ms frames the first bite lands on the 126th attacking update, when
                            // nextEatTime has reached 2000. The timer is not reset by walking, so
                            // leftover time carries over to the next plant.
                            if(nextEatTime >= 2000.0f)
                            {
                                food.TakeDamage(15);
                                nextEatTime = 0.0f;
                            }
                        }
                        // TimeSpan.Milliseconds is only the millisecond part of the elapsed time
                        // (0 to 999), not the total.
                        nextEatTime += gameTime.ElapsedGameTime.Milliseconds;

                        break;

                    case Zombie.act_die:
                        food = null;
                        // currentAnim still holds the previous update's animation, so the zombie
                        // is marked dead only after the die animation has actually reached frame
                        // 3. The next Update then respawns it.
                        if(currentAnim == Zombie.anim_die && currentFrame == 3)
                        {
                            bAlive = false;
                        }

                        currentAnim = Zombie.anim_die;
                        numOfFrames = 4;
                        break;
                    default:
                        break;
                }

                // With framerate 4 the frame advances once animTime reaches 250 ms, which at 16 ms
                // per update is every 16 updates.
                if(animTime / 1000.0f >= (1 / framerate))
                {
                    currentFrame += 1;

                    if(currentAnim == Zombie.anim_die && currentFrame == 2)
                    {
                        // Moves the zombie 64 px left when the 128-px die frame starts; the shift
                        // is kept for the rest of the animation.
                        pos.X -= 64;
                    }

                    animTime = 0;
                }
                // The wrap also fixes an index left from a longer animation, for example walk
                // frame 3 becomes 1 when the 2-frame attack starts.
                currentFrame %= numOfFrames;
                animTime += gameTime.ElapsedGameTime.Milliseconds;
            }

            // The box follows pos only here, so a position changed elsewhere reaches collisions on
            // the next Update.
            boundingBox.X = (int)pos.X;
            boundingBox.Y = (int)pos.Y;
        }

        //Iterate through plant list, 
        public bool CheckForFood()
        {
            // The 128-px-tall box spans two rows, so the row check keeps a zombie from biting a
            // plant in the neighbouring row. The first live, overlapping plant in list order wins.
            foreach (Plant plant in Game1.plantList)
            {
                if(plant == null)
                {
                    continue;
                }

                if(plant.bAlive == false)
                {
                    continue;
                }

                if(plant.row != this.row)
                {
                    continue;
                }

                if(this.boundingBox.Intersects(plant.boundingBox) == true && plant.bAlive == true)
                {
                    food = plant;
                    return true;
                }
            }

            return false;
        }

        public Rectangle GetCurrentFrame(int anim, int frame)
        {
            
            int frameWidth = GetFrameWidth(anim, frame);
            int frameHeight = TexSprite.Height / numOfAnims;

            // The x offset is frame * 64 whatever the width; the y offset is the animation row
            // times the texture height divided by numOfAnims.
            return new Rectangle(frame * 64, anim * frameHeight, frameWidth, frameHeight);
        }

        public override Vector2 GetLocationFromSlot()
        {
            Vector2 result;
            // Columns and rows are 1-based: column 4, row 2 gives (192, 96), and column 13 gives X
            // = 768.
            result.X = ((column - 1) * 64);
            result.Y = ((row - 1) * 64) + 32;
            return result;
        }
    }

    /// <summary>
    /// Starts with 150 health from a two-row cone sheet and also keeps the basic zombie sheet for
    /// when its health is low.
    /// </summary>
    public class TrafficConeZombie : Zombie
    {
        Texture2D basicZombSpr;
        public TrafficConeZombie()
        {
            maxHealth = 150;
            szSprite = "Sprites\\Zombies\\ConeZombie";
            numOfAnims = 2;
            iHealth = maxHealth;
        }

        public override void Load()
        {
            // Loaded before base.Load, which loads szSprite into TexSprite and sets the position.
            basicZombSpr = instance.Content.Load<Texture2D>("Sprites\\Zombies\\Zombie");
            base.Load();
        }

        public override void DrawEntity(SpriteBatch spriteBatch)
        {
            if (!bAlive)
            {
                return;
            }

            // Above 75 health the zombie draws from its own sheet, and at 75 or below from the
            // basic zombie sheet, with the same frame rectangle.
            if(this.iHealth > 75)
            {
                numOfAnims = 2;
                spriteBatch.Draw(TexSprite, pos, GetCurrentFrame(currentAnim, currentFrame), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 1 - 0.1f * (row));
            }
            else
            {
                numOfAnims = 2;
                spriteBatch.Draw(basicZombSpr, pos, GetCurrentFrame(currentAnim, currentFrame), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 1 - 0.1f * (row));
            }
        }
    }

    /// <summary>
    /// Starts with 200 health and a bucket sheet, and keeps the cone zombie's switch to the basic
    /// sheet at 75 health or below.
    /// </summary>
    public class BucketZombie : TrafficConeZombie
    {
        public BucketZombie()
        {
            maxHealth = 200;
            szSprite = "Sprites\\Zombies\\BucketZombie";
            iHealth = maxHealth;
            numOfAnims = 2;
        }
    }
}
