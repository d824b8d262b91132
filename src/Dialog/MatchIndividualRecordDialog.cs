/*
 * Fills a grid with one record entry per record from the argument's RecordCalculator, built when
 * Show is called. Show stores the argument and calls Set. Set clears the grid, makes a copy of the
 * prefab for each record and hands it the record and an MVP flag. The close button closes the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Match.Data;
using Minerel.GUI;
using Minerel.Match;
using Minerel.Scene;
using Minerel.Manager;
using Minerel.Model;
using Minerel.Network;

namespace Minerel.Dialog
{
    public class MatchIndividualRecordDialog : DialogBase<MatchIndividualRecordDialog, MatchIndividualRecordDialog.Argument>
    {
        public class Argument
        {
            public RecordCalculator recordCalculator;
            public bool isVictory;
        }
        private Argument argument;
        [SerializeField]
        private GameObject individualRecordPrefab;
        [SerializeField]
        private GridViewController gridView;
        [SerializeField]
        private Button closeButton;

        void Start()
        {
            this.closeButton.OnOneClick(() =>
            {
                this.Close();
            });
        }
        
        public override void Show(Argument arg)
        {
            this.argument = arg;
            Set();
        }

        private void Set()
        {
            // Set returns without touching the grid when there is no argument or no grid. Once
            // past this check, the grid is always cleared, even if no nodes are added afterwards.
            if(this.argument.IsNull() || this.gridView.IsNull())
            {
                return;
            }

            //グリッドビューにIndividualRecordComponentを入れる 
            this.gridView.DeleteAllNode();
            foreach (var r in argument.recordCalculator.Records)
            {
                // When the prefab is missing, every record is skipped, so the grid stays empty
                // after the clear above.
                if(this.individualRecordPrefab.IsNull())
                {
                    continue;
                }

                var obj = GameObjectUtil.Instantiate(this.individualRecordPrefab, null, null);
                var individualRecordComponent = obj.GetComponent<IndividualRecordComponent>();
                if(individualRecordComponent.IsNull())
                {
                    continue;
                }

                // The MVP mark needs both conditions: the calculator reports this record's
                // teamCharacter as MVP, and the match was won. A losing side never shows an MVP.
                individualRecordComponent.Set(r, argument.recordCalculator.isMvp(r.teamCharacter) && argument.isVictory);
                this.gridView.AddNode(obj);
            }
        }
    }
}
