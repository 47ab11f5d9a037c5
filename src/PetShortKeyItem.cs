/*
 * Edits one pet shortcut row: InitData binds it to a saved UserData.EquipShortKey and takes a
 * working copy, slot clicks change only that copy, and ApplyNewData or RestoreData later commit or
 * discard it. Each UI slot shows the pet stored at the same index in the working copy, with pet
 * ids stored one higher than the index DataReader is given so that 0 means empty.
 */
using UnityEngine;

public class PetShortKeyItem : MonoBehaviour
{
    [SerializeField] UILabel m_lpKeyCode = null;
    [SerializeField] UISprite[] m_aSlot = null;

    /// <summary>
    /// Sprite for an empty slot, also used when no pet data is found for a stored id.
    /// </summary>
    static string s_strEmptyslotSprName = "accessory_11";
    /// <summary>
    /// The saved entry this row edits; the working copy below is written back into it only by
    /// ApplyNewData.
    /// </summary>
    UserData.EquipShortKey m_lpData;
    UserData.EquipShortKey m_lpNewData = new UserData.EquipShortKey();
    public UserData.EquipShortKey lpNewData
    {
        get { return m_lpNewData; }
    }
    int m_iSettingPetType;

    protected GameObject m_lpNortifyTarget;
    public GameObject mNortifyTarget
    {
        set { m_lpNortifyTarget = value; }
        get { return m_lpNortifyTarget; }
    }

    void Awake()
    {
        // Click handlers are attached once here, before Start draws the slots.
        InitSlot();
    }

    void Start()
    {
        ApplySlot();
    }

    public void ChangeSettingPetType( int iType )
    {
        m_iSettingPetType = iType;
    }

    public void InitData( int iSettingPetType, UserData.EquipShortKey lpData)
    {
        // Clearing first resets every slot sprite, so slots beyond the entry's count show as
        // empty.
        ClearSlot();
        m_lpData = lpData;
        m_iSettingPetType = iSettingPetType;
        m_lpKeyCode.text = m_lpData.iKey.ToString();

        // Edits go into this copy, leaving the saved entry untouched until ApplyNewData.
        m_lpNewData.CloneFrom(m_lpData);
        ApplySlot();
    }

    public void ApplyNewData()
    {
        m_lpData.CloneFrom(m_lpNewData);
    }

    public void RestoreData()
    {
        m_lpNewData.CloneFrom(m_lpData);
        ApplySlot();
    }


    void InitSlot()
    {
        for (int iIndex = 0; iIndex < m_aSlot.Length; ++iIndex)
        {
            if (m_aSlot[iIndex])
            {
                GameObject lpSlotGameObject = m_aSlot[iIndex].gameObject;
                var lpClickEvent = lpSlotGameObject.GetComponent<UIIconClick>();
                if (!lpClickEvent)
                {
                    // Each slot gets a UIIconClick that reports its array index, which OnClickIcon
                    // uses as the data index; this matches ApplySlot, which advances the UI and
                    // data indexes together.
                    lpClickEvent = lpSlotGameObject.gameObject.AddComponent<UIIconClick>();
                }

                if (lpClickEvent)
                {
                    lpClickEvent.Init(iIndex, OnClickIcon);
                }
            }
        }
    }

    void ApplySlot()
    {
        // Before InitData there is no entry to draw, so Start on an unbound row changes nothing.
        if (m_lpData == null)
        {
            return;
        }

        int iUISlotIndex = 0;
        for (int iDatIndex = 0; iDatIndex < m_lpData.aEquipID.Count; ++iDatIndex)
        {
            if (iUISlotIndex >= m_aSlot.Length)
            {
                break;
            }

            // Drawing stops at the first unassigned slot, so slots after a gap keep the sprite
            // ClearSlot gave them.
            if (!m_aSlot[iUISlotIndex])
            {
                break;
            }

            // Ids are one higher than the pet index: a stored 3 looks up pet data 2, and 0 means
            // empty.
            if (m_lpNewData.aEquipID[iDatIndex] > 0)
            {
                PetData petData = DataReader.Instance.GetPetData(m_lpNewData.aEquipID[iDatIndex] - 1, 1);
                m_aSlot[iUISlotIndex].spriteName = petData != null ? petData.UI_Image : s_strEmptyslotSprName;
            }
            else
            {
                m_aSlot[iUISlotIndex].spriteName = s_strEmptyslotSprName;
            }

            ++iUISlotIndex;
        }
    }

    void ClearSlot()
    {
        for (int iIndex = 0; iIndex < m_aSlot.Length; ++iIndex)
        {
            if (m_aSlot[iIndex])
            {
                m_aSlot[iIndex].spriteName = s_strEmptyslotSprName;
            }
        }

        m_lpData = null;
        m_iSettingPetType = 0;
    }

    void OnClickIcon(int iCode)
    {
        // A click toggles the slot between empty and the pet type currently being placed.
        m_lpNewData.aEquipID[iCode] = m_lpNewData.aEquipID[iCode] == 0 ? m_iSettingPetType : 0;

        // When the slot gained the type, any other slot holding it is cleared, so a type sits in
        // one slot per row: with type 3, slots [3,0,0] and a click on slot 2 give [0,0,3].
        if (m_lpNewData.aEquipID[iCode] == m_iSettingPetType)
        {
            for (int iIndex = 0; iIndex < m_lpNewData.aEquipID.Count; ++iIndex)
            {
                if (iIndex == iCode)
                    continue;

                if (m_lpNewData.aEquipID[iIndex] == m_iSettingPetType)
                {
                    m_lpNewData.aEquipID[iIndex] = 0;
                }
            }
        }


        ApplySlot();
    }
}
