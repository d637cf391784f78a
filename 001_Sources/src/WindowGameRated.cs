/*
 * Handles a rate-the-game prompt. Refusing or rating sets Game.Session.GameRated, and rating also
 * opens the RateLink. Reminding only hides the window and leaves the flag unchanged.
 */
using GameFramework;
using GameFramework.Modules;
using GameFramework.UI;
using UnityEngine;
using Stores;
using GameFramework.Attributes;

namespace Sources
{
    public class WindowGameRated : WindowBase
    {
        public override void OnShow()
        {
            base.OnShow();
            GameServiceLocator.Sound.Play("window_show");
        }
        public void OnRefuseButton()
        {
            Game.Session.GameRated = true;
            this.Hide();
        }
        public void OnRemindButton()
        {
            this.Hide();
        }
        public void OnEstimated()
        {
            Game.Session.GameRated = true;
            GameServiceLocator.Get<RateLink>().Open();
            this.Hide();
        }

    }
}
