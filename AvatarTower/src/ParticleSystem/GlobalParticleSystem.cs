/*
 * Game component that owns eight particle systems and the short-lived effects that feed them. It
 * implements IGlobalParticleSystem, whose Add methods each create an effect that emits its
 * particles at once. Update advances the effects and drops dead ones, emits a constant row of fire
 * and smoke, then updates every system; Draw draws the effects, then each system with the camera's
 * current matrices. Init (LoadContent) must run before Update, Draw or any Add call, since the
 * systems are created there.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using AvatarTower.Controller;
using AvatarTower.Audio;

namespace AvatarTower.ParticleSystem
{
    class GlobalParticleSystem : DrawableGameComponent, IGlobalParticleSystem
    {
        private IAudioManagerService mAudioService;
        private ICamera mCam;

        private List<ParticleEffect> effectList;
        private List<ParticleSystem> mSystemList;
        private ParticleSystem mDustPartSystem;
        private ParticleSystem mSparkleRedPartSystem;
        private ParticleSystem mSparkleGreenPartSystem;
        private ParticleSystem mSparkleBluePartSystem;
        private ParticleSystem mSparkleYellowPartSystem;
        private ParticleSystem mOutburstPartSystem;
        private ParticleSystem mFirePartSystem;
        private ParticleSystem mSmokePartSystem;


        public GlobalParticleSystem(Game game)
            : base(game)
        {
            // Both services are read at construction, so they must be registered first; mCam is
            // used in every Draw.
            mAudioService = (IAudioManagerService)game.Services.GetService(typeof(IAudioManagerService));
            mCam = (ICamera) game.Services.GetService(typeof (ICamera));

            effectList = new List<ParticleEffect>();
            mSystemList = new List<ParticleSystem>();
        }

        /// <summary>
        /// Public entry that builds the systems; each call creates new ones and appends them to
        /// mSystemList again.
        /// </summary>
        public void Init()
        {
            LoadContent();
        }

        protected override void LoadContent()
        {
            // Each system is configured by its settings asset and needs its own LoadContent before
            // it can take particles.
            mDustPartSystem = new ParticleSystem(this.Game, this.Game.Content, "ParticleSystem/DustSettings");
            mSparkleRedPartSystem = new ParticleSystem(this.Game, this.Game.Content, "ParticleSystem/SparkleSettingsRed");
            mSparkleGreenPartSystem = new ParticleSystem(this.Game, this.Game.Content, "ParticleSystem/SparkleSettingsGreen");
            mSparkleBluePartSystem = new ParticleSystem(this.Game, this.Game.Content, "ParticleSystem/SparkleSettingsBlue");
            mSparkleYellowPartSystem = new ParticleSystem(this.Game, this.Game.Content, "ParticleSystem/SparkleSettingsYellow");
            mFirePartSystem = new ParticleSystem(this.Game, this.Game.Content, "ParticleSystem/FireSettings");
            mSmokePartSystem = new ParticleSystem(this.Game, this.Game.Content, "ParticleSystem/SmokePlumeSettings");
            mOutburstPartSystem = new ParticleSystem(this.Game, this.Game.Content, "ParticleSystem/OutburstSettings");
            
            mDustPartSystem.LoadContent();
            mSparkleRedPartSystem.LoadContent();
            mSparkleGreenPartSystem.LoadContent();
            mSparkleBluePartSystem.LoadContent();
            mSparkleYellowPartSystem.LoadContent();
            mFirePartSystem.LoadContent();
            mSmokePartSystem.LoadContent();
            mOutburstPartSystem.LoadContent();

            // List order is the update and draw order: dust first, smoke before fire, outburst
            // last.
            mSystemList.Add(mDustPartSystem);
            mSystemList.Add(mSparkleRedPartSystem);
            mSystemList.Add(mSparkleGreenPartSystem);
            mSystemList.Add(mSparkleBluePartSystem);
            mSystemList.Add(mSparkleYellowPartSystem);
            mSystemList.Add(mSmokePartSystem);
            mSystemList.Add(mFirePartSystem);
            mSystemList.Add(mOutburstPartSystem);
        }

        public override void Update(GameTime gameTime)
        {
            // Returns before anything advances, so effects and particles freeze while the
            // controller is disconnected.
            if (InputController.ControllerDisconnected)
                return;

            if (gameTime == null)
                throw new ArgumentNullException("gameTime");
            
            // After RemoveAt the next effect shifts into slot i, so i steps back to check it. With
            // A, B and C where A is dead, i goes to -1, then to 0, and B is updated.
            for (int i = 0; i < effectList.Count; i++)
            {
                effectList[i].Update(gameTime);
                if (effectList[i].IsDead())
                {
                    effectList.RemoveAt(i);
                    i--;
                }
            }

            // A constant fire row every frame at height -230, in five columns 65 units apart from
            // -100 to 160; the smoke row sits 10 units further left, from -110 to 150.
            mFirePartSystem.AddParticle(new Vector3(-100, -230, 0), Vector3.Zero);
            mFirePartSystem.AddParticle(new Vector3(-35, -230, 0), Vector3.Zero);
            mFirePartSystem.AddParticle(new Vector3(30, -230, 0), Vector3.Zero);
            mFirePartSystem.AddParticle(new Vector3(95, -230, 0), Vector3.Zero);
            mFirePartSystem.AddParticle(new Vector3(160, -230, 0), Vector3.Zero);

            mSmokePartSystem.AddParticle(new Vector3(-110, -230, 0), Vector3.Zero);
            mSmokePartSystem.AddParticle(new Vector3(-45, -230, 0), Vector3.Zero);
            mSmokePartSystem.AddParticle(new Vector3(20, -230, 0), Vector3.Zero);
            mSmokePartSystem.AddParticle(new Vector3(85, -230, 0), Vector3.Zero);
            mSmokePartSystem.AddParticle(new Vector3(150, -230, 0), Vector3.Zero);

            foreach (ParticleSystem p in mSystemList)
                if (p != null)
                    p.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Effects draw first, then the systems; the camera matrices are passed each frame so
            // particles follow camera moves.
            foreach (ParticleEffect p in effectList)
                p.Draw(gameTime);

            foreach (ParticleSystem p in mSystemList)
            {
                p.SetCamera(mCam.View, mCam.Projection);
                p.Draw(gameTime);
            }
        }

        /// <summary>
        /// The effect's constructor emits the particles; the list only holds the effect until
        /// IsDead.
        /// </summary>
        public void AddDustEffect(Vector3 position)
        {
            effectList.Add(new DustEffect(mDustPartSystem, position));
        }
        public void AddSparkleEffect(Vector3 position)
        {
            effectList.Add(new SparkleEffect(mSparkleRedPartSystem, mSparkleGreenPartSystem, mSparkleBluePartSystem, mSparkleYellowPartSystem, position));
        }
        /// <summary>
        /// An outburst across the row at height y in all four sparkle colours.
        /// </summary>
        public void AddSparkleOutburstEffect(float y)
        {
            effectList.Add(new SparkleOutburstEffect(mSparkleRedPartSystem, mSparkleGreenPartSystem, mSparkleBluePartSystem, mSparkleYellowPartSystem, y));
        }
        /// <summary>
        /// Uses the outburst system, not the continuous fire system.
        /// </summary>
        public void AddFireOutburstEffect()
        {
            effectList.Add(new FireOutburstEffect(mOutburstPartSystem));
        }
    }
}
