/*
 * Shows a leaderboard window backed by a Bmob table whose name is given to the constructor. Each
 * time the window is shown, OnShown fills the owner panel from local PlayerData and then starts
 * two coroutines. One reads the owner's own row by objectId and overwrites the panel. The other
 * loads score rows into usersList, which RenderListItem draws into the list. Renaming goes through
 * a lazily created SetUserNameDialog, whose callback refreshes both the panel and the list.
 */
using System.Collections.Generic;
using engine;
using engine.utils;
using engine.utils.bmob;
using engine.utils.bmob.utils;
using FairyGUI;
using UnityEngine;
using Assets.Scripts.Game.Core;
using MiniJSON;


namespace Assets.Scripts.Game.Rank
{
    public class RankDialog : Window
    {
        public const string E_CloseRankDialog = "E_CloseRankDialog";
        string tableName = "GameScore";
        GList _rankList;
        Controller _loadingStatus;
        GComponent _ownerPanel;
        GTextField _ownerBestScoreTxt;
        GButton _updateNameBtn;
        GTextField _ownerUserName;
        GGraph _modalBg;
        //parse users
        List<Dictionary<string, object>> usersList = new List<Dictionary<string, object>> { };
        //parse owner
        Dictionary<string, object> ownerMap = new Dictionary<string, object>() { };

        /// <summary>
        /// Created on the first rename request and reused afterwards.
        /// </summary>
        SetUserNameDialog _setUserNameDialog;

        public RankDialog (string tname)
        {
            tableName = tname;
        }

		/// <summary>
		/// The RankItem extension is registered before the dialog is created, so list items built
		/// from the package come out as RankItem, which RenderListItem casts to. The modal
		/// background is sized to the whole root and centred on the window. Clicking it closes the
		/// dialog just like the close button.
		/// </summary>
		protected override void OnInit()
        {
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL("UI", "RankItem"), typeof(RankItem));
            contentPane = UIPackage.CreateObject("UI", "RankDialog").asCom;
            this.Center();
            contentPane.GetChild("closeBtn").onClick.Add(Close);
            _modalBg = contentPane.GetChild("modalBg").asGraph;
            _modalBg.visible = true;
            _modalBg.size = new Vector2(GRoot.inst.width, GRoot.inst.height);
            _modalBg.x = this.width / 2 - _modalBg.width / 2;
            _modalBg.y = this.height / 2 - _modalBg.height / 2;
            _modalBg.onClick.Add(Close);
            _rankList = contentPane.GetChild("rankList").asList;
            // The list starts empty and only draws rows once numItems is set after data arrives.
            _rankList.itemRenderer = RenderListItem;
            _rankList.numItems = 0;
            _loadingStatus = contentPane.GetController("LoadingStatus");
            _ownerPanel = contentPane.GetChild("ownerPanel").asCom;
            _updateNameBtn = _ownerPanel.GetChild("updateNameBtn").asButton;
            _updateNameBtn.onClick.Add(ShowUpdateUserNameDialog);
            _ownerUserName = _ownerPanel.GetChild("ownerUserName").asTextField;
            _ownerBestScoreTxt = _ownerPanel.GetChild("ownerBestScoreTxt").asTextField;
        }

        void ShowUpdateUserNameDialog()
        {
            if (_setUserNameDialog == null)
            {
                _setUserNameDialog = new SetUserNameDialog();
                _setUserNameDialog.callback = SetNameCallback;
            }
            _setUserNameDialog.Show();
        }

        /// <summary>
        /// Runs after OK in the rename dialog. When the owner's row was found in the loaded list,
        /// ownerMap is the same dictionary held in usersList, so writing the name here also changes
        /// that list entry, and resetting numItems re-renders the rows to show it. Otherwise only
        /// the separate ownerMap changes.
        /// </summary>
        void SetNameCallback()
        {
            var uname = PlayerData.inst.GetOwnerUserName();
            _ownerUserName.text = uname;
            ownerMap["username"] = uname;
            _rankList.numItems = usersList.Count;
        }

        /// <summary>
        /// Ranks are 1-based from the list position, so index 0 draws rank 1. A missing score or
        /// username key is shown as an empty string, and an index beyond usersList draws nothing.
        /// </summary>
        void RenderListItem(int index, GObject obj)
        {
            if (index < usersList.Count)
            {
                var item = obj as RankItem;
                var map = usersList[index];
                string score = "", username = "";
                int rank = index + 1;
                if (map.TryGetValue("score", out object value))
                {
                    score = value.ToString();
                }
                if (map.TryGetValue("username", out value))
                {
                    username = value.ToString();
                }
                item.SetData(rank, username, score);
            }
        }

        /// <summary>
        /// Loading page 0 is selected first. LoadTop100User switches to page 1 only after a load
        /// without error, so a failed request leaves the loading state showing.
        /// </summary>
        override protected void OnShown()
        {
            _loadingStatus.selectedIndex = 0;
            _ownerUserName.text = PlayerData.inst.GetOwnerUserName();
            _ownerBestScoreTxt.text = PlayerData.inst.GetBestScore() + "";
            LoadOwnerScore();
            LoadTop100User();
        }

        void LoadOwnerScore()
        {
            string objectId = PlayerData.inst.GetObjectId();
            // Strips every character that is not an ASCII letter or digit before the id goes into
            // the query, and a null id becomes empty; for example "a1-b2" becomes "a1b2".
            objectId = System.Text.RegularExpressions.Regex.Replace(objectId ?? "", "[^A-Za-z0-9]", "");
            GameEngine.inst.StartCoroutine(
                BmobUtils.Sql("select username,score from " + tableName + " where objectId='" + objectId + "'", "", (string txt, string err) =>
                {
                    if (LG.Debug)
                    {
                        LG.i("LoadOwnerUser:" + txt);
                    }
                    // Only the returned text is checked, not the error. When a row comes back, its
                    // score and username replace the local values that OnShown displayed.
                    if (!string.IsNullOrEmpty(txt))
                    {
                        Dictionary<string, object> response = Json.Deserialize(txt) as Dictionary<string, object>;
                        List<object> results = response["results"] as List<object>;
                        if (results.Count > 0)
                        {
                            Dictionary<string, object> obj = results[0] as Dictionary<string, object>;
                            _ownerBestScoreTxt.text = obj["score"] + "";
                            _ownerUserName.text = obj["username"] + "";
                        }
                    }
                })
            );
        }

        void LoadTop100User()
        {
            // The list is emptied before the request so rows from an earlier showing are not drawn
            // while loading.
            usersList.Clear();
            _rankList.numItems = 0;
            GameEngine.inst.StartCoroutine(
                BmobUtils.Find(tableName, "{\"score\":{\"$gt\":0}}", "order=-score,username&count=100", (string txt, string err) =>
                {
                    if (LG.Debug)
                    {
                        LG.i("LoadScore Find...begin." + txt);
                    }
                    if (string.IsNullOrEmpty(err))
                    {
                        Dictionary<string, object> response = Json.Deserialize(txt) as Dictionary<string, object>;
                        List<object> results = response["results"] as List<object>;
                        for (int i = 0; i < results.Count; i++)
                        {
                            Dictionary<string, object> objMap = results[i] as Dictionary<string, object>;
                            usersList.Add(objMap);
                            //check
                            string objectId = objMap["objectId"] + "";
                            // The row whose objectId equals the locally stored id (trimmed)
                            // becomes ownerMap, sharing its dictionary with usersList.
                            if (PlayerData.inst.GetObjectId().Trim() == objectId)
                            {
                                ownerMap = objMap;
                            }
                        }
                        _rankList.numItems = usersList.Count;
                        _loadingStatus.selectedIndex = 1;
                    }
                })
            );
        }

        /// <summary>
        /// Clears the loaded rows, hides the window and raises E_CloseRankDialog with 1 for
        /// listeners. Reopening reloads everything through OnShown.
        /// </summary>
        void Close()
        {
            usersList.Clear();
            this.Hide();
            G.SendEvent(RankDialog.E_CloseRankDialog, 1);
        }
    }
}
