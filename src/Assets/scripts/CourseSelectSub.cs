/*
 * Drives the course-select sub UI for two cup types. Start fills each Standard panel
 * (fastUIObject) and each FlagHunt panel (secondUIObject) with its lock state, title sprites and
 * star count, and copies each lock into the matching RotationGUI's rotation info. Every frame,
 * while the selected cup's RotationGUI is active, Update refreshes the ad offer on locked panels.
 * It then enables the enter button only for an unlocked stage, or for the one stage offered
 * through a loaded rewarded ad. Panel parts are found by child names such as "Lock", "Ad",
 * "CupType", "Title_meter" and "Star1".
 */
using UnityEngine;

public class CourseSelectSub : MonoBehaviour {

    //コースセレクトのサブUI

    #region dataField
    [SerializeField]
    GameObject[] fastUIObject;
    [SerializeField]
    GameObject[] secondUIObject;
    /// <summary>
    /// Indexed by (int)Mission.CupType. AdUpdate addresses index 0 for Standard and index 1 for
    /// FlagHunt directly, so the entries must follow that enum order.
    /// </summary>
    [SerializeField]
    RotationGUI[] originObject;
    [SerializeField]
    GameObject enterButton;

    /// <summary>
    /// Index of the panel currently carrying the ad offer. AdUpdate sets it and Update compares it
    /// with the selected mission number. It keeps its last value when no panel takes the offer.
    /// </summary>
    private int mAdMissionNum = 0;

    /// <summary>
    /// When true in a debug build, InformationUpdate shows every panel unlocked regardless of the
    /// saved unlock flags.
    /// </summary>
    private bool mDebugOpenStage = false;

    #endregion

    // Use this for initialization
    void Start () {
        StageUpdate();

    }

    public void StageUpdate() {
        // Standard panels pass 16 as openLvNum and FlagHunt panels pass 8. A panel index at or
        // past that limit wraps to level 0 in InformationUpdate.
        for(var i = 0;i<fastUIObject.Length;i++) {
            InformationUpdate(16, i, Mission.CupType.Standard, fastUIObject[i]);
        }
        for (var i = 0; i < secondUIObject.Length; i++) {
            InformationUpdate(8, i, Mission.CupType.FlagHunt, secondUIObject[i]);
        }
    }
    
    // Update is called once per frame
    void Update () {
        // Mission.CupType.Num means no cup is selected, and nothing is updated in that case.
        if (Singleton<Game>.Instance.SelectCupType != Mission.CupType.Num) {
            if (originObject[(int)Singleton<Game>.Instance.SelectCupType].gameObject.activeInHierarchy) {


                AdUpdate();
                // The enter button is shown at scale 1 when the selected mission is unlocked. When
                // it is locked but a rewarded ad is loaded, the button is shown only if that
                // mission is the one AdUpdate gave the ad badge to. In every other case it is
                // hidden.
                if(Singleton<Game>.Instance.GetStageUnlockFlg(Singleton<Game>.Instance.SelectCupType,originObject[(int)Singleton<Game>.Instance.SelectCupType].GetMissionNum())) {
                enterButton.SetActive(true);
                enterButton.transform.localScale = new Vector3(1,1,1);
                }else if(AdmobRewardManager.Instance.IsLode) {
                    if(mAdMissionNum == originObject[(int)Singleton<Game>.Instance.SelectCupType].GetMissionNum()){
                    enterButton.SetActive(true);
                    enterButton.transform.localScale = new Vector3(1, 1, 1);

                    } else {
                        enterButton.SetActive(false);
                    }

                } else {
                    enterButton.SetActive(false);
                }
            }
        }
    }


    void AdUpdate() {

        // Only the first locked panel found in order gets the ad badge; adFlag is cleared after
        // that.
        bool adFlag = true;
        if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.Standard) {
            // The Standard loop starts at 1 and the FlagHunt loop starts at 3, so earlier panels
            // are never given a badge or toggled here. Example: with Standard stages 1 and 2
            // unlocked, 3 and 5 locked and an ad loaded, panel 3 shows the ad, panel 5 shows the
            // lock, and mAdMissionNum becomes 3.
            for (int i = 1; i < fastUIObject.Length; i++) {
                if (!Singleton<Game>.Instance.GetStageUnlockFlg(Mission.CupType.Standard, i)) {
                    if (AdmobRewardManager.Instance.IsLode && adFlag) {
                        fastUIObject[i].transform.Find("Lock").gameObject.SetActive(false);
                        // The badge sprite is the Japanese version for a Japanese system language
                        // and the English version for any other.
                        if (Application.systemLanguage != SystemLanguage.Japanese) {
                            fastUIObject[i].transform.Find("Ad").gameObject.GetComponent<tk2dSprite>().SetSprite("so_ad_en");
                        } else {
                            fastUIObject[i].transform.Find("Ad").gameObject.GetComponent<tk2dSprite>().SetSprite("so_ad_jp");
                        }
                        fastUIObject[i].transform.Find("Ad").gameObject.SetActive(true);
                        mAdMissionNum = i;
                        adFlag = false;
                    } else {
                        fastUIObject[i].transform.Find("Lock").gameObject.SetActive(true);
                        fastUIObject[i].transform.Find("Ad").gameObject.SetActive(false);
                    }
                } else {

                    fastUIObject[i].transform.Find("Lock").gameObject.SetActive(false);
                    fastUIObject[i].transform.Find("Ad").gameObject.SetActive(false);

                    // An unlocked panel also clears its lock in the Standard RotationGUI's
                    // rotation info, so that entry matches the current unlock flag.
                    originObject[0].getRotationInfo()[i].locks = false;

                }
            }
        } else if (Singleton<Game>.Instance.SelectCupType == Mission.CupType.FlagHunt) {
            for (int i = 3; i < secondUIObject.Length; i++) {
                if (!Singleton<Game>.Instance.GetStageUnlockFlg(Mission.CupType.FlagHunt, i)) {
                    if (AdmobRewardManager.Instance.IsLode && adFlag) {
                        secondUIObject[i].transform.Find("Lock").gameObject.SetActive(false);
                        if (Application.systemLanguage != SystemLanguage.Japanese) {
                            secondUIObject[i].transform.Find("Ad").gameObject.GetComponent<tk2dSprite>().SetSprite("so_ad_en");
                        } else {
                            secondUIObject[i].transform.Find("Ad").gameObject.GetComponent<tk2dSprite>().SetSprite("so_ad_jp");
                        }
                        secondUIObject[i].transform.Find("Ad").gameObject.SetActive(true);
                        mAdMissionNum = i;
                        adFlag = false;
                    } else {
                        secondUIObject[i].transform.Find("Lock").gameObject.SetActive(true);
                        secondUIObject[i].transform.Find("Ad").gameObject.SetActive(false);
                    }
                } else {

                    secondUIObject[i].transform.Find("Lock").gameObject.SetActive(false); ;
                    secondUIObject[i].transform.Find("Ad").gameObject.SetActive(false); ;

                    // An unlocked panel also clears its lock in the FlagHunt RotationGUI's
                    // rotation info, so that entry matches the current unlock flag.
                    originObject[1].getRotationInfo()[i].locks = false;

                }
            }
        }
    }




    /// <summary>
    /// Sets up one panel. openLvNum is the level count used for wrapping, and nowNum is the panel's
    /// index in its array.
    /// </summary>
    void InformationUpdate(int openLvNum, int nowNum,Mission.CupType cupType,GameObject parentObject) {
        var useLvNumber = 0;

        useLvNumber = nowNum;

        // Wraps the level index: a negative value becomes the last level and a value at or past
        // openLvNum becomes 0. With openLvNum 8, −1 becomes 7 and 8 becomes 0. Lock entries and
        // star data below still use nowNum, not the wrapped value.
        if (useLvNumber < 0) {
            useLvNumber = openLvNum - 1;
        } else if (useLvNumber >= openLvNum) {
            useLvNumber = 0;
        }
        GameObject cameraObject = GameObject.Find("GUICamera");
        tk2dCamera viewCamera = cameraObject.GetComponent<tk2dCamera>();
        float resolutionX = viewCamera.TargetResolution.x / viewCamera.NativeResolution.x;
        float resolutionY = viewCamera.TargetResolution.y / viewCamera.NativeResolution.y;
        Debug.Log("Screen width " + Screen.width + " height " + Screen.height);
        // The Lock child and the rotation entry's locks flag are both set from the saved unlock
        // flag for this cup and level.
        if (Singleton<Game>.Instance.GetStageUnlockFlg(cupType,useLvNumber)) {
            parentObject.transform.Find("Lock").gameObject.SetActive(false);
            originObject[(int)cupType].getRotationInfo()[nowNum].locks = false;
        } else {
            parentObject.transform.Find("Lock").gameObject.SetActive(true);
            originObject[(int)cupType].getRotationInfo()[nowNum].locks = true;
        }

        if (Debug.isDebugBuild) {
            if (mDebugOpenStage) {
                parentObject.transform.Find("Lock").gameObject.SetActive(false);
                originObject[(int)cupType].getRotationInfo()[nowNum].locks = false;
            }
        }

        // The asset path always uses the Standard enum name plus the two-digit level. For example,
        // level 3 loads "Data/Mission/Standard03" for panels of either cup type, and the data's
        // courseCup then decides which titles apply.
        MissionExcelData data = Resources.Load<MissionExcelData>("Data/Mission/" + Mission.CupType.Standard.ToString() + useLvNumber.ToString("D2"));

        // The shared title sprite under this object's "RotationGUIManager" child is reset to the
        // language-specific select title each time a panel is set up.
        tk2dSprite rTitleSprite = (tk2dSprite)(transform.Find("RotationGUIManager").Find("Title_Select")).gameObject.GetComponent("tk2dSprite");
        string selectBrank = string.Empty;
        if (Application.systemLanguage != SystemLanguage.Japanese) {
            selectBrank = "cosel_title_st_select_en";
        } else {
            selectBrank = "cosel_title_st_select_jp";
        }
        rTitleSprite.spriteId = rTitleSprite.GetSpriteIdByName(selectBrank);

        // Turned on here; Update then shows or hides the enter button each frame for the selected
        // mission.
        enterButton.SetActive(true);

        tk2dSprite rCupTypeSprite = (tk2dSprite)(parentObject.transform.Find("CupType")).gameObject.GetComponent("tk2dSprite");

        tk2dSprite rCupLvNumSprite = (tk2dSprite)(parentObject.transform.Find("CupLvNum")).gameObject.GetComponent("tk2dSprite");
        // The level number sprite is 1-based, so level 0 shows "num_d_01".
        rCupLvNumSprite.spriteId = rCupLvNumSprite.GetSpriteIdByName("num_d_" + (useLvNumber + 1).ToString("D2"));

        if (data.courseCup == Mission.CupType.Standard) {
            parentObject.transform.Find("Title_meter").gameObject.SetActive(true);
            tk2dSprite rMeterSprite = (tk2dSprite)(parentObject.transform.Find("Title_meter")).gameObject.GetComponent("tk2dSprite");
            string meterType = string.Empty;
            // Default, Middle and Long lengths map to the 20m, 35m and 50m titles. Non-Japanese
            // systems use the "_usa" variant of that name. Any other length leaves the name empty
            // before the suffix is added.
            if (data.courseLength == Mission.CourseLength.Default) {
                meterType = "cosel_title_20m";
            } else if (data.courseLength == Mission.CourseLength.Middle) {
                meterType = "cosel_title_35m";
            } else if (data.courseLength == Mission.CourseLength.Long) {
                meterType = "cosel_title_50m";
            }

            if (Application.systemLanguage != SystemLanguage.Japanese) {
                meterType = meterType + "_usa";
            }
            rMeterSprite.spriteId = rMeterSprite.GetSpriteIdByName(meterType);
        } else if (data.courseCup == Mission.CupType.FlagHunt) {
            parentObject.transform.Find("Title_meter").gameObject.SetActive(false);
        }
        
        // The rule title (tournament or 3-point) is set only for Standard panels and only for
        // those two rules.
        if (cupType == Mission.CupType.Standard) {
            parentObject.transform.Find("Title_type").gameObject.SetActive(true);
            tk2dSprite rRuleSprite = (tk2dSprite)(parentObject.transform.Find("Title_type")).gameObject.GetComponent("tk2dSprite");
            if (data.courseRule == Mission.CourseRule.Default) {
                string nStage = string.Empty;
                if (Application.systemLanguage != SystemLanguage.Japanese) {
                    nStage = "cosel_title_tournament_en";
                } else {
                    nStage = "cosel_title_tournament_jp";
                }
                rRuleSprite.spriteId = rRuleSprite.GetSpriteIdByName(nStage);
            } else if (data.courseRule == Mission.CourseRule.PointMatch) {
                string pStage = string.Empty;
                if (Application.systemLanguage != SystemLanguage.Japanese) {
                    pStage = "cosel_title_3point_en";
                } else {
                    pStage = "cosel_title_3point_jp";
                }
                rRuleSprite.spriteId = rRuleSprite.GetSpriteIdByName(pStage);
            }
        }
        
        tk2dSprite rTitleNumSprite = (tk2dSprite)(parentObject.transform.Find("Title_num")).gameObject.GetComponent("tk2dSprite");
        // The level title is switched to the FlagHunt sprite only when the loaded data's courseCup
        // is FlagHunt.
        if (data.courseCup == Mission.CupType.FlagHunt) {
            string flStage = string.Empty;
            if (Application.systemLanguage != SystemLanguage.Japanese) {
                flStage = "cosel_lv_flaghunt_en";
            } else {
                flStage = "cosel_lv_flaghunt_jp";
            }
            rTitleNumSprite.spriteId = rTitleNumSprite.GetSpriteIdByName(flStage);
        }



        // All three stars are made visible and reset to off, and the first starNum of them are
        // then turned on.
        GameObject[] rStarSprite = new GameObject[3];
        rStarSprite[0] = (parentObject.transform.Find("Star1")).gameObject;
        rStarSprite[0].gameObject.SetActive(true);
        rStarSprite[1] = (parentObject.transform.Find("Star2")).gameObject;
        rStarSprite[1].gameObject.SetActive(true);
        rStarSprite[2] = (parentObject.transform.Find("Star3")).gameObject;
        rStarSprite[2].gameObject.SetActive(true);

        int starNum = 0;

        for (int i = 0;i < rStarSprite.Length; i++) {
            rStarSprite[i].GetComponent<tk2dSprite>().SetSprite("e_star_off");
        }


        if (data.courseRule == Mission.CourseRule.Default) {
            
            // The clear count comes from StageInfoDataStandard indexed by nowNum and is clamped to
            // 0–3 stars.
            starNum = Singleton<Game>.Instance.StageInfoDataStandard[nowNum].IsClearFlagNum;

            
            starNum = Mathf.Clamp(starNum, 0, 3);
            for (int i = 0; i < starNum; i++) {
                rStarSprite[i].GetComponent<tk2dSprite>().SetSprite("e_star_on");
            }
            
        } else if (data.courseRule == Mission.CourseRule.PointMatch) {

            starNum = Singleton<Game>.Instance.StageInfoDataStandard[nowNum].IsClearFlagNum;

            // Maps point counts to stars by pointRule. With rule 4, 2–3 points give 2 stars and 4
            // or more give 3. With rule 5, 1–2 points give 1, 3–4 give 2 and 5 or more give 3.
            // Rule 3 and any other value pass the count through, capped at 3 by the clamp.
            switch (data.pointRule) {
            case 3:
                break;
            case 4:
                if (starNum >= 2 && starNum <= 3) {
                    starNum = 2;
                } else if (starNum >= 4) {
                    starNum = 3;
                }
                break;
            case 5:
                if (starNum >= 1 && starNum <= 2) {
                    starNum = 1;
                } else if (starNum >= 3 && starNum <= 4) {
                    starNum = 2;
                } else if (starNum >= 5) {
                    starNum = 3;
                }
                break;
            default:
                break;
            }

            starNum = Mathf.Clamp(starNum, 0, 3);
            for (int i = 0; i < starNum; i++) {
                rStarSprite[i].GetComponent<tk2dSprite>().SetSprite("e_star_on");
            }


        }
    }
}
