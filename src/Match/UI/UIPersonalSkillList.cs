/*
 * Builds and animates the panel that lists a player's skills across a fixed row of tab slots.
 * SetSkills clears every tab, instantiates one prefab per skill (inborn skills first, then learned
 * ones), fills the remaining learned-skill slots with unmastered placeholders, and queues each
 * created UIPersonalSkill. PlayAnimation later walks that queue so that entries of a matching
 * colour play their Ready animation. PlayOutAnimation plays the panel's exit animation and hides
 * the list once it has finished. GetPrefab loads a prefab by resource path through ResourceManager
 * on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using UniRx;
using UniRx.Triggers;

using Minerel.Match.Data;
using Minerel.Manager;

namespace Minerel.Match.UI
{
    public class UIPersonalSkillList : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> skillTabList;
        // スキルのテキストに対するアニメーションのグループ
        [SerializeField]
        private Animator textAnimationGrouop;
        // スキルパネルに対するアニメーションのグループ
        [SerializeField]
        private Animator uiAnimationGrouop;

        /// <summary>
        /// Holds each entry that InstantiateSkillObject created with a UIPersonalSkill component,
        /// so PlayAnimation can reach them.
        /// </summary>
        private Queue<UIPersonalSkill> skillQueue = new Queue<UIPersonalSkill>();

        /// <summary>
        /// Each loader resolves one fixed resource path; GetPrefab picks the loader by skill type.
        /// </summary>
        private GameObject NormalSkillPref()
        {
            var path = "AnimationPrefabs/MatchUI/Pre_MatchCharacterSkill_Skill_Normal";
            return PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(path, null);
        }

        private GameObject RareSkillPref()
        {
            var path = "AnimationPrefabs/MatchUI/Pre_MatchCharacterSkill_Skill_Rare";
            return PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(path, null);
        }

        private GameObject TalentSkillPref()
        {
            var path = "AnimationPrefabs/MatchUI/Pre_MatchCharacterSkill_Talent_Normal";
            return PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(path, null);
        }

        private GameObject TalentRareSkillPref()
        {
            var path = "AnimationPrefabs/MatchUI/Pre_MatchCharacterSkill_Talent_Rare";
            return PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(path, null);
        }

        private GameObject BadSkillPref()
        {
            var path = "AnimationPrefabs/MatchUI/Pre_MatchCharacterSkill_Trouble";
            return PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(path, null);
        }

        private GameObject UnmasteredSkillPref()
        {
            var path = "AnimationPrefabs/MatchUI/Pre_MatchCharacterSkill_Unmastered";
            return PersistentSingleton<ResourceManager>.I.LoadObject<GameObject>(path, null);
        }

        /// <summary>
        /// スキルリストのゲームオブジェクトの表示変更
        /// </summary>
        public void SetActive(bool val)
        {
            gameObject.SetActive(val);
        }

        public void PlayOutAnimation()
        {
            if(uiAnimationGrouop != null)
            {
                uiAnimationGrouop.SetTrigger("Out");
                // Polls the animator every frame until layer 0 is in the state named "out
                // animation" and has played through (normalizedTime >= 1). FirstOrDefault takes
                // that one frame and ends the stream, so the hide runs once.
                this.UpdateAsObservable()
                    .Select(_ => uiAnimationGrouop.GetCurrentAnimatorStateInfo(0))
                    .Where(a => a.IsName("out animation"))
                    .Where(a => a.normalizedTime >= 1)
                    .FirstOrDefault()
                    .Subscribe(_ =>
                    {
                        // Hides through Context.UIParts.PersonalSkillList rather than through this
                        // component directly.
                        Context.UIParts.PersonalSkillList.SetActive(false);
                    });
            }
            else
            {
                Debug.LogError("uiAnimationGrouop is null");
                // Without an animator the list is hidden at once, so it does not stay on screen.
                Context.UIParts.PersonalSkillList.SetActive(false);
            }
        }

        /// <summary>
        /// スキルのセット(タブも含む)
        /// </summary>
        public void SetSkills(List<Skill> skillList, int skillSlots)
        {
            // スキルリストのタブを一旦すべて削除
            foreach(var tab in skillTabList)
            {
                // Unity defers Destroy to the end of the frame, so the old children still exist
                // while the new instances are added in this same call.
                foreach(Transform child in tab.transform)
                {
                    Destroy(child.gameObject);
                }
            }

            var setSkillCount = 0;
            var normalSkill = 0;
            var inbornSkill = 0;

            var inbornSkills = new List<Skill>();
            var normalSkills = new List<Skill>();
            // Splits by isInborn and keeps the input order within each group.
            foreach(var skill in skillList)
            {
                if(skill.isInborn)
                {
                    inbornSkill++;
                    inbornSkills.Add(skill);
                }
                else
                {
                    normalSkill++;
                    normalSkills.Add(skill);
                }
            }

            // 生来スキルを先置き
            InstantiateSkillObject(inbornSkills, ref setSkillCount);
            // setSkillCount is passed by ref, so learned skills continue in the tab after the last
            // inborn one and the placeholder loop starts after both groups.
            InstantiateSkillObject(normalSkills, ref setSkillCount);

            // 習得していない部分のインスタンス化
            if(normalSkill < skillSlots)
            {
                // Only learned skills count against skillSlots. For example, 2 inborn, 3 learned
                // and 5 slots gives placeholders in tabs 5 and 6. Placeholders past the last tab
                // are not created.
                for(var i = setSkillCount; i < setSkillCount + skillSlots - normalSkill && i < skillTabList.Count; i++)
                {
                    var prefab = GetPrefab(Skill.Type.UnMaster);
                    var instance = GameObjectUtil.Instantiate(prefab, skillTabList[i].transform);
                    // A missing placeholder prefab is only logged; the loop carries on with the
                    // next slot.
                    if(instance == null)
                    {
                        Debug.LogError("[UIPersonalSkillList] Skill.Type.UnMaster prefab does not exist.");
                    }
                    else
                    {
                        instance.transform.localPosition = new Vector3(0f, 0f, 0f);
                    }
                }
            }

            // Ready is triggered only when at least one skill was counted, including skills that
            // found no tab left.
            if(textAnimationGrouop != null && setSkillCount > 0)
            {
                textAnimationGrouop.SetTrigger("Ready");
            }
        }

        private void InstantiateSkillObject(List<Skill> skills, ref int setSkillCount)
        {
            foreach(var skill in skills)
            {
                var prefab = GetPrefab(skill.type);

                // Skills whose type has no prefab are skipped without advancing setSkillCount, so
                // the next skill takes their tab.
                if(prefab == null)
                {
                    Debug.LogError("[UIPersonalSkillList] " + skill.type + " is not defined or prefab does not exist.");
                    continue;
                }

                // Skills beyond the last tab get no object but still advance setSkillCount, which
                // pushes the placeholders further out as well.
                if(skillTabList.Count > setSkillCount)
                {
                    var skillInstance = GameObjectUtil.Instantiate(prefab, skillTabList[setSkillCount].transform);
                    skillInstance.transform.localPosition = new Vector3(0f, 0f, 0f);

                    var script = skillInstance.GetComponent<UIPersonalSkill>();
                    if(script == null)
                    {
                        Debug.LogError("[UIPersonalSkillList] UIPersonalSkill component does not exist.");
                    }
                    else
                    {
                        script.SetSkill(skill);
                        // Only entries that have a UIPersonalSkill component are queued for
                        // PlayAnimation.
                        skillQueue.Enqueue(script);
                    }
                }
                setSkillCount++;
            }
        }

        public void PlayAnimation(Skill.SkillColor skillColor)
        {
            // Each queued entry decides for itself whether to play, by comparing its colour and
            // its inactive state.
            foreach(var skill in skillQueue)
            {
                skill.SetTriggerReady(skillColor);
            }
        }

        /// <summary>
        /// Returns null for any type without a case, which InstantiateSkillObject logs and skips.
        /// </summary>
        private GameObject GetPrefab(Skill.Type skillType)
        {
            switch(skillType)
            {
                case Skill.Type.Normal:
                    return NormalSkillPref();
                case Skill.Type.Rare:
                    return RareSkillPref();
                case Skill.Type.Talent:
                    return TalentSkillPref();
                case Skill.Type.TalentRare:
                    return TalentRareSkillPref();
                case Skill.Type.Bad:
                    return BadSkillPref();
                case Skill.Type.UnMaster:
                    return UnmasteredSkillPref();
                default:
                    return null;
            }
        }
    }
}
