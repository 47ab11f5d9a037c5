/*
 * Base hero model that holds the hero kind, five per-stat multipliers and a scene object built on
 * demand. The constructors call the virtual Initialize, which fills the multipliers from
 * DataReader once its data is loaded. Costume and cloak collections are virtual and null here, and
 * derived heroes supply the real storage.
 */
using SharpBag.Math;
using System.Collections.Generic;
using UnityEngine;

public class Hero
{
    public Hero()
    {
        Initialize(HERO.BASICMALE);
    }

    public Hero(HERO eHeroParam)
    {
        Initialize(eHeroParam);
    }

    public HERO eHero
    {
        get { return m_eHero; }
    }

    public GameObject lpHeroObject
    {
        get { return m_lpHeroObj; }
    }

    /// <summary>
    /// Looks up the CharacterAnimator once and caches it. Unity's bool test on the cached component
    /// makes it look again if that component was destroyed or if the hero object was missing at
    /// first.
    /// </summary>
    public CharacterAnimator lpAnimatior
    {
        get
        {
            if (!m_lpAnimator && lpHeroObject)
            {
                m_lpAnimator = lpHeroObject.GetComponent<CharacterAnimator>();
            }
                
            return m_lpAnimator;
        }
    }

    public virtual List<UserData.UserCostume> aCostumeEquipInfo
    {
        get { return null; }
    }

    public virtual List<UserData.UserCostume> aCostumeBuyInfo
    {
        get { return null; }
    }

    public virtual List<UserData.CostumeSetBonus> aCostumeSetBonus
    {
        get { return null; }
    }

    public virtual List<UserData.EquipShortKey> aCostumeShortKey
    {
        get { return null; }
    }

    public virtual Dictionary<int, UserData.CostumeUpgradeList> aCostumeUpgrade
    {
        get { return null; }
    }

    public virtual List<UserData.UserCloak> aCloakEquipInfo
    {
        get { return null; }
    }

    public virtual List<UserData.UserCloak> aCloakBuyInfo
    {
        get { return null; }
    }

    public virtual Dictionary<int, UserData.CloakUpgradeList> aCloakUpgrade
    {
        get { return null; }
    }

    public virtual CostumeSet eCurrentCostumeSet
    {
        get { return CostumeSet.NONE; }
        set { }
    }

    public virtual CostumeSet eCurrentCostumeSetEffect
    {
        get { return CostumeSet.SUBALL; }
    }

    /// <summary>
    /// Copies at most five factors. With a data row of three, the result is [a, b, c, 0, 0],
    /// because the skipped slots keep the array's zero default. Without loaded data, every factor
    /// is 1.0.
    /// </summary>
    protected virtual void Initialize(HERO eHeroParam)
    {
        m_eHero = eHeroParam;
        m_afStatFactor = new float[5];

        if (DataReader.Instance && DataReader.Instance.mDataLoaded)
        {
            HeroData lpData = DataReader.Instance.FindHero(eHero);

            for (int i = 0; i < m_afStatFactor.Length; ++i)
            {
                if (i >= lpData.rafStatFactor.Length)
                    continue;

                m_afStatFactor[i] = lpData.rafStatFactor[i];
            }
        }
        else
        {
            for (int i = 0; i < m_afStatFactor.Length; ++i)
            {
                m_afStatFactor[i] = 1.0f;
            }
        }
    }

    /// <summary>
    /// Builds the object only while m_lpHeroObj is null, so later calls return the same instance.
    /// The weapon step still runs on every call outside the special TV.
    /// </summary>
    public virtual GameObject HeroObjSetting(GameObject pParent)
    {
        if (m_lpHeroObj == null)
        {
            GameObject lpMain = Resources.Load(GameManager.GetCharacterPrefabPath(eHero) + "Character00", typeof(GameObject)) as GameObject;

            m_lpHeroObj = NGUITools.AddChild(pParent, lpMain);
            m_lpHeroObj.layer = 9;

            m_lpHeroObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            m_lpHeroObj.transform.localRotation = Quaternion.identity;

            GameManager.SetStartCostume(m_lpHeroObj, eHero);
        }

        if (GameManager.TVSCENE != TvState.SpecialTv)
        {
            InGameScene.Instance.SetPlayerWeapon(m_lpHeroObj);
        }

        return m_lpHeroObj;
    }

    public virtual float StatFactor(HEROABILITY eStat)
    {
        // Indexes by the enum's integer value, so only values 0 to 4 are valid; any other value
        // throws IndexOutOfRangeException.
        return m_afStatFactor[(int)eStat];
    }

    public virtual bool HasCostumeSetEffect(CostumeSet eSetEffect)
    {
        // Ignores eSetEffect. Because the base eCurrentCostumeSet is always NONE, this returns
        // true unless a subclass overrides that getter.
        return eCurrentCostumeSet == CostumeSet.NONE;
    }

    protected HERO            m_eHero;
    protected GameObject      m_lpHeroObj;
    CharacterAnimator   m_lpAnimator;
    protected float[]       m_afStatFactor = new float[5];
}
