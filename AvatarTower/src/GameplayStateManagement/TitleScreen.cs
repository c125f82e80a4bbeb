/*
 * Shows the title screen, where the signed-in player's avatar stands above a pulsing "Press Start"
 * message, and both fade in and out over half a second. HandleInput checks gamepads One to Four
 * for Start, and the first one found becomes the controlling controller. That press, or a menu
 * select from the shared queue, reloads the avatar for that controller, adds the main menu and
 * exits this screen. The avatar renderer and animation are kept in shared AvatarTower fields.
 * LoadContent fills them through retrieveAvatar, so it must run before Update or Draw uses them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AvatarTower.Controller;

namespace AvatarTower.GameplayStateManagement
{
    /// <summary>
    /// The first screen: the player's avatar over the background tower, waiting for Start. The
    /// controller that presses it controls the game.
    /// </summary>
    class TitleScreen : GameScreen
    {
        const string mMessage = "Press Start";

        public TitleScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            retrieveAvatar();
        }

        /// <summary>
        /// Reads the avatar of the gamer signed in on the controlling controller; without one a
        /// random avatar stands in.
        /// </summary>
        public static void retrieveAvatar()
        {
            SignedInGamer signedInGamer = Gamer.SignedInGamers[InputController.PlayerIndex];
            AvatarTower.gamer = signedInGamer;
            AvatarTower.avatarDesc = signedInGamer != null ? signedInGamer.Avatar : AvatarDescription.CreateRandom();
            AvatarTower.avatarRenderer = new AvatarRenderer(AvatarTower.avatarDesc);
            AvatarTower.avatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Stand0);
        }

        public override void HandleInput(InputState input)
        {
            // Start on any gamepad makes that gamepad the controlling one.
            bool startPressed = false;
            // The loop stops at the first pad holding Start, so if pads Two and Three both hold
            // it, Two takes control.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (GamePad.GetState(index).IsButtonDown(Buttons.Start))
                {
                    InputController.PlayerIndex = index;
                    startPressed = true;
                    break;
                }
            }

            // A menu select alone keeps whatever PlayerIndex was already set.
            if (startPressed || input.IsMenuSelect())
            {
                InputController.PlayerIndexSelected = true;
                // The avatar is read again because the controlling controller may have changed
                // since LoadContent.
                retrieveAvatar();
                ScreenManager.AddScreen(new MainMenuScreen());
                ExitScreen();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Passing true loops the standing animation, so it never stops on its last frame.
            AvatarTower.avatarAnimation.Update(gameTime.ElapsedGameTime, true);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = ScreenManager.GraphicsDevice;
            ICamera camera = (ICamera)ScreenManager.Game.Services.GetService(typeof(ICamera));

            // The avatar stands in the middle, facing the camera.
            device.DepthStencilState = DepthStencilState.Default;
            // SpriteBatch drawing leaves its own blend and depth states behind, so opaque blending
            // and default depth are set for the solid 3D avatar.
            device.BlendState = BlendState.Opaque;
            AvatarRenderer renderer = AvatarTower.avatarRenderer;
            // The avatar is turned half a turn about Y to face the camera, scaled by 60, then
            // lowered 120 units.
            renderer.World = Matrix.CreateRotationY(MathHelper.Pi) * Matrix.CreateScale(60) *
                             Matrix.CreateTranslation(0, -120, 0);
            renderer.View = camera.View;
            renderer.Projection = camera.Projection;
            renderer.Draw(AvatarTower.avatarAnimation);

            // The message pulses.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // The scale swings between 0.9 and 1.1, with one cycle about every 1.57 seconds
            // (2π/4).
            float pulse = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 4) * 0.1f + 1;
            // Using half the measured size as the origin centres the text on (640, 560) and makes
            // it pulse about its middle.
            Vector2 origin = font.MeasureString(mMessage) / 2;

            spriteBatch.Begin();
            spriteBatch.DrawString(font, mMessage, new Vector2(640, 560), new Color(255, 255, 255, TransitionAlpha),
                                   0, origin, pulse, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
