/*
 * List row for the leaderboard, which FairyGUI creates through the extension that RankDialog
 * registers, showing a rank badge or number, a name and a score.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace Assets.Scripts.Game.Rank
{
    public class RankItem : GComponent
    {
        Controller _rankPM;
        GTextField _rankTxt;
        GTextField _username;
        GTextField _score;

        public RankItem()
        {
        }

        /// <summary>
        /// Looks up the children after the base has built them from package XML. SetData depends on
        /// these fields being set.
        /// </summary>
        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            _rankPM = GetController("rankPM");
            _rankTxt = GetChild("rankTxt").asTextField;
            _username = GetChild("username").asTextField;
            _score = GetChild("score").asTextField;
        }

        /// <summary>
        /// Ranks 1 to 3 select controller pages 1 to 3 and leave the rank text untouched. Any other
        /// rank selects page 0 and writes the number, so rank 4 shows "4".
        /// </summary>
        public void SetData(int rank,string uname,string scoreStr)
        {
            if (rank == 1)
            {
                _rankPM.selectedIndex = 1;
            }
            else if (rank == 2)
            {
                _rankPM.selectedIndex = 2;
            }
            else if (rank == 3)
            {
                _rankPM.selectedIndex = 3;
            }
            else
            {
                _rankPM.selectedIndex = 0;
                _rankTxt.text = rank + "";
            }

            _username.text = uname;
            _score.text = scoreStr + "";
        }
    }
}
