/*
 * Popup for assigning one costume set to costume short keys. Opening it records the set to assign,
 * and each enable clones the hero's short keys into a working list and labels one item per key.
 * Clicking an item toggles that key's first equip slot between empty and the set being assigned,
 * in the working list only. Closing through the exit button copies the working list onto the hero,
 * saves it, and tells the game UI and the costume list to pick up the change.
 */
using UnityEngine;
using System.Collections.Generic;

public class CostumeShortKeyListPopup : MonoBehaviour
{
    private static CostumeShortKeyListPopup _Instance;
    public static CostumeShortKeyListPopup Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(CostumeShortKeyListPopup)) as CostumeShortKeyListPopup;
            }
            return _Instance;
        }
    }

    [SerializeField]
    private GameObject m_lpListParent = null;
    [SerializeField]
    private CostumeShortKeyItem[] m_alpItem = new CostumeShortKeyItem[0];

    [SerializeField]
    private GameObject m_lpCloseBtn = null;
    [SerializeField]
    private GameObject m_lpRestoreBtn = null;

    [SerializeField]
    private MessageDlg m_lpMesageDlg = null;

    private int m_iSettingCostumeSet = 0;

    private List<UserData.EquipShortKey> m_rNewShortKey = new List<UserData.EquipShortKey>();

    public void Open( int iSettingCostumeSet )
	{
        // Activating the object triggers OnEnable, which rebuilds the working list from the hero's
        // current keys.
        ChangeSettingPetType(iSettingCostumeSet);
        gameObject.SetActive(true);
	}

	public void Close(bool bApply)
	{
        // An inactive popup ignores Close, so a second call does not apply again.
        if (false == gameObject.activeInHierarchy)
            return;

        if (bApply)
        {
            ApplyShortKey();
        }
        
		gameObject.SetActive(false);
	}

    void OnClose()
    {
        if (_Instance == this)
            _Instance = null;
    }

    void MsgClose()
    {
        OnClose();
    }

    public void ChangeSettingPetType(int iSettingCostumeSet)
    {
        m_iSettingCostumeSet = iSettingCostumeSet;
    }

    public void ApplyShortKey()
    {
        // Copies by position, so working entry i overwrites the hero's entry i; the working list
        // was built from that same hero list in the same order.
        for (int i = 0; i < m_rNewShortKey.Count; i++)
        {
            GameManager.lpCurrentHero.aCostumeShortKey[i].CloneFrom(m_rNewShortKey[i]);
        }

        DataManager.SaveUserData(SAVEPOINT.COSTUME, false, false, true, null);

        // 변경한 단축키를 적용시킴.
        if (GameUIScene.Instance)
        {
            GameUIScene.Instance.BroadcastMessage("MsgChangeShortKey", SHORTKEY.COSTUME, SendMessageOptions.DontRequireReceiver);
        }

        // 코스튬 리스트에 단축키 셋팅 적용 메시지 보냄.
        if (CostumeList.Instance.gameObject.activeSelf)
        {
            CostumeList.Instance.SendMessage("MsgShortKeyApply");
        }
    }

    private void Awake()
    {
        // Every item reports its clicks to this object, where MsgClickItem handles them.
        for (int i = 0; i < m_alpItem.Length; i++)
        {
            if (m_alpItem[i])
            {
                m_alpItem[i].mNortifyTarget = gameObject;
            }
        }
    }

    private void OnEnable()
    {
        if (m_lpMesageDlg)
        {
            m_lpMesageDlg.gameObject.SetActive(false);
        }

        // Any edits that were not applied before the popup was hidden are discarded here.
        MakeList();
    }

    private void Start()
    {
        if (m_lpCloseBtn)
        {
            UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;
        }

        if (m_lpRestoreBtn)
        {
            UIEventListener.Get(m_lpRestoreBtn).onClick = OnRestoreClick;
        }

        // On first activation OnEnable runs before Start, so the list is built twice; the second
        // build replaces the first.
        MakeList();
    }

    private void OnExitClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        Close(true);
    }

    /// <summary>
    /// Resets the working copy in place and rebuilds the item labels from it.
    /// </summary>
    private void OnRestoreClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        for (int i = 0; i < GameManager.lpCurrentHero.aCostumeShortKey.Count; i++)
        {
            m_rNewShortKey[i].CloneFrom(GameManager.lpCurrentHero.aCostumeShortKey[i]);
        }
        // MakeList also re-clones the working list from the hero's keys before relabelling.
        MakeList();
    }

    private void MakeList()
    {
        m_rNewShortKey.Clear();
        for (int i = 0; i < GameManager.lpCurrentHero.aCostumeShortKey.Count; i++)
        {
            // New objects keep edits out of the hero's keys until ApplyShortKey copies them back.
            UserData.EquipShortKey rNewEquipShortKey = new UserData.EquipShortKey();
            rNewEquipShortKey.CloneFrom(GameManager.lpCurrentHero.aCostumeShortKey[i]);
            m_rNewShortKey.Add(rNewEquipShortKey);
        }

        ClearList();

        int iItemIndex = 0;
        for (int i = 0; i < m_rNewShortKey.Count; i++)
        {
            // Filling stops when items run out or at the first unassigned item, so keys beyond
            // that point get no row.
            if (iItemIndex >= m_alpItem.Length)
                break;

            if (m_alpItem[iItemIndex] == null)
                break;
            
            // The row shows only equip slot 0 as its costume set.
            m_alpItem[iItemIndex].InitData(m_rNewShortKey[i].iKey, m_rNewShortKey[i].aEquipID[0] );
            m_alpItem[iItemIndex].gameObject.SetActive(true);

            ++iItemIndex;
        }
    }

    private void ClearList()
    {
        for (int i = 0; i < m_alpItem.Length; i++)
        {
            if (m_alpItem[i])
            {
                m_alpItem[i].gameObject.SetActive(false);
            }
        }
    }

    private void MsgClickItem(int iCode)
    {
        for (int i = 0; i < m_rNewShortKey.Count; i++)
        {
            if (m_rNewShortKey[i].iKey == iCode)
            {
                // An empty slot takes the set being assigned and any filled slot is cleared: with
                // set 12, a slot holding 0 becomes 12, and one holding 12 or 7 becomes 0.
                m_rNewShortKey[i].aEquipID[0] = (m_rNewShortKey[i].aEquipID[0] == 0) ? m_iSettingCostumeSet : 0;
                // Uses the working-list index as the item index, which matches because MakeList
                // filled the items in the same order.
                m_alpItem[i].ChangeCostumeSet(m_rNewShortKey[i].aEquipID[0]);
                break;
            }
        }
    }
}
