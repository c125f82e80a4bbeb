/*
 * Runs one avatar's movement, scoring, combo tracking and animation choice. Each frame Update
 * turns the horizontal acceleration set by input into clamped velocity, applies gravity only while
 * airborne, moves the position and picks the animation that Draw then renders through the shared
 * avatar renderer. Land is called when a platform is reached; it ends the jump, scores the change
 * in level, and starts or pays out a combo, while Jump and Fall start the airborne state. The
 * constructor fetches the particle, camera and audio services, and LoadContent must run before
 * Update, Draw or Land, since it creates the animation players they use.
 */
using System;
using System.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AvatarTower.Audio;
using AvatarTower.ParticleSystem;

namespace AvatarTower.Gameplay
{
    ///<summary>Manages Avatar Actions and State</summary>
    public class Player
    {
        /// <summary>
        /// Y starts at G and Update never changes it, so it acts as gravity. X is input and is
        /// zeroed at the end of every Update, so a caller must set it again each frame to keep
        /// pushing.
        /// </summary>
        private Vector2 mAcceleration = new Vector2(0, G);
        /// <summary>
        /// Vertical acceleration.
        /// </summary>
        public Vector2 Acceleration
        {
            get { return mAcceleration; }
            set { mAcceleration = value; }
        }
        private Vector2 mVelocity = new Vector2(0, 0);
        /// <summary>
        /// Vertical velocity.
        /// </summary>
        public Vector2 Velocity
        {
            get { return mVelocity; }
            set { mVelocity = value; }
        }

        /// <summary>
        /// Start position; Land later overwrites Y with the platform height.
        /// </summary>
        private Vector3 mPosition = new Vector3(0, -200f, 0);
        public Vector3 Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }

        private int mScore;
        ///<summary>Returns the player score</summary>
        public int Score
        {
            get { return mScore; }
            // The setter also refreshes the cached text, and every score change in this class goes
            // through this property, so ScoreAsString stays in step.
            set { mScore = value; mScoreAsString = value.ToString(); }
        }

        private string mScoreAsString;
        ///<summary>Returns the player score as a string</summary>
        public string ScoreAsString
        {
            get { return mScoreAsString; }
        }

        /// <summary>
        /// Per-frame values: G is added to vertical velocity on each airborne frame, JUMP is the
        /// base upward speed, and horizontal speed is multiplied by 0.9 on frames without input.
        /// </summary>
        private const float G = 0.4f;
        private const float JUMP = 8;
        private const float CONSTANT_DECELERATION = 0.90f;

        private const float MAX_RIGHT_SPEED = 5;
        private const float MAX_LEFT_SPEED = -5;

        /// <summary>
        /// Jump sounds are picked from jump0 to jump3, since Next(4) returns 0 to 3.
        /// </summary>
        private const int JUMP_SOUNDS = 4;
        /// <summary>
        /// Combo window in milliseconds; each qualifying landing resets the countdown to this
        /// value.
        /// </summary>
        public const float MAX_COMBO_TIME = 2000f;


        private bool mJumping = false;

        /// <summary>
        /// Level of the last platform landed on; Land scores against it and BestLevel returns it.
        /// </summary>
        private int mLastLevel = 0;

        private Random mRandom = new Random((int)DateTime.Now.Ticks);

        //This will be used to manage the bounding are of the avatar for collision purposes
        private float mCollisionRadius;
        /// <summary>
        /// Player collision area radius
        /// </summary>
        public float CollisionRadius
        {
            get { return mCollisionRadius; }
            set { mCollisionRadius = value; }
        }

        private Game mGame;
        private IAudioManagerService mAudioManager;
        private IGlobalParticleSystem mPartService;
        private ICamera mCam;
        private Model mModel;

        private bool mCombo;
        /// <summary>
        /// Returns if combo is activated or not
        /// </summary>
        public bool IsCombo
        {
            get {return mCombo;}
        }

        /// <summary>
        /// Milliseconds left in the current combo, counted down in Update; it is zero when no combo
        /// is running.
        /// </summary>
        public float mComboTimer;
        /// <summary>
        /// returns time left for the next combo if it's activated or not
        /// </summary>
        public float ComboTimer
        {
            get { return mComboTimer; }
        }
        /// <summary>
        /// returns max combo time
        /// </summary>
        public float ComboMaxTime
        {
            get { return MAX_COMBO_TIME; }
        }

        private int mComboLevelCount = 0;

        /// <summary>
        /// returns current level of the combo, if there's none, it will return 0
        /// </summary>
        public int ComboLevel
        {
            get { return mComboLevelCount; }
        }

        private int mBestCombo = 0;

        /// <summary>
        /// Returns the best combo archieved during a game
        /// </summary>
        public int BestCombo
        {
            get { return mBestCombo; }
        }

        public int BestLevel
        {
            get { return mLastLevel; }
        }

        private int mStarScore;
        public int StarScore
        {
            get { return mStarScore; }
        }

        /// <summary>
        /// Chooses the drawing path: true draws animPlayer, false draws the shared
        /// AvatarTower.avatarAnimation. Update resets it to false and sets it again each frame.
        /// </summary>
        bool customAnim = false;                      //if they are in an animation it will be true

        /// <summary>
        /// Points at animRunPlayer or animJumpPlayer, whichever Update last chose; animLoop says
        /// whether it repeats.
        /// </summary>
        CustomAvatarAnimation.CustomAvatarAnimationPlayer animPlayer = null;
        CustomAvatarAnimation.CustomAvatarAnimationData animRunData = null;
        CustomAvatarAnimation.CustomAvatarAnimationPlayer animRunPlayer = null;

        CustomAvatarAnimation.CustomAvatarAnimationData animJumpData = null;
        CustomAvatarAnimation.CustomAvatarAnimationPlayer animJumpPlayer = null;

        AvatarAnimation animStand = null;
        AvatarAnimation animCombo = null;
        bool animLoop = false;

        /// <summary>
        /// Returns whether the player state is Jumping (falling or jumping)
        /// </summary>
        public bool IsJumping
        {
            get { return mJumping; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Player(Game game)
        {
            // Services come from the game's container, so they must be registered before a Player
            // is built; a missing one leaves its field null.
            mGame = game;

            mPartService = (IGlobalParticleSystem)mGame.Services.GetService(typeof(IGlobalParticleSystem));
            mCam = (ICamera) game.Services.GetService(typeof(ICamera));
            mAudioManager = (IAudioManagerService)game.Services.GetService(typeof(IAudioManagerService));

            // Setting the property also fills ScoreAsString, so it is not null before the first
            // score change.
            Score = 0;

        }


        /// <summary>
        /// Resets score, motion and combo state for a new round; position, acceleration, star score
        /// and loaded content are left as they are.
        /// </summary>
        public void Init()
        {
            Score = 0;

            mVelocity.X = 0;
            mVelocity.Y = 0;

            mJumping = false;

            mLastLevel = 0;

            mCombo = false;

            mComboTimer = 0;

            mComboLevelCount = 0;

            mBestCombo = 0;
        }

        /// <summary>
        /// Builds the run and jump animation players from their content assets and the stand and
        /// celebrate presets, and sets the collision radius to 10.
        /// </summary>
        public void LoadContent()
        {

            animRunData = mGame.Content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Models/Avatar/run");
            animRunPlayer = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animRunData.Name, animRunData.Length,
                animRunData.Keyframes, animRunData.ExpressionKeyframes);
            
            animJumpData = mGame.Content.Load<CustomAvatarAnimation.CustomAvatarAnimationData>("Models/Avatar/jump");
            animJumpPlayer = new CustomAvatarAnimation.CustomAvatarAnimationPlayer(animJumpData.Name, animJumpData.Length,
                animJumpData.Keyframes, animJumpData.ExpressionKeyframes);

            animStand = new AvatarAnimation(AvatarAnimationPreset.Stand0);        
            animCombo = new AvatarAnimation(AvatarAnimationPreset.Celebrate);

            customAnim = false;

            mCollisionRadius = 10;
        }

        /// <summary>
        /// Draw the player
        /// </summary>
        /// <param name="gameTime"></param>
        public void Draw(GameTime gameTime)
        {
            // Base turn of 180 degrees; while a run or jump animation plays, the model turns a
            // further 90 degrees toward the direction of travel, e.g. 270 when moving right.
            float rotate = 180;

            if (customAnim)
            {
                if (mVelocity.X < 0)
                    rotate = rotate - 90;
                if (mVelocity.X > 0)
                    rotate = rotate + 90;
            }

            // XNA multiplies row vectors, so a vertex passes through the camera world, then the Y
            // turn, then a scale of 30. The translation comes after, so the position and its
            // 10-unit lift are not scaled.
            AvatarTower.avatarRenderer.World = mCam.World *
                       Matrix.CreateRotationY(MathHelper.ToRadians(rotate)) *
                       Matrix.CreateScale(30);
            AvatarTower.avatarRenderer.World *= Matrix.CreateTranslation(mPosition + new Vector3(0f, 10, 0));
            AvatarTower.avatarRenderer.Projection = mCam.Projection;
            AvatarTower.avatarRenderer.View = mCam.View;

            // Custom animations draw through the chosen player; presets draw the bones and
            // expression of the shared static animation.
            if (customAnim)
                AvatarTower.avatarRenderer.Draw(animPlayer);
            else
                AvatarTower.avatarRenderer.Draw(AvatarTower.avatarAnimation.BoneTransforms, AvatarTower.avatarAnimation.Expression);
        }

        /// <summary>
        /// Updates the player
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Advances whichever animation the last Update selected; the jump animation is not
            // looped and the run animation is.
            if(customAnim)
            { 
                if(animPlayer != null)
                    animPlayer.Update(gameTime.ElapsedGameTime, animLoop);
            }
            else
                if(AvatarTower.avatarRenderer != null)
                    AvatarTower.avatarAnimation.Update(gameTime.ElapsedGameTime, true); 


            // Without input, speed decays by 10% each frame and snaps to zero at 0.1 or less; from
            // 5 this takes 38 frames. The snap matters because any nonzero speed keeps the run
            // animation playing.
            if( mAcceleration.X == 0)
            {
                mVelocity.X *= CONSTANT_DECELERATION;
                if (Math.Abs(mVelocity.X) <= 0.1f)
                    mVelocity.X = 0;
            }
            else if( (mAcceleration.X < 0 && mVelocity.X > 0) || 
                     (mAcceleration.X > 0 && mVelocity.X < 0))
            {
                // Pushing against the current direction brakes harder, 0.9 squared, before
                // adding the new acceleration, so turning around is quicker.
                mVelocity.X *= CONSTANT_DECELERATION * CONSTANT_DECELERATION;
                mVelocity.X += mAcceleration.X;
            }
            else
            {
                // When input matches the motion, or the avatar starts from rest, it simply adds to
                // the speed, which is then capped at plus or minus 5.
                mVelocity.X += mAcceleration.X;
            }

            // Gravity only acts in the air. From rest a jump starts at -8, and adding 0.4 a frame
            // it reaches 0 after 20 frames, having risen 76 units.
            if (mJumping)
                mVelocity.Y += mAcceleration.Y;

            //Clear Acceleration on X
            mAcceleration.X = 0;
            
            //Keep it in Speed Range
            if (mVelocity.X > MAX_RIGHT_SPEED)
                mVelocity.X = MAX_RIGHT_SPEED;

            if(mVelocity.X < MAX_LEFT_SPEED)
                mVelocity.X = MAX_LEFT_SPEED;
                
            // Y is subtracted, so a negative vertical speed moves the avatar up.
            mPosition.X += mVelocity.X;
            mPosition.Y -= mVelocity.Y;

            // Sparkles spawn on each airborne frame of a combo. The countdown uses the frame's
            // elapsed milliseconds and ends the combo, paying its bonus, at zero or below.
            if(mCombo)
            {
                if (mJumping == true)
                    mPartService.AddSparkleEffect(mPosition);

                mComboTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (mComboTimer <= 0)
                    finishCombo();
            }

            // Animation priority: airborne in a combo uses the celebrate preset, airborne
            // otherwise uses the jump player, moving on the ground uses the run player, and
            // standing still uses the stand preset.
            customAnim = false;

            if (mJumping && mCombo)
            {
                AvatarTower.avatarAnimation = animCombo;
            }
            else
            if (mJumping)
            {
                animPlayer = animJumpPlayer;
                animLoop = false;
                customAnim = true;
            }
            else
            if (Math.Abs(mVelocity.X) > 0)
            {
                animPlayer = animRunPlayer;
                animLoop = true;
                customAnim = true;
            }
            else
            if (mVelocity.X == 0)
                AvatarTower.avatarAnimation = animStand;
        }

        ///<summary>Make the avatar bounce off the game wall</summary>
        public void BounceOffWall(float posX)
        {
            // Places the avatar at the wall's X and reverses horizontal speed at the same
            // magnitude, then adds dust at that spot.
            mPosition.X = posX;
            mVelocity.X = -mVelocity.X;

            mPartService.AddDustEffect(mPosition);
        }

        /// <summary>
        /// Jump.
        /// </summary>
        public void Jump()
        {
            // Ignored while airborne, so there is no second jump until Land or Init clears
            // mJumping.
            if (mJumping == true)
                return;
            else
            {
                int sound = mRandom.Next(JUMP_SOUNDS);
                Manager.GetAudioManagerService().PlaySound("jump" + sound.ToString());
            }

            // Horizontal speed adds height: at full speed 5 the start is -8 - 7.75 = -15.75, about
            // twice the standing jump.
            mVelocity.Y = -JUMP - Math.Abs(mVelocity.X) * 1.55f;
            mJumping = true;
        }

        /// <summary>
        /// Touches platform so he will stop jumping and adjust platform height
        /// adn score
        /// </summary>
        /// <param name="platY">platform height</param>
        public void Land(float platY, int level)
        {
            //create dust effect
            if (mJumping)
            {
                // Dust appears only when the avatar arrives from the air, not when mJumping is
                // already false.
                mPartService.AddDustEffect(Position);
            }

            // The jump player is reused and not looped, so it is set back to 500 ms here, ready
            // for the next jump.
            animJumpPlayer.CurrentPosition = TimeSpan.FromMilliseconds(500);
            mPosition.Y = platY;
            mVelocity.Y = 0;
            mJumping = false;

            // A combo grows only on landings at least two levels above the last; going from 3 to 6
            // adds 3. Landing one level up, on the same level or lower ends any combo and pays it
            // out; with no combo running this adds nothing.
            if (level >= mLastLevel + 2)
            {
                countCombo(level - mLastLevel);
            }
            else
            {
                finishCombo();
            }

            // Ten points per level gained or lost: 3 to 6 gives +30 and 6 to 4 gives -20, so the
            // score can go down.
            if (level > mLastLevel)
            {
                Score += (level - mLastLevel) * 10;
            }
            else
            {
                Score -= (mLastLevel - level) * 10;
            }
            mLastLevel = level;
        }

        /// <summary>
        /// Makes Update apply gravity when the avatar leaves a platform without jumping; unlike
        /// Jump, it plays no sound and sets no upward speed.
        /// </summary>
        internal void Fall()
        {
            mJumping = true;
        }

        /// <summary>
        /// Every qualifying landing refreshes the 2000 ms window and adds the levels climbed to the
        /// running total.
        /// </summary>
        private void countCombo(int comboLevel)
        {
            mCombo = true;
            mComboTimer = MAX_COMBO_TIME;
            mComboLevelCount += comboLevel;
        }

        /// <summary>
        /// Reached from Update when the window runs out, and from Land on any landing that does not
        /// extend the combo.
        /// </summary>
        private void finishCombo()
        {
            mCombo = false;
            mComboTimer = 0;
            evaluateComboScore();
        }

        /// <summary>
        /// Adds combo points to score
        /// </summary>
        private void evaluateComboScore()
        {
            // Message tiers by total levels: 6 to 10 gives tier 0, 11 to 20 gives tier 1, and so
            // on up to over 150 giving tier 7. A total of 5 or fewer gives no message but still
            // scores; e.g. 40 levels gives tier 3 and a 1600 bonus.
            if (mComboLevelCount > 150)
            {
                Environment.AddComboMessage(7);
            }
            else if (mComboLevelCount > 100)
            {
                Environment.AddComboMessage(6);
            }
            else if (mComboLevelCount > 75)
            {
                Environment.AddComboMessage(5);
            }
            else if (mComboLevelCount > 50)
            {
                Environment.AddComboMessage(4);
            }
            else if (mComboLevelCount > 35)
            {
                Environment.AddComboMessage(3);
            }
            else if (mComboLevelCount > 20)
            {
                Environment.AddComboMessage(2);
            }
            else if (mComboLevelCount > 10)
            {
                Environment.AddComboMessage(1);
            }
            else if(mComboLevelCount > 5)
            {
                Environment.AddComboMessage(0);
            }

            // Combo bonus is the square of the floors, e.g. 12 floors give 144.
            Score += mComboLevelCount * mComboLevelCount;

            // Best combo for the round; Init clears it.
            if(mComboLevelCount > mBestCombo)
            {
                mBestCombo = mComboLevelCount;
            }

            // Cleared so the next combo starts from zero.
            mComboLevelCount = 0;
        }

        /// <summary>
        /// Adds star points; Init does not clear mStarScore.
        /// </summary>
        public void addStarScore(int starScore)
        {
            mStarScore += starScore;
            // Stars count toward both the star total and the main score.
            Score += starScore;
        }
    }
}
