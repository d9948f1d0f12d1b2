/*
 * Modal window for editing the locally stored player name, opened from RankDialog, which is told
 * through callback when the user confirms.
 */
using FairyGUI;
using System;
using Assets.Scripts.Game.Core;

namespace Assets.Scripts.Game.Rank
{
    public class SetUserNameDialog : Window
    {
        GButton OKBtn;
        GButton closeBtn;
        GTextInput input;
        public Action callback;
        public SetUserNameDialog()
        {
        }

        protected override void OnInit()
        {
            this.contentPane = UIPackage.CreateObject("UI", "SetUserNameDialog").asCom;
            this.Center();
            OKBtn = contentPane.GetChild("okBtn").asButton;
            OKBtn.onClick.Add(OK);
            input = contentPane.GetChild("inputTxt").asTextInput;

            closeBtn = contentPane.GetChild("closeBtn").asButton;
            closeBtn.onClick.Add(Close);

            this.modal = true;
        }

        protected override void OnShown()
        {
            // The input starts with the currently saved name each time the dialog opens.
            input.text = PlayerData.inst.GetOwnerUserName();
        }

        void Close()
        {
            Hide();
        }

        /// <summary>
        /// An empty input leaves the saved name unchanged, yet the callback still runs before the
        /// window hides, so the caller refreshes either way.
        /// </summary>
        void OK()
        {
            var str = input.text;
            if (!string.IsNullOrEmpty(str))
            {
                PlayerData.inst.SetOwnerUserName(str);
            }
            if (callback != null)
            {
                callback();
            }
            Hide();
        }
    }
}
