/*
 * Lists the saved pet shortcut rows, one PetShortKeyItem per entry in
 * UserData.GameData.aUserPetShortKey, and tells every row which pet type is being placed. Rows
 * edit private copies; closing with apply commits them into the saved entries, saves under
 * SAVEPOINT.PET and notifies GameUIScene and an active PetList, while the restore button discards
 * the edits. Each activation rebuilds the rows from saved data, so unapplied edits from an earlier
 * opening are dropped.
 */
using UnityEngine;

public class PetShortKeyListPopup : MonoBehaviour
{
    /// <summary>
    /// Lazily found and cached; OnClose clears it only when it points at this object.
    /// </summary>
    static PetShortKeyListPopup _Instance;
    public static PetShortKeyListPopup Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(PetShortKeyListPopup)) as PetShortKeyListPopup;
            }
            return _Instance;
        }
    }

    [SerializeField] GameObject m_lpListParent = null;
    [SerializeField] GameObject m_lpCloseBtn = null;
    [SerializeField] GameObject m_lpRestoreBtn = null;    
    [SerializeField] MessageDlg m_lpMesageDlg = null;
    int m_iSettingPetType;

    [SerializeField] PetShortKeyItem[] m_alpItem = new PetShortKeyItem[0];

    public PetShortKeyListPopup()
        : base()
    {
    }

    public void Open(int iSettingPetType )
    {
        // The type is set before activation because OnEnable rebuilds the rows with
        // m_iSettingPetType.
        ChangeSettingPetType(iSettingPetType);
        gameObject.SetActive(true);
    }

    public void Close( bool bApply )
    {
        // Returns when already hidden, so a second Close does not apply and save again.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (bApply)
        {
            ApplyShortKey();
        }

        gameObject.SetActive(false);
    }

    protected void OnClose()
    {
        if (_Instance == this)
        {
            _Instance = null;
        }
    }

    protected void MsgClose()
    {
        OnClose();
    }

    /// <summary>
    /// Also passes the type to rows already built, so their clicks use it without a rebuild.
    /// </summary>
    public void ChangeSettingPetType( int iSettingPetType )
    {
        m_iSettingPetType = iSettingPetType;
        for (int i = 0; i < m_alpItem.Length; ++ i)
        {
            if (m_alpItem[i])
            {
                m_alpItem[i].ChangeSettingPetType( m_iSettingPetType);
            }
        }
    }

    public void ApplyShortKey()
    {
        for (int i = 0; i < m_alpItem.Length; ++ i)
        {
            if (m_alpItem[i])
            {
                m_alpItem[i].ApplyNewData();
            }
        }

        // Saving comes after every row has copied its edits into the shared entries, so the save
        // includes them.
        DataManager.SaveUserData(SAVEPOINT.PET);
        if (GameUIScene.Instance)
        {
            // DontRequireReceiver keeps the broadcast from raising an error when no object handles
            // MsgChangeShortKey.
            GameUIScene.Instance.BroadcastMessage("MsgChangeShortKey", SHORTKEY.PET, SendMessageOptions.DontRequireReceiver);
        }

        // PetList is notified only while its GameObject is active.
        if (PetList.Instance.gameObject.activeSelf)
        {
            PetList.Instance.SendMessage("MsgShortKeyApply");
        }
    }

    void Awake()
    {
        for (int iIndex= 0; iIndex < m_alpItem.Length; ++iIndex)
        {
            if (m_alpItem[iIndex])
            {
                m_alpItem[iIndex].mNortifyTarget = gameObject;
            }
        }
    }

    void OnEnable()
    {
        if (m_lpMesageDlg)
        {
            // The message dialog is hidden each time the popup opens.
            m_lpMesageDlg.gameObject.SetActive(false);
        }
        MakeList();
    }

    void Start()
    {
        if (m_lpCloseBtn)
        {
            UIEventListener.Get(m_lpCloseBtn).onClick = OnExitClick;
        }

        if (m_lpRestoreBtn)
        {
            UIEventListener.Get(m_lpRestoreBtn).onClick = OnRestoreClick;
        }

        // Start runs after the first OnEnable, so on first opening the rows are built twice from
        // the same saved data.
        MakeList();
    }

    void OnExitClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        Close(true);
    }

    void OnRestoreClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        // Every row drops its edits and redraws from its saved entry.
        for (int iIndex = 0; iIndex < m_alpItem.Length; ++iIndex)
        {
            if (m_alpItem[iIndex])
            {
                m_alpItem[iIndex].RestoreData();
            }
        }
    }
 
    void MakeList()
    {
        // All rows are hidden first, so items left over when there are fewer entries than items
        // stay hidden.
        ClearList();

        int iUIIndex = 0;
        for (int iDatIndex = 0; iDatIndex < UserData.GameData.aUserPetShortKey.Count; ++ iDatIndex)
        {
            // Entries beyond the item count, or after the first missing item, get no row.
            if (iUIIndex >= m_alpItem.Length)
            {
                break;
            }

            if (m_alpItem[iUIIndex] == null)
            {
                break;
            }

            m_alpItem[iUIIndex].InitData(m_iSettingPetType, UserData.GameData.aUserPetShortKey[iDatIndex]);
            m_alpItem[iUIIndex].gameObject.SetActive(true);
            ++iUIIndex;
        }
    }

    void ClearList()
    {
        for (int iIndex = 0; iIndex < m_alpItem.Length; ++iIndex)
        {
            if (m_alpItem[iIndex])
            {
                m_alpItem[iIndex].gameObject.SetActive(false);
            }
        }
    }
}
