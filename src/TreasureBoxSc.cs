/*
 * Handles a tap on a treasure box. Every left-button press clears the lucky-box flag and raycasts
 * from the main camera. A hit on an object named "Treasure" or "RareTreasure" triggers this
 * component's reward for its Type. GetGoodsPopup loads the box data, then either picks a
 * TreasureIndex and opens a popup (TreasureType 2) or grants film, jewel or coin directly with
 * effects (TreasureType 1). It always finishes by resetting the box state and hiding itself.
 */
using UnityEngine;
using SharpBag.Math;

public class TreasureBoxSc : MonoBehaviour
{
    #region Member Var

    /// <summary>
    /// Selects the roll table and the effect origin: 1 uses TreasureBox and 2 uses RareTreasureBox.
    /// </summary>
    public int Type = 0;

    #endregion

    private void Update()
    {
        TouchClick();
    }

    #region Treasure
    public void SetInfo(int _type)
    {
        Type = _type;
    }
    private void TouchClick()
    {
        // Any press clears isLuckyBox, even when the raycast then misses every box.
        if (Input.GetMouseButtonDown(0))
        {
            InGameScene.Instance.isLuckyBox = false;
            touchPlay();
        }
    }

    public void touchPlay()
    {
        Ray ray = new Ray();
        RaycastHit hit = new RaycastHit();
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // There is no layer mask, so the nearest collider of any kind blocks the ray. A miss
        // leaves hit.collider null.
        Physics.Raycast(ray, out hit);

        if (hit.collider != null)
        {
            if (hit.collider.gameObject.name == "RareTreasure" ||
                hit.collider.gameObject.name == "Treasure")
            {				
				GetGoodsPopup();
            }
        }
    }

	public void GetGoodsPopup()
	{
		DataReader.Instance.GetTreasureBox(Type);

        if (DataReader.Instance.TreasureType == 2)
        {
            // The integer Random.Range excludes its max, so values run 0–100, 101 in all. 0–74 (75
            // values) gives index 2, 75–94 (20) gives 0, and 95–100 (6) gives 1.
            int random = Random.Range(0, 101);

            if (random >= 0 && random < 75)
            {
                DataReader.Instance.TreasureIndex = 2;
            }
            else if (random >= 75 && random < 95)
            {
                DataReader.Instance.TreasureIndex = 0;
            }
            else if (random >= 95 && random <= 100) //5%
            {
                DataReader.Instance.TreasureIndex = 1;
            }

            PopupControl.Instance.BasePopup();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.TREASUREBOX);
        }

        else if (DataReader.Instance.TreasureType == 1)
        {
            BigDecimal CoinValue;

            // Type 1 uses the same split as the popup path. Type 2 gives film for 0–69 and jewel
            // for 70–100. Any other Type leaves TreasureIndex as GetTreasureBox or an earlier roll
            // set it.
            int random = Random.Range(0, 101);
            

            if (Type == 1)
            {
                if (random >= 0 && random < 75)
                {
                    DataReader.Instance.TreasureIndex = 2;      // 코인
                }
                else if (random >= 75 && random < 95)
                {
                    DataReader.Instance.TreasureIndex = 0;      // 필름
                }
                else if (random >= 95 && random <= 100)
                {
                    DataReader.Instance.TreasureIndex = 1;      // 젤리
                }
                
            }
            else if (Type == 2)
            {
                if (random >= 0 && random < 70)        //70%
                {
                    DataReader.Instance.TreasureIndex = 0;      // 필름 
                }
                else if (random >= 70 && random <= 100)  //30%
                {
                    DataReader.Instance.TreasureIndex = 1;      // 젤리
                }
            }

            if (DataReader.Instance.TreasureIndex == 0)     // 필름
            {
                BigDecimal fFilm = DataReader.Instance.GetGoods.Film;

                // Under 50 days, the film reward is the table value. From day 50, the
                // reincarnation value is divided by 50*((days-50)*0.05+1), which is 100 at day 70.
                // The result is used only if it beats the table value, and the rare box then
                // multiplies it by 10.
                if (InGameScene.Instance.TotalDays < 50)
                {
                    fFilm = DataReader.Instance.GetGoods.Film;
                }
                else
                {
                    // Needs an entry for TotalDays in ReincarnationDataDic, or the indexer throws
                    // KeyNotFoundException.
                    BigDecimal fOriginFilm = DataReader.Instance.ReincarnationDataDic[InGameScene.Instance.TotalDays].Key;
                    BigDecimal fNewFilm = 50f * ((InGameScene.Instance.TotalDays - 50) * 0.05f + 1);
                    fOriginFilm /= fNewFilm;

                    if(fOriginFilm > DataReader.Instance.GetGoods.Film)
                    {
                        fFilm = fOriginFilm;
                    }
                    else
                    {
                        fFilm = DataReader.Instance.GetGoods.Film;
                    }

                    if (Type == 2)
                    {
                        fFilm *= 10;
                    }
                }

                // Any nonzero tick count in rSlateX2LimitUtcTime doubles the film reward.
                if (UserData.GameData.rSlateX2LimitUtcTime.Ticks > 0) fFilm *= 2;

                InGameScene.Instance.UserFilm += fFilm;
                InGameScene.Instance.ReTextLabel();
                FontManager.Instance.CreateFont(0, 4, fFilm.ToString(), true);
                FontManager.Instance.CreateFont(0, 9, fFilm.ToString(), true);

                if (Type == 1)
                {
                    EffectManagerSc.Instance.DropFilmEffect(InGameScene.Instance.MapObjcet.transform, InGameScene.Instance.TreasureBox.transform, false);
                }
                else if (Type == 2)
                {
                    EffectManagerSc.Instance.DropFilmEffect(InGameScene.Instance.MapObjcet.transform, InGameScene.Instance.RareTreasureBox.transform, false);
                }
                
            }
            else if (DataReader.Instance.TreasureIndex == 1)     // 젤리
            {
                UserData.GameData.UserJewel += DataReader.Instance.GetGoods.Jewel;
                InGameScene.Instance.ReTextLabel();
                FontManager.Instance.CreateFont(0, 5, DataReader.Instance.GetGoods.Jewel.ToString(), true);
                FontManager.Instance.CreateFont(0, 10, DataReader.Instance.GetGoods.Jewel.ToString(), true);

                if (Type == 1)
                {
                    EffectManagerSc.Instance.DropJewelEffect(InGameScene.Instance.MapObjcet.transform, InGameScene.Instance.TreasureBox.transform, false);
                }
                else if (Type == 2)
                {
                    EffectManagerSc.Instance.DropJewelEffect(InGameScene.Instance.MapObjcet.transform, InGameScene.Instance.RareTreasureBox.transform, false);
                }

            }
            else if (DataReader.Instance.TreasureIndex == 2)     // 코인
            {
                // The coin reward equals the current RoundGetMoney.
                CoinValue = InGameScene.Instance.RoundGetMoney;
                InGameScene.Instance.UserCoin += CoinValue;
                InGameScene.Instance.ReTextLabel();
                FontManager.Instance.CreateFont(0, 8, CoinValue.ToString(), true);

                if (Type == 1)
                {
                    EffectManagerSc.Instance.DropCoinEffect(InGameScene.Instance.MapObjcet.transform, InGameScene.Instance.TreasureBox.transform, false);
                }
                else if (Type == 2)
                {
                    EffectManagerSc.Instance.DropCoinEffect(InGameScene.Instance.MapObjcet.transform, InGameScene.Instance.RareTreasureBox.transform, false);
                }
            }
            else if (DataReader.Instance.TreasureIndex == 3)   // 응모권
            {
                // The rolls above produce only 0–2, so index 3 comes only from a value already set
                // on DataReader.
                BoxCouponSc.Instance.CouponAniPlay(Type);
            }
        }
        
		// Runs for every TreasureType, so the box resets and hides even on the popup path or when
		// no reward was granted.
		InGameScene.Instance.BoxState = ResultBox.Default;
		gameObject.SetActive(false);
	}
    #endregion
}
